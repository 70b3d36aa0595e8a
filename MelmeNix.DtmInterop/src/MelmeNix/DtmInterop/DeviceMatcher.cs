/*
 * Finds the DTMs that can serve a device discovered during a scan and returns one result per
 * match. The FDT 2 and FDT 3 entry points first ask a manager resolved from the IoC container. The
 * FDT 3 path then queries the DTM catalog for FDT 1 entries of the scan's protocol, ranks them by
 * how many revisions match, and may add matches of the sibling HART protocol. It skips any entry
 * whose device type info equals one already in the results. When nothing matches, a single result
 * with match level strucDtmND and no DTM is returned instead of an empty array.
 */
using Fdt.Dtm;
using Fdt.Interfaces;
using Fdt.Transformers;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MelmeNix.DtmInterop
{
    /// <summary>
    /// Holds no per-call state of its own: each public call builds a fresh result list, so the two
    /// entry points need no particular call order.
    /// </summary>
    internal sealed class DeviceMatcher : ServiceBase, IDeviceMatchingManager
    {
        #region Class Variables

        /// <summary>
        /// Queried only by the FDT 1 path in MatchDtmDeviceIdentificationEntry; the FDT 2 and FDT 3
        /// managers are resolved per call instead.
        /// </summary>
        private readonly IDTMCatalog _dtmCatalog;

        /// <summary>
        /// Pairs a catalog entry with its match result and a rank so List.Sort can order
        /// candidates. The rank is 0, 1 or 2 as computed in MatchDtmDeviceIdentificationEntry, and
        /// a lower rank means more revisions matched.
        /// </summary>
        private sealed class RankedEntry : IComparable
        {
            #region Class Variables

            /// <summary>
            /// Read only by CompareTo; the rank never reaches the caller, so it decides order but
            /// not the reported match level.
            /// </summary>
            private int _level;
            private DeviceIdentMatchResult _matchResult;
            private IDeviceIdentificationEntry _identEntry;

            #endregion

            #region Construction

            public RankedEntry(int level, DeviceIdentMatchResult MatchResult, IDeviceIdentificationEntry identEntry)
            {
                Level = level;
                SetMatchResult(MatchResult);
                SetEntry(identEntry);
            }

            #endregion

            #region Properties

            private int Level
            {
                set => _level = value;
                get => _level;
            }

            public DeviceIdentMatchResult GetMatchResult() => _matchResult;

            private void SetMatchResult(DeviceIdentMatchResult value) => _matchResult = value;

            public IDeviceIdentificationEntry GetEntry() => _identEntry;

            private void SetEntry(IDeviceIdentificationEntry value) => _identEntry = value;

            #endregion

            #region IComparable Interface

            /// <summary>
            /// Orders ascending by rank: rank 0 compared with rank 2 gives -2, so the rank 0 entry
            /// sorts first. Anything that is not a RankedEntry, null included, counts as rank 0.
            /// </summary>
            public int CompareTo(object obj)
            {
                var res = 0;

                if (obj is RankedEntry data)
                {
                    res = data.Level;
                }

                return Level - res;
            }

            #endregion
        }

        /// <summary>
        /// Converts the four identification attributes of the scan info once, so every catalog
        /// entry is compared against the same SimpleIdentAttribute objects.
        /// </summary>
        private sealed class ScanAttributes
        {
            private readonly SimpleIdentAttribute _manufacturer;
            private readonly SimpleIdentAttribute _deviceType;
            private readonly SimpleIdentAttribute _softwareRevision;
            private readonly SimpleIdentAttribute _hardwareRevision;

            /// <summary>
            /// The scan info is taken as dynamic, so the four property names are bound at run time;
            /// a scan info lacking one of them throws a RuntimeBinderException here rather than
            /// failing to compile.
            /// </summary>
            public ScanAttributes(dynamic scanInfo)
            {
                _manufacturer = ToIdentAttribute(scanInfo.ManufacturerId);
                _deviceType = ToIdentAttribute(scanInfo.DeviceTypeId);
                _softwareRevision = ToIdentAttribute(scanInfo.SoftwareRevision);
                _hardwareRevision = ToIdentAttribute(scanInfo.HardwareRevision);
            }

            public SimpleIdentAttribute GetManufacturerAttribute() => _manufacturer;

            public SimpleIdentAttribute GetDeviceTypeAttribute() => _deviceType;

            public SimpleIdentAttribute GetSoftwareRevisionAttribute() => _softwareRevision;

            public SimpleIdentAttribute GetHardwareRevisionAttribute() => _hardwareRevision;

            /// <summary>
            /// A null attribute becomes one with data type "string" and an empty value, so the
            /// Match calls always receive an object instead of null.
            /// </summary>
            private static SimpleIdentAttribute ToIdentAttribute(dynamic attribute)
            {
                SimpleIdentAttribute result;
                if (attribute != null)
                {
                    // Value and DataType are also bound at run time, and the constructor overload
                    // is chosen from their runtime types.
                    result = new SimpleIdentAttribute(attribute.Value, attribute.DataType);
                }
                else
                {
                    result = new SimpleIdentAttribute(string.Empty, "string");
                }
                return result;
            }
        }
        #endregion

        #region Construction

        /// <summary>
        /// The aspects passed to ServiceBase supply the IocContainer, BaseAspects and LogEvent
        /// members used below.
        /// </summary>
        public DeviceMatcher(IBaseAspects baseAspects, IDTMCatalog dtmCatalog) : base(baseAspects)
        {
            _dtmCatalog = dtmCatalog;
        }

        #endregion

        #region DeviceManager Implementation

        /// <summary>
        /// The FDT 2 DTMs' matches; when there are none, a result without DTM.
        /// </summary>
        public MatchingDeviceResult[] MatchDeviceScanInfoFdt2(DeviceScanInfo scanInfo)
        {
            var matchingResult = new List<MatchingDeviceResult>();
            // FDT 2 results come only from the resolved FDT 2 manager; the catalog's FDT 1 entries
            // are not consulted on this path.
            MatchFdt2Device(scanInfo, matchingResult);
            // The no-DTM result is added only when the list is still empty, so the caller always
            // receives at least one result.
            if (matchingResult.Count == 0)
            {
                MatchDrivelessDTM(scanInfo, matchingResult);
            }

            return matchingResult.ToArray();
        }

        /// <summary>
        /// The FDT 3 DTMs' matches, then those of the FDT 1 DTMs; when there are none, a result
        /// without DTM.
        /// </summary>
        public MatchingDeviceResult[] MatchDeviceScanInfoFdt3(DeviceScanInfo scanInfo)
        {
            var matchingResult = new List<MatchingDeviceResult>();
            // Order matters: FDT 3 manager results go in first, so MatchDtmDevice skips any FDT 1
            // catalog entry whose device type info equals that of a MatchingDeviceResultFdt3
            // already in the list.
            MatchFdt3Device(scanInfo, matchingResult);
            MatchDtmDevice(scanInfo, matchingResult);
            if (matchingResult.Count == 0)
            {
                // Reached only when neither the FDT 3 manager nor the catalog produced a match.
                MatchDrivelessDTMFdt3(scanInfo, matchingResult);
            }

            return matchingResult.ToArray();
        }

        private void MatchDtmDevice(DeviceScanInfo orgScanInfo, List<MatchingDeviceResult> matchingResult)
        {
            // Converted once and reused for both the primary query and the alternative HART query.
            var scanAttributes = new ScanAttributes(orgScanInfo);
            var matchedData = MatchDtmDeviceIdentificationEntry(scanAttributes, orgScanInfo.ProtocolId);

            // The FDT.NET DTM Container determines the available alternative protocols
            // and adds further results to the matching result
            if (BaseAspects.HartBasicAndFskInteroperabilityEnabled)
            {
                // collect HART-FSK or HART-Basic DTM matching candidates in case
                // the current scan protocol is HART-Basic or HART-FSK
                var alternativProtocolDtms = GetHartAlternativeDTMInfoEntries(orgScanInfo.ProtocolId, scanAttributes);
                // Null means the scan protocol is neither HART-Basic nor HART-FSK, and an empty
                // list means no alternative DTM matched; both leave matchedData unchanged. Added
                // alternatives are appended after the already sorted primary entries and are not
                // re-sorted with them.
                if (alternativProtocolDtms != null && alternativProtocolDtms.Any())
                {
                    // only add matches from alternativProtocolDtms that are not yet part of matchedData
                    matchedData.AddRange(alternativProtocolDtms.Where(dtm => !matchedData.Exists(md => DTMInfoCompare(md?.GetEntry()?.DeviceTypes, dtm?.GetEntry()?.DeviceTypes))));
                }
            }

            // Duplicates are judged by DTMInfoCompare on DeviceTypes. It returns false when either
            // side is null, so entries without device type info never count as duplicates and are
            // always added.
            foreach (var hartmd in matchedData)
            {
                // only add unique matches to the result set
                if (!matchingResult.Exists(mr => mr is MatchingDeviceResultFdt3 res &&
                            DTMInfoCompare(res.DeviceIdentificationEntry?.DeviceTypes, hartmd?.GetEntry()?.DeviceTypes)))
                {
                    // Each result carries the entry's own match result, DeviceRevision or
                    // DeviceType, not its rank.
                    MatchingDeviceResult dr = new MatchingDeviceResultFdt3(hartmd.GetMatchResult(), orgScanInfo, null, hartmd.GetEntry());
                    matchingResult.Add(dr);
                }
            }
        }

        /// <summary>
        /// Create the respective alternative HART DTM info entries, in case the scan protocol is HART-Basic or HART-FSK.
        /// If the scan protocol is not HART, <i>null</i> is returned.
        /// If no alternative protocol DTM can be matched, an empty list is returned.
        /// </summary>
        /// <param name="scanProtocolId"><i>ProtocolId</i> of the current discovery, i.e. of the current device scan info</param>
        /// <param name="scanAttributes">Identification attributes of the scanned device</param>
        /// <returns><i>List</i> of <i>RankedEntry</i> containing the alternative DTM info, or <i>null</i> in case the scan protocol is not HART</returns>
        private List<RankedEntry> GetHartAlternativeDTMInfoEntries(Guid scanProtocolId, ScanAttributes scanAttributes)
        {
            // HART-Basic and HART-FSK map onto each other, so a device scanned on either protocol
            // also gets the DTMs catalogued for the other.
            if (HartOperations.IsHartBasic(scanProtocolId))
            {
                return MatchDtmDeviceIdentificationEntry(scanAttributes, HartOperations.HartFsk);
            }
            else if (HartOperations.IsHartFsk(scanProtocolId))
            {
                return MatchDtmDeviceIdentificationEntry(scanAttributes, HartOperations.HartBasic);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This Method matches a Discovered Device (<see cref="Fdt.Dtm.DeviceScanInfo"/>) from a specific protocol with all
        /// corresponding DTMs which are able to communicate with the Protocol of the discovered device.
        /// </summary>
        private void MatchFdt2Device(DeviceScanInfo orgScanInfo, List<MatchingDeviceResult> matchingResult)
        {
            // Resolved on every call rather than cached. When the resolve yields null, nothing is
            // added and the caller falls back to the no-DTM result.
            var matchingManager = IocContainer.Resolve<IDeviceIdentInfoManagerFdt2>(true);
            if (matchingManager != null)
            {
                var matchingResult2 = matchingManager.MatchDeviceScanInfo(orgScanInfo);
                matchingResult.AddRange(matchingResult2);
            }
        }

        private void MatchFdt3Device(DeviceScanInfo orgScanInfo, List<MatchingDeviceResult> matchingResult)
        {
            // Same pattern as the FDT 2 lookup; a null manager adds nothing.
            var matchingManager = IocContainer.Resolve<IDeviceIdentInfoManagerFdt3>(true);
            if (matchingManager != null)
            {
                var matchingResult2 = matchingManager.MatchDeviceScanInfo(orgScanInfo);
                matchingResult.AddRange(matchingResult2);
            }
        }

        private  void MatchDrivelessDTM(DeviceScanInfo orgScanInfo, List<MatchingDeviceResult> matchingResult)
        {
            // Logs before adding a result with match level strucDtmND and null as both third and
            // fourth arguments, so no DTM is named.
            LogEvent(LogEventTypeEnum.Information, StringResources.LocalizedString16());

            var res = new MatchingDeviceResultFdt2(new DeviceIdentMatchResult(MatchLevel.strucDtmND), orgScanInfo, null, null);
            matchingResult.Add(res);
        }

        /// <summary>
        /// Same as MatchDrivelessDTM but builds a MatchingDeviceResultFdt3, so the FDT 3 caller
        /// gets results of its own type.
        /// </summary>
        private void MatchDrivelessDTMFdt3(DeviceScanInfo orgScanInfo, List<MatchingDeviceResult> matchingResult)
        {
            LogEvent(LogEventTypeEnum.Information, StringResources.LocalizedString16());

            var res = new MatchingDeviceResultFdt3(new DeviceIdentMatchResult(MatchLevel.strucDtmND), orgScanInfo, null, null);
            matchingResult.Add(res);
        }

        private FdtScanSchemaTransformer2 GetTransformerManager(Guid protocol)
        {
            // Resolved outside the try block, so only the transformer lookup below is guarded.
            var instance = IocContainer.Resolve<IFdtTransformerManager>(true);

            try
            {
                return instance.GetFdtScanSchemaTransformer2(protocol);
            }
            catch (Exception ex)
            {
                // Any exception from the lookup is logged as an error, and the caller gets null
                // instead of the exception.
                LogEvent(LogEventTypeEnum.Error, ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// A null transformer yields null without parsing. Otherwise only the first DeviceIdentInfo
        /// built from the XML is returned, or null if there is none.
        /// </summary>
        private DeviceIdentInfo CreateDtmInfoEntry(FdtScanSchemaTransformer2 transformer, string DtmXml)
        {
            try
            {
                var identInfo = transformer?.CreateDeviceIdentInfoFromXML(DtmXml);
                return identInfo?.FirstOrDefault();
            }
            catch (FdtXmlTransformationException ex)
            {
                LogEvent(LogEventTypeEnum.Error, ex.Message, ex);
                return null;
            }
        }

        private List<RankedEntry> MatchDtmDeviceIdentificationEntry(ScanAttributes scanAttributes, Guid orgDTMProtocol)
        {
            // The Guid is written in its default hyphenated form between single quotes; the
            // invariant culture keeps the query text independent of the thread culture.
            string Query = string.Format(CultureInfo.InvariantCulture, "protocolId='{0}'", orgDTMProtocol);
            var matchingEntries = _dtmCatalog.DeviceIdentificationQuery(Query, string.Empty);            
            var result = new List<RankedEntry>();

           foreach (var devIdent in matchingEntries)
            {
                // Keeps only entries flagged as supporting FDT 1 versions that also pass the
                // device type check in MatchDevice, and usually the manufacturer check, before
                // revisions are looked at.
                if (devIdent.SupportsFdt1Versions && MatchDevice(orgDTMProtocol, scanAttributes, devIdent))
                {
                    var sw = devIdent.SoftwareRevision;
                    var hw = devIdent.HardwareRevision;
                    var sl = devIdent.SupportLevel;

                    // The rank starts at 2 and drops by one for each matching revision. If both
                    // software and hardware match, it is 0; if only one matches, 1; if neither, 2.
                    // A revision mismatch lowers the ranking but never excludes the entry.
                    var level = 2;

                    if (sw.Match(scanAttributes.GetSoftwareRevisionAttribute()))
                        level--;

                    if (hw.Match(scanAttributes.GetHardwareRevisionAttribute()))
                        level--;

                    // The reported match level depends only on the entry's support level. It is
                    // DeviceRevision when that value equals the text of MatchLevel.DeviceRevision,
                    // ignoring case, and DeviceType otherwise, regardless of how many revisions
                    // matched.
                    DeviceIdentMatchResult dmr = sl.Value.Equals(MatchLevel.DeviceRevision.ToString(), StringComparison.InvariantCultureIgnoreCase) ?
                            new DeviceIdentMatchResult(MatchLevel.DeviceRevision) : new DeviceIdentMatchResult(MatchLevel.DeviceType);

                    RankedEntry md = new RankedEntry(level, dmr, devIdent);

                    result.Add(md);
                }
            }
            // Sorts ascending by rank so the best matches come first; List.Sort is not stable, so
            // entries of equal rank may not keep catalog order.
            result.Sort();
            return result;
        }
        #region DTMInfo comparison

        /// <summary>
        /// Deep equality of two device type entries: scalar fields first, then each nested part
        /// through the overloads below. Unlike those overloads, a null on either side, even on
        /// both, counts as unequal here.
        /// </summary>
        private static bool DTMInfoCompare(IDeviceTypeInfoEntry obj1, IDeviceTypeInfoEntry obj2)
        {
            if (obj1 == null || obj2 == null)
            {
                return false;
            }
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }

            // Scalar fields are compared with the != operator. Vendor is compared by name only, so
            // two entries that both lack a vendor compare equal on it.
            if (obj1.Id != obj2.Id ||
                obj1.Name != obj2.Name ||
                obj1.Version != obj2.Version ||
                obj1.FdtVersion != obj2.FdtVersion ||
                obj1.Date != obj2.Date ||
                obj1.Vendor?.Name != obj2.Vendor?.Name ||
                obj1.IdVersion != obj2.IdVersion ||
                obj1.DTMType != obj2.DTMType ||
                obj1.FDTXml != obj2.FDTXml)
            {
                return false;
            }

            // Nested parts are checked in this order, and the first difference ends the
            // comparison.
            if (!DTMInfoCompare(obj1.DTM, obj2.DTM)
                || !DTMInfoCompare(obj1.Classifications, obj2.Classifications)
                || !DTMInfoCompare(obj1.DeviceIdentifications, obj2.DeviceIdentifications)
                || !DTMInfoCompare(obj1.Type, obj2.Type)
                || !DTMInfoCompare(obj1.SupportedProtocols, obj2.SupportedProtocols)
                || !DTMInfoCompare(obj1.RequiredProtocols, obj2.RequiredProtocols) 
                || !DTMInfoCompare(obj1.SupportedLanguages, obj2.SupportedLanguages)
                || !DTMInfoCompare(obj1.CurrentDataSetFormatInfo, obj2.CurrentDataSetFormatInfo)
                || !DTMInfoCompare(obj1.SupportedDataSetFormatInfos, obj2.SupportedDataSetFormatInfos))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// In this overload and every one below, null on both sides counts as equal, unlike the
        /// top-level comparison.
        /// </summary>
        private static bool DTMInfoCompare(IDtmInfoEntry obj1, IDtmInfoEntry obj2)
        {
            if (obj1 == null && obj2 == null) // Both objects are null
            {
                return true;
            }
            if (obj1 == null || obj2 == null) // One of the objects is null but not both 
            {
                return false;
            }
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }

            // DtmInitData and DtmRootPath take part, so the same DTM with a different root path or
            // different init data counts as a different entry.
            if (obj1.FdtVersion != obj2.FdtVersion ||
                obj1.Name != obj2.Name ||
                obj1.Version != obj2.Version ||
                obj1.Date != obj2.Date ||
                obj1.Vendor?.Name != obj2.Vendor?.Name ||
                obj1.DtmTypeId != obj2.DtmTypeId ||
                obj1.DtmInitData != obj2.DtmInitData ||
                obj1.DtmRootPath != obj2.DtmRootPath)
            {
                return false;
            }
            return true;
        }

        private static bool DTMInfoCompare(IDeviceClassificationEntry[] obj1, IDeviceClassificationEntry[] obj2)
        {
            if (obj1 == null && obj2 == null) // Both objects are null
            {
                return true;
            }
            if (obj1 == null || obj2 == null) // One of the objects is null but not both 
            {
                return false;
            }
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }
            if (obj1.Length != obj2.Length)
            {
                return false;
            }
            // Elements are compared at the same index, so the same classifications in another
            // order are unequal. Elements are read directly and must not be null.
            for (var i = 0; i < obj1.Length; i++)
            {
                if (obj1[i].Classification != obj2[i].Classification ||
                    obj1[i].Domain != obj2[i].Domain)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool DTMInfoCompare(IDeviceIdentificationEntry[] obj1, IDeviceIdentificationEntry[] obj2)
        {
            if (obj1 == null && obj2 == null) // Both objects are null
            {
                return true;
            }
            if (obj1 == null || obj2 == null) // One of the objects is null but not both 
            {
                return false;
            }
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }
            if (obj1.Length != obj2.Length)
            {
                return false;
            }
            for (var i = 0; i < obj1.Length; i++)
            {
                // Only these four fields decide equality of identification entries; nothing else
                // in them is compared.
                if (obj1[i].FdtXml != obj2[i].FdtXml ||
                    obj1[i].FDTXmlType != obj2[i].FDTXmlType ||
                    obj1[i].SubDeviceType != obj2[i].SubDeviceType ||
                    obj1[i].SupportsFdt1Versions != obj2[i].SupportsFdt1Versions)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool DTMInfoCompare(IDtmTypeEntry obj1, IDtmTypeEntry obj2)
        {
            if (obj1 == null && obj2 == null) // Both objects are null
            {
                return true;
            }
            if (obj1 == null || obj2 == null) // One of the objects is null but not both 
            {
                return false;
            }
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }
            if (obj1.Type != obj2.Type)
            {
                return false;
            }
            // DeviceTypes arrays are compared by length only: two types with three device types
            // each count as equal even if the contents differ. A null array equals only another
            // null array.
            if (obj1.DeviceTypes != null && obj2.DeviceTypes != null)
            {
                if (obj1.DeviceTypes.Length != obj2.DeviceTypes.Length)
                {
                    return false;
                }
            }
            else if (obj1.DeviceTypes != null || obj2.DeviceTypes != null)
            {
                return false;
            }

            return true;
        }

        private static bool DTMInfoCompare(IProtocolEntry[] obj1, IProtocolEntry[] obj2)
        {
            if (obj1 == null && obj2 == null) // Both objects are null
            {
                return true;
            }
            if (obj1 == null || obj2 == null) // One of the objects is null but not both 
            {
                return false;
            }
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }
            if (obj1.Length != obj2.Length)
            {
                return false;
            }
            for (var i = 0; i < obj1.Length; i++)
            {
                // Protocols must agree in name and id at each index; order matters as for the
                // other arrays.
                if (obj1[i].Name != obj2[i].Name ||
                    obj1[i].ProtocolId != obj2[i].ProtocolId)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool DTMInfoCompare(ILanguageEntry[] obj1, ILanguageEntry[] obj2)
        {
            if (obj1 == null && obj2 == null) // Both objects are null
            {
                return true;
            }
            if (obj1 == null || obj2 == null) // One of the objects is null but not both 
            {
                return false;
            }
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }
            if (obj1.Length != obj2.Length)
            {
                return false;
            }
            for (var i = 0; i < obj1.Length; i++)
            {
                // Languages are compared by LCID alone.
                if (obj1[i].LCID != obj2[i].LCID)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool DTMInfoCompare(IDataSetFormatEntry obj1, IDataSetFormatEntry obj2)
        {
            if (obj1 == null && obj2 == null) // Both objects are null
            {
                return true;
            }
            if (obj1 == null || obj2 == null) // One of the objects is null but not both 
            {
                return false;
            }
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }
            // Data set formats are equal when Id and Description agree.
            if (obj1.Id != obj2.Id ||
                obj1.Description != obj2.Description)
            {
                return false;
            }
            return true;
        }

        private static bool DTMInfoCompare(ISupportedDataSetFormatEntry[] obj1, ISupportedDataSetFormatEntry[] obj2)
        {
            if (obj1 == null && obj2 == null) // Both objects are null
            {
                return true;
            }
            if (obj1 == null || obj2 == null) // One of the objects is null but not both 
            {
                return false;
            }
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }
            if (obj1.Length != obj2.Length)
            {
                return false;
            }
            for (var i = 0; i < obj1.Length; i++)
            {
                // Supported formats must agree in ID, support level and description at each index.
                if (obj1[i].ID != obj2[i].ID ||
                    obj1[i].SupportLevel != obj2[i].SupportLevel ||
                    obj1[i].Description != obj2[i].Description)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Compares the device type (and, unless no data set protocol is used, the manufacturer) of a catalog entry
        /// with the identification attributes of the scanned device.
        /// </summary>
        /// <param name="orgDTMProtocol"></param>
        /// <param name="scanAttributes"></param>
        /// <param name="devIdent"></param>
        /// <returns></returns>
        private static bool MatchDevice(Guid orgDTMProtocol, ScanAttributes scanAttributes, IDeviceIdentificationEntry devIdent)
        {
            var deviceTypeId = devIdent.DeviceTypeId;
            // The protocol Guid is turned into its hyphenated "D" text and compared with
            // DataSetFormat.NoDataSet, ignoring case; for that protocol only the device type must
            // match.
            if (string.Compare(DataSetFormat.NoDataSet, orgDTMProtocol.ToString("D"), StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return deviceTypeId.Match(scanAttributes.GetDeviceTypeAttribute());
            }

            var manufacturerId = devIdent.ManufacturerId;
            // Each check calls Match on the catalog entry's attribute with the scanned one; the &&
            // skips the manufacturer check once the device type fails.
            return deviceTypeId.Match(scanAttributes.GetDeviceTypeAttribute()) &&
                            manufacturerId.Match(scanAttributes.GetManufacturerAttribute());
        }

        #endregion
    }
}
