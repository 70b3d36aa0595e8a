/*
 * Bridges FDT 2 components to FDT 3 callers. It reports FDT 2 as its source version, checks
 * whether an FDT 3 type can take over an FDT 2 dataset, and wraps FDT 2 DTM and channel containers
 * in FDT 3 proxies. Initialize must run before either Adapt method, because both read the stored
 * base aspects.
 */
using System;
using MelmeNix.DtmInterop.FdtAdapter;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;

namespace MelmeNix.DtmInterop.Fdt3From2
{
    /// <summary>
    /// Adapts FDT 2 DTMs and communication channels for use by FDT 3 clients.
    /// </summary>
    public class DtmInteropFactoryFdt3From2 : IDtmInteropFactoryFdt3, IDtmInteropFactory
    {
        private IBaseAspects _baseAspects;

        public DtmInteropFactoryFdt3From2()
        {
        }

        int IDtmInteropFactory.SourceFdtVersion
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Stores the aspects whose IoC container supplies the FDT 2 runtime factory used by the
        /// Adapt methods.
        /// </summary>
        public void Initialize(IBaseAspects baseAspects)
        {
            _baseAspects = baseAspects;
        }

        /// <summary>
        /// Arguments of the wrong FDT generation throw ArgumentException rather than returning
        /// false.
        /// </summary>
        public bool ValidateReplaceOnDatasetFormat(ITypeInfoProvider oldType, ITypeInfoProvider newType, out string errorMessage)
        {
            ITypeInfoProviderFdt2 oldTypeFdt2 = oldType as ITypeInfoProviderFdt2;
            if (oldTypeFdt2 == null)
            {
                throw new ArgumentException(string.Format("The type info provider must be of type '{0}'.", typeof(ITypeInfoProviderFdt2)), "oldType");
            }

            ITypeInfoProviderFdt3 newTypeFdt3 = newType as ITypeInfoProviderFdt3;
            if (newTypeFdt3 == null)
            {
                throw new ArgumentException(string.Format("The type info provider must be of type '{0}'.", typeof(ITypeInfoProviderFdt3)), "newType");
            }

            Fdt.Dtm.DatasetFormat currentFormat = oldTypeFdt2.CurrentDataSetFormat;
            // The null-conditional chain yields null when no used format is set; the lifted Guid
            // comparison then never matches, so the read-supported list is checked next.
            Guid? usedFormatId = newTypeFdt3.Fdt3TypeInfo.DatasetFormats.Used?.Id;
            if (usedFormatId == currentFormat.Id)
            {
                errorMessage = string.Empty;
                return true;
            }

            // Replacement is also accepted when the new type can read the old format; a missing
            // ReadSupported list counts as false.
            if (newTypeFdt3.Fdt3TypeInfo.DatasetFormats.ReadSupported?.Exists(format => format.Id == currentFormat.Id) ?? false)
            {
                errorMessage = string.Empty;
                return true;
            }

            errorMessage = "The dataset format of the current type is not supported by the new type.";
            return false;
        }

        Fdt.Frame.IDtmProxy IDtmInteropFactoryFdt3.Adapt(IDtmContainer dtmContainer, Guid id)
        {
            IDtmContainerFdt2 dtmContainerFdt2 = dtmContainer as IDtmContainerFdt2;
            if (dtmContainerFdt2 == null)
            {
                throw new InvalidOperationException("The container is not an FDT 2 container.");
            }

            // Builds an FDT 2 DTM proxy through the factory resolved from the container, then
            // DataMapper.Adapt exposes it through the FDT 3 interface.
            return DataMapper.Adapt<Fdt.Frame.IDtmProxy>(_baseAspects.IocContainer.Resolve<IDtmRuntimeFactoryFdt2>(true).CreateDtmProxy(dtmContainerFdt2, id));
        }

        Fdt.Frame.ICommunicationChannelProxy IDtmInteropFactoryFdt3.Adapt(ICommChannelContainer commChannelContainer, Guid id)
        {
            ICommChannelContainerFdt2 commChannelContainerFdt2 = commChannelContainer as ICommChannelContainerFdt2;
            if (commChannelContainerFdt2 == null)
            {
                throw new InvalidOperationException("The container is not an FDT 2 container.");
            }

            // Unlike the DTM case, the channel is wrapped directly in CommChannelProxy with the
            // same base aspects.
            return new CommChannelProxy(_baseAspects, commChannelContainerFdt2);
        }
    }
}
