/*
 * Provides the FF H1 protocol handler, exported through MEF as one shared IProtocolHandler. It
 * supplies a fixed protocol identifier and name, reads a node address from user-defined bus XML,
 * and turns addresses into sort keys.
 */
using System;
using System.ComponentModel.Composition;
using System.Xml;
using MelmeNix.Application.ExtensionLibrary;
using static MelmeNix.Application.ExtensionLibrary.DefaultProtocolAddressHandler;

namespace MelmeNix.Application.FFH1ProtocolHandler
{
    [Export(typeof (IProtocolHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Ffh1ProtocolHandler : ProtocolHandlerBase
    {
        private readonly Guid _protocolId = new Guid("036d1691-387b-11d4-86e1-00e0987270b9");

        protected override Guid ProtocolId
        {
            get { return _protocolId; }
        }

        #region IProtocolHandler Member

        /// <summary>
        /// Return the name of the protocol.
        /// </summary>
        public override string GetProtocolName()
        {
            return "FF H1";
        }

        public override BusAddress GetBusAddressesFromBusInformationNode(
            XmlNode xmlUserDefinedBusNode, XmlNamespaceManager namespaceManager)
        {
            // Registers the ffh prefix on the caller's manager so the XPath below can resolve it;
            // the manager stays changed after this call.
            namespaceManager.AddNamespace("ffh", "x-schema:FdtFFH1ManagementSchema.xml");

            // The // path searches the whole document that holds the node, not only its subtree,
            // and takes the first match.
            var nodeWithAddress = xmlUserDefinedBusNode.SelectSingleNode("//ffh:ThisNode", namespaceManager);

            if (nodeWithAddress == null)
                return null;

            var thisNodeAddress = nodeWithAddress.Attributes["thisNode"].Value;

            return new BusAddress(xmlUserDefinedBusNode.OuterXml, thisNodeAddress);
        }

        /// <summary>
        /// Implementation of IProtocolHandler.GetAddsressForSorting.
        /// </summary>
        protected override string GetAddressForSorting(string address)
        {
            // Null and empty addresses both give an empty sort key.
            if (string.IsNullOrEmpty(address))
            {
                return string.Empty;
            }

            int addr;
            // Only text that parses as an int, such as "17", goes through ConvertIntegerToString;
            // text such as "0x11" fails the parse and is returned unchanged.
            if (int.TryParse(address, out addr))
            {
                return ConvertIntegerToString(addr);
            }

            return address;
        }

        #endregion
    }
}
