// Stand-in for the FDT standard's frame interfaces (namespace Fdt.Frame), written from the repo's callers.
using System;
using System.Runtime.Serialization;

namespace Fdt.Frame
{
    /// <summary>
    /// Trace levels, combinable.
    /// </summary>
    [Flags]
    public enum TraceEventType
    {
        Critical = 1,
        Error = 2,
        Warning = 4,
        Information = 8,
        Verbose = 16
    }

    /// <summary>
    /// Trace sink the frame hands to a DTM.
    /// </summary>
    public interface ITrace
    {
    }

    /// <summary>
    /// The frame as a DTM sees it.
    /// </summary>
    public interface IFrame
    {
    }

    /// <summary>
    /// A DTM as the frame holds it.
    /// </summary>
    public interface IDtmProxy
    {
        Guid DtmSystemTag { get; }

        string DtmSystemGuiLabel { get; }

        Fdt.Dtm.TypeInfo DtmType { get; }

        Fdt.Dtm.DataAccess.IInstanceData InstanceData { get; }

        Fdt.Dtm.DataAccess.IDeviceData DeviceData { get; }

        Fdt.Dtm.Network.INetworkData NetworkData { get; }

        Fdt.Dtm.ProcessImage.IProcessData ProcessData { get; }
    }

    /// <summary>
    /// A communication channel as a DTM sees it.
    /// </summary>
    public interface ICommunicationChannelProxy
    {
        Fdt.Communication.ICommunication Communication { get; }

        Fdt.Communication.ISubscription Subscription { get; }
    }

    /// <summary>
    /// The user working with the frame.
    /// </summary>
    [Serializable]
    [DataContract]
    public class UserInfo : FdtDatatype<UserInfo>
    {
    }
}
