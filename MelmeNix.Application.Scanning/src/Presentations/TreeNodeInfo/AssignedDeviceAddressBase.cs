using System.Collections.Generic;
using Fdt.Dtm.Network;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Scanning.Presentations.TreeNodeInfo
{
    /// <summary>
    /// The address a scanned device was found at, in the forms the FDT versions set it in.
    /// </summary>
    public abstract class AssignedDeviceAddressBase
    {
        /// <summary>
        /// True when the display address names this address.
        /// </summary>
        public abstract bool DoesAddressMatch(string busAddressString);

        public abstract IEnumerable<Fdt1BusAddress> ToFdt1BusAddresses();

        public abstract IEnumerable<DeviceAddress> ToFdt2BusAddresses();

        public abstract IEnumerable<DeviceAddress> ToFdt3BusAddresses();
    }
}
