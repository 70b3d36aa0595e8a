using System;
using MelmeNix.DtmInterop.FdtAdapter;

namespace MelmeNix.DtmRuntime
{
    /// <summary>
    /// Hosts a DTM of some FDT version in the runtime.
    /// </summary>
    public interface IDtmContainer
    {
    }

    public interface IDtmContainerFdt2 : IDtmContainer
    {
    }

    public interface IDtmContainerFdt3 : IDtmContainer
    {
    }

    /// <summary>
    /// Hosts a communication channel of some FDT version in the runtime.
    /// </summary>
    public interface ICommChannelContainer
    {
    }

    public interface ICommChannelContainerFdt2 : ICommChannelContainer
    {
        Fdt.Frame.ICommunicationChannelProxy Fdt2CommunicationChannel { get; }
    }

    public interface ICommChannelContainerFdt3 : ICommChannelContainer
    {
        Fdt.Frame.ICommunicationChannelProxy Fdt3CommunicationChannel { get; }
    }

    /// <summary>
    /// Makes the frame's proxies of FDT 2 DTMs.
    /// </summary>
    public interface IDtmRuntimeFactoryFdt2
    {
        Fdt.Frame.IDtmProxy CreateDtmProxy(IDtmContainerFdt2 dtmContainer, Guid persistenceType);
    }

    /// <summary>
    /// Makes the frame's proxies of FDT 3 DTMs.
    /// </summary>
    public interface IDtmRuntimeFactoryFdt3
    {
        Fdt.Frame.IDtmProxy CreateDtmProxy(IDtmContainerFdt3 dtmContainer, Guid persistenceType);
    }

    /// <summary>
    /// The project the runtime works on.
    /// </summary>
    public interface IDtmRuntimeProject
    {
        /// <summary>
        /// A view of the catalogue; the caller disposes it.
        /// </summary>
        ICatalogProxy GetCatalogProxy();
    }
}
