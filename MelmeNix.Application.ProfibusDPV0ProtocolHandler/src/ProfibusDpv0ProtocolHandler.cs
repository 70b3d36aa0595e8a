/*
 * Supplies the protocol-specific parts of a protocol handler that MEF exports as one shared
 * instance: a fixed protocol identifier, a display name, reading a bus address from an XML
 * bus-information node, and a sort key for addresses.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.ExtensionLibrary;
using System.Xml;

namespace MelmeNix.Application.ProfibusDPV0ProtocolHandler
{
    [Export(typeof(IProtocolHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProfibusDpv0ProtocolHandler : ProtocolHandlerBase
    {
        private readonly Guid _protocolId = new Guid("036d1497-387b-11d4-86e1-00e0987270b9");

        protected override Guid ProtocolId
        {
            get { return _protocolId; }
        }

        public override string GetProtocolName()
        {
            return @"Profibus DP/V0";
        }

        public override DefaultProtocolAddressHandler.BusAddress GetBusAddressesFromBusInformationNode(XmlNode node, XmlNamespaceManager namespaceManager)
        {
            var rslLogix500Node =
                (XmlElement) node.SelectSingleNode("dtmParam:MasterSlaveBus", namespaceManager);
            if (rslLogix500Node != null)
            {
                // The element's full XML markup serves as the path, paired with its busAddress
                // attribute.
                var path = rslLogix500Node.OuterXml;
                var address = rslLogix500Node.GetAttribute("busAddress");
                return new DefaultProtocolAddressHandler.BusAddress(path, address);
            }

            // Null means the node has no MasterSlaveBus child in the dtmParam namespace.
            return null;
        }

        protected override string GetAddressForSorting(string address)
        {
            // Null and empty addresses both give an empty key.
            if (string.IsNullOrEmpty(address))
            {
                return string.Empty;
            }

            int intAddress;
            // An integer address such as "12" goes through the base-class ConvertIntegerToString;
            // text such as "A1" is returned unchanged.
            if (int.TryParse(address, out intAddress))
            {
                return ConvertIntegerToString(intAddress);
            }

            return address;
        }
    }
}
