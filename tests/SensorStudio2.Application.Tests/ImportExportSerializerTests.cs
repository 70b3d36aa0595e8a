using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using CommonServiceLocator;
using Fdt;
using Fdt.Frame.ImportExport;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Services;
using Microsoft.Practices.Prism.MefExtensions;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// The topology XML files the export action writes and the import actions read.
    /// </summary>
    public class ImportExportSerializerTests : IDisposable
    {
        private static readonly Type Serializer = typeof(BaseAppEnvironment).Assembly.GetType("MelmeNix.Application.Actions.Misc.ImportExportSerializer", true);
        private readonly string _file = Path.Combine(Path.GetTempPath(), "Topology-" + Guid.NewGuid().ToString("N") + ".xml");
        private readonly CompositionContainer _container = new CompositionContainer(new TypeCatalog(typeof(XmlDocumentHelper)));

        public ImportExportSerializerTests()
        {
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(_container));
        }

        public void Dispose()
        {
            _container.Dispose();
            File.Delete(_file);
        }

        [Fact]
        public void AnExportedTopologyIsReadBackWithItsChildrenAndDeviceData()
        {
            Guid gateway = Guid.NewGuid(), device = Guid.NewGuid();
            var channel = new CommunicationChannelNode { Id = "C1", Label = "Channel 1", ChildDtmNodes = new FdtList<DtmNode> { Node(device, "Pump A", "<Data/>") } };
            var root = Node(gateway, "Gateway", "<Gateway/>");
            root.ChannelNodes = new FdtList<CommunicationChannelNode> { channel };
            var exported = new TopologyImportExport { SourceInfo = new SourceInfo { Id = "S", Label = "Frame" }, DtmNodes = new FdtList<DtmNode> { root } };

            Call("SaveExportedData", exported, _file);
            var imported = (TopologyImportExport)Call("LoadImportData", _file);

            var importedRoot = Assert.IsType<Fdt1DtmNode>(Assert.Single(imported.DtmNodes));
            Assert.Equal(gateway, importedRoot.DtmSystemTag);
            Assert.Equal("<Gateway/>", importedRoot.Dataset);
            var importedDevice = Assert.IsType<Fdt1DtmNode>(Assert.Single(Assert.Single(importedRoot.ChannelNodes).ChildDtmNodes));
            Assert.Equal(new object[] { device, "Pump A", "<Data/>" }, new object[] { importedDevice.DtmSystemTag, importedDevice.DtmSystemGuiLabel, importedDevice.Dataset });
        }

        [Fact]
        public void ImportRefusesNodesWithoutDeviceDataAndFilesOfAnotherKind()
        {
            File.WriteAllText(_file, "<FDT xmlns=\"x-schema:FDTTopologyImportExportSchema.xml\"><DTMNode><Dataset/></DTMNode><DTMNode/></FDT>");
            Assert.Equal("ImportFileNoDatasetException", Assert.ThrowsAny<Exception>(() => Call("LoadImportData", _file)).GetType().Name);

            File.WriteAllText(_file, "<Project/>");
            Assert.Equal("ImportFileWrongFormatException", Assert.ThrowsAny<Exception>(() => Call("LoadImportData", _file)).GetType().Name);
        }

        private static Fdt1DtmNode Node(Guid systemTag, string label, string dataset)
        {
            return new Fdt1DtmNode { DtmSystemTag = systemTag, DtmSystemGuiLabel = label, Dataset = dataset };
        }

        private static object Call(string method, params object[] arguments)
        {
            try
            {
                return Serializer.GetMethod(method, BindingFlags.Public | BindingFlags.Static).Invoke(null, arguments);
            }
            catch (TargetInvocationException exception)
            {
                throw exception.InnerException;
            }
        }
    }
}
