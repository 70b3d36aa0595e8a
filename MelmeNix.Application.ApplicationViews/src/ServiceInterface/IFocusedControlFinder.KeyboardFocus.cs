/*
 * Returns the WPF input element that currently holds keyboard focus.
 */
namespace MelmeNix.Application.ApplicationViews.ServiceInterface
{
    using System.Windows;

    public interface IFocusedControlFinder
    {
        IInputElement FindFocusedElement();
    }
}
