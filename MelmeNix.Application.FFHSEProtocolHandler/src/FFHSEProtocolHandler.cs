/*
 * Supplies FF HSE handling to the extension library as one shared MEF export: a fixed protocol id
 * and name, an operational IP address read from bus information XML, and sorting keys for
 * addresses. The XML lookup stops and returns null at the first missing element or attribute.
 */
using System;
using System.ComponentModel.Composition;
using System.Xml;
using MelmeNix.Application.ExtensionLibrary;

namespace MelmeNix.Application.FFHSEProtocolHandler
{
    /// <summary>
    /// Type for default protocol adress handler for FF HSE devices
    /// </summary>
    [Export(typeof(IProtocolHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FFHSEProtocolHandler : ProtocolHandlerBase
    {
        /// <summary>
        /// Fixed identifier exposed through ProtocolId.
        /// </summary>
        private readonly Guid _protocolId = new Guid("036d1692-387b-11d4-86e1-00e0987270b9");

        protected override Guid ProtocolId
        {
            get { return _protocolId; }
        }

        public override String GetProtocolName()
        {
            return "FF HSE";
        }

        public override DefaultProtocolAddressHandler.BusAddress GetBusAddressesFromBusInformationNode(XmlNode node, XmlNamespaceManager namespaceManager)
        {
            XmlElement userDefinedBusNode = (XmlElement)node.SelectSingleNode("dtmParam:UserDefinedBus", namespaceManager);
            if (userDefinedBusNode == null)
            {
                return null;
            }

            // GetElementsByTagName searches all descendants, not only direct children, and only
            // the first match is used.
            XmlNodeList operationalIPList = userDefinedBusNode.GetElementsByTagName("OperationalIPAddress");
            if (operationalIPList.Count == 0)
            {
                return null;
            }

            XmlAttributeCollection attributeCollection = operationalIPList[0].Attributes;

            // The indexer matches the attribute's qualified name, so the prefix must be written as
            // fftypes in the XML.
            if (attributeCollection == null || attributeCollection["fftypes:ip"] == null)
            {
                return null;
            }

            string operationalAddress = attributeCollection["fftypes:ip"].Value;

            // The address keeps the element's full markup alongside the bare IP text.
            return new DefaultProtocolAddressHandler.BusAddress(operationalIPList[0].OuterXml, operationalAddress);
        }

        protected override String GetAddressForSorting(string address)
        {
            // Null or empty addresses get an empty key without calling GetCustomAddressForSorting.
            if (string.IsNullOrEmpty(address))
            {
                return string.Empty;
            }

            // this method sorts according to the user defined address
            return GetCustomAddressForSorting(address);
        }
    }
}
