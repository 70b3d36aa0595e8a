/*
 * Exposes a flag telling the general info view model whether it is hosted in a dialog.
 */
using MelmeNix.Application.Model;
using Fdt.Datatypes;

namespace MelmeNix.Application.Infrastructure
{
    public interface IGeneralInfoViewModel
    {
        bool IsLoadedInDialog { get; set; }
    }
}
