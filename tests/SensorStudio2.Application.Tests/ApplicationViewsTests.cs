/*
 * Composes, in a MEF container built anew for each test, the catalogue service, the runtime frame
 * service and the protocol services together with the protocol handler assemblies, then checks the
 * protocol name, DTM folder and classification name each service gives. Compose builds the
 * container, supplies fixed exports for the imports these services need, points the common service
 * locator at the container and initializes the runtime frame against a temporary catalogue file.
 * Local test types stand in for localization (every resource comes back as its key), device-type
 * identification (by name) and protocol entries. Dispose releases the catalogue, the runtime frame
 * and the container before deleting the catalogue file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using MelmeNix.Application.ApplicationViews.Service;
using MelmeNix.Application.ApplicationViews.ServiceInterface;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using Microsoft.Practices.Prism.MefExtensions;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// The services behind the device catalogue and the DTM info panel (077), composed by MEF with the catalogue
    /// service, the runtime frame and the seven protocol handler assemblies. The view models themselves don't load
    /// under Mono: the DTM info service imports the desktop frame manager, whose interface names WPF's Window.
    /// </summary>
    public class ApplicationViewsTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own uniquely named
        /// catalogue file in the temp folder.
        /// </summary>
        private readonly string _catalogFile = Path.Combine(Path.GetTempPath(), "DtmCatalog-" + Guid.NewGuid().ToString("N") + ".xml");
        /// <summary>
        /// Exceptions passed to the RecordingExceptionService exported in Compose land here, and
        /// tests expect the list to stay empty.
        /// </summary>
        private readonly List<Exception> _handledExceptions = new List<Exception>();
        private CompositionContainer _container;

        /// <summary>
        /// Every test calls Compose first, so _container is set when xUnit disposes; the catalogue
        /// file is deleted only after the services that use it have been released.
        /// </summary>
        public void Dispose()
        {
            _container.GetExportedValue<IDtmCatalogueService>().Dispose();
            _container.GetExportedValue<IFDTCONTAINERService>().RuntimeFrame.DisposeRequest(true);
            _container.Dispose();
            File.Delete(_catalogFile);
        }

        [Fact]
        public void CatalogueNamesEachDeviceTypesProtocolsAndTheFolderOfItsFdt2Dtm()
        {
            IDtmCatalogueService catalogue = Compose();
            // The access mode is set before Update, and the query runs only after
            // WaitForCatalogUpdating returns.
            catalogue.AccessMode = DataAccessModeEnum.ReadWrite;
            catalogue.Update();
            catalogue.WaitForCatalogUpdating();

            var protocolValueService = _container.GetExportedValue<IProtocolValueService>();
            var deviceTypes = catalogue.QueryForDeviceType(string.Empty, "DTMType");
            Assert.Equal(2, deviceTypes.Length);
            Assert.Empty(_handledExceptions);
            string dtms = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DTMs");
            foreach (IDeviceTypeInfoEntry deviceType in deviceTypes)
            {
                // The stand-in DTMs speak HART: the HART handler's name is shown.
                Assert.Equal("HART", protocolValueService.GetProtocolValue(deviceType));
                // Both paths go through GetFullPath so relative segments do not make equal folders
                // compare unequal.
                Assert.Equal(Path.GetFullPath(dtms), Path.GetFullPath(FdtHelper.GetFdt2ExecutablePath(deviceType.DTM)));
            }
        }

        [Fact]
        public void ProtocolNamesComeFromTheHandlerThenTheWellKnownTableThenTheEntry()
        {
            Compose();
            var protocolsProvider = _container.GetExportedValue<IProtocolsProvider>();
            var hart = new ProtocolEntry(new Guid("036d1498-387b-11d4-86e1-00e0987270b9"), "hart as the DTM names it");
            var ioLink = new ProtocolEntry(new Guid("2c4cd8b8-d509-4ecb-94a7-019f12569c8b"), "io-link as the DTM names it");
            var other = new ProtocolEntry(Guid.NewGuid(), "Other bus");

            // The names follow the order of the second argument and are joined by commas without
            // spaces: the entry also in the first list shows as "HART", the io-link entry as
            // "IO-Link" instead of the names the entries carry, and the entry with a new Guid
            // falls back to its own Name, "Other bus".
            Assert.Equal("HART,IO-Link,Other bus", protocolsProvider.GetAllProtocolsName(new[] { hart }, new[] { hart, ioLink, other }));
            // An empty first list with a null second one gives an empty string, while a null first
            // list throws.
            Assert.Equal(string.Empty, protocolsProvider.GetAllProtocolsName(new IProtocolEntry[0], null));
            Assert.Throws<ArgumentNullException>(() => protocolsProvider.GetAllProtocolsName((IEnumerable<IProtocolEntry>)null, null));
        }

        [Fact]
        public void EachFdtClassificationOfADeviceTypeIsNamedFromTheApplicationResource()
        {
            // The runtime gives a device type's classifications by the names of the FDT classification ids.
            Compose();
            string[] names = Enum.GetNames(typeof(Fdt.Dtm.DeviceClassification.ClassificationId));
            var classificationValueProvider = new ClassificationValueProvider { LocalizeService = LocalizeService.Current };

            // Because KeyLocalizeService gives back each key unchanged, the result is the resource
            // keys themselves, "DeviceClassification_" plus each enum name, joined by commas.
            Assert.Equal(string.Join(",", names.Select(name => "DeviceClassification_" + name)), classificationValueProvider.ComposeClassification(names));
        }

        private IDtmCatalogueService Compose()
        {
            // CatalogueService and FDTContainerService are taken by name from this assembly;
            // GetType with true throws at once if either is missing instead of putting null into
            // the catalog.
            var application = typeof(BaseAppEnvironment).Assembly;
            var handlers = new[]
            {
                typeof(MelmeNix.Application.HARTProtocolHandler.HartProtocolHandler),
                typeof(MelmeNix.Application.ProfibusDPV0ProtocolHandler.ProfibusDpv0ProtocolHandler),
                typeof(MelmeNix.Application.ProfibusDPV1ProtocolHandler.ProfibusDpv1ProtocolHandler),
                typeof(MelmeNix.Application.FFH1ProtocolHandler.Ffh1ProtocolHandler),
                typeof(MelmeNix.Application.FFHSEProtocolHandler.FFHSEProtocolHandler),
                typeof(MelmeNix.Application.ModBusSerialProtocolHandler.ModBusTcpProtocolHandler),
                typeof(MelmeNix.Application.ModBusTcpProtocolHandler.ModBusTcpProtocolHandler),
            }.Select(type => new AssemblyCatalog(type.Assembly));
            // Only the assemblies of the listed handler types matter: each becomes an
            // AssemblyCatalog, aggregated with a TypeCatalog of the five service types.
            _container = new CompositionContainer(new AggregateCatalog(handlers.Concat(new System.ComponentModel.Composition.Primitives.ComposablePartCatalog[]
            {
                new TypeCatalog(
                    application.GetType("MelmeNix.Application.Services.CatalogueService", true),
                    application.GetType("MelmeNix.Application.Services.FDTContainerService", true),
                    typeof(ProtocolValueService),
                    typeof(ProtocolsProvider),
                    typeof(ProtocolHandlersManager)),
            })));
            // These exports fill imports the composed parts declare; several are given as null so
            // composition can complete without real logging, persistence or OEM services, and the
            // log event listener is exported under its contract name.
            var batch = new CompositionBatch();
            batch.AddExportedValue<IProjectPersistence>(null);
            batch.AddExportedValue<IExceptionService>(new RecordingExceptionService(_handledExceptions));
            batch.AddExportedValue<IDeviceTypeIdentificationHelper>(new NameIdentificationHelper());
            batch.AddExportedValue<ILoggingService>(null);
            batch.AddExportedValue<ILogEventListener>("LogEventListener", null);
            batch.AddExportedValue<IOEMSettings>(null);
            batch.AddExportedValue<ILocalizeService>(new KeyLocalizeService());
            _container.Compose(batch);
            // Code that resolves services through the common service locator now gets the same
            // container and so the same instances.
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(_container));

            _container.GetExportedValue<IFDTCONTAINERService>().Initialize(RuntimeProjectTestsBase.StandInDtmsConfiguration(_catalogFile), false);
            return _container.GetExportedValue<IDtmCatalogueService>();
        }

        /// <summary>
        /// Minimal protocol entry: only ProtocolId and Name vary, Id and IdVersion are the Guid as
        /// text, and every other member is a fixed value.
        /// </summary>
        private sealed class ProtocolEntry : IProtocolEntry
        {
            public ProtocolEntry(Guid protocolId, string name)
            {
                ProtocolId = protocolId;
                Name = name;
            }

            public Guid ProtocolId { get; }

            public IDeviceTypeInfoEntry[] DevicesRequiringProtocol => new IDeviceTypeInfoEntry[0];

            public string Id => ProtocolId.ToString();

            public string IdVersion => Id;

            public string Name { get; }

            public string Description => Name;

            public IDtmVendorEntry Vendor => null;

            public string Version => string.Empty;

            public string Date => string.Empty;

            public string FdtVersion => "2.0";

            public Fdt.Dtm.DtmCategory DTMType => Fdt.Dtm.DtmCategory.Device;

            public string FDTXml => string.Empty;
        }

        /// <summary>
        /// Gives every resource as its key.
        /// </summary>
        private sealed class KeyLocalizeService : ILocalizeService
        {
            public event EventHandler CultureChanged = delegate { };

            /// <summary>
            /// No languages are offered, and setting the language or loading data does nothing.
            /// </summary>
            public Dictionary<CultureInfo, string> AvailableLanguages => new Dictionary<CultureInfo, string>();

            public CultureInfo CurrentLanguage { get; set; } = CultureInfo.InvariantCulture;

            public void InitializeData(string oemResourceAssemblyName)
            {
            }

            public void SetCurrentLanguage(string cultureCode)
            {
            }

            /// <summary>
            /// Text lookups return the key they are given, so assertions compare against resource
            /// keys; image lookups always return null.
            /// </summary>
            public string GetLocalizedStringByFullKey(string resourceKey) => resourceKey;

            public string GetLocalizedStringByKey(ResourceCategory resourceCategory, string shortenResourceKey) => shortenResourceKey;

            public Bitmap GetLocalizedImageByKey(ResourceCategory resourceCategory, string shortenResourceKey) => null;

            public Bitmap GetLocalizedImageByFullKey(string resourceKey) => null;

            public object GetLocalizedObjectByKey(ResourceCategory resourceCategory, string shortenResourceKey) => shortenResourceKey;
        }

        /// <summary>
        /// Device types are identified by their name, whichever kind of entry is passed.
        /// </summary>
        private sealed class NameIdentificationHelper : IDeviceTypeIdentificationHelper
        {
            public string GetDeviceTypeIdentifier(IDeviceTypeInfoEntry deviceTypeInfo) => deviceTypeInfo.Name;

            public string GetDeviceTypeIdentifier(IDTMListItem dtmListItem) => dtmListItem.DTMTypeInfo.Name;

            public string GetDeviceTypeIdentifier(ITypeInfoProvider typeInfoProvider) => typeInfoProvider.Name;
        }
    }
}
