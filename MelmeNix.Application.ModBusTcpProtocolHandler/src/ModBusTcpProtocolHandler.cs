/*
 * Provides a shared, MEF-exported protocol handler for Modbus TCP that supplies a fixed protocol
 * id and display name, reads a bus address from DTM parameter XML, and prepares addresses for
 * sorting. The bus address comes from the first mb:ModbusTCP element under
 * dtmParam:UserDefinedBus, paired with its tcpAddress attribute.
 */
using System;
using System.ComponentModel.Composition;
using System.Xml;
using MelmeNix.Application.ExtensionLibrary;

namespace MelmeNix.Application.ModBusTcpProtocolHandler
{
    /// <summary>
    /// CreationPolicy.Shared makes one instance serve every importer of IProtocolHandler.
    /// </summary>
    [Export(typeof(IProtocolHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ModBusTcpProtocolHandler : ProtocolHandlerBase
    {
        private readonly Guid _protocolId = new Guid("59629a41-285f-11db-a98b-0800200c9a66");

        protected override Guid ProtocolId
        {
            get { return _protocolId; }
        }

        public override string GetProtocolName()
        {
            return "Modbus TCP";
        }

        public override DefaultProtocolAddressHandler.BusAddress GetBusAddressesFromBusInformationNode(XmlNode node, XmlNamespaceManager namespaceManager)
        {
            var userDefinedBus = node.SelectSingleNode("dtmParam:UserDefinedBus", namespaceManager);
            if (userDefinedBus != null)
            {
                var tmpBusAddressElem = (XmlElement) node.SelectSingleNode("dtmParam:UserDefinedBus", namespaceManager);

                if (tmpBusAddressElem != null)
                {
                    // GetElementsByTagName matches the qualified name, so the element's prefix in
                    // the XML must literally be mb.
                    var xmlElemsColl = tmpBusAddressElem.GetElementsByTagName("mb:ModbusTCP");
                    // With no matching element, itemAttribute stays null and the method returns
                    // null.
                    XmlAttributeCollection itemAttribute = xmlElemsColl.Count > 0 ? xmlElemsColl[0].Attributes : null;
                    if (itemAttribute != null)
                    {
                        var tcpAddress = itemAttribute["tcpAddress"].Value;
                        return new DefaultProtocolAddressHandler.BusAddress(xmlElemsColl[0].OuterXml, tcpAddress);
                    }
                }
            }
            return null;

        }

        protected override string GetAddressForSorting(string address)
        {
            // Null or empty addresses sort as an empty string instead of going through the base
            // custom sort.
            if (string.IsNullOrEmpty(address))
                return string.Empty;
            else
                return base.GetCustomAddressForSorting(address);
        }
    }
}
