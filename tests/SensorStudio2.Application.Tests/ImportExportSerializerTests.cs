/*
 * Calls LoadImportData, a public static method on the serializer type, through reflection on a
 * temporary topology file. Each check asserts which exception type the method throws, by its type
 * name. The container holds only XmlDocumentHelper, and the constructor points the service locator
 * at it.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Services;
using Microsoft.Practices.Prism.MefExtensions;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// The topology XML files the import actions refuse (TopologyImportExportTests write and read the export's files).
    /// </summary>
    public class ImportExportSerializerTests : IDisposable
    {
        /// <summary>
        /// Looked up by name with throwOnError set, so a renamed type fails when the class loads.
        /// </summary>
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
        public void ImportRefusesNodesWithoutDeviceDataAndFilesOfAnotherKind()
        {
            // Two DTMNode elements in the expected schema, the second without a Dataset, are
            // expected to be refused for the missing dataset.
            File.WriteAllText(_file, "<FDT xmlns=\"x-schema:FDTTopologyImportExportSchema.xml\"><DTMNode><Dataset/></DTMNode><DTMNode/></FDT>");
            Assert.Equal("ImportFileNoDatasetException", Assert.ThrowsAny<Exception>(() => Call("LoadImportData", _file)).GetType().Name);

            // A root element other than FDT is expected to be refused as the wrong format.
            File.WriteAllText(_file, "<Project/>");
            Assert.Equal("ImportFileWrongFormatException", Assert.ThrowsAny<Exception>(() => Call("LoadImportData", _file)).GetType().Name);
        }

        private static object Call(string method, params object[] arguments)
        {
            try
            {
                // The target is null because the method is static.
                return Serializer.GetMethod(method, BindingFlags.Public | BindingFlags.Static).Invoke(null, arguments);
            }
            catch (TargetInvocationException exception)
            {
                // Rethrows the inner exception so ThrowsAny sees the serializer's own exception
                // type rather than the reflection wrapper.
                throw exception.InnerException;
            }
        }
    }
}
