/*
 * Reports a change of active docking window with the new window, the previous one and the trigger
 * source, all fixed at construction. Several trigger names share one value, so User and
 * DockSiteWindowActivated arrive identical.
 */
using System;
using ActiproSoftware.Windows.Controls.Docking;

namespace MelmeNix.Application.Infrastructure
{
    public class DockingWindowPropertyChangedEventArgs : EventArgs
    {
        public DockingWindowPropertyChangedEventArgs(DockingWindow newWindow, DockingWindow oldWindow, ActiveWindowTriggerSource activeWindowSource)
        {
            NewWindow = newWindow;
            OldWindow = oldWindow;
            ActiveWindowSource = activeWindowSource;
        }

        public ActiveWindowTriggerSource ActiveWindowSource { get; private set; }

        public DockingWindow NewWindow { get; private set; }

        public DockingWindow OldWindow { get; private set; }
    }
}
