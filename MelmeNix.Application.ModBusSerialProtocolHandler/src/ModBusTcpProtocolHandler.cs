namespace MelmeNix.Application.ModBusSerialProtocolHandler
{
    #region Using Directives

    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Xml;
    using MelmeNix.Application.ExtensionLibrary;

    #endregion

    /// <summary>
    /// Shared creation policy gives one instance for every importer of IProtocolHandler.
    /// </summary>
    [Export(typeof(IProtocolHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ModBusTcpProtocolHandler : ProtocolHandlerBase
    {
        #region Fields

        /// <summary>
        /// This fixed identifier identifies the protocol. It must stay the same for existing bus
        /// descriptions to keep matching.
        /// </summary>
        private readonly Guid _protocolId = new Guid("59629a40-285f-11db-a98b-0800200c9a66");

        #endregion

        #region Implementation of IProtocolHandler

        protected override Guid ProtocolId { get => _protocolId;}

        public override string GetProtocolName()
        {
            return "Modbus Serial";
        }

        public override DefaultProtocolAddressHandler.BusAddress GetBusAddressesFromBusInformationNode(XmlNode node, XmlNamespaceManager namespaceManager)
        {
            var protocolParameters = (XmlElement)node.SelectSingleNode("dtmParam:UserDefinedBus", namespaceManager);
            if (protocolParameters != null)
            {
                var serialstack = protocolParameters.GetElementsByTagName("mb:ModbusSerial");
                // This assumes at least one mb:ModbusSerial element exists under UserDefinedBus.
                var attributeCollection = serialstack[0].Attributes;

                if (attributeCollection != null)
                {
                    // The whole ModbusSerial element's XML is kept with the address. The
                    // slaveAddress attribute is expected to be present here.
                    return (new DefaultProtocolAddressHandler.BusAddress(serialstack[0].OuterXml,
                                                    attributeCollection["slaveAddress"].Value));
                }
            }

            // Null is returned when the node has no dtmParam:UserDefinedBus child.
            return null;
        }

        protected override string GetAddressForSorting(string address)
        {
            //Address might be empty string, e.g. if a default driver is used. Sorting the address makes no sense then at all.
            if (string.IsNullOrEmpty(address))
            {
                return string.Empty;
            }

            //According to the Modbus addressing specification the integer addresses range from 00 to 255.
            //(The Modbus PDU specification rather defines addresses ranging from 0000 to FFFF)
            //However to be on the safe side, the conversion function will never shorten the address.
            //Thus it will be sorted as if it was a large number, even if its value is actually lower.
            //-> No more expensive and error prone exception handling code inside necessary.
            int numericAddress;
            // Only input that parses as a plain invariant-culture integer is converted. Anything
            // else, such as a hex form or a value beyond Int32, is returned unchanged, so it sorts
            // as text.
            if (Int32.TryParse(address, NumberStyles.Integer, CultureInfo.InvariantCulture, out numericAddress))
            {
                return ConvertIntegerToString(numericAddress);
            }
            return address;

        }

        #endregion
    }

}
