using System;
using System.Collections;

namespace MelmeNix.Application.Base.Infrastructure
{
    /// <summary>
    /// Carries the channels the user chose to scan back from the channel selection.
    /// </summary>
    public class CommChannelSelectionArgs : EventArgs
    {
        public CommChannelSelectionArgs()
        {
            CommChannels = new ArrayList();
        }

        public bool Cancelled { get; set; }

        /// <summary>
        /// The chosen channel ids (strings).
        /// </summary>
        public ArrayList CommChannels { get; private set; }
    }
}
