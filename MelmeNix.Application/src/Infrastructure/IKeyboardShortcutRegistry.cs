/*
 * Registers a key or key gesture to run a command within a framework element scope; the bool
 * result reports the outcome.
 */
using System.Windows;
using System.Windows.Input;

namespace MelmeNix.Application.Infrastructure
{
    public interface IKeyboardShortcutRegistry
    {
        bool RegisterShortcut(FrameworkElement scope, KeyGesture keyGesture, ICommand command);

        bool RegisterShortcut(FrameworkElement scope, Key key, ICommand command);
    }
}
