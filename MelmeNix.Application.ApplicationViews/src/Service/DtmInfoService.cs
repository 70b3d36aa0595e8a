/*
 * Keeps a cache of DTM info records built from the DTM catalogue, keyed by device type identifier,
 * and answers lookups for DTM list items. When no cached record matches, it builds a record from
 * stored device properties instead. The cache is rebuilt on a background task when the desktop
 * starts, and again whenever the catalogue raises Updated. Each rebuild clears the dictionary,
 * re-queries the catalogue and then raises DtmInfoListUpdated on the UI thread. Extended details
 * (ProgId, executable path, descriptor) are chosen by FDT major version and filled on demand by
 * GetExtendedDtmInfo.
 */
#region Using Directives

using MelmeNix.Application.ApplicationViews.ServiceInterface;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Model;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

#endregion

namespace MelmeNix.Application.ApplicationViews.Service
{
    [Export(typeof(IDtmInfoService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DtmInfoService : IDtmInfoService
    {
        private readonly ICategoryNameService _categoryNameService;
        private readonly IClassificationValueProvider _classificationValueProvider;
        private readonly IDtmCatalogueService _dtmCatalogueService;
        private readonly IPropertiesManager _propertiesManager;
        private readonly IMarshal _marshal;
        private readonly IProtocolValueService _protocolValueService;
        private readonly IDesktopFrameManager _desktopFrameManager;
        private readonly IDeviceTypeIdentificationHelper _deviceTypeIdentificationHelper;
        private readonly ILoggingService _loggingService;

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check even when nobody
        /// has subscribed.
        /// </summary>
        public event EventHandler DtmInfoListUpdated = (a, b) => { };

        /// <summary>
        /// Filled by MEF after construction, so it cannot be used in the constructor;
        /// CreateDeviceTypeInfo dereferences it and needs it imported first.
        /// </summary>
        [Import]
        internal IFDTCONTAINERService FdtContainerService { get; private set; }

        [ImportingConstructor]
        public DtmInfoService(IDtmCatalogueService dtmCatalogueService, IPropertiesManager propertiesManager, IClassificationValueProvider classificationValueProvider,
            ICategoryNameService categoryNameService, IMarshal marshal, IProtocolValueService protocolValueService, IDesktopFrameManager desktopFrameManager, IDeviceTypeIdentificationHelper deviceTypeIdentificationHelper,
            ILoggingService loggingService)
        {
            // Concurrent because UpdateDtmInfoList can run on a background task (desktop start)
            // while other threads read DtmInfoList or call GetDtmInfo.
            DtmInfos = new ConcurrentDictionary<string, IDtmInfo>();
            _dtmCatalogueService = dtmCatalogueService;
            _propertiesManager = propertiesManager;
            _categoryNameService = categoryNameService;
            _classificationValueProvider = classificationValueProvider;
            _marshal = marshal;
            // The part is shared, so this single subscription serves every importer, and each
            // catalogue update rebuilds the same dictionary.
            _dtmCatalogueService.Events.Updated += OnDtmCatalogueEvents_Updated;
            _protocolValueService = protocolValueService;
            _desktopFrameManager = desktopFrameManager;
            _deviceTypeIdentificationHelper = deviceTypeIdentificationHelper;
            _desktopFrameManager.DesktopStarted += DesktopFrameManager_DesktopStarted;
            _loggingService = loggingService;
        }

        public IEnumerable<IDtmInfo> DtmInfoList
        {
            // Projects the dictionary lazily, so each enumeration sees the dictionary as it is at
            // that moment; during a rebuild it can be partly filled or empty.
            get { return DtmInfos.Select(dtmInfo => dtmInfo.Value); }
        }

        public string GetDtmExecutablePath(IDeviceTypeInfoEntry entry)
        {
            if (entry == null || entry.DTM == null)
            {
                return string.Empty;
            }

            switch (new Version(entry.DTM.FdtVersion).Major)
            {
                case 1:
                    return GetFdt1DtmExecutablePath(entry);

                case 2:
                    return GetFdt2DtmExecutablePath(entry);

                case 3:
                    return GetFdt3DtmExecutablePath(entry);

                default:
                    return string.Empty;
            }
        }

        public IDtmInfo GetDtmInfo(IDTMListItem dtmListItem)
        {
            // Lookup order: the identifier of the current type info, then the identifier of the
            // original type info, then a record built from stored properties. Both dictionary
            // lookups compare against DTMTypeInfo.Version.
            var dtmId = GetDtmTypeId(dtmListItem.DTMTypeInfo);

            // FirstOrDefault over a dictionary yields a default KeyValuePair when nothing matches,
            // so Value is null and the check below falls through.
            var nameDtm = DtmInfos.FirstOrDefault(dtm => dtm.Key == dtmId && dtm.Value.DeviceVersion == dtmListItem.DTMTypeInfo.Version);
            if (nameDtm.Value != null)
            {
                return nameDtm.Value;
            }

            dtmId = GetDtmTypeId(dtmListItem.OriginalTypeInfo);
            var originalNameDtm = DtmInfos.FirstOrDefault(dtm => dtm.Key == dtmId && dtm.Value.DeviceVersion == dtmListItem.DTMTypeInfo.Version);
            if (originalNameDtm.Value != null)
            {
                return originalNameDtm.Value;
            }

            return GetBackupDtmInfo(dtmListItem);
        }

        public IDtmExtendedInfo GetExtendedDtmInfo(IDtmInfo dtmInfo)
        {
            // The record is updated in place, so the extended fields stay on the object the
            // dictionary holds and later calls see them.
            var deviceTypeInfo = dtmInfo as DtmInfo;
            if (deviceTypeInfo.HasExtendedInfo)
            {
                return deviceTypeInfo;
            }

            // Records from GetBackupDtmInfo have no TypeInfoEntry, so they come back without
            // extended fields and without HasExtendedInfo being set.
            if (deviceTypeInfo.TypeInfoEntry == null)
            {
                return deviceTypeInfo;
            }

            deviceTypeInfo.DtmProgId = GetDtmProgId(deviceTypeInfo.TypeInfoEntry);
            deviceTypeInfo.DtmExecutablePath = GetDtmExecutablePath(deviceTypeInfo.TypeInfoEntry);
            deviceTypeInfo.ExtendedInfo = GetDeviceInfo(deviceTypeInfo.TypeInfo);
            // Set last, so later calls on the same record return at the first check instead of
            // computing the fields again.
            deviceTypeInfo.HasExtendedInfo = true;

            return deviceTypeInfo;
        }

        public IDtmExtendedInfo GetExtendedDtmInfo(IDeviceTypeInfoEntry entry)
        {
            // Builds a new record that is not added to DtmInfos. CreateDeviceTypeInfo leaves
            // HasExtendedInfo unset, so the call below computes the extended fields again and sets
            // the flag.
            var dtmInfo = CreateDeviceTypeInfo(entry);
            return GetExtendedDtmInfo(dtmInfo);
        }

        public string GetDtmTypeId(ITypeInfoProvider ITypeInfoProvider)
        {
            return _deviceTypeIdentificationHelper.GetDeviceTypeIdentifier(ITypeInfoProvider);
        }

        /// <summary>
        /// Creates a type info provider through the runtime factory and takes category, protocols
        /// and descriptor from it. DeviceIcon is filled only when that provider is an FDT1
        /// provider; otherwise it is null.
        /// </summary>
        protected virtual DtmInfo CreateDeviceTypeInfo(IDeviceTypeInfoEntry entry)
        {
            var deviceTypeInfoProvider = FdtContainerService.RuntimeFrame.RuntimeFactory.CreateTypeInfoProvider(entry);
            return new DtmInfo
            {
                FdtVersion = entry.FdtVersion.ToString(),
                DtmVendor = entry.DTM.Vendor.Name,
                DeviceName = entry.Name,
                DeviceVersion = entry.Version,
                DtmDate = entry.DTM.Date,
                DtmVersion = entry.DTM.Version,
                DeviceDate = entry.Date,
                DtmName = entry.DTM.Name,
                DeviceIcon = (deviceTypeInfoProvider as ITypeInfoProviderFdt1)?.DeviceIcon,
                Protocol = _protocolValueService.GetProtocolValue(entry),
                Classifications = GetClassifications(entry),
                DtmCategoryName = _categoryNameService.GetCategoryName(entry.DTMType),
                DtmCategory = deviceTypeInfoProvider.DTMType,
                RequiredProtocols = deviceTypeInfoProvider.RequiredProtocols,
                SupportedProtocols = deviceTypeInfoProvider.SupportedProtocols,
                DeviceVendor = entry.Vendor.Name,
                TypeInfoEntry = entry,
                TypeInfo = deviceTypeInfoProvider,
                DtmProgId = GetDtmProgId(entry),
                ExtendedInfo = GetDeviceInfo(deviceTypeInfoProvider),
                DtmExecutablePath = GetDtmExecutablePath(entry)
            };
        }

        /// <summary>
        /// Keyed by device type identifier. In a rebuild, TryAdd keeps the first entry for an
        /// identifier and silently drops later entries with the same identifier.
        /// </summary>
        internal readonly ConcurrentDictionary<string, IDtmInfo> DtmInfos;

        internal virtual void UpdateDtmInfoList()
        {
            // Because the dictionary is cleared before it is refilled, a lookup that runs during a
            // rebuild can miss and fall back to GetBackupDtmInfo.
            DtmInfos.Clear();
            foreach (var infoEntry in _dtmCatalogueService.Catalogue.DeviceTypeQuery(string.Empty, string.Empty))
            {
                var dtmInfo = CreateDeviceTypeInfo(infoEntry);
                var dtmTypeId = GetDeviceTypeIdentifier(infoEntry);
                // The same identifier serves as the record's DtmId, its AutomationId and the
                // dictionary key.
                dtmInfo.DtmId = dtmTypeId;
                dtmInfo.AutomationId = dtmTypeId;
                DtmInfos.TryAdd(dtmTypeId, dtmInfo);
            }

            // Marshalled to the UI thread because this method can run on a thread-pool task
            // started at desktop start.
            _marshal.ToUiThread(() => { DtmInfoListUpdated(this, new EventArgs()); });
        }

        /// <summary>
        /// Fills only the basic fields from stored device properties; protocols, ProgId, executable
        /// path and TypeInfoEntry stay unset.
        /// </summary>
        private IDtmInfo GetBackupDtmInfo(IDTMListItem dtmItem)
        {
            var deviceProperties = _propertiesManager.GetDeviceProperties(dtmItem);
            return new DtmInfo
            {
                DtmId = _deviceTypeIdentificationHelper.GetDeviceTypeIdentifier(dtmItem),
                FdtVersion = deviceProperties.FdtVersion,
                DtmVendor = deviceProperties.DtmVendor,
                DeviceName = deviceProperties.DeviceName,
                DeviceVersion = deviceProperties.DeviceVersion,
                DtmCategoryName = GetDtmCategory(dtmItem),
                DtmDate = deviceProperties.DtmDate,
                DtmName = deviceProperties.DtmName,
                Classifications = GetClassifications(deviceProperties),
                DeviceDate = deviceProperties.DeviceDate,
                DeviceVendor = deviceProperties.DeviceVendor,
                TypeInfo = dtmItem.DTMTypeInfo
            };
        }

        private string GetClassifications(DeviceProperties entry)
        {
            // An empty list also returns here, because All is true for an empty sequence. So
            // ComposeClassification only ever receives a list with at least one non-empty value.
            if (entry == null || entry.DeviceClassification == null || entry.DeviceClassification.All(string.IsNullOrEmpty))
            {
                return string.Empty;
            }

            var classifications = entry.DeviceClassification.ToArray();
            return _classificationValueProvider.ComposeClassification(classifications);
        }

        /// <summary>
        /// Unlike the DeviceProperties overload, this one passes null or empty classification
        /// values through to ComposeClassification.
        /// </summary>
        private string GetClassifications(IDeviceTypeInfoEntry entry)
        {
            if (entry == null)
            {
                return string.Empty;
            }

            if (entry.Classifications == null)
            {
                return string.Empty;
            }

            var classifications = entry.Classifications.Select(c => c.Classification).ToArray();
            return _classificationValueProvider.ComposeClassification(classifications);
        }

        private string GetDeviceInfo(ITypeInfoProvider provider)
        {
            return provider.Descriptor;
        }

        private string GetDtmCategory(IDTMListItem dtmItem)
        {
            if (dtmItem == null || dtmItem.DTMTypeInfo == null)
            {
                return string.Empty;
            }

            return _categoryNameService.GetCategoryName(dtmItem.DTMTypeInfo.DTMType);
        }

        private string GetDeviceTypeIdentifier(IDeviceTypeInfoEntry deviceTypeInfo)
        {
            return _deviceTypeIdentificationHelper.GetDeviceTypeIdentifier(deviceTypeInfo);
        }

        private string GetDtmProgId(IDeviceTypeInfoEntry entry)
        {
            // Only FDT1 DTM entries carry a ProgId; a null entry or any other version yields an
            // empty string, never null.
            var fdt1InfoEntry = entry?.DTM as IDtmInfoEntryFdt1;
            return fdt1InfoEntry?.ProgId ?? string.Empty;
        }

        private string GetFdt1DtmExecutablePath(IDeviceTypeInfoEntry deviceTypeInfoEntry)
        {
            var dtmProgId = GetDtmProgId(deviceTypeInfoEntry);
            // An empty ProgId skips the FDT1 path lookup and returns an empty string.
            if (!string.IsNullOrEmpty(dtmProgId))
            {
                return FdtHelper.GetFdt1ExecutablePath(dtmProgId);
            }

            return string.Empty;
        }

        private string GetFdt2DtmExecutablePath(IDeviceTypeInfoEntry deviceTypeInfoEntry)
        {
            return deviceTypeInfoEntry != null ? FdtHelper.GetFdt2ExecutablePath(deviceTypeInfoEntry.DTM) : string.Empty;
        }

        private string GetFdt3DtmExecutablePath(IDeviceTypeInfoEntry deviceTypeInfoEntry)
        {
            return deviceTypeInfoEntry != null ? FdtHelper.GetFdt3ExecutablePath(deviceTypeInfoEntry.DTM) : string.Empty;
        }

        private void DesktopFrameManager_DesktopStarted(object sender, EventArgs e)
        {
            // Runs the rebuild on a thread-pool task, so the handler returns before the cache is
            // filled.
            Task.Factory.StartNew(UpdateDtmInfoList);
        }

        private void OnDtmCatalogueEvents_Updated(object sender, string resultMessage)
        {
            try
            {
                // Runs synchronously on the thread that raises Updated. Any exception is logged,
                // and the dictionary stays as far as the rebuild got.
                UpdateDtmInfoList();
            }
            catch (Exception ex)
            {
                var message = string.Format(CultureInfo.InvariantCulture, "Failed to UpdateDtmInfoList. Exception: {0}.", ex);
                _loggingService.ErrorLogEvent(null, "DtmInfoService", message);
            }
        }
    }
}
