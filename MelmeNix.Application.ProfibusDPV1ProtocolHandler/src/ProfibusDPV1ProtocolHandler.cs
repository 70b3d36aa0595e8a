/*
 * Supplies the Profibus DP/V1 protocol identity and bus address handling as a single shared MEF
 * export. Both address builders reject any protocol id that Support does not accept. They then
 * pair the raw address with a sort key from GetAddressForSorting. The FDT1 path first extracts the
 * address from protocol XML, while the FDT2 path takes it directly from a DeviceAddress.
 */
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Application.ProfibusDPV1ProtocolHandler
{
    using Fdt.Local.Topology;

    using Fdt.Dtm.Network;

    using Fdt.Local;

    using MelmeNix.Application.ExtensionLibrary;

    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Xml;

    [Export(typeof(IProtocolHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProfibusDpv1ProtocolHandler : ProtocolHandlerBase
    {
        /// <summary>
        /// Constant identifier exposed through ProtocolId, so every instance reports the same
        /// protocol.
        /// </summary>
        private readonly Guid _protocolId = new Guid("036d1499-387b-11d4-86e1-00e0987270b9");
        protected override Guid ProtocolId
        {
            get
            {
                return _protocolId;
            }
        }

        public override String GetProtocolName()
        {
            return "Profibus DP/V1";
        }
        public override ICustomBusAddress GetBusAddressForFdt1(Guid protocolId, String protocolXmlDocument)
        {
            if (!Support(protocolId))
            {
                // The exception message holds only the parameter name, not the rejected value.
                throw new InvalidDataException("protocolId");
            }
            String address = GetBusAddressStringFromXml(protocolXmlDocument);
            String sortableAddress = GetAddressForSorting(address);
            return new DefaultProtocolAddressHandler.DefaultCustomBusAddress(protocolId, address, sortableAddress, FdtVersionForFDT1, protocolXmlDocument);
        }

        public override ICustomBusAddress GetBusAddressForFdt2(Guid protocolId, DeviceAddress deviceAddress)
        {
            if (!Support(protocolId))
            {
                throw new InvalidDataException("protocolId");
            }
            String sortableAddress = GetAddressForSorting(deviceAddress.Address);
            return new DefaultProtocolAddressHandler.DefaultCustomBusAddress(protocolId, deviceAddress.Address, sortableAddress, FdtVersionForFDT2, deviceAddress);
        }

        public override DefaultProtocolAddressHandler.BusAddress GetBusAddressesFromBusInformationNode(XmlNode node, XmlNamespaceManager namespaceManager)
        {
            // Only the first MasterSlaveBus element is read, and the dtmParam prefix must be
            // registered in namespaceManager or SelectSingleNode throws.
            var protocolNode = (XmlElement)node.SelectSingleNode("dtmParam:MasterSlaveBus", namespaceManager);
            if (protocolNode != null)
            {
                // A missing busAddress attribute gives an empty string here, not null.
                return new DefaultProtocolAddressHandler.BusAddress(protocolNode.OuterXml, protocolNode.GetAttribute("busAddress"));
            }

            // Null tells the caller that this node holds no master/slave bus entry.
            return null;
        }

        protected override String GetAddressForSorting(String address)
        {
            if(String.IsNullOrEmpty(address))
            {
                // Null and empty addresses both map to an empty sort key.
                return String.Empty;
            }
            int number;
            // Integer text such as "5" or "-3" goes through ConvertIntegerToString, while text
            // like "A1" is returned unchanged.
            if (Int32.TryParse(address, out number))
            {
                return ConvertIntegerToString(number);
            }

            return address;
        }
    }
}
