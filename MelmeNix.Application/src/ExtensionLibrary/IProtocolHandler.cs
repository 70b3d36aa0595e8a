using System;
using Fdt.Dtm.Network;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Application.ExtensionLibrary
{
    /// <summary>
    /// Handles the bus addresses of one field bus protocol. Each protocol's handler is exported
    /// through MEF and found by the protocol's id.
    /// </summary>
    public interface IProtocolHandler
    {
        bool Support(Guid protocolId);

        string GetProtocolName();

        ICustomBusAddress GetBusAddressForFdt1(Guid protocolId, string protocolXmlDocument);

        ICustomBusAddress GetBusAddressForFdt2(Guid protocolId, DeviceAddress deviceAddress);
    }
}
