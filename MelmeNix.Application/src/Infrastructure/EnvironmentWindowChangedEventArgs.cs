using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Tells that the list of open environment windows changed: the windows newly opened and what
    /// happened to the list.
    /// </summary>
    public class EnvironmentWindowChangedEventArgs : EventArgs
    {
        public EnvironmentWindowChangedEventArgs(IList<IEnvironmentWindowBaseInfo> newAddedEnvironmentWindows, NotifyCollectionChangedAction action)
        {
            NewAddedEnvironmentWindows = newAddedEnvironmentWindows;
            Action = action;
        }

        public IList<IEnvironmentWindowBaseInfo> NewAddedEnvironmentWindows { get; private set; }

        public NotifyCollectionChangedAction Action { get; private set; }
    }
}
