// Stand-in for the FDT standard's network types (namespace Fdt.Dtm.Network), written from the repo's callers.
using System;
using System.Runtime.Serialization;

namespace Fdt.Dtm.Network
{
    /// <summary>
    /// A device's address on a bus.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DeviceAddress : FdtDatatype<DeviceAddress>
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Address { get; set; }
    }

    /// <summary>
    /// The addresses of a device for one protocol.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AddressInfo : FdtDatatype<AddressInfo>
    {
        public AddressInfo()
        {
            DeviceAddresses = new FdtList<DeviceAddress>();
        }

        [DataMember]
        public Guid ProtocolId { get; set; }

        [DataMember]
        public FdtList<DeviceAddress> DeviceAddresses { get; set; }
    }

    /// <summary>
    /// The address a parent DTM shall give one of its child DTMs.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DeviceAddressInfo : FdtDatatype<DeviceAddressInfo>
    {
        public DeviceAddressInfo()
        {
        }

        public DeviceAddressInfo(Guid childSystemTag)
        {
            ChildSystemTag = childSystemTag;
        }

        [DataMember]
        public Guid ChildSystemTag { get; set; }

        [DataMember]
        public DeviceAddress Address { get; set; }

        [DataMember]
        public Guid ProtocolId { get; set; }
    }

    [Serializable]
    [DataContract]
    [KnownType(typeof(NetworkData))]
    public class NetworkDataItem : FdtDatatype<NetworkDataItem>
    {
    }

    [Serializable]
    [DataContract]
    public class NetworkData : NetworkDataItem
    {
        [DataMember]
        public int Id { get; set; }
    }

    [Serializable]
    [DataContract]
    public class NetworkDataInfo : FdtDatatype<NetworkDataInfo>
    {
        public NetworkDataInfo()
        {
            NetworkDataItems = new FdtList<NetworkDataItem>();
        }

        [DataMember]
        public FdtList<NetworkDataItem> NetworkDataItems { get; set; }
    }

    /// <summary>
    /// Network data of a DTM.
    /// </summary>
    public interface INetworkData
    {
        NetworkDataInfo GetNetworkDataInfo(Guid protocolId);

        AddressInfo GetAddressInfo(Guid protocolId);

        void SetAddressInfo(AddressInfo addressInfo);

        void SetNetworkData(NetworkData networkData);
    }

    public interface INetworkInfoValidation
    {
    }

    /// <summary>
    /// Identification of a scanned device.
    /// </summary>
    public interface IScanIdentificationInfo
    {
    }
}
