/*
 * Adapts a DTM proxy to the FDT 1.x DTM interfaces, mainly for exchanging parameters. The
 * constructor works out whether the device is active and which protocols are compatible. The first
 * compatible protocol is the primary one: it selects the schema transformer and, unless the HART
 * handling overrides it, the protocol used for queries. GetParameters collects type, channel,
 * process, network and address data from the proxy into DtmParameterData and renders it as XML.
 * SetParameters parses XML and pushes active protocols, the address and changed network items back
 * to the proxy. Network data info is cached per protocol and shared by both paths, and the other
 * interface members return fixed results or throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Fdt;
using Fdt.Transformers;
using MelmeNix.DtmInterop;
using MelmeNix.DtmInterop.Utilities;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Exceptions;
using MelmeNix.Runtime.Utilities;
using MelmeNix.Runtime.Utilities.Fdt1;
using MelmeNix.Runtime.Utilities.Fdt3;
using RFDtm = Fdt.Dtm;

/// <summary>
/// A base implementation of the a Netinfo providing DTM.
/// </summary>
internal partial class DtmParameterAdapter : CommunicationHandlerBase, Jigfdt.Fdt100.IDtm, Jigfdt.Fdt100.IDtmInformation, Jigfdt.Fdt100.IDtmParameter, Jigfdt.Fdt100.IDtmSingleInstanceDataAccess
{
    /// <summary>
    /// The standard COM unspecified-failure HRESULT, raised by the single-instance Read and Write
    /// members.
    /// </summary>
    private const int E_FAIL = unchecked((int)0x80004005);

    /// <summary>
    /// Source of active, required and owner protocol information and of the DTM proxy, used by both
    /// the constructor and the parameter methods.
    /// </summary>
    protected readonly IDtmInteropInfoProviderFdt1 InfoProvider;

    /// <summary>
    /// Resolved once in the constructor, and needed before GetMatchingByGuid runs there, because
    /// supported protocols come from it.
    /// </summary>
    private readonly IFdtTransformerManager _transformerManager;

    // Map of not device specific caching of network data info.
    private readonly Dictionary<Guid, RFDtm.Network.NetworkDataInfo> NetworkDataInfos = new Dictionary<Guid, RFDtm.Network.NetworkDataInfo>();

    /// <summary>
    /// Active and compatible protocols of DTM and host bus.
    /// </summary>
    private readonly IReadOnlyCollection<BusProtocol> ProtocolsCompatible;

    /// <summary>
    /// True if active protocols and required protocols are available.
    /// </summary>
    private readonly bool _isDeviceActive;

    public DtmParameterAdapter(IBaseAspects baseAspects, IDtmInteropInfoProviderFdt1 infoProvider)
        : base(baseAspects)
    {
        InfoProvider = infoProvider;
        // The device counts as active only when both the active and the required protocol lists
        // are non-empty, and this flag later decides which HART variant is kept.
        _isDeviceActive = InfoProvider.ActiveProtocols.Any() && InfoProvider.RequiredProtocols.Any();
        _dtmProxy = infoProvider.DtmProxy;
        // This must be assigned before the next line, because GetMatchingByGuid reads
        // _transformerManager and _isDeviceActive.
        _transformerManager = IocContainer.Resolve<IFdtTransformerManager>(true);
        ProtocolsCompatible = GetMatchingByGuid(_dtmProxy.DtmSystemTag, InfoProvider.OwnerSystemTag);
    }

    protected BusProtocol GetPrimaryProtocol()
    {
        // First throws InvalidOperationException when no compatible protocol was found, so every
        // caller depends on at least one match.
        return ProtocolsCompatible.First();
    }

    bool Jigfdt.Fdt100.IDtm.Environment(string paramList, Jigfdt.Fdt100.IFdtContainer fdtContainer)
    {
        return false;
    }

    bool Jigfdt.Fdt100.IDtm.InitNew(string paramList)
    {
        return false;
    }

    bool Jigfdt.Fdt100.IDtm.Config(string paramList)
    {
        return false;
    }

    bool Jigfdt.Fdt100.IDtm.SetCommunication(Jigfdt.Fdt100.IFdtCommunication communication)
    {
        return false;
    }

    bool Jigfdt.Fdt100.IDtm.PrepareToRelease()
    {
        return false;
    }

    bool Jigfdt.Fdt100.IDtm.PrepareToReleaseCommunication()
    {
        return false;
    }

    bool Jigfdt.Fdt100.IDtm.ReleaseCommunication()
    {
        return false;
    }

    bool Jigfdt.Fdt100.IDtm.PrepareToDelete()
    {
        return false;
    }

    bool Jigfdt.Fdt100.IDtm.SetLanguage(int textId)
    {
        return false;
    }

    string Jigfdt.Fdt100.IDtm.GetFunctions(string functionClass)
    {
        // Returns the same StringDecoder value whatever functionClass is passed.
        return StringDecoder.Decode(1392869637);
    }

    bool Jigfdt.Fdt100.IDtm.InvokeFunctionRequest(string function, string paramList)
    {
        return false;
    }

    bool Jigfdt.Fdt100.IDtm.PrivateDialogEnabled(bool enabled)
    {
        return false;
    }

    string Jigfdt.Fdt100.IDtmParameter.GetParameters(string pcParamsToGet)
    {
        // CreateSchemaTransformer logs and throws FdtInteropException on failure, so the warning
        // below is reached only if the manager returns null.
        var parameterSchemaTransformer = CreateSchemaTransformer();
        if (parameterSchemaTransformer == null)
        {
            WriteLog(LogEventTypeEnum.Warning, Messages.NoTransformer());
            throw new FdtInteropException(this, Messages.NoTransformer());
        }

        var typeInfo = (RFDtm.DeviceTypeInfo)_dtmProxy.DtmType;
        // Works on a clone so that removing and adding classifications and bus categories below
        // leaves the proxy's DtmType untouched.
        typeInfo = (RFDtm.DeviceTypeInfo)typeInfo.Clone();

        var exDevClasses = typeInfo.DeviceClassifications.Where(pc => pc.Id == RFDtm.DeviceClassification.ClassificationId.BusInterface).ToList();
        if (exDevClasses.Any())
        {
            foreach (var dc in exDevClasses)
            {
                typeInfo.DeviceClassifications.Remove(dc);
            }
        }

        // If bus-interface entries were the only classifications, the list would be empty, so
        // Diagnosis is added to keep at least one.
        if (typeInfo.DeviceClassifications.Count == 0)
        {
            typeInfo.DeviceClassifications.Add(new RFDtm.DeviceClassification(RFDtm.DeviceClassification.ClassificationId.Diagnosis));
        }


        RFDtm.DataAccess.ModificationInDtm modifiedInDtm;
        if (_dtmProxy.InstanceData != null)
        {
            modifiedInDtm = _dtmProxy.InstanceData.ModifiedInDtm;
        }
        else
        {
            WriteLog(LogEventTypeEnum.Warning, Messages.DataAccessIsNotAvailable());
            // Without instance data access, the DTM is reported as modified.
            modifiedInDtm = RFDtm.DataAccess.ModificationInDtm.Yes;
        }

        var protocolId = GetPrimaryProtocol().ProtocolId;
        var data = new DtmParameterData(new[] { protocolId })
        {
            DeviceTypeInfo = typeInfo,
            ModificationInDtm = modifiedInDtm
        };

        // HART interoperability: an active device whose primary protocol is HART basic but whose
        // device interfaces list only FSK gets a HART basic category added, and its queries switch
        // to FSK. For example, with interfaces {FSK}, basic is added and protocolId becomes FSK.
        // An inactive device with an FSK primary and FSK-only communication interfaces gets a
        // basic communication category added.
        if (MelmeNix.Runtime.BaseAspects.HartBasicAndFskInteroperabilityEnabled)
        {
            var busCategoriesDtm = data.DeviceTypeInfo?.BusCategories;
            if (busCategoriesDtm != null)
            {
                if (_isDeviceActive)
                {
                    var deviceInterfaces = busCategoriesDtm.Where(pd => pd.CommunicationType == BusCategory.CategoryType.DeviceInterface).ToList();
                    if (HartOperations.IsHartBasic(GetPrimaryProtocol()))
                    {
                        var hartBasicAvailable = deviceInterfaces.Any(pe => HartOperations.IsHartBasic(pe.ProtocolId));
                        var hartFskAvailable = deviceInterfaces.Any(pf => HartOperations.IsHartFsk(pf.ProtocolId));

                        if (hartBasicAvailable == false && hartFskAvailable)
                        {
                            busCategoriesDtm.Add(new BusCategory(HartOperations.HartBasic, HartOperations.HartBasicName, BusCategory.CategoryType.DeviceInterface));
                            // From here on, process, network and address queries use FSK, while
                            // data keeps the original protocol array it was created with.
                            protocolId = HartOperations.HartFsk;
                        }
                    }
                }
                else
                {
                    var protocols = busCategoriesDtm.Where(pg => pg.CommunicationType == BusCategory.CategoryType.CommunicationInterface).ToList();
                    if (HartOperations.IsHartFsk(GetPrimaryProtocol()))
                    {
                        var hartInCom = protocols.Any(pi => HartOperations.IsHartBasic(pi.ProtocolId));
                        var fskInCom = protocols.Any(ph => HartOperations.IsHartFsk(ph.ProtocolId));

                        if (hartInCom == false && fskInCom)
                        {
                            busCategoriesDtm.Add(new BusCategory(HartOperations.HartBasic, HartOperations.HartBasicName, BusCategory.CategoryType.CommunicationInterface));
                        }
                    }
                }
            }
        }


        try
        {
            var channelInfo = InfoProvider.ChannelInfo;
            if (channelInfo != null)
            {
                data.ChannelInfo = channelInfo;
            }

            if (_dtmProxy.ProcessData != null)
            {
                try
                {
                    // Calls the asynchronous pair synchronously. A failure only leaves process
                    // data empty instead of sending the whole method to the fallback.
                    data.ProcessDataInfo = _dtmProxy.ProcessData.EndGetProcessData(_dtmProxy.ProcessData.BeginGetProcessData(protocolId, null, null));
                }
                catch
                {
                    data.ProcessDataInfo = null;
                }
            }

            // Network and address info are fetched only when the chosen protocol is one of the
            // required protocols. The cache is refreshed, so SetParameters later compares against
            // this snapshot.
            if (_dtmProxy.NetworkData != null && InfoProvider.RequiredProtocols.Any(pg => pg.ProtocolId == protocolId)
            )
            {
                data.NetworkDataInfo = GetNetworkDataInfo(protocolId, true);
                data.AddressInfo = _dtmProxy.NetworkData.GetAddressInfo(protocolId);
            }

            if (_dtmProxy.InstanceData != null)
            {
                data.ModificationInDtm = _dtmProxy.InstanceData.ModifiedInDtm;
            }

            if (_dtmProxy.DeviceData != null)
            {
                data.ModificationInDevice = _dtmProxy.DeviceData.ModifiedInDevice;
            }

            string content = data.CreateXml(parameterSchemaTransformer, _dtmProxy.DtmSystemGuiLabel);
            return TransformerXmlHelper.ProcessXml(content);
        }
        catch (Exception ex)
        {
            WriteLog(LogEventTypeEnum.Error, ex.Message, ex);
            return CreateParameterWithoutDeviceReference(parameterSchemaTransformer, typeInfo, modifiedInDtm, _dtmProxy.DtmSystemGuiLabel);
        }
    }

    /// <summary>
    /// Passes null for every device-reference part and uses the transformer's own protocol list. A
    /// null deviceName becomes empty.
    /// </summary>
    private string CreateParameterWithoutDeviceReference(
        DtmParameterSchemaTransformer schemaTransformer,
        RFDtm.DeviceTypeInfo typeInfo,
        RFDtm.DataAccess.ModificationInDtm modifiedInDtm,
        string deviceName)
    {
        if (deviceName == null)
        {
            deviceName = string.Empty;
        }

        return TransformerXmlHelper.ProcessXml(schemaTransformer.CreateParameterXml(typeInfo, modifiedInDtm, null, null, null, null, null, deviceName,
            schemaTransformer.ProtocolId.ToList()));
    }

    /// <summary>
    /// Returns the cached info for a protocol unless refresh is true or nothing is cached yet.
    /// Otherwise it queries the proxy and replaces the cache entry. For example, the first call for
    /// protocol P always queries, and a later call with refresh false returns that same object.
    /// </summary>
    private RFDtm.Network.NetworkDataInfo GetNetworkDataInfo(Guid protocolId, bool refresh)
    {
        if (NetworkDataInfos.ContainsKey(protocolId) && refresh == false)
        {
            return NetworkDataInfos[protocolId];
        }

        var info = _dtmProxy.NetworkData.GetNetworkDataInfo(protocolId);

        if (NetworkDataInfos.ContainsKey(protocolId))
        {
            NetworkDataInfos.Remove(protocolId);
        }
        NetworkDataInfos.Add(protocolId, info);

        return info;
    }
    /// <summary>
    /// Applies parameter XML to the DTM. It returns false when no transformer exists or any step
    /// throws, after logging the exception, and true otherwise.
    /// </summary>
    bool Jigfdt.Fdt100.IDtmParameter.SetParameters(string paramTags, string paramList)
    {
        try
        {
            var transformer = CreateSchemaTransformer();
            if (transformer == null)
            {
                return false;
            }

            var parameterData = DtmParameterData.CreateFromXml(transformer, paramList);

            var possibleProtocols = InfoProvider.RequiredProtocols;
            var activeProtocols = parameterData.ActiveProtocols;

            if (activeProtocols != null && possibleProtocols != null && possibleProtocols.Any())
            {
                var protocols = InfoProvider.ActiveProtocols;
                // Protocols are updated when the counts differ or any currently active protocol is
                // missing from the XML. For example, current {A} and XML {A,B} differ by count, so
                // the required protocols found in {A,B} become active, unless none match.
                if (protocols.Count != activeProtocols.Count || protocols.Any(pe => activeProtocols.Contains(pe.ProtocolId) == false))
                {
                    var newProtocols = possibleProtocols.Where(pg => activeProtocols.Contains(pg.ProtocolId)).ToList();

                    if (newProtocols.Any())
                    {
                        InfoProvider.SetActiveProtocolsToDtm(newProtocols);
                    }
                }
            }

            if (parameterData.AddressInfo != null)
            {
                var address = parameterData.AddressInfo;

                // A lone placeholder address with Id 0 is replaced by the first network data
                // item's Id before the address is written.
                AssignDefaultAddress(_dtmProxy.NetworkData, ref address);
                _dtmProxy.NetworkData.SetAddressInfo(address);
            }

            if (_dtmProxy.NetworkData != null)
            {
                if (parameterData.NetworkDataInfo != null && parameterData.NetworkDataInfo.NetworkDataItems != null)
                {
                    // Uses the cached snapshot (refresh false) for the primary protocol, so
                    // changes are detected against what was last read.
                    var devInfo = GetNetworkDataInfo(GetPrimaryProtocol().ProtocolId, false);

                    foreach (var netData in parameterData.NetworkDataInfo.NetworkDataItems.OfType<RFDtm.Network.NetworkData>().ToList())
                    {
                        var networkData = netData;

                        // Only items that differ from the snapshot are written back, each one
                        // after TransferDataIfRequired has a chance to adjust it.
                        if (NetworkDataIterop.CheckForChanges(devInfo, netData) == true)
                        {
                            TransferDataIfRequired(devInfo, ref networkData);

                            _dtmProxy.NetworkData.SetNetworkData(networkData);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            WriteLog(LogEventTypeEnum.Error, ex.Message, ex);
            return false;
        }

        return true;
    }

    string Jigfdt.Fdt100.IDtmSingleInstanceDataAccess.GetItemList()
    {
        return StringDecoder.Decode(1392877150);
    }

    string Jigfdt.Fdt100.IDtmSingleInstanceDataAccess.Read(string itemName)
    {
        // Always throws a COMException for E_FAIL, so the return below is never reached. Write
        // behaves the same way.
        Marshal.ThrowExceptionForHR(E_FAIL);
        return null;
    }

    string Jigfdt.Fdt100.IDtmSingleInstanceDataAccess.Write(string paramList)
    {
        Marshal.ThrowExceptionForHR(E_FAIL);
        return null;
    }

    /// <summary>
    /// Log the specified event.
    /// </summary>
    protected override void WriteLog(LogEventTypeEnum severityLevel, string message, params object[] data)
    {
        // Logging is silently skipped when no event logging aspect is present.
        if (EventLoggingAspect == null)
        {
            return;
        }
        var logMessage = new LogEvent
        {
            Type = severityLevel,
            Source = LogSource.EventSource,
            DtmId = GuidConverter.GuidToString(_dtmProxy.DtmSystemTag),
            DtmSystemGuiLabel = _dtmProxy.DtmSystemGuiLabel,
            Message = message,
            Data = data
        };
        EventLoggingAspect.LogEvent(logMessage);
    }

    protected DtmParameterSchemaTransformer CreateSchemaTransformer()
    {
        try
        {
            return _transformerManager.GetDtmParameterSchemaTransformer(GetPrimaryProtocol().ProtocolId);
        }
        catch (Exception ex)
        {
            // The full exception text is logged, while the thrown FdtInteropException keeps the
            // short message and wraps the cause.
            var message = $"{Messages.NoTransformer()}{System.Environment.NewLine}{ex}";
            WriteLog(LogEventTypeEnum.Warning, message);
            throw new FdtInteropException(this, Messages.NoTransformer(), ex);
        }
    }

    /// <summary>
    /// Changes the address only when exactly one device address exists and its Id is 0. It takes
    /// the Id of the first NetworkData item from the proxy's info for the address protocol. For
    /// example, addresses [{Id=0}] with a first item Id of 5 become [{Id=5}]. Every other case
    /// returns without changes.
    /// </summary>
    private static void AssignDefaultAddress(RFDtm.Network.INetworkData networkData, ref RFDtm.Network.AddressInfo addressInfo)
    {
        if (networkData == null)
        {
            return;
        }
        if (!(addressInfo?.DeviceAddresses?.Count > 0))
        {
            return;
        }

        var addresses = addressInfo.DeviceAddresses;
        if (addresses.Count > 1)
        {
            return;
        }
        if (addresses[0].Id != 0)
        {
            return;
        }

        var devInfo = networkData.GetNetworkDataInfo(addressInfo.ProtocolId);

        var devInfoItems = devInfo?.NetworkDataItems;
        if (devInfoItems == null || devInfoItems.Count == 0)
        {
            return;
        }

        var promInfo = devInfoItems.FirstOrDefault(on => on is RFDtm.Network.NetworkData) as
            RFDtm.Network.NetworkData;

        if (promInfo == null)
        {
            return;
        }
            
        var promAddr = promInfo.Id;

        // Modifies the list element in place, so addressInfo sees the new Id.
        addresses[0].Id = promAddr;
    }

    private RFDtm.DtmInfo CreateDtmInfoFromTypeInfo()
    {
        // The catalog proxy is disposed when the block exits, so the returned DTM info is a clone
        // that stays valid afterwards.
        using (var catalog = IocContainer.Resolve<IDtmRuntimeProject>(true).GetCatalogProxy())
        {
            return ((IDtmInfoEntryFdt3)catalog.GetDeviceTypeInfoEntry(InfoProvider.TypeInfoProvider).DTM).DtmInfoFdt3.Clone();
        }
    }

    private IReadOnlyCollection<BusProtocol> GetMatchingByGuid(
        Guid guidStore, Guid guidPlugin)
    {
        // Protocols matching between the store and plugin system tags are reduced by GetMatches
        // together with the protocols the transformer manager supports.
        IReadOnlyCollection<BusProtocol> matches = Fdt3DatatypeHelper.GetMatches(IocContainer.Resolve<IDtmRuntimeProject>(true).RuntimeTopology.GetMatchingProtocols(guidStore, guidPlugin), _transformerManager.SupportedProtocols);

        // When both HART variants match, only one is kept. An active device drops FSK, so its
        // primary protocol is HART basic, and an inactive device drops basic, so its primary
        // protocol is FSK. GetParameters relies on exactly this split.
        if (MelmeNix.Runtime.BaseAspects.HartBasicAndFskInteroperabilityEnabled && matches.Any(HartOperations.IsHartBasic) && matches.Any(HartOperations.IsHartFsk))
        {
            matches = _isDeviceActive ? matches.Where(pk => HartOperations.IsHartFsk(pk) == false).ToList() : matches.Where(pm => HartOperations.IsHartBasic(pm) == false).ToList();
        }
        return matches;
    }
}
