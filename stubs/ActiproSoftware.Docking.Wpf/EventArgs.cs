// Stand-in for the Actipro WPF docking: states, directions and the event data of the dock site.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// Where a docking window is: in a docked container, auto-hidden at a side, or in a floating window.
    /// </summary>
    public enum DockingWindowState
    {
        Docked,
        AutoHide,
        Floating,
        Float = Floating,
        Floated = Floating
    }

    /// <summary>
    /// Side of a dock target at which a window is docked.
    /// </summary>
    public enum Direction
    {
        Left,
        Top,
        Right,
        Bottom
    }

    /// <summary>
    /// Names the docking window an event is about.
    /// </summary>
    public class DockingWindowEventArgs : RoutedEventArgs
    {
        public DockingWindowEventArgs(DockingWindow window)
        {
            Window = window;
        }

        public DockingWindow Window { get; private set; }
    }

    /// <summary>
    /// Raised after a docking window changed its <see cref="DockingWindow.State"/>.
    /// </summary>
    public class DockingWindowStateChangedEventArgs : DockingWindowEventArgs
    {
        public DockingWindowStateChangedEventArgs(DockingWindow window, DockingWindowState oldState, DockingWindowState newState)
            : base(window)
        {
            OldState = oldState;
            NewState = newState;
        }

        public DockingWindowState OldState { get; private set; }

        public DockingWindowState NewState { get; private set; }
    }

    /// <summary>
    /// Old and new window of a dock site property, e.g. the last active document; either may be null.
    /// </summary>
    public class DockingWindowPropertyChangedRoutedEventArgs : RoutedEventArgs
    {
        public DockingWindowPropertyChangedRoutedEventArgs(DockingWindow oldValue, DockingWindow newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DockingWindow OldValue { get; private set; }

        public DockingWindow NewValue { get; private set; }
    }

    /// <summary>
    /// A read-only snapshot of docking windows.
    /// </summary>
    public class ReadOnlyDockingWindowCollection : ReadOnlyCollection<DockingWindow>
    {
        public ReadOnlyDockingWindowCollection(IList<DockingWindow> windows)
            : base(windows)
        {
        }
    }
}
