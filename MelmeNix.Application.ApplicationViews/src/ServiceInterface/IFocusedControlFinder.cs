/*
 * Supplies the input element that currently has focus, for routing edit commands.
 */
namespace MelmeNix.Application.ApplicationViews.ServiceInterface
{
    using System.Windows;

    public interface IFocusedControlFinder
    {
        IInputElement FindFocusedElement();
    }
}
