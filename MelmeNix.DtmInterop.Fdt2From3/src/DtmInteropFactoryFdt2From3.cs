/*
 * Adapts FDT3-side DTM and communication-channel containers so they can be used through FDT2 proxy
 * interfaces. Initialize must run first, because both Adapt methods rely on the aspects it stores.
 * The DTM path wraps a proxy built by the FDT3 runtime factory, while the channel path wraps the
 * container directly.
 */
using System;
using System.CodeDom.Compiler;

using MelmeNix.Runtime;
using MelmeNix.DtmRuntime;
using MelmeNix.DtmInterop.FdtAdapter;
using MelmeNix.DtmInterop.Fdt2From3; 


namespace MelmeNix.DtmInterop.Fdt2From3
{
    public partial class DtmInteropFactoryFdt2From3 : IDtmInteropFactoryFdt2, IDtmInteropFactory
    {           
        //
        // IDtmInteropFactory Interface Implementation... 
        //
        int IDtmInteropFactory.SourceFdtVersion
        {
            get { return 3; }
        }
        
        public void Initialize(IBaseAspects baseAspects)
        {
            // Both Adapt methods read these aspects, the DTM one to resolve the FDT3 runtime
            // factory from the IoC container.
            _baseAspects = baseAspects;
        }

        public bool ValidateReplaceOnDatasetFormat(ITypeInfoProvider oldType, ITypeInfoProvider newType, 
            out string errorMessage)
        {
            if (!(oldType is ITypeInfoProviderFdt3))
            {
                throw new ArgumentException(string.Format(Resources.IDTMInteropFactoryIncorrectTypeIn, 
                    typeof(ITypeInfoProviderFdt3)), Resources.IDTMInteropFactoryIncorrectTypeInOldType);
            }
            if (!(newType is ITypeInfoProviderFdt2))
            {
                throw new ArgumentException(string.Format(Resources.IDTMInteropFactoryIncorrectTypeIn, 
                    typeof(ITypeInfoProviderFdt2)), Resources.IDTMInteropFactoryIncorrectTypeInNewType);
            }
            // Once both type checks pass, the result is always false: replacing an FDT3 DTM with
            // an FDT2 one on datasets is refused.
            errorMessage = Resources.IDTMInteropFactoryCannotReplaceDTMOnDatasets;
            return false;
        }

        Fdt.Frame.IDtmProxy IDtmInteropFactoryFdt2.Adapt(IDtmContainer dtmContainer, Guid persistenceType)
        {
            if (dtmContainer is IDtmContainerFdt3 sourceDtm)
                return DataMapper.Adapt<Fdt.Frame.IDtmProxy>(_baseAspects.IocContainer.Resolve<IDtmRuntimeFactoryFdt3>(mandatory: true).
                    CreateDtmProxy(sourceDtm, persistenceType));
            // Reached for any container that is not FDT3, null included.
            throw new InvalidOperationException(Resources.IDTMInteropFactoryUnexpectedDTM);
        }

        Fdt.Frame.ICommunicationChannelProxy IDtmInteropFactoryFdt2.Adapt(ICommChannelContainer contianer, Guid persistenceType)
        {
            if (contianer is ICommChannelContainerFdt3 commChannel)
                return new CommunicationChannelAdapter(_baseAspects, commChannel);
            // Non-FDT3 channel containers, null included, get the same unexpected-DTM error.
            throw new InvalidOperationException(Resources.IDTMInteropFactoryUnexpectedDTM);
        }
    }

}
