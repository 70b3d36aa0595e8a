/*
 * Passed to a page when it is left. It says whether the move goes to a higher index and which
 * index the frame should activate next.
 */
using System;

namespace MelmeNix.Application.Presentations.WizardBase
{
    /// <summary>
    /// Summary description for PageLeavedEventArgs.
    /// </summary>
    public class PageLeavedEventArgs : EventArgs
    {
        private int activatedIndex;
        private bool direct; 

        public PageLeavedEventArgs(bool direct, int proposedIndex)
        {
            this.direct = direct;
            activatedIndex = proposedIndex;
        }

        public bool Direct
        {
            get { return direct; }
        }

        public int ActivatedIndex
        {
            get { return activatedIndex; }
            // A handler can change this, and the frame then moves to the new index instead of the
            // proposed one.
            set { activatedIndex = value; }
        }
    }
}
