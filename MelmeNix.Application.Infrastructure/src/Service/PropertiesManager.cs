using System.ComponentModel.Composition;
using System.Linq;
using Fdt.Dtm;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// Reads a DTM's device and driver properties from its catalogue entry, or, for a DTM of the
    /// project that the catalogue does not hold, from the type information the project keeps.
    /// </summary>
    [Export(typeof(IPropertiesManager))]
    public class PropertiesManager : IPropertiesManager
    {
        /// <summary>
        /// The device type's and its DTM's properties as the catalogue lists them.
        /// </summary>
        public DeviceProperties GetDeviceProperties(IDeviceTypeInfoEntry deviceTypeInfo)
        {
            var dtm = deviceTypeInfo.DTM;
            var typeInfoProviderFdt1 = deviceTypeInfo.TypeInfo as ITypeInfoProviderFdt1;
            return new DeviceProperties(deviceTypeInfo.Date,
                                        deviceTypeInfo.Name,
                                        deviceTypeInfo.Vendor == null ? null : deviceTypeInfo.Vendor.Name,
                                        deviceTypeInfo.Version,
                                        deviceTypeInfo.Classifications == null ? null : deviceTypeInfo.Classifications.Select(entry => entry.Classification).ToList(),
                                        null,
                                        typeInfoProviderFdt1 == null ? null : typeInfoProviderFdt1.DeviceIcon,
                                        dtm == null ? null : dtm.Date,
                                        dtm == null ? null : dtm.Name,
                                        dtm == null || dtm.Vendor == null ? null : dtm.Vendor.Name,
                                        dtm == null ? null : dtm.Version,
                                        deviceTypeInfo.FdtVersion,
                                        IsBlockTypeManager(deviceTypeInfo.DTMType));
        }

        /// <summary>
        /// The properties of the project's DTM from its current type information, with its icon.
        /// </summary>
        public DeviceProperties GetDeviceProperties(IDTMListItem dtmItem)
        {
            var deviceProperties = GetDeviceProperties(dtmItem.DTMTypeInfo);
            deviceProperties.DeviceIcon = dtmItem.DeviceIcon;
            return deviceProperties;
        }

        /// <summary>
        /// The device type's properties; of the DTM only its name (the descriptor) and FDT version
        /// are known from the type information.
        /// </summary>
        public DeviceProperties GetDeviceProperties(ITypeInfoProvider typeInfoProvider)
        {
            var typeInfoProviderFdt1 = typeInfoProvider as ITypeInfoProviderFdt1;
            return new DeviceProperties(typeInfoProvider.Date,
                                        typeInfoProvider.Name,
                                        typeInfoProvider.Vendor,
                                        typeInfoProvider.Version,
                                        typeInfoProvider.Classifications == null ? null : typeInfoProvider.Classifications.ToList(),
                                        null,
                                        typeInfoProviderFdt1 == null ? null : typeInfoProviderFdt1.DeviceIcon,
                                        null,
                                        typeInfoProvider.Descriptor,
                                        null,
                                        null,
                                        typeInfoProvider.SupportedFDTVersion == null ? null : typeInfoProvider.SupportedFDTVersion.ToString(),
                                        IsBlockTypeManager(typeInfoProvider.DTMType));
        }

        private static bool IsBlockTypeManager(DtmCategory category)
        {
            return category == DtmCategory.GenericBlock || category == DtmCategory.BlockDevice;
        }
    }
}
