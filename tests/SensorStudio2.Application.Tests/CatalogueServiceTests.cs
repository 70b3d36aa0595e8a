/*
 * Composes the catalogue service and the FDT container service from the application assembly into
 * a MEF container and fills their other imports with a recording exception service, a name-based
 * identification helper and null values. It then points the process-wide service locator at that
 * container and initializes the container service on a configuration built around a temporary
 * catalogue file. Each test runs an update, waits for it to finish, and checks the device types
 * and DTM entries the catalogue then returns. Dispose undoes the setup in order: catalogue
 * service, runtime frame, container, then the temporary file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using Microsoft.Practices.Prism.MefExtensions;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// The catalogue service as the frame composes it (MEF), on the runtime frame the FDT container service creates,
    /// against the stand-in DTM pair installed in bin/DTMs.
    /// </summary>
    public class CatalogueServiceTests : IDisposable
    {
        /// <summary>
        /// A fresh name for each test instance keeps tests from sharing a catalogue file; Dispose
        /// deletes it.
        /// </summary>
        private readonly string _catalogFile = Path.Combine(Path.GetTempPath(), "DtmCatalog-" + Guid.NewGuid().ToString("N") + ".xml");
        /// <summary>
        /// The exception service composed in Compose is given this list, so the tests can assert
        /// that the update reported no exceptions.
        /// </summary>
        private readonly List<Exception> _handledExceptions = new List<Exception>();
        private CompositionContainer _container;

        /// <summary>
        /// Expects Compose to have set _container.
        /// </summary>
        public void Dispose()
        {
            _container.GetExportedValue<IDtmCatalogueService>().Dispose();
            _container.GetExportedValue<IFDTCONTAINERService>().RuntimeFrame.DisposeRequest(true);
            _container.Dispose();
            File.Delete(_catalogFile);
        }

        [Fact]
        public void UpdateFindsTheInstalledDtmsAndQueriesFilterThem()
        {
            // A null filter adds no IDeviceCatalogCustomFilter export, so the update takes every
            // installed DTM.
            IDtmCatalogueService catalogue = Compose(null);
            catalogue.AccessMode = DataAccessModeEnum.ReadWrite;
            var results = new List<string>();
            // Records the message of each Updated event, so the assertion below can count the
            // updates.
            catalogue.Events.Updated += (sender, message) => results.Add(message);

            catalogue.Update();
            // The assertions read the catalogue only after WaitForCatalogUpdating returns.
            catalogue.WaitForCatalogUpdating();

            // One update, with no error text for the update catalogue action to show.
            Assert.Equal(new[] { string.Empty }, results);
            Assert.Empty(_handledExceptions);
            // An empty filter returns all types; sorting on "DTMType" is expected to put
            // Communication before Device.
            Assert.Equal(new[] { Fdt.Dtm.DtmCategory.Communication, Fdt.Dtm.DtmCategory.Device }, catalogue.QueryForDeviceType(string.Empty, "DTMType").Select(type => type.DTMType).ToArray());
            // A filter expression of the form DTMType = 'Device' matches exactly one type.
            Assert.Single(catalogue.QueryForDeviceType("DTMType = '" + Fdt.Dtm.DtmCategory.Device + "'", string.Empty));
            Assert.False(catalogue.Changed);
            // The cast to IDtmInfoEntryFdt2 reaches the assembly that provides each DTM; both
            // entries are expected to come from the same assembly.
            Assert.Equal(new[] { "StandInDtms", "StandInDtms" }, catalogue.QueryForDtmInfo(string.Empty, string.Empty).Select(dtm => ((IDtmInfoEntryFdt2)dtm).DtmRefFdt2.AssemblyInfo.Name));
        }

        [Fact]
        public void UpdateLeavesOutDtmsTheCustomFilterDoesNotAllow()
        {
            // Only major version 3 is allowed, and the installed DTMs report version 2, so the
            // filter rejects every one of them.
            var filter = new FdtVersionFilter(3);
            IDtmCatalogueService catalogue = Compose(filter);
            catalogue.AccessMode = DataAccessModeEnum.ReadWrite;

            catalogue.Update();
            catalogue.WaitForCatalogUpdating();

            // Distinct keeps the check independent of how many times the filter is asked for each
            // DTM.
            Assert.Equal(new[] { 2 }, filter.AskedVersions.Distinct());
            Assert.Empty(catalogue.QueryForDeviceType(string.Empty, string.Empty));
        }

        private IDtmCatalogueService Compose(IDeviceCatalogCustomFilter filter)
        {
            var application = typeof(BaseAppEnvironment).Assembly;
            // Only these two parts are in the catalog; the types are looked up by name with
            // throwOnError set, so a renamed type fails here.
            _container = new CompositionContainer(new TypeCatalog(
                application.GetType("MelmeNix.Application.Services.CatalogueService", true),
                application.GetType("MelmeNix.Application.Services.FDTContainerService", true)));
            // Null exports still satisfy their imports, so composition succeeds without real
            // implementations.
            var batch = new CompositionBatch();
            batch.AddExportedValue<IProjectPersistence>(null);
            batch.AddExportedValue<IExceptionService>(new RecordingExceptionService(_handledExceptions));
            batch.AddExportedValue<IDeviceTypeIdentificationHelper>(new NameIdentificationHelper());
            batch.AddExportedValue<ILoggingService>(null);
            // The contract name matches the named export that LogEventListenerTests requests.
            batch.AddExportedValue<ILogEventListener>("LogEventListener", null);
            batch.AddExportedValue<IOEMSettings>(null);
            if (filter != null)
            {
                batch.AddExportedValue(filter);
            }

            _container.Compose(batch);
            // The locator provider is process-wide, so every test replaces it with its own
            // container.
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(_container));

            // Initialization uses this test's catalogue file; the catalogue service is fetched
            // only after it.
            _container.GetExportedValue<IFDTCONTAINERService>().Initialize(RuntimeProjectTestsBase.StandInDtmsConfiguration(_catalogFile), false);
            return _container.GetExportedValue<IDtmCatalogueService>();
        }

        /// <summary>
        /// Records every major FDT version it is asked about and allows only the one it was built
        /// with.
        /// </summary>
        private sealed class FdtVersionFilter : IDeviceCatalogCustomFilter
        {
            private readonly int _allowedVersion;

            public FdtVersionFilter(int allowedVersion)
            {
                _allowedVersion = allowedVersion;
            }

            public List<int> AskedVersions { get; } = new List<int>();

            public bool AllowAddToDeviceTypeCatalog(int majorFdtVersion)
            {
                AskedVersions.Add(majorFdtVersion);
                return majorFdtVersion == _allowedVersion;
            }
        }

        /// <summary>
        /// Identifies a device type by its Name in all three overloads.
        /// </summary>
        private sealed class NameIdentificationHelper : IDeviceTypeIdentificationHelper
        {
            public string GetDeviceTypeIdentifier(IDeviceTypeInfoEntry deviceTypeInfo) => deviceTypeInfo.Name;

            public string GetDeviceTypeIdentifier(IDTMListItem dtmListItem) => dtmListItem.DTMTypeInfo.Name;

            public string GetDeviceTypeIdentifier(ITypeInfoProvider typeInfoProvider) => typeInfoProvider.Name;
        }
    }
}
