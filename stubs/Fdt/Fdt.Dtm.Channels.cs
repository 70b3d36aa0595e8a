// Stand-in for the FDT standard's channel types (namespace Fdt.Dtm.Channels), written from the repo's callers.
using System;
using System.Runtime.Serialization;

namespace Fdt.Dtm.Channels
{
    [Serializable]
    [DataContract]
    public class CommunicationChannelInfo : FdtDatatype<CommunicationChannelInfo>
    {
        public CommunicationChannelInfo()
        {
            SupportedProtocols = new FdtList<BusCategory>();
        }

        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public FdtList<BusCategory> SupportedProtocols { get; set; }
    }

    /// <summary>
    /// The communication channels of a DTM.
    /// </summary>
    public interface IChannels
    {
        FdtList<CommunicationChannelInfo> CommunicationChannelInfos { get; }

        /// <summary>
        /// The channel with the given id, for the DTMs below it; null if there is none.
        /// </summary>
        Fdt.Frame.ICommunicationChannelProxy GetCommunicationChannel(string channelId);
    }
}
