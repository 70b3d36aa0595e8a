/*
 * Event arguments holding a single window, set once in the constructor and read-only afterwards.
 */
using System;

namespace MelmeNix.Application.Infrastructure
{
    public class ActiveWindowChangedEventArgs : EventArgs
    {
        public System.Windows.Window NewWindow { get; private set; }

        public ActiveWindowChangedEventArgs(System.Windows.Window newWindow)
        {
            NewWindow = newWindow;
        }


    }
}
