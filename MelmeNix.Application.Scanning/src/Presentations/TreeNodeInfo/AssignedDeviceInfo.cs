using System;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Scanning.Presentations.TreeNodeInfo
{
    /// <summary>
    /// A scanned device chosen to be added to the project: the device type, the node and channel
    /// it goes below, its protocol and its address.
    /// </summary>
    public class AssignedDeviceInfo
    {
        public IDeviceTypeInfoEntry DeviceTypeInfo { get; set; }

        public IDeviceIdentificationEntry DeviceIdentification { get; set; }

        public AssignedDeviceAddressBase AssignedDeviceAddress { get; set; }

        public ICommChannelProxy Proxy { get; set; }

        public Guid ProtocolId { get; set; }

        public IProjectNode Node { get; set; }
    }
}
