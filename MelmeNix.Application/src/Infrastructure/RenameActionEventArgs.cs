/*
 * Carries a rename request: Label is fixed, while Cancel and ActiveNode stay writable for
 * handlers; Cancel starts false.
 */
using System;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Infrastructure
{
    public class RenameActionEventArgs : EventArgs
    {
        public RenameActionEventArgs(string label, IProjectNode activeNode)
        {
            Label = label;
            ActiveNode = activeNode;
        }

        public string Label { get; private set; }

        public bool Cancel { get; set; }

        public IProjectNode ActiveNode { get; set; }
    }
}
