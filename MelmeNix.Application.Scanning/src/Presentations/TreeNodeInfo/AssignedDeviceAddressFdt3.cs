/*
 * Wraps one DeviceAddress found by a scan and offers it in each form the base class asks for: a
 * text match, a single FDT 1 bus address built from its text, and the same DeviceAddress object,
 * unchanged, as both the FDT 2 and the FDT 3 form.
 */
using System;
using System.Collections.Generic;
using Fdt.Dtm.Network;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Scanning.Presentations.TreeNodeInfo
{
    /// <summary>
    /// The address of a device an FDT 2 or FDT 3 scan found.
    /// </summary>
    public class AssignedDeviceAddressFdt3 : AssignedDeviceAddressBase
    {
        private readonly DeviceAddress _address;

        public AssignedDeviceAddressFdt3(DeviceAddress address)
        {
            _address = address;
        }

        public override bool DoesAddressMatch(string busAddressString)
        {
            // Null on either side counts as empty and surrounding spaces are trimmed, so " 5 "
            // matches "5", and a null address matches null or a blank string.
            return string.Equals((_address.Address ?? string.Empty).Trim(), (busAddressString ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase);
        }

        public override IEnumerable<Fdt1BusAddress> ToFdt1BusAddresses()
        {
            // The FDT 1 form gets only the address text; nothing else of the DeviceAddress is
            // passed to it.
            return new[] { new Fdt1BusAddress(_address.Address) };
        }

        public override IEnumerable<DeviceAddress> ToFdt2BusAddresses()
        {
            return new[] { _address };
        }

        public override IEnumerable<DeviceAddress> ToFdt3BusAddresses()
        {
            return new[] { _address };
        }
    }
}
