/*
 * Keeps the catalogue as a list of DtmInfoEntry objects, each made by instantiating a DTM class.
 * The constructor calls Load to rebuild the list from the saved record or file. Update rescans the
 * directories and swaps the list in under a lock, and Save writes the ToXml form. All queries read
 * a copy taken through Dtms and, when a filter or sort is given, select through a DataTable.
 * Update raises Progress, FoundDtm and FoundDtmLoaded for each DTM, then BeforeUpdated once with
 * all device types, then Changed and Updated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Fdt;
using Fdt.Dtm;
using Fdt.Dtm.AccessControl;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Runtime.Catalog
{
    /// <summary>
    /// The catalogue of the FDT 2 DTMs installed in the runtime's DTM directories. An update
    /// loads every assembly there, takes each public DTM class (one implementing IDtm2 with a
    /// public parameterless constructor) and reads its DTM and device type information. The
    /// catalogue record of the frame's database, or without one the catalogue file, keeps the DTM
    /// classes taken, so that an opened catalogue needs no new search.
    /// </summary>
    internal sealed class DtmCatalog : IDTMCatalog, IDtmCatalogFdt2, IDtmCatalogEvents
    {
        /// <summary>
        /// Guards m_dtms and m_cataloguedDtmMissing while Update replaces them.
        /// </summary>
        private readonly object m_lock = new object ();
        private readonly IList<string> m_dtmDirectories;
        private readonly string m_catalogFile;
        /// <summary>
        /// When present, it is used instead of the catalogue file for both loading and saving.
        /// </summary>
        private readonly IDTMCatalogRecord2 m_catalogRecord;
        private readonly DataAccessModeEnum m_accessMode;
        private readonly ILogEventListener m_logListener;
        private List<DtmInfoEntry> m_dtms = new List<DtmInfoEntry> ();
        /// <summary>
        /// Set by Load when a saved DTM no longer loads, and cleared by a completed Update.
        /// </summary>
        private bool m_cataloguedDtmMissing;
        /// <summary>
        /// Volatile so that a StopUpdate call from another thread is seen by the loop in Update.
        /// </summary>
        private volatile bool m_stopRequested;
        private bool m_disposed;

        public event FoundDtmDeviceTypesEventHandler BeforeUpdated;

        public event CatalogChangedEventHandler Changed;

        public event CatalogDisposedEventHandler Disposed;

        public event DTMErrorEventHandler DtmError;

        public event FoundDtmEventHandler FoundDtm;

        public event FoundDtmLoadedEventHandler FoundDtmLoaded;

        public event ProgressEventHandler Progress;

        public event CatalogUpdatedEventHandler Updated;

        public DtmCatalog (IList<string> dtmDirectories, string catalogFile, IDTMCatalogRecord2 catalogRecord, DataAccessModeEnum accessMode, ILogEventListener logListener)
        {
            this.m_dtmDirectories = dtmDirectories;
            this.m_catalogFile = catalogFile;
            this.m_catalogRecord = catalogRecord;
            this.m_accessMode = accessMode;
            this.m_logListener = logListener;
            // The saved content is parsed here, so an XmlException from malformed content leaves
            // the constructor.
            this.Load ();
        }

        public IDtmCatalogEvents Events
        {
            get { return this; }
        }

        public string DTMCatalogData
        {
            // Serializes the current copy of the list each time it is read.
            get { return this.ToXml ().OuterXml; }
        }

        /// <summary>
        /// True when the DTM classes installed now are not those of the catalogue, or a DTM the
        /// catalogue keeps no longer loads (was removed).
        /// </summary>
        public bool DTMInstallationChanged
        {
            get
            {
                // Each read loads and scans every assembly again. Keys join the full path and the
                // class name and are compared without regard to case. Example: the catalogue holds
                // a.dll|X and the directory also contains b.dll|Y, so the sets differ and the
                // result is true.
                var installed = new HashSet<string> (this.FindDtmClasses ().Select (found => Key (found.Item1, found.Item2.FullName)), StringComparer.OrdinalIgnoreCase);
                var catalogued = new HashSet<string> (this.Dtms.Select (dtm => Key (dtm.AssemblyPath, dtm.DtmInitData)), StringComparer.OrdinalIgnoreCase);
                return this.m_cataloguedDtmMissing || !installed.SetEquals (catalogued);
            }
        }

        /// <summary>
        /// The DTM classes installed, each with the file of its assembly.
        /// </summary>
        internal IEnumerable<DtmInfoEntry> Dtms
        {
            get
            {
                lock (this.m_lock)
                {
                    // Returns a copy, so callers can iterate without holding the lock.
                    return this.m_dtms.ToList ();
                }
            }
        }

        public void Update ()
        {
            // Cleared at the start, so a StopUpdate call made before Update has no effect.
            this.m_stopRequested = false;
            // ToList runs the whole scan, loading every assembly, before the first progress
            // report.
            List<Tuple<string, Type>> found = this.FindDtmClasses ().ToList ();
            var dtms = new List<DtmInfoEntry> ();
            for (int i = 0; i < found.Count && !this.m_stopRequested; i++)
            {
                // Integer percentage taken before each read. With four classes it reports 0, 25,
                // 50 and 75, and 100 follows after the loop.
                this.OnProgress (i * 100 / found.Count, found [ i ].Item2.FullName);
                DtmInfoEntry entry = this.ReadDtm (found [ i ].Item1, found [ i ].Item2);
                if (entry == null)
                {
                    // ReadDtm has already reported the failure through DtmError and the log.
                    continue;
                }

                var foundArgs = new FoundDtmEventArgs (entry);
                FoundDtmEventHandler foundHandler = this.FoundDtm;
                if (foundHandler != null)
                {
                    foundHandler (this, foundArgs);
                }

                // A DTM is kept only if UseForDTMCatalogue is still true after the FoundDtm
                // handlers have run.
                if (!foundArgs.UseForDTMCatalogue)
                {
                    continue;
                }

                FoundDtmLoadedEventHandler loadedHandler = this.FoundDtmLoaded;
                if (loadedHandler != null)
                {
                    loadedHandler (this, new FoundDtmLoadedEventArgs (entry));
                }

                dtms.Add (entry);
            }

            // The device types are offered all together; a handler may still drop single ones.
            List<FoundDtmDeviceTypeInfo> deviceTypes = dtms.SelectMany (dtm => dtm.DeviceTypes).Select (deviceType => new FoundDtmDeviceTypeInfo (deviceType)).ToList ();
            FoundDtmDeviceTypesEventHandler beforeHandler = this.BeforeUpdated;
            if (beforeHandler != null)
            {
                beforeHandler (this, new FoundDtmDeviceTypesEventArgs (deviceTypes));
            }

            // Entries are compared by reference, which works because each DTM entry keeps its
            // device type objects fixed.
            var dropped = new HashSet<IDeviceTypeInfoEntry> (deviceTypes.Where (info => !info.UseForDtmCatalogue).Select (info => info.DeviceTypeInfo));
            // A DTM loses its place when all its device types are dropped, and a DTM with no
            // device types at all is removed too.
            dtms = dtms.Where (dtm => dtm.DeviceTypes.Any (deviceType => !dropped.Contains (deviceType))).ToList ();
            foreach (DtmInfoEntry dtm in dtms)
            {
                dtm.Keep (dtm.DeviceTypes.Where (deviceType => !dropped.Contains (deviceType)));
            }

            lock (this.m_lock)
            {
                // After a stop, only the DTMs read before it replace the catalogue.
                this.m_dtms = dtms;
                this.m_cataloguedDtmMissing = false;
            }

            // A percentage of 100 ends the progress, with its last flag false.
            this.OnProgress (100, string.Empty);
            CatalogChangedEventHandler changedHandler = this.Changed;
            if (changedHandler != null)
            {
                changedHandler (this);
            }

            CatalogUpdatedEventHandler updatedHandler = this.Updated;
            if (updatedHandler != null)
            {
                // An empty result message is a successful update; a text is an error the frame shows.
                updatedHandler (this, string.Empty);
            }
        }

        public void StopUpdate ()
        {
            this.m_stopRequested = true;
        }

        /// <summary>
        /// Writes the catalogue record, or without one the catalogue file.
        /// </summary>
        public void Save ()
        {
            // With no catalogue file path, nothing is written, even when a catalogue record
            // exists.
            if (this.m_accessMode == DataAccessModeEnum.ReadOnly || string.IsNullOrEmpty (this.m_catalogFile))
            {
                return;
            }

            if (this.m_catalogRecord != null)
            {
                this.m_catalogRecord.Save (this.DTMCatalogData);
                return;
            }

            string directory = Path.GetDirectoryName (this.m_catalogFile);
            if (!string.IsNullOrEmpty (directory))
            {
                // Creates any missing folders on the path before the file is written.
                Directory.CreateDirectory (directory);
            }

            this.ToXml ().Save (this.m_catalogFile);
        }

        public IDeviceTypeInfoEntry [ ] DeviceTypeQuery (string filterExpression, string sort)
        {
            return Query (this.AllDeviceTypes (), filterExpression, sort);
        }

        /// <summary>
        /// The device types that require the protocol.
        /// </summary>
        public IDeviceTypeInfoEntry [ ] DeviceTypeByProtocolQuery (BusCategory protocol)
        {
            // Matches on the protocol id only.
            return this.AllDeviceTypes ().Where (deviceType => deviceType.RequiredProtocols.Any (required => required.ProtocolId == protocol.ProtocolId)).ToArray ();
        }

        public IDeviceTypeInfoEntry [ ] DeviceTypesMatchingDeviceIdentQuery (string filterExpression, string sort)
        {
            // Uses the same filter and sort handling as DeviceTypeQuery, but only over device
            // types that report at least one identification.
            return Query (this.AllDeviceTypes ().Where (deviceType => deviceType.DeviceIdentifications.Length > 0), filterExpression, sort);
        }

        /// <summary>
        /// The catalogue holds FDT 2 DTMs only, so no FDT 1.2 identification matches.
        /// </summary>
        public MatchingDeviceResult [ ] DeviceTypesMatchingDeviceIdentQuery (Fdt.Dtm.Network.IScanIdentificationInfo scanIdentificationInfo, bool doesSupportSubTopologyInterface)
        {
            return new MatchingDeviceResult [ 0 ];
        }

        /// <summary>
        /// A device type matches the scanned device when it requires the scan's protocol and its
        /// vendor and id are the scanned manufacturer and device type (letter case aside). The
        /// matches come in one result; with none, the result names no device type.
        /// </summary>
        public MatchingDeviceResult [ ] DeviceTypesMatchingDeviceScanInfoQuery (DeviceScanInfo deviceScanInfo)
        {
            // A missing id becomes null, and string.Equals with null is true only when the vendor
            // name is also null.
            string manufacturer = deviceScanInfo.ManufacturerId == null ? null : deviceScanInfo.ManufacturerId.Value;
            string deviceTypeId = deviceScanInfo.DeviceTypeId == null ? null : deviceScanInfo.DeviceTypeId.Value;
            List<IDeviceTypeInfoEntry> matches = this.AllDeviceTypes ()
                .Where (deviceType => deviceType.TypeInfo.RequiredProtocols.Any (protocol => protocol.ProtocolId == deviceScanInfo.ProtocolId)
                    && string.Equals (deviceType.Vendor.Name, manufacturer, StringComparison.OrdinalIgnoreCase)
                    && SameId (deviceType.Id, deviceTypeId))
                .ToList ();
            // With no match the level is strucDtmND, otherwise DeviceType.
            var matchLevel = matches.Count == 0 ? Fdt.Interfaces.MatchLevel.strucDtmND : Fdt.Interfaces.MatchLevel.DeviceType;
            // A single result is built in every case, whether it carries no matches or all of
            // them.
            var result = new MatchingDeviceResultFdt2 (new Fdt.Interfaces.DeviceIdentMatchResult (matchLevel), deviceScanInfo, new DeviceIdentInfo { ProtocolId = deviceScanInfo.ProtocolId }, null);
            foreach (IDeviceTypeInfoEntry deviceType in matches)
            {
                result.Add (deviceType);
            }

            return new MatchingDeviceResult [ ] { result };
        }

        private static bool SameId (string catalogueId, string scannedId)
        {
            Guid catalogueGuid, scannedGuid;
            // When both ids parse as Guids, they are compared as values, so different braces or
            // letter case still match. Otherwise a case-insensitive text comparison is used, and a
            // null scanned id fails unless the catalogue id is also null.
            if (Guid.TryParse (catalogueId, out catalogueGuid) && Guid.TryParse (scannedId, out scannedGuid))
            {
                return catalogueGuid == scannedGuid;
            }

            return string.Equals (catalogueId, scannedId, StringComparison.OrdinalIgnoreCase);
        }

        public IProtocolEntry [ ] ProtocolQuery (string filterExpression, string sort)
        {
            List<IDeviceTypeInfoEntry> deviceTypes = this.AllDeviceTypes ().ToList ();
            // Distinct uses BusProtocol equality, so a protocol that is both required and
            // supported appears once, under the first instance met. Contains also compares by id.
            IEnumerable<ProtocolEntry> protocols = deviceTypes
                .SelectMany (deviceType => deviceType.TypeInfo.RequiredProtocols.Concat (deviceType.TypeInfo.SupportedProtocols))
                .Distinct ()
                .Select (protocol => new ProtocolEntry (protocol, deviceTypes.Where (deviceType => deviceType.TypeInfo.RequiredProtocols.Contains (protocol)).ToArray ()));
            return Query (protocols, filterExpression, sort);
        }

        public IDtmInfoEntry [ ] DTMInfoQuery (string filterExpression, string sort)
        {
            return Query (this.Dtms, filterExpression, sort);
        }

        public IDtmTypeEntry [ ] DTMTypeQuery (string filterExpression, string sort)
        {
            // One entry per DTM category, listing the device types of that category.
            return this.AllDeviceTypes ()
                .GroupBy (deviceType => deviceType.DTMType)
                .Select (group => (IDtmTypeEntry)new DtmTypeEntry (group.Key, group.ToArray ()))
                .ToArray ();
        }

        public IDtmVendorEntry [ ] DTMVendorQuery (string filterExpression, string sort)
        {
            // Names are de-duplicated with the default comparer, which is case-sensitive.
            return this.Dtms.Select (dtm => dtm.Vendor.Name).Distinct ().Select (name => (IDtmVendorEntry)new VendorEntry (name)).ToArray ();
        }

        public IDeviceVendorEntry [ ] DeviceVendorQuery (string filterExpression, string sort)
        {
            return this.AllDeviceTypes ().Select (deviceType => deviceType.Vendor.Name).Distinct ().Select (name => (IDeviceVendorEntry)new VendorEntry (name)).ToArray ();
        }

        public IDeviceClassificationEntry [ ] DeviceClassificationQuery (string filterExpression, string sort)
        {
            // Keeps the first entry for each classification text.
            return this.AllDeviceTypes ().SelectMany (deviceType => deviceType.Classifications)
                .GroupBy (classification => classification.Classification)
                .Select (group => group.First ())
                .ToArray ();
        }

        public IDeviceIdentificationEntry [ ] DeviceIdentificationQuery (string filterExpression, string sort)
        {
            return Query (this.AllDeviceTypes ().SelectMany (deviceType => deviceType.DeviceIdentifications), filterExpression, sort);
        }

        public void Dispose ()
        {
            // Makes repeated calls do nothing, so the record is disposed and Disposed raised only
            // once.
            if (this.m_disposed)
            {
                return;
            }

            this.m_disposed = true;
            if (this.m_catalogRecord != null)
            {
                this.m_catalogRecord.Dispose ();
            }

            CatalogDisposedEventHandler handler = this.Disposed;
            if (handler != null)
            {
                handler (this);
            }
        }

        /// <summary>
        /// Filters and sorts entries with a DataView expression over their common columns
        /// (Id, IdVersion, Name, Description, Vendor, Version, Date, FdtVersion, DTMType), and a protocol's id
        /// (ProtocolID, as the protocol dialogs filter it).
        /// </summary>
        private static T [ ] Query<T> (IEnumerable<T> entries, string filterExpression, string sort)
            where T : ICatalogEntry
        {
            // Materializes the entries so that row indexes can map back to them.
            List<T> list = entries.ToList ();
            if (string.IsNullOrEmpty (filterExpression) && string.IsNullOrEmpty (sort))
            {
                // With neither a filter nor a sort, every entry is returned in its original order.
                return list.ToArray ();
            }

            using (var table = new DataTable ("Entries") { Locale = CultureInfo.InvariantCulture })
            {
                // The Index column carries each row's position in list, which is how the selected
                // rows find their entries again.
                table.Columns.Add ("Index", typeof (int));
                foreach (string column in new [ ] { "Id", "IdVersion", "Name", "Description", "Vendor", "Version", "Date", "FdtVersion", "DTMType", "ProtocolID" })
                {
                    table.Columns.Add (column, typeof (string));
                }

                for (int i = 0; i < list.Count; i++)
                {
                    T entry = list [ i ];
                    // DTMType is stored as the enum's name. ProtocolID holds the Guid's default
                    // text form, and null for entries that are not protocols.
                    table.Rows.Add (i, entry.Id, entry.IdVersion, entry.Name, entry.Description, entry.Vendor == null ? null : entry.Vendor.Name, entry.Version, entry.Date, entry.FdtVersion, entry.DTMType.ToString (), entry is IProtocolEntry ? ((IProtocolEntry)entry).ProtocolId.ToString () : null);
                }

                // DataTable.Select throws on an invalid expression. Example: the filter "Vendor =
                // 'X'" with the sort "Name" returns X's entries ordered by name.
                return table.Select (filterExpression, sort).Select (row => list [ (int)row [ "Index" ] ]).ToArray ();
            }
        }

        private static string Key (string assemblyPath, string className)
        {
            // GetFullPath makes relative and absolute paths to the same file give the same key.
            return Path.GetFullPath (assemblyPath) + "|" + className;
        }

        private IEnumerable<IDeviceTypeInfoEntry> AllDeviceTypes ()
        {
            return this.Dtms.SelectMany (dtm => dtm.DeviceTypes);
        }

        private void Load ()
        {
            // The record takes precedence. Otherwise the file is read if a path is set and the
            // file exists.
            string content = this.m_catalogRecord != null ? this.m_catalogRecord.Load ()
                : string.IsNullOrEmpty (this.m_catalogFile) || !File.Exists (this.m_catalogFile) ? null : File.ReadAllText (this.m_catalogFile);
            if (string.IsNullOrEmpty (content))
            {
                return;
            }

            var document = new XmlDocument ();
            document.LoadXml (content);
            var dtms = new List<DtmInfoEntry> ();
            foreach (XmlElement dtmElement in document.SelectNodes ("/DtmCatalog/Dtm"))
            {
                string assemblyPath = dtmElement.GetAttribute ("assembly");
                // The DTM is created again to refresh its information. Of the saved attributes,
                // only assembly, class and the device type ids are read back.
                Type dtmClass = LoadDtmClass (assemblyPath, dtmElement.GetAttribute ("class"));
                DtmInfoEntry entry = dtmClass == null ? null : this.ReadDtm (assemblyPath, dtmClass);
                if (entry == null)
                {
                    // A saved DTM that cannot be loaded or read is skipped and flagged, which
                    // DTMInstallationChanged reports.
                    this.m_cataloguedDtmMissing = true;
                    continue;
                }

                // Ids are compared without regard to case. Device types the DTM gained since the
                // save are left out, and a saved DTM with no DeviceType elements is kept with
                // none.
                var keptIds = new HashSet<string> (dtmElement.SelectNodes ("DeviceType").OfType<XmlElement> ().Select (element => element.GetAttribute ("id")), StringComparer.OrdinalIgnoreCase);
                entry.Keep (entry.DeviceTypes.Where (deviceType => keptIds.Contains (deviceType.Id)));
                dtms.Add (entry);
            }

            this.m_dtms = dtms;
        }

        private XmlDocument ToXml ()
        {
            var document = new XmlDocument ();
            XmlElement root = document.CreateElement ("DtmCatalog");
            document.AppendChild (root);
            foreach (DtmInfoEntry dtm in this.Dtms)
            {
                // Name, vendor, version and the device type names and types are written for
                // readers of the XML. Load reads only assembly, class and id back.
                XmlElement dtmElement = document.CreateElement ("Dtm");
                dtmElement.SetAttribute ("assembly", dtm.AssemblyPath);
                dtmElement.SetAttribute ("class", dtm.DtmInitData);
                dtmElement.SetAttribute ("name", dtm.Name);
                dtmElement.SetAttribute ("vendor", dtm.Vendor.Name);
                dtmElement.SetAttribute ("version", dtm.Version);
                foreach (IDeviceTypeInfoEntry deviceType in dtm.DeviceTypes)
                {
                    XmlElement deviceTypeElement = document.CreateElement ("DeviceType");
                    deviceTypeElement.SetAttribute ("id", deviceType.Id);
                    deviceTypeElement.SetAttribute ("name", deviceType.Name);
                    deviceTypeElement.SetAttribute ("type", deviceType.DTMType.ToString ());
                    dtmElement.AppendChild (deviceTypeElement);
                }

                root.AppendChild (dtmElement);
            }

            return document;
        }

        /// <summary>
        /// The DTM classes in the assemblies of the DTM directories.
        /// </summary>
        private IEnumerable<Tuple<string, Type>> FindDtmClasses ()
        {
            // Missing directories are skipped and subfolders are searched. Sorting the paths fixes
            // the scan order, and with it the progress and catalogue order.
            foreach (string directory in this.m_dtmDirectories.Where (Directory.Exists))
            {
                foreach (string file in Directory.GetFiles (directory, "*.dll", SearchOption.AllDirectories).OrderBy (f => f, StringComparer.OrdinalIgnoreCase))
                {
                    Type [ ] types;
                    try
                    {
                        // Every scanned file is loaded into the process by Assembly.LoadFrom.
                        types = Assembly.LoadFrom (file).GetExportedTypes ();
                    }
                    catch (Exception exception)
                    {
                        // Not an assembly, or one whose dependencies are missing: no DTM in it.
                        this.Log (LogEventTypeEnum.InformationDiagnostic, file + ": " + exception.Message);
                        continue;
                    }

                    // Only exported types are considered.
                    foreach (Type type in types.Where (IsDtmClass))
                    {
                        yield return Tuple.Create (file, type);
                    }
                }
            }
        }

        private static bool IsDtmClass (Type type)
        {
            // GetConstructor with Type.EmptyTypes finds only a public parameterless constructor.
            return type.IsClass && !type.IsAbstract && typeof (IDtm2).IsAssignableFrom (type) && type.GetConstructor (Type.EmptyTypes) != null;
        }

        internal static Type LoadDtmClass (string assemblyPath, string className)
        {
            try
            {
                // A missing class gives null. Only I/O and bad-image errors are caught, so any
                // other exception reaches the caller, such as Load.
                return Assembly.LoadFrom (assemblyPath).GetType (className, false);
            }
            catch (IOException)
            {
                return null;
            }
            catch (BadImageFormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates the DTM once to read what it tells about itself; null when it fails.
        /// </summary>
        private DtmInfoEntry ReadDtm (string assemblyPath, Type dtmClass)
        {
            try
            {
                // Any failure, including one thrown by the DTM's constructor, is caught below,
                // reported through DtmError and the log, and ends in null.
                var dtm = (IDtm2)Activator.CreateInstance (dtmClass);
                try
                {
                    IDtmInformation information = dtm.DtmInformation;
                    return new DtmInfoEntry (Path.GetDirectoryName (assemblyPath), assemblyPath, dtmClass, information.DtmInfo, information.DeviceTypes, dtm.FdtVersion);
                }
                finally
                {
                    // The probe instance is disposed even when reading its information throws.
                    var disposable = dtm as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose ();
                    }
                }
            }
            catch (Exception exception)
            {
                DTMErrorEventHandler handler = this.DtmError;
                if (handler != null)
                {
                    handler (this, dtmClass.FullName, exception.Message);
                }

                this.Log (LogEventTypeEnum.Error, dtmClass.FullName + ": " + exception.Message);
                return null;
            }
        }

        private void OnProgress (int percent, string message)
        {
            ProgressEventHandler handler = this.Progress;
            if (handler != null)
            {
                // The last argument is true while the percentage is below 100.
                handler (this, new ProgressEventArgs (ProgressEventArgs.ProgressType.DtmCatalogue, percent, message, percent < 100));
            }
        }

        private void Log (LogEventTypeEnum type, string message)
        {
            // Without a listener, the message is dropped.
            if (this.m_logListener != null)
            {
                this.m_logListener.LogEvent (type, "DtmCatalog", message);
            }
        }
    }
}
