using System;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// Bus address of a device on one protocol, as the protocol's XML describes it.
    /// </summary>
    [Serializable]
    public sealed class BusAddress
    {
        private string m_protocolId;
        private string m_address;

        public BusAddress ()
        {
        }

        public BusAddress (string protocolId, string address)
        {
            this.m_protocolId = protocolId;
            this.m_address = address;
        }

        public string ProtocolId
        {
            get { return this.m_protocolId; }
            set { this.m_protocolId = value; }
        }

        public string Address
        {
            get { return this.m_address; }
            set { this.m_address = value; }
        }
    }
}
