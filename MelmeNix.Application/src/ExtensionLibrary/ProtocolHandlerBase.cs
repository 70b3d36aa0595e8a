using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Fdt.Dtm.Network;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Application.ExtensionLibrary
{
    /// <summary>
    /// Base of the protocol handlers: reads the bus address from an FDT 1.2 protocol XML document
    /// or an FDT 2 device address and makes the key the address is sorted by.
    /// </summary>
    public abstract class ProtocolHandlerBase : IProtocolHandler
    {
        /// <summary>
        /// Namespace of the FDT 1.2 DTM parameter schema, bound to the prefix "dtmParam".
        /// </summary>
        private const string DtmParameterNamespace = "x-schema:DTMParameterSchema.xml";

        /// <summary>
        /// Width of a numeric sort key: every Int32 value fits, so numbers sort by value.
        /// </summary>
        private const int SortKeyWidth = 10;

        protected abstract Guid ProtocolId { get; }

        protected static FDTVersion FdtVersionForFDT1
        {
            get { return FDTVersion.FdtVersion12; }
        }

        protected static FDTVersion FdtVersionForFDT2
        {
            get { return FDTVersion.FdtVersion2; }
        }

        public bool Support(Guid protocolId)
        {
            return protocolId == ProtocolId;
        }

        public abstract string GetProtocolName();

        public virtual ICustomBusAddress GetBusAddressForFdt1(Guid protocolId, string protocolXmlDocument)
        {
            if (!Support(protocolId))
            {
                throw new InvalidDataException("protocolId");
            }
            string address = GetBusAddressStringFromXml(protocolXmlDocument);
            return new DefaultProtocolAddressHandler.DefaultCustomBusAddress(protocolId, address, GetAddressForSorting(address), FdtVersionForFDT1, protocolXmlDocument);
        }

        public virtual ICustomBusAddress GetBusAddressForFdt2(Guid protocolId, DeviceAddress deviceAddress)
        {
            if (!Support(protocolId))
            {
                throw new InvalidDataException("protocolId");
            }
            return new DefaultProtocolAddressHandler.DefaultCustomBusAddress(protocolId, deviceAddress.Address, GetAddressForSorting(deviceAddress.Address), FdtVersionForFDT2, deviceAddress);
        }

        /// <summary>
        /// Reads the address from the bus information node of the protocol XML; null when the
        /// node holds no address of this protocol.
        /// </summary>
        public abstract DefaultProtocolAddressHandler.BusAddress GetBusAddressesFromBusInformationNode(XmlNode node, XmlNamespaceManager namespaceManager);

        protected abstract string GetAddressForSorting(string address);

        /// <summary>
        /// The address of the document's dtmParam:BusInformation node, or an empty string when
        /// the document has no such node or the node no address.
        /// </summary>
        protected string GetBusAddressStringFromXml(string protocolXmlDocument)
        {
            var document = new XmlDocument();
            document.LoadXml(protocolXmlDocument);
            var namespaceManager = new XmlNamespaceManager(document.NameTable);
            namespaceManager.AddNamespace("dtmParam", DtmParameterNamespace);
            var busInformationNode = document.SelectSingleNode("//dtmParam:BusInformation", namespaceManager);
            if (busInformationNode == null)
            {
                return string.Empty;
            }
            var busAddress = GetBusAddressesFromBusInformationNode(busInformationNode, namespaceManager);
            return busAddress == null ? string.Empty : busAddress.Address;
        }

        /// <summary>
        /// Pads the number with leading zeros to a fixed width; never shortens it.
        /// </summary>
        protected static string ConvertIntegerToString(int number)
        {
            return number.ToString("D" + SortKeyWidth, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sort key of an address made of numbers and separators (an IP address): each run of
        /// digits is padded, so "10.0.0.9" sorts before "10.0.0.10".
        /// </summary>
        protected string GetCustomAddressForSorting(string address)
        {
            return Regex.Replace(address, "[0-9]+", match => match.Value.PadLeft(SortKeyWidth, '0'));
        }
    }
}
