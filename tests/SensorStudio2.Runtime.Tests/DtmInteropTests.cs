/*
 * Covers DtmInteropManager loading interop factories from a manifest file, and the device matching
 * manager ranking catalogue identifications against a scanned device. CreateManager builds a fresh
 * BaseAspects from an inline appSettings block, registers a TestCatalog as the FDT 3
 * identification source and keeps the aspects in m_aspects, which the matching tests resolve from.
 * CreateManagerWithManifest first writes the manifest below a per-test temporary folder and passes
 * that folder in as a setting. TestLog collects the events the manager logs, so tests can assert
 * on failures that are logged instead of thrown. TestScanInfo, TestCatalog and TestIdentification
 * supply just the data the matcher reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fdt.Dtm;
using Fdt.Interfaces;
using MelmeNix.DtmInterop;
using MelmeNix.DtmInterop.Fdt3From2;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Utilities;
using Xunit;

namespace SensorStudio2.Runtime.Tests
{
    /// <summary>
    /// The DTM interop jobs of 086-090: manifests, factories by FDT version, device matching.
    /// The manifests' folder and file name are hidden strings of 086: the manager looks for the
    /// file named by their placeholders, below the folder its setting names.
    /// </summary>
    public class DtmInteropTests : IDisposable
    {
        private const string ManifestFolder = "-1209110583";
        private const string ManifestFile = "-1209110555";
        private static readonly Guid Profibus = new Guid ("3E4BA2B8-1E51-4E2A-A5B5-B9D1D9E4C6C3");

        /// <summary>
        /// Unique for each test instance; it is only created when a manifest is written, and
        /// Dispose removes it.
        /// </summary>
        private readonly string m_folder = Path.Combine (Path.GetTempPath (), "DtmInterop-" + Guid.NewGuid ().ToString ("N"));
        private readonly TestLog m_log = new TestLog ();
        /// <summary>
        /// Replaced on every CreateManager call, so it always refers to the aspects of the most
        /// recently built manager.
        /// </summary>
        private BaseAspects m_aspects;

        public void Dispose ()
        {
            // Tests that never write a manifest leave no folder behind, so the existence check
            // keeps Dispose from throwing.
            if (Directory.Exists (this.m_folder))
            {
                Directory.Delete (this.m_folder, true);
            }
        }

        [Fact]
        public void LoadFactoriesFindsTheManifestsFactoryByInterfaceAndSourceVersion ()
        {
            var manager = this.CreateManagerWithManifest ("MelmeNix.DtmInterop.Fdt3From2", typeof (DtmInteropFactoryFdt3From2).FullName, new TestCatalog ());

            manager.LoadFactories ();

            // Factories are looked up by the target interface version and the source version
            // together: only the pair (Fdt3, 2) is found, and changing either half gives null.
            Assert.IsType<DtmInteropFactoryFdt3From2> (manager.FindInteropFactory (FdtInterfaceVersion.Fdt3, 2));
            Assert.Null (manager.FindInteropFactory (FdtInterfaceVersion.Fdt3, 3));
            Assert.Null (manager.FindInteropFactory (FdtInterfaceVersion.Fdt2, 2));
        }

        [Fact]
        public void FactoryThatCannotInitializeAndAssemblyThatIsMissingAreLoggedAndLeftOut ()
        {
            // The FDT 3 from FDT 1 factory needs an FDT 2 factory of source version 1, which none installs.
            var manager = this.CreateManagerWithManifest ("MelmeNix.DtmInterop.Fdt3From1", "MelmeNix.DtmInterop.Fdt3From1.DtmInteropFactoryFdt3From1", new TestCatalog ());
            // The factory's initialization failure is logged as an exception event carrying an
            // InvalidOperationException, and the factory is left out instead of the load failing.
            manager.LoadFactories ();
            Assert.Null (manager.FindInteropFactory (FdtInterfaceVersion.Fdt3, 1));
            Assert.Contains (this.m_log.Events, e => e.Type == LogEventTypeEnum.Exception && e.Data is InvalidOperationException);

            // Clearing the shared log makes the next assertion see only events from the second
            // load. The new manifest overwrites the same file.
            this.m_log.Events.Clear ();
            manager = this.CreateManagerWithManifest ("NoSuchAssembly", "NoSuchClass", new TestCatalog ());
            manager.LoadFactories ();
            // An assembly that cannot be found is logged as a FileNotFoundException rather than
            // thrown.
            Assert.Contains (this.m_log.Events, e => e.Type == LogEventTypeEnum.Exception && e.Data is FileNotFoundException);
        }

        [Fact]
        public void DeviceMatcherRanksTheCatalogueIdentificationsOfTheScannedDevice ()
        {
            // The scan below is manufacturer 17, device type 42, software revision 2, hardware
            // revision 4... specifically hardware revision 5. The entries for device type 43, for
            // manufacturer 18, and the one without FDT 1 version support are all expected to be
            // left out.
            var catalog = new TestCatalog ();
            var noRevision = catalog.Add (Profibus, "17", "42", "1", "4", "DeviceRevision");
            var softwareRevision = catalog.Add (Profibus, "17", "42", "2", "4", "DeviceType");
            var bothRevisions = catalog.Add (Profibus, "17", "42", "2", "5", "DeviceRevision");
            catalog.Add (Profibus, "17", "43", "2", "5", "DeviceRevision");
            catalog.Add (Profibus, "18", "42", "2", "5", "DeviceRevision");
            catalog.Add (Profibus, "17", "42", "2", "5", "DeviceRevision").SupportsFdt1Versions = false;
            // The manager returned here is not kept; only the aspects it was built on are used.
            this.CreateManager (string.Empty, catalog);

            var results = this.m_aspects.IocContainer.Resolve<IDeviceMatchingManager> ().MatchDeviceScanInfoFdt3 (new TestScanInfo (Profibus, "17", "42", "2", "5"));

            var matches = results.Cast<MatchingDeviceResultFdt3> ().ToList ();
            // The order follows the revisions: both matching first (2/5), then software only
            // (2/4), then neither (1/4). Each reported level equals the SupportLevel the entry was
            // added with, which is why DeviceRevision appears both first and last.
            Assert.Equal (new [ ] { bothRevisions, softwareRevision, noRevision }, matches.Select (m => m.DeviceIdentificationEntry));
            Assert.Equal (new [ ] { MatchLevel.DeviceRevision, MatchLevel.DeviceType, MatchLevel.DeviceRevision }, matches.Select (m => m.MatchResult.MatchLevel).ToArray ());
        }

        [Fact]
        public void DeviceMatcherAddsTheOtherHartProtocolOnlyWhenEnabledAndADeviceWithoutDtmWhenNothingMatches ()
        {
            var catalog = new TestCatalog ();
            // The entry is catalogued under HART FSK, while the scanned device reports HART Basic.
            var fsk = catalog.Add (HartOperations.HartFsk, "17", "42", "2", "5", "DeviceRevision");
            var scan = new TestScanInfo (HartOperations.HartBasic, "17", "42", "2", "5");

            // With interoperability enabled, the FSK entry matches the Basic scan as the single
            // result.
            this.CreateManager ("<add key=\"HartBasicAndFskInteroperabilityEnabled\" value=\"true\"/>", catalog);
            var enabled = this.m_aspects.IocContainer.Resolve<IDeviceMatchingManager> ();
            Assert.Same (fsk, Assert.IsType<MatchingDeviceResultFdt3> (Assert.Single (enabled.MatchDeviceScanInfoFdt3 (scan))).DeviceIdentificationEntry);

            // Without the setting, nothing matches, and the matcher returns one result with no
            // identification entry and the strucDtmND level.
            this.CreateManager (string.Empty, catalog);
            var disabled = this.m_aspects.IocContainer.Resolve<IDeviceMatchingManager> ();
            var driveless = Assert.IsType<MatchingDeviceResultFdt3> (Assert.Single (disabled.MatchDeviceScanInfoFdt3 (scan)));
            Assert.Null (driveless.DeviceIdentificationEntry);
            Assert.Equal (MatchLevel.strucDtmND, driveless.MatchResult.MatchLevel);
        }

        /// <summary>
        /// Writes a data contract manifest naming the assembly and class to load, then builds a
        /// manager whose setting points at the folder's root; the manifest sits in the subfolder
        /// below it.
        /// </summary>
        private DtmInteropManager CreateManagerWithManifest (string assemblyName, string className, TestCatalog catalog)
        {
            Directory.CreateDirectory (Path.Combine (this.m_folder, ManifestFolder));
            File.WriteAllText (Path.Combine (this.m_folder, ManifestFolder, ManifestFile),
                "<DtmInteropManifest xmlns=\"http://schemas.datacontract.org/2004/07/MelmeNix.DtmInterop\">"
                + "<AssemblyName>" + assemblyName + "</AssemblyName><ClassName>" + className + "</ClassName></DtmInteropManifest>");
            return this.CreateManager ("<add key=\"-1209110568\" value=\"" + this.m_folder + "\"/>", catalog);
        }

        private DtmInteropManager CreateManager (string settings, TestCatalog catalog)
        {
            // The settings text goes inside a settings element of appSettings. All managers built
            // in a test share m_log, so events from every load land in one list.
            var aspects = this.m_aspects = new BaseAspects ("<configuration><appSettings><settings>" + settings + "</settings></appSettings></configuration>", this.m_log);
            // The same catalogue is registered for FDT 3 identification lookups and also passed to
            // the manager as its DTM catalogue.
            aspects.IocContainer.Register<IDeviceIdentInfoManagerFdt3> (catalog);
            return new DtmInteropManager (aspects, catalog);
        }
    }

    /// <summary>
    /// A scanned device's identification as a protocol's scan info carries it.
    /// </summary>
    public class TestScanInfo : DeviceScanInfo
    {
        /// <summary>
        /// Wraps each identification value in a TestScanValue whose DataType defaults to "string".
        /// </summary>
        public TestScanInfo (Guid protocolId, string manufacturerId, string deviceTypeId, string softwareRevision, string hardwareRevision)
        {
            this.ProtocolId = protocolId;
            this.ManufacturerId = new TestScanValue { Value = manufacturerId };
            this.DeviceTypeId = new TestScanValue { Value = deviceTypeId };
            this.SoftwareRevision = new TestScanValue { Value = softwareRevision };
            this.HardwareRevision = new TestScanValue { Value = hardwareRevision };
        }

        public TestScanValue ManufacturerId { get; set; }

        public TestScanValue DeviceTypeId { get; set; }

        public TestScanValue SoftwareRevision { get; set; }

        public TestScanValue HardwareRevision { get; set; }
    }

    public class TestScanValue
    {
        public string Value { get; set; }

        public string DataType { get; set; } = "string";
    }

    /// <summary>
    /// A catalogue of FDT 1 device identifications, queried by protocol; it has no FDT 3 DTMs.
    /// </summary>
    internal sealed class TestCatalog : IDTMCatalog, IDeviceIdentInfoManagerFdt3
    {
        /// <summary>
        /// Filled only by Add, in insertion order; every query the tests reach reads from this
        /// list.
        /// </summary>
        private readonly List<TestIdentification> m_identifications = new List<TestIdentification> ();

        /// <summary>
        /// Sets SupportsFdt1Versions to true by default and returns the entry, so a test can keep
        /// it for identity checks or switch that flag off.
        /// </summary>
        public TestIdentification Add (Guid protocolId, string manufacturerId, string deviceTypeId, string softwareRevision, string hardwareRevision, string supportLevel)
        {
            var identification = new TestIdentification
            {
                ProtocolID = new IdentAttribute ("ProtocolID", protocolId.ToString ()),
                ManufacturerId = new IdentAttribute ("ManufacturerId", manufacturerId),
                DeviceTypeId = new IdentAttribute ("DeviceTypeId", deviceTypeId),
                SoftwareRevision = new IdentAttribute ("SoftwareRevision", softwareRevision),
                HardwareRevision = new IdentAttribute ("HardwareRevision", hardwareRevision),
                SupportLevel = new IdentAttribute ("SupportLevel", supportLevel),
                SupportsFdt1Versions = true
            };
            this.m_identifications.Add (identification);
            return identification;
        }

        public IDeviceIdentificationEntry [ ] DeviceIdentificationQuery (string filterExpression, string sort)
        {
            // Compares the whole filter with text built from the entry's ProtocolID attribute, so
            // any other filter form matches nothing; the sort argument is ignored.
            return this.m_identifications.Where (i => filterExpression == "protocolId='" + i.ProtocolID + "'").ToArray ();
        }

        /// <summary>
        /// FDT 1 matching always yields no results.
        /// </summary>
        public IEnumerable<MatchingDeviceResult> MatchDeviceScanInfo (DeviceScanInfo scanInfo) => new MatchingDeviceResult [ 0 ];

        /// <summary>
        /// The members from here on throw when called, so a test that unexpectedly reaches one
        /// fails instead of getting made-up data.
        /// </summary>
        public IDtmCatalogEvents Events => throw new NotSupportedException ();
        public string DTMCatalogData => throw new NotSupportedException ();
        public bool DTMInstallationChanged => throw new NotSupportedException ();
        public void Update () => throw new NotSupportedException ();
        public void StopUpdate () => throw new NotSupportedException ();
        public void Save () => throw new NotSupportedException ();
        public void Dispose () { }
        public IDeviceTypeInfoEntry [ ] DeviceTypeQuery (string filterExpression, string sort) => throw new NotSupportedException ();
        public IDeviceTypeInfoEntry [ ] DeviceTypeByProtocolQuery (Fdt.BusCategory protocol) => throw new NotSupportedException ();
        public IDeviceTypeInfoEntry [ ] DeviceTypesMatchingDeviceIdentQuery (string filterExpression, string sort) => throw new NotSupportedException ();
        public MatchingDeviceResult [ ] DeviceTypesMatchingDeviceIdentQuery (Fdt.Dtm.Network.IScanIdentificationInfo scanIdentificationInfo, bool doesSupportSubTopologyInterface) => throw new NotSupportedException ();
        public IProtocolEntry [ ] ProtocolQuery (string filterExpression, string sort) => throw new NotSupportedException ();
        public IDtmInfoEntry [ ] DTMInfoQuery (string filterExpression, string sort) => throw new NotSupportedException ();
        public IDtmTypeEntry [ ] DTMTypeQuery (string filterExpression, string sort) => throw new NotSupportedException ();
        public IDtmVendorEntry [ ] DTMVendorQuery (string filterExpression, string sort) => throw new NotSupportedException ();
        public IDeviceVendorEntry [ ] DeviceVendorQuery (string filterExpression, string sort) => throw new NotSupportedException ();
        public IDeviceClassificationEntry [ ] DeviceClassificationQuery (string filterExpression, string sort) => throw new NotSupportedException ();
    }

    /// <summary>
    /// A plain property bag; Add sets the protocol, manufacturer, device type, revisions, support
    /// level and FDT 1 flag, and every other property stays at its default.
    /// </summary>
    internal sealed class TestIdentification : IDeviceIdentificationEntry
    {
        public string Id { get; set; }
        public string IdVersion { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public IDtmVendorEntry Vendor { get; set; }
        public string Version { get; set; }
        public string Date { get; set; }
        public string FdtVersion { get; set; }
        public DtmCategory DTMType { get; set; }
        public string FDTXml { get; set; }
        public IDeviceTypeInfoEntry DeviceTypes { get; set; }
        public IdentAttribute ProtocolID { get; set; }
        public IdentAttribute ManufacturerId { get; set; }
        public IdentAttribute DeviceTypeId { get; set; }
        public IdentAttribute BusProtocolVersion { get; set; }
        public IdentAttribute ProtocolIdentificationProfile { get; set; }
        public IdentAttribute SoftwareRevision { get; set; }
        public IdentAttribute HardwareRevision { get; set; }
        public IdentAttribute [ ] CustomIdentAttributes { get; set; }
        public IdentAttribute [ ] RegexAttributes { get; set; }
        public string SubDeviceType { get; set; }
        public string FDTXmlType { get; set; }
        public string FdtXml { get; set; }
        public bool SupportsFdt1Versions { get; set; }
        public IdentAttribute SupportLevel { get; set; }
    }

    internal sealed class TestLog : ILogEventListener
    {
        public List<LogEvent> Events { get; } = new List<LogEvent> ();

        public void LogEvent (LogEventTypeEnum eventType, string eventSource, string message, string parameters, string dtmId, string dtmLabel) { }
        public void LogEvent (LogEventTypeEnum eventType, string eventSource, string message) { }
        /// <summary>
        /// Only this overload records anything; events sent through the other overloads are dropped
        /// and cannot be asserted on.
        /// </summary>
        public void LogEvent (LogEvent eventData) => this.Events.Add (eventData);
        public void NotifyAuditTrail (Fdt.Frame.AuditTrail.AuditTrailEvent eventData) { }
    }
}
