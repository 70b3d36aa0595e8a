using System;

namespace MelmeNix.Application.Scanning.Actions
{
    /// <summary>
    /// Class holding parameters describing the currently selected protocol
    /// </summary>
    internal class ProtocolSelectionEventArgs : EventArgs
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ProtocolSelectionEventArgs()
        {
            CreateNetwork = false;
            Canceled = false;
            BusProtocolId = Guid.Empty;
        }

        /// <summary>
        /// indicates if the protocol selection was canceled
        /// </summary>
        public bool Canceled { get; set; }
        /// <summary>
        /// id of the selected bus protocol
        /// </summary>
        public Guid BusProtocolId { get; set; }
        /// <summary>
        /// channel id of the selected bus
        /// </summary>
        public string ChannelId { get; set; }
        /// <summary>
        /// flag to indicate if the user wants to create a new network for this bus protocol
        /// </summary>
        public bool CreateNetwork { get; set; }
    }
}
