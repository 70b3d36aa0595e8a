using System;
using MelmeNix.Runtime;

namespace MelmeNix.DtmRuntime
{
    /// <summary>
    /// The FDT interface versions a frame talks to DTMs in.
    /// </summary>
    public enum FdtInterfaceVersion
    {
        Fdt1 = 1,
        Fdt2 = 2,
        Fdt3 = 3
    }

    /// <summary>
    /// Presents DTMs of one FDT version (the source version) to a frame of another.
    /// </summary>
    public interface IDtmInteropFactory
    {
        int SourceFdtVersion { get; }

        /// <summary>
        /// Called once, right after the factory is created and before any other member.
        /// </summary>
        void Initialize(IBaseAspects baseAspects);

        /// <summary>
        /// Whether a DTM of the new type may replace one of the old type on the old one's
        /// datasets; when not, errorMessage tells why.
        /// </summary>
        bool ValidateReplaceOnDatasetFormat(ITypeInfoProvider oldType, ITypeInfoProvider newType, out string errorMessage);
    }

    /// <summary>
    /// An interop factory for an FDT 2 frame.
    /// </summary>
    public interface IDtmInteropFactoryFdt2 : IDtmInteropFactory
    {
        Fdt.Frame.IDtmProxy Adapt(IDtmContainer dtmContainer, Guid persistenceType);

        Fdt.Frame.ICommunicationChannelProxy Adapt(ICommChannelContainer commChannelContainer, Guid persistenceType);
    }

    /// <summary>
    /// An interop factory for an FDT 3 frame.
    /// </summary>
    public interface IDtmInteropFactoryFdt3 : IDtmInteropFactory
    {
        Fdt.Frame.IDtmProxy Adapt(IDtmContainer dtmContainer, Guid persistenceType);

        Fdt.Frame.ICommunicationChannelProxy Adapt(ICommChannelContainer commChannelContainer, Guid persistenceType);
    }

    /// <summary>
    /// Knows the interop factories that are installed.
    /// </summary>
    public interface IDtmInteropManager
    {
        /// <summary>
        /// The factory that presents DTMs of the source FDT version to a frame of the interface
        /// version; null when none is installed.
        /// </summary>
        IDtmInteropFactory FindInteropFactory(FdtInterfaceVersion interfaceVersion, int sourceFdtVersion);
    }
}
