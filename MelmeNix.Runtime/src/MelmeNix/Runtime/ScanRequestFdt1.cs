using System;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// What a channel scan asks for: the protocol to scan with and how much of the bus.
    /// </summary>
    public class ScanRequestFdt1
    {
        public ScanRequestFdt1 (Guid protocolId, ScanMode scanMode)
        {
            this.ProtocolId = protocolId;
            this.ScanMode = scanMode;
        }

        public Guid ProtocolId { get; private set; }

        public ScanMode ScanMode { get; private set; }
    }
}
