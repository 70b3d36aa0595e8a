/*
 * Checks that each protocol handler found through MEF claims exactly one protocol id and turns FDT
 * 1.2 bus information XML and FDT 2 device addresses into a display address and a sort key.
 * ImportHandlers builds a fresh container from the handler assemblies on every call, so no handler
 * instance is shared between tests. Each row of Protocols drives one run of the theory, and the
 * facts reuse the rows' ids to check the import count and the refusal of foreign ids.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Fdt.Dtm.Network;
using MelmeNix.Application.ExtensionLibrary;
using Xunit;

namespace SensorStudio2.ProtocolsAndAccounts.Tests
{
    public class ProtocolHandlerTests
    {
        /// <summary>
        /// Spliced into the root element of every FDT 1.2 document built below, so that the
        /// dtmParam prefix used in each bus information node resolves to a declared namespace.
        /// </summary>
        private const string DtmParameter = "xmlns:dtmParam=\"x-schema:DTMParameterSchema.xml\"";

        // Protocol id, name, the content of the FDT 1.2 bus information node, its address and sort key,
        // an FDT 2 device address and its sort key.
        public static readonly object[][] Protocols =
        {
            new object[] { "036d1498-387b-11d4-86e1-00e0987270b9", "HART",
                "<dtmParam:SlaveAddress slaveAddress=\"5\"/>", "5", "0000000005", "15", "0000000015" },
            new object[] { "036d1497-387b-11d4-86e1-00e0987270b9", "Profibus DP/V0",
                "<dtmParam:MasterSlaveBus busAddress=\"12\"/>", "12", "0000000012", "Slave-A", "Slave-A" },
            new object[] { "036d1499-387b-11d4-86e1-00e0987270b9", "Profibus DP/V1",
                "<dtmParam:MasterSlaveBus busAddress=\"3\"/>", "3", "0000000003", "", "" },
            new object[] { "036d1691-387b-11d4-86e1-00e0987270b9", "FF H1",
                "<dtmParam:UserDefinedBus><ffh:ThisNode xmlns:ffh=\"x-schema:FdtFFH1ManagementSchema.xml\" thisNode=\"20\"/></dtmParam:UserDefinedBus>", "20", "0000000020", "248", "0000000248" },
            new object[] { "036d1692-387b-11d4-86e1-00e0987270b9", "FF HSE",
                "<dtmParam:UserDefinedBus><OperationalIPAddress xmlns:fftypes=\"x-schema:FDTDataTypesSchema.xml\" fftypes:ip=\"192.168.0.10\"/></dtmParam:UserDefinedBus>",
                "192.168.0.10", "0000000192.0000000168.0000000000.0000000010", "10.0.0.9", "0000000010.0000000000.0000000000.0000000009" },
            new object[] { "59629a40-285f-11db-a98b-0800200c9a66", "Modbus Serial",
                "<dtmParam:UserDefinedBus><mb:ModbusSerial xmlns:mb=\"x-schema:ModbusSchema.xml\" slaveAddress=\"7\"/></dtmParam:UserDefinedBus>", "7", "0000000007", "0x1F", "0x1F" },
            new object[] { "59629a41-285f-11db-a98b-0800200c9a66", "Modbus TCP",
                "<dtmParam:UserDefinedBus><mb:ModbusTCP xmlns:mb=\"x-schema:ModbusSchema.xml\" tcpAddress=\"10.0.0.10\"/></dtmParam:UserDefinedBus>",
                "10.0.0.10", "0000000010.0000000000.0000000000.0000000010", "10.0.0.9:502", "0000000010.0000000000.0000000000.0000000009:0000000502" },
        };

        /// <summary>
        /// The handler assemblies composed the way the application imports the handlers: every
        /// IProtocolHandler export (ProtocolHandlersManager's ImportMany).
        /// </summary>
        private static IProtocolHandler[] ImportHandlers()
        {
            // Each type is used only to find its assembly; the catalogue then exports every
            // IProtocolHandler those assemblies declare, not just the listed types.
            var catalogue = new AggregateCatalog(new[]
            {
                typeof(MelmeNix.Application.HARTProtocolHandler.HartProtocolHandler),
                typeof(MelmeNix.Application.ProfibusDPV0ProtocolHandler.ProfibusDpv0ProtocolHandler),
                typeof(MelmeNix.Application.ProfibusDPV1ProtocolHandler.ProfibusDpv1ProtocolHandler),
                typeof(MelmeNix.Application.FFH1ProtocolHandler.Ffh1ProtocolHandler),
                typeof(MelmeNix.Application.FFHSEProtocolHandler.FFHSEProtocolHandler),
                typeof(MelmeNix.Application.ModBusSerialProtocolHandler.ModBusTcpProtocolHandler),
                typeof(MelmeNix.Application.ModBusTcpProtocolHandler.ModBusTcpProtocolHandler),
            }.Select(type => new AssemblyCatalog(type.Assembly)));
            // ToArray copies the handlers out while the container is still alive, so the returned
            // array stays usable after the using block disposes the container.
            using (var container = new CompositionContainer(catalogue))
            {
                return container.GetExportedValues<IProtocolHandler>().ToArray();
            }
        }

        [Theory]
        [MemberData(nameof(Protocols))]
        public void HandlerTurnsBusInformationAndDeviceAddressIntoBusAddressAndSortKey(string protocol, string name,
            string busInformation, string address, string sortKey, string fdt2Address, string fdt2SortKey)
        {
            var protocolId = new Guid(protocol);
            // Single fails the test if no handler, or more than one handler, claims the id.
            var handler = ImportHandlers().Single(candidate => candidate.Support(protocolId));
            Assert.Equal(name, handler.GetProtocolName());

            // Wraps the row's node in an FDT root and a BusInformation element, the shape the
            // handler parses for an FDT 1.2 address.
            var fdt1 = handler.GetBusAddressForFdt1(protocolId,
                "<FDT " + DtmParameter + "><dtmParam:BusInformation>" + busInformation + "</dtmParam:BusInformation></FDT>");
            Assert.Equal(address, fdt1.DisplayAddress);
            Assert.Equal(sortKey, fdt1.SortAddress);

            // On the FDT 2 path the display address is expected to be the given address itself;
            // only the sort key is derived from it.
            var fdt2 = handler.GetBusAddressForFdt2(protocolId, new DeviceAddress { Address = fdt2Address });
            Assert.Equal(fdt2Address, fdt2.DisplayAddress);
            Assert.Equal(fdt2SortKey, fdt2.SortAddress);
        }

        [Fact]
        public void EveryHandlerIsImportedOnceAndRefusesOtherProtocols()
        {
            var handlers = ImportHandlers();
            var protocolIds = Protocols.Select(row => new Guid((string)row[0])).ToArray();
            // Matching the row count proves that no handler is imported twice and that none is
            // left out.
            Assert.Equal(protocolIds.Length, handlers.Length);
            Assert.All(protocolIds, protocolId => Assert.Single(handlers, handler => handler.Support(protocolId)));

            var hart = handlers.Single(handler => handler.Support(protocolIds[0]));
            // The HART handler, asked about the Profibus DP/V0 id from row 1, throws
            // InvalidDataException instead of producing an address.
            Assert.Throws<System.IO.InvalidDataException>(() => hart.GetBusAddressForFdt2(protocolIds[1], new DeviceAddress { Address = "1" }));
        }

        [Fact]
        public void NoAddressOfTheProtocolGivesAnEmptyAddress()
        {
            var protocolId = new Guid((string)Protocols[0][0]);
            var hart = ImportHandlers().Single(handler => handler.Support(protocolId));
            // A MasterSlaveBus node is the Profibus form, so the HART handler finds no
            // SlaveAddress and returns empty strings rather than throwing.
            var busAddress = hart.GetBusAddressForFdt1(protocolId,
                "<FDT " + DtmParameter + "><dtmParam:BusInformation><dtmParam:MasterSlaveBus busAddress=\"4\"/></dtmParam:BusInformation></FDT>");
            Assert.Equal(string.Empty, busAddress.DisplayAddress);
            Assert.Equal(string.Empty, busAddress.SortAddress);
        }
    }
}
