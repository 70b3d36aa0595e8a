/*
 * Supplies the HART-specific parts of the shared protocol handling: a fixed protocol identifier
 * and name, reading a bus address from a bus information XML node, and a sort key for addresses.
 * MEF exports it as a single shared IProtocolHandler instance.
 */
using System;
using System.Xml;
using MelmeNix.Application.ExtensionLibrary;
using System.ComponentModel.Composition;

namespace MelmeNix.Application.HARTProtocolHandler
{
    [Export(typeof(IProtocolHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HartProtocolHandler : ProtocolHandlerBase
    {
        private readonly Guid _protocolId = new Guid("036d1498-387b-11d4-86e1-00e0987270b9");
        protected override Guid ProtocolId
        {
            get { return _protocolId; }
        }

        public override string GetProtocolName()
        {
            return "HART";
        }

        public override MelmeNix.Application.ExtensionLibrary.DefaultProtocolAddressHandler.BusAddress GetBusAddressesFromBusInformationNode(XmlNode node, XmlNamespaceManager namespaceManager)
        {
            // The dtmParam prefix must be registered in namespaceManager; without the SlaveAddress
            // child the method returns null.
            XmlElement slavenode = (XmlElement)node.SelectSingleNode("dtmParam:SlaveAddress", namespaceManager);

            if (slavenode != null)
            {
                // GetAttribute yields an empty string when slaveAddress is missing.
                return new MelmeNix.Application.ExtensionLibrary.DefaultProtocolAddressHandler.BusAddress(slavenode.OuterXml, slavenode.GetAttribute("slaveAddress"));
            }
            return null;
        }

        protected override string GetAddressForSorting(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return string.Empty;
            }

            int addressInt;
            // Numeric text such as "5" goes through ConvertIntegerToString; other text is returned
            // unchanged.
            if (int.TryParse(address, out addressInt))
            {
                return ConvertIntegerToString(addressInt);
            }

            return address;
        }
    }
}
