/*
 * Exposes one DTM container, with the owner system tag it was built with, through the interop info
 * and active protocol interfaces. Most members forward straight to the container. The type info
 * provider is read once when the object is built. A proxy is made on demand, and channel info can
 * only be read while the container is running.
 */
using System;
using System.Collections.Generic;
using OEMCore.Globalization;
using FdtDM = Fdt.Dtm;
using Fdt.Dtm.Values;
using MelmeNix.DtmInterop;
using MelmeNix.DtmInterop.FdtAdapter;
using MelmeNix.DtmInterop.IO;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Common;
using MelmeNix.Utilities;
using ValueElement = Fdt.Dtm.Values.ValueElement;
using MelmeNix.Runtime.Exceptions;
using Fdt.Transformer.VarInfoContaining;

internal sealed class DtmInteropInfoProvider : IDtmInteropInfoProviderFdt1, IDtmActiveProtocolsService
{
    #region constructor

    #region Constructor

    public DtmInteropInfoProvider(IDtmContainerFdt3 dtmContainer, Guid ownerSystemTag)
    {
        this.dtmContainer = dtmContainer;
        this.ownerSystemTag = ownerSystemTag;
        // Read once here, so TypeInfoProvider and RequiredProtocols use this captured reference
        // rather than reading the container again.
        this.typeInfoProvider = dtmContainer.DtmDeviceTypeInfo;
    }

    #endregion

    #endregion

    #region private fields

    private readonly IDtmContainerFdt3 dtmContainer;
    private readonly Guid ownerSystemTag;

    private readonly ITypeInfoProviderFdt3 typeInfoProvider;

    #endregion

    #region IDtmActiveProtocolsService implementation

    public IReadOnlyCollection<BusProtocol> ActiveProtocols
    {
        get { return dtmContainer.ActiveProtocols; }

        set { dtmContainer.ActiveProtocols = value; }
    }

    public bool InitializeActiveProtocols()
    {
        // Returns false without doing any work on the container.
        return false;
    }

    public void SetActiveProtocolsToDtm(IEnumerable<BusProtocol> protocols)
    {
        dtmContainer.SetActiveProtocolsToDtm(protocols);
    }

    #endregion
    #region IDtmInteropInfoProvider implementation

    public Guid OwnerSystemTag
    {
        get { return this.ownerSystemTag; }
    }

    public Fdt.Frame.IDtmProxy DtmProxy
    {
        get
        {
            // Each get resolves the factory from the container's IoC container and creates a new
            // proxy, so two reads make two create calls, not one shared proxy.
            return
                dtmContainer.IocContainer
                    .Resolve<IDtmRuntimeFactoryFdt3>(true).CreateDtmProxy(dtmContainer, OwnerSystemTag)
                                .Adapt<Fdt.Frame.IDtmProxy>();
        }
    }

    public ITypeInfoProvider TypeInfoProvider
    {
        get { return this.typeInfoProvider; }
    }

    public IReadOnlyCollection<BusProtocol> RequiredProtocols
    {
        get {return this.typeInfoProvider.RequiredProtocols; }
    }

    public FdtDM.Channels.CommunicationChannelInfo ChannelInfo
    {
        get
        {
            // Checked first, so Dtm is never touched on a container that is not running.
            if(!this.dtmContainer.IsRunning) throw new InvalidOperationException(SR.GetString(SR.Error_OperationNotAllowedWhenContainerIsNotStarted));
            
                // With ?., a missing Channels reaches DataMap as null instead of throwing here.
                var info= (this.dtmContainer.Dtm.Channels?.CommunicationChannelInfos).DataMap<FdtDM.Channels.CommunicationChannelInfo>();
            return info;
        }
    }

    public bool SupportProcessData
    {
        // Unlike ChannelInfo, there is no running check before Dtm is read.
        get { return this.dtmContainer.Dtm.ProcessData != null; }
    }

    #endregion
}
