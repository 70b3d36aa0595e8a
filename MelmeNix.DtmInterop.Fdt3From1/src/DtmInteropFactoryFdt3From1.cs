/*
 * Builds FDT3 proxies and checks whether an FDT1 type can be replaced by an FDT3 type, with most
 * of the work delegated to a factory found for FDT2 with source version 1. Initialize must run
 * first: it stores the aspects and resolves the interop manager and that FDT2 factory, which the
 * Adapt methods and the catalog check depend on. Each Adapt passes the call to the FDT2 factory
 * and maps its result with DataMapper. ValidateReplaceOnDatasetFormat accepts a replacement if the
 * new DTM's catalog entry lists the old ProgId, or else if the old dataset format matches one of
 * the new type's formats.
 */
using System;
using Fdt;
using Fdt.Dtm;
using Fdt.Frame;
using MelmeNix.DtmInterop.FdtAdapter;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;

namespace MelmeNix.DtmInterop.Fdt3From1
{
    public class DtmInteropFactoryFdt3From1 : IDtmInteropFactoryFdt3
    {
        /// <summary>
        /// Set by Initialize and supplies the IoC container used to reach the interop manager and
        /// the runtime project's catalog.
        /// </summary>
        private IBaseAspects l_baseAspects;
        private IDtmInteropManager l_dtmInteropManager;
        /// <summary>
        /// Null until Initialize resolves it, so both Adapt methods fail if called before
        /// Initialize.
        /// </summary>
        private IDtmInteropFactoryFdt2 l_dtmInteropFactory;

        #region IDtmInteropFactory implementation.
        int IDtmInteropFactory.SourceFdtVersion
        {
            // Identifies FDT1 as the version this factory converts from.
            get { return 1; }
        }
        #endregion

        #region IDtmInteropFactoryFdt3 implementation
        IDtmProxy IDtmInteropFactoryFdt3.Adapt(IDtmContainer dtmContainer, Guid id)
        {
            // The FDT2 factory builds the proxy, and DataMapper converts it to the FDT3 interface;
            // the channel overload below follows the same pattern.
            return DataMapper.Adapt<IDtmProxy>(l_dtmInteropFactory.Adapt(dtmContainer, id));
        }

        ICommunicationChannelProxy IDtmInteropFactoryFdt3.Adapt(ICommChannelContainer commChannelContainer, Guid id)
        {
            return DataMapper.Adapt<ICommunicationChannelProxy>(l_dtmInteropFactory.Adapt(commChannelContainer, id));
        }
        #endregion

        private bool ValidateFdt1vsFdt3(ITypeInfoProviderFdt1 oldTypeInfoProviderFdt1, ITypeInfoProviderFdt3 newTypeInfoProviderFdt3)
        {
            // Create catalog.
            using (ICatalogProxy catalogProxy = l_baseAspects.IocContainer.Resolve<IDtmRuntimeProject>().GetCatalogProxy())
            {
                // Use supported dtms lists.
                IDeviceTypeInfoEntry oldFdt1DeviceTypeInfoEntryFdt3 =
                    catalogProxy.GetDeviceTypeInfoEntry(newTypeInfoProviderFdt3);
                // Without a catalog entry for the new type there is no ProgId list to check, so
                // this check fails.
                if (oldFdt1DeviceTypeInfoEntryFdt3 == null)
                    return false;
                // The cast requires the entry's DTM info to be FDT3.
                FdtList<ProgId> progIdsOfSupportedFdt1Dtms =
                    ((IDtmInfoEntryFdt3) oldFdt1DeviceTypeInfoEntryFdt3.DTM).DtmInfoFdt3.ProgIdsOfSupportedFdt1Dtms;
                // Comparing with true turns a null list into false instead of an exception; for
                // example, a list holding A and B with old ProgId B yields true.
                return progIdsOfSupportedFdt1Dtms?.Exists(progId => progId.Id == oldTypeInfoProviderFdt1.DtmProgId) ==
                       true;
            }
        }

        private bool ValidateDatasetFormatOfFdt1InFdt3(DatasetFormat fromDatasetFormat,
            ITypeInfoProviderFdt3 toTypeInfoProviderFdt3)
        {
            // A missing old format can match nothing, so this check fails.
            if (fromDatasetFormat == null)
                return false;

            // Checking v2.

            // Write.
            DatasetFormat usedFdt3DatasetFormat = toTypeInfoProviderFdt3.Fdt3TypeInfo.DatasetFormats.Used;
            // Formats are compared only by Id, and a match with the used format succeeds without
            // consulting the read-supported list.
            if (usedFdt3DatasetFormat != null && usedFdt3DatasetFormat.Id == fromDatasetFormat.Id)
                return true;
            // Read.
            return toTypeInfoProviderFdt3.Fdt3TypeInfo.DatasetFormats.ReadSupported?.Exists(dataSetFormat =>
                       dataSetFormat.Id == fromDatasetFormat.Id) == true;
        }

        public void Initialize(IBaseAspects baseAspects)
        {
            l_baseAspects = baseAspects;
            l_dtmInteropManager = l_baseAspects.IocContainer.Resolve<IDtmInteropManager>();
            // Throws if the manager returns nothing or a factory of another type, so a bad setup
            // surfaces here rather than on the first Adapt.
            l_dtmInteropFactory = l_dtmInteropManager.FindInteropFactory(FdtInterfaceVersion.Fdt2, 1) as IDtmInteropFactoryFdt2 ?? throw new InvalidOperationException("DtmInteropFactoryFdt3From1.Initialize(): IDtmInteropFactoryFdt2 with SourceFdtVersion = 1 can not be find.");
        }

        public bool ValidateReplaceOnDatasetFormat(ITypeInfoProvider oldType, ITypeInfoProvider newType,
            out string errorMessage)
        {
            // A wrong provider type throws ArgumentException instead of returning false.
            ITypeInfoProviderFdt1 oldTypeInfoProviderFdt1 = oldType as ITypeInfoProviderFdt1 ??
                                                            throw new ArgumentException(
                                                                $"DtmInteropFactoryFdt3From1.ValidateReplaceOnDatasetFormat(): Old ITypeInfoProvider interface has to be of FDT version 1 -> {typeof(ITypeInfoProviderFdt1)}",
                                                                nameof(oldType));
           
            ITypeInfoProviderFdt3 newTypeInfoProviderFdt3 = newType as ITypeInfoProviderFdt3 ??
                                                            throw new ArgumentException(
                                                                $"DtmInteropFactoryFdt3From1.ValidateReplaceOnDatasetFormat(): New ITypeInfoProvider interface has to be of FDT version 3 -> {typeof(ITypeInfoProviderFdt3)}",
                                                                nameof(newType));
            // Check if old type can replace new type.
            // Check v1, then v2.
            if (!ValidateFdt1vsFdt3(oldTypeInfoProviderFdt1, newTypeInfoProviderFdt3) &&
                !ValidateDatasetFormatOfFdt1InFdt3(oldTypeInfoProviderFdt1.CurrentDataSetFormat,
                    newTypeInfoProviderFdt3))
            {
                errorMessage = "Not supported.";
                return false;
            }
            // errorMessage is assigned on both paths and is empty on success.
            errorMessage = string.Empty;
            return true;
        }
    }
}
