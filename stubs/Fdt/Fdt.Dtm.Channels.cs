// Stand-in for the FDT standard's channel types (namespace Fdt.Dtm.Channels), written from the repo's callers.
using System;
using System.Runtime.Serialization;

namespace Fdt.Dtm.Channels
{
    [Serializable]
    [DataContract]
    public class CommunicationChannelInfo : FdtDatatype<CommunicationChannelInfo>
    {
    }

    public interface IChannels
    {
        FdtList<CommunicationChannelInfo> CommunicationChannelInfos { get; }
    }
}
