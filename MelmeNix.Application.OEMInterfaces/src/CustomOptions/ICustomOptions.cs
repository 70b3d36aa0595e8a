/*
 * Pairs the view and view model of one custom options entry.
 */
namespace MelmeNix.Application.OEMInterfaces.CustomOptions
{
    public interface ICustomOptions
    {
        ICustomOptionsView View { get; }

        ICustomOptionsViewModel ViewModel { get; }
    }
}
