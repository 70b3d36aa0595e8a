/*
 * Feeds hand-built FDT 1 export XML strings to ExportXmlConverter and checks the import data it
 * builds: root DTM nodes, their channels, and the child nodes under each channel. The DtmInfo
 * helper builds one DtmInfo element with its Instance content and any nested children, so each
 * test can nest gateways and devices. The tests also cover conversion failure and DTMs that are
 * skipped.
 */
using System;
using System.Linq;
using Fdt.Frame.ImportExport;
using SydaRio.FdtContainer.ExportXmlConverters;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    public class ExportXmlConverterTests
    {
        /// <summary>
        /// Binds the Fdt, FdtCfg and FdtInfo prefixes used by every element in the test documents.
        /// </summary>
        private const string Namespaces = "xmlns:Fdt=\"http://www.prostep.org/fdt/schema/FdtApplicationDataInterchange\" xmlns:FdtCfg=\"http://www.prostep.org/fdt/schema/FdtCfg\" xmlns:FdtInfo=\"http://www.prostep.org/fdt/schema/FdtInfo\"";

        /// <summary>
        /// The label fills the Label attribute, the DTMInfo name and the Descriptor id, so one
        /// string identifies the node in every check.
        /// </summary>
        private static string DtmInfo(Guid systemTag, string label, string children)
        {
            return "<FdtCfg:DtmInfo Label=\"" + label + "\" DtmSystemTag=\"" + systemTag + "\">"
                + "<FdtCfg:Instance><FdtInfo:DTMInfo name=\"" + label + "\"/><FdtCfg:Descriptor id=\"" + label + "\"/></FdtCfg:Instance>"
                + children + "</FdtCfg:DtmInfo>";
        }

        [Fact]
        public void ConvertsAnFdt1ExportIntoNodesWithChannelsAndChildren()
        {
            Guid gateway = Guid.NewGuid(), device = Guid.NewGuid();
            // One channel with IdentificationKey, Label and Descriptor, holding a single child
            // device.
            string channels = "<FdtCfg:Channels><FdtCfg:Channel IdentificationKey=\"C1\" Label=\"Channel 1\" Descriptor=\"bus\">"
                + "<FdtCfg:ListOfChildDTMInfos>" + DtmInfo(device, "Device", string.Empty) + "</FdtCfg:ListOfChildDTMInfos>"
                + "</FdtCfg:Channel></FdtCfg:Channels>";
            // The gateway's DtmInfo sits directly under SourceInfo, whose TcrId becomes the source
            // id.
            string export = "<Fdt:Data " + Namespaces + "><FdtCfg:SourceInfo TcrId=\"frame-1\" Label=\"Old frame\">"
                + DtmInfo(gateway, "Gateway", channels) + "</FdtCfg:SourceInfo></Fdt:Data>";
            IExportXmlConverter converter = new ExportXmlConverter();

            Assert.True(converter.ConvertFdt1ExportXmlToFdt3ImportData(export));

            TopologyImportExport data = converter.ImportData;
            Assert.Equal("frame-1", data.SourceInfo.Id);
            // The cast to Fdt1DtmNode gives access to the raw DtmInfoXml and Dataset strings.
            var root = (Fdt1DtmNode)Assert.Single(data.DtmNodes);
            Assert.Equal(gateway, root.DtmSystemTag);
            // DtmInfoXml is expected to carry the DTMInfo element, and Dataset the Descriptor.
            Assert.Contains("DTMInfo", root.DtmInfoXml);
            Assert.Contains("Descriptor", root.Dataset);
            CommunicationChannelNode channel = Assert.Single(root.ChannelNodes);
            // IdentificationKey maps to Id, and Label and Descriptor keep their names.
            Assert.Equal(new[] { "C1", "Channel 1", "bus" }, new[] { channel.Id, channel.Label, channel.Descriptor });
            Assert.Equal("Device", Assert.Single(channel.ChildDtmNodes).DtmSystemGuiLabel);
        }

        [Fact]
        public void ChildDevicesOfDevicesInAWrapperElementAreNotTakenAsRoots()
        {
            // This channel has no IdentificationKey, and the conversion is still expected to
            // succeed.
            string channels = "<FdtCfg:Channels><FdtCfg:Channel Label=\"Channel 1\" Descriptor=\"bus\"><FdtCfg:ListOfChildDTMInfos>"
                + DtmInfo(Guid.NewGuid(), "Device", string.Empty) + "</FdtCfg:ListOfChildDTMInfos></FdtCfg:Channel></FdtCfg:Channels>";
            // The DtmInfos wrapper holds the gateway; its nested device must not be collected as a
            // second root.
            string export = "<Fdt:Data " + Namespaces + "><FdtCfg:SourceInfo TcrId=\"1\" Label=\"L\"><FdtCfg:DtmInfos>"
                + DtmInfo(Guid.NewGuid(), "Gateway", channels) + "</FdtCfg:DtmInfos></FdtCfg:SourceInfo></Fdt:Data>";
            IExportXmlConverter converter = new ExportXmlConverter();

            Assert.True(converter.ConvertFdt1ExportXmlToFdt3ImportData(export));

            Assert.Equal("Gateway", Assert.Single(converter.ImportData.DtmNodes).DtmSystemGuiLabel);
        }

        [Fact]
        public void FailsWhenARequiredAttributeIsMissingAndSkipsDtmsWithoutDtmInfo()
        {
            IExportXmlConverter converter = new ExportXmlConverter();
            // SourceInfo without TcrId makes the conversion return false.
            Assert.False(converter.ConvertFdt1ExportXmlToFdt3ImportData("<Fdt:Data " + Namespaces + "><FdtCfg:SourceInfo Label=\"no id\"/></Fdt:Data>"));

            // The same converter is reused; a DtmInfo with no Instance child is skipped, and with
            // no nodes left DtmNodes is null rather than empty.
            string withoutInfo = "<Fdt:Data " + Namespaces + "><FdtCfg:SourceInfo TcrId=\"1\" Label=\"L\"><FdtCfg:DtmInfo Label=\"x\" DtmSystemTag=\"" + Guid.NewGuid() + "\"/></FdtCfg:SourceInfo></Fdt:Data>";
            Assert.True(converter.ConvertFdt1ExportXmlToFdt3ImportData(withoutInfo));
            Assert.Null(converter.ImportData.DtmNodes);
        }
    }
}
