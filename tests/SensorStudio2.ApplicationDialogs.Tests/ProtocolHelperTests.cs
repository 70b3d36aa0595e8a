/*
 * Checks how ProtocolHelper formats a channel's protocols. The helper is composed by MEF with the
 * application's catalogue and FDT container services, which are taken from its assembly by name.
 * The constructor starts the container service on a configuration pointing at the DTMs directory
 * and a per-instance catalog file. It then fills the catalogue read-write and waits for the
 * update, so every test sees a complete catalogue. Exceptions handed to the exception service are
 * recorded, so the test can check that setup raised none. Dispose releases the catalogue and the
 * runtime frame before the file is deleted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using MelmeNix.Application.ApplicationDialogs.ViewModel;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using CommonServiceLocator;
using Microsoft.Practices.Prism.MefExtensions;
using Xunit;

namespace SensorStudio2.ApplicationDialogs.Tests
{
    /// <summary>
    /// The protocol column of the DTM channel dialogs: 076's protocol helper, composed by MEF, asks the
    /// runtime's device catalogue (filled from the stand-in DTM pair in bin/DTMs) for the channel's protocols.
    /// </summary>
    public class ProtocolHelperTests : IDisposable
    {
        /// <summary>
        /// The test expects the catalogue to list a protocol with this id under the name "HART".
        /// </summary>
        private static readonly BusProtocol StandInBus = new BusProtocol(new Guid("036d1498-387b-11d4-86e1-00e0987270b9"), "HART");
        /// <summary>
        /// A fresh temp file per test instance, deleted in Dispose.
        /// </summary>
        private readonly string _catalogFile = Path.Combine(Path.GetTempPath(), "DtmCatalog-" + Guid.NewGuid().ToString("N") + ".xml");
        private readonly CompositionContainer _container;
        private readonly RecordingExceptionService _exceptions = new RecordingExceptionService();

        public ProtocolHelperTests()
        {
            var application = typeof(BaseAppEnvironment).Assembly;
            // Only these three types are parts; every other import is met by the exported values
            // below.
            _container = new CompositionContainer(new TypeCatalog(
                typeof(ProtocolHelper),
                application.GetType("MelmeNix.Application.Services.CatalogueService", true),
                application.GetType("MelmeNix.Application.Services.FDTContainerService", true)));
            // Services of the WPF host and of parts above 078 that the catalogue imports.
            var batch = new CompositionBatch();
            batch.AddExportedValue<IProjectPersistence>(null);
            batch.AddExportedValue<IExceptionService>(_exceptions);
            // Device types are identified by their catalogue name.
            batch.AddExportedValue<IDeviceTypeIdentificationHelper>(new NameIdentificationHelper());
            batch.AddExportedValue<ILoggingService>(null);
            batch.AddExportedValue<ILogEventListener>("LogEventListener", null);
            batch.AddExportedValue<IOEMSettings>(null);
            _container.Compose(batch);
            // Process-wide: the locator now resolves through this container.
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(_container));

            string dtms = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DTMs");
            // The configuration gives the DTMs directory beside the test binaries and this
            // instance's catalog file.
            _container.GetExportedValue<IFDTCONTAINERService>().Initialize("<configuration><appSettings><directorypaths>"
                + "<add key=\"DTMs\" value=\"" + dtms + "\"/><add key=\"DTMCatalog\" value=\"" + _catalogFile + "\"/>"
                + "</directorypaths></appSettings></configuration>", false);
            var catalogue = _container.GetExportedValue<IDtmCatalogueService>();
            catalogue.AccessMode = DataAccessModeEnum.ReadWrite;
            catalogue.Update();
            // Blocks until the update has finished, so the catalogue is complete before any test
            // reads it.
            catalogue.WaitForCatalogUpdating();
        }

        public void Dispose()
        {
            // The catalogue is disposed before the runtime frame.
            _container.GetExportedValue<IDtmCatalogueService>().Dispose();
            _container.GetExportedValue<IFDTCONTAINERService>().RuntimeFrame.DisposeRequest(true);
            _container.Dispose();
            File.Delete(_catalogFile);
        }

        [Fact]
        public void ChannelProtocolsAreShownByTheirCatalogueNames()
        {
            // Nothing may have been handed to the exception service during setup.
            Assert.Empty(_exceptions.Exceptions);
            var helper = _container.GetExportedValue<IProtocolHelper>();
            var otherBus = new BusProtocol(Guid.NewGuid(), "Not installed");
            // The catalogue handle is disposed once the checks are done.
            using (IDTMCatalog catalog = _container.GetExportedValue<IDtmCatalogueService>().Catalogue)
            {
                Assert.Equal("HART", helper.FormatProtocolList(catalog, new[] { StandInBus }));
                // Several protocols are asked for with one OR filter; one the catalogue lacks is left out.
                Assert.Equal("HART", helper.FormatProtocolList(catalog, new[] { otherBus, StandInBus }));
                // With no installed protocol found, the result is an empty string, not null.
                Assert.Equal(string.Empty, helper.FormatProtocolList(catalog, new[] { otherBus }));
            }
        }

        private sealed class RecordingExceptionService : IExceptionService
        {
            /// <summary>
            /// Filled by HandleException in call order; read by the test.
            /// </summary>
            public List<Exception> Exceptions { get; } = new List<Exception>();

            public void HandleException(Exception exception) => Exceptions.Add(exception);
        }

        private sealed class NameIdentificationHelper : IDeviceTypeIdentificationHelper
        {
            /// <summary>
            /// Each overload identifies a device type by its Name.
            /// </summary>
            public string GetDeviceTypeIdentifier(IDeviceTypeInfoEntry deviceTypeInfo) => deviceTypeInfo.Name;

            public string GetDeviceTypeIdentifier(IDTMListItem dtmListItem) => dtmListItem.DTMTypeInfo.Name;

            public string GetDeviceTypeIdentifier(ITypeInfoProvider typeInfoProvider) => typeInfoProvider.Name;
        }
    }
}
