using System;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Carries the node that became the project's active node (null when none is).
    /// </summary>
    public class ActiveNodeChangedEventArgs : EventArgs
    {
        public ActiveNodeChangedEventArgs(INetworkInfo activeNode)
        {
            ActiveNode = activeNode;
        }

        public INetworkInfo ActiveNode { get; private set; }
    }
}
