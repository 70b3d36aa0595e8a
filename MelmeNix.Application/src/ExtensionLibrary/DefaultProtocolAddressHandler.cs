using System;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Application.ExtensionLibrary
{
    /// <summary>
    /// The address types that every protocol handler hands back.
    /// </summary>
    public static class DefaultProtocolAddressHandler
    {
        /// <summary>
        /// A bus address read from a bus information node: the XML of the element that holds it
        /// and the address itself.
        /// </summary>
        public class BusAddress
        {
            public BusAddress(string path, string address)
            {
                Path = path;
                Address = address;
            }

            public string Path { get; private set; }

            public string Address { get; private set; }
        }

        /// <summary>
        /// A bus address as shown and sorted, with the protocol data it was made from (the
        /// protocol XML of an FDT 1.2 device or the device address of an FDT 2 device).
        /// </summary>
        public class DefaultCustomBusAddress : ICustomBusAddress
        {
            public DefaultCustomBusAddress(Guid protocolId, string displayAddress, string sortAddress, FDTVersion fdtVersion, object protocolData)
            {
                ProtocolId = protocolId;
                DisplayAddress = displayAddress;
                SortAddress = sortAddress;
                FdtVersion = fdtVersion;
                ProtocolData = protocolData;
            }

            public Guid ProtocolId { get; private set; }

            public string DisplayAddress { get; private set; }

            public string SortAddress { get; private set; }

            public FDTVersion FdtVersion { get; private set; }

            public object ProtocolData { get; private set; }
        }
    }
}
