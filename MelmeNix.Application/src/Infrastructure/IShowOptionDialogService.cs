/*
 * Shows the options dialog at a given page type.
 */
using MelmeNix.Application.Model;

namespace MelmeNix.Application.Infrastructure
{
    public interface IShowOptionDialogService
    {
        void Show(OptionDialogPageType pageType);
    }
}
