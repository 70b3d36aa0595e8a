using System.ComponentModel.Composition;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// Helper to diverse classes for unified device type identification.
    /// </summary>
    [Export(typeof(IDeviceTypeIdentificationHelper))]
    public class DeviceTypeIdentificationHelper : IDeviceTypeIdentificationHelper
    {
        /// <summary>
        /// Gets the FDT container service.
        /// </summary>
        [Import]
        internal IFDTCONTAINERService FdtContainerService { get; private set; }

        /// <summary>
        /// gets the device type identifier.
        /// </summary>
        /// <param name="deviceTypeInfo">
        /// The device type info.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetDeviceTypeIdentifier(IDeviceTypeInfoEntry deviceTypeInfo)
        {
            // Identity is built by the runtime factory, so every caller gets the same identifier
            // format for a type.
            return this.FdtContainerService.RuntimeFactory.BuildDeviceTypeIdentifier(deviceTypeInfo);
        }

        /// <summary>
        /// Gets the dtm device type identifier.
        /// </summary>
        /// <param name="dtmListItem">
        /// The dtm list item.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetDeviceTypeIdentifier(IDTMListItem dtmListItem)
        {
            // A list item is identified by its type info, giving the same result as the overload
            // above.
            return this.GetDeviceTypeIdentifier(dtmListItem.DTMTypeInfo);
        }

        /// <summary>
        /// Gets the device type identifier.
        /// </summary>
        /// <param name="typeInfoProvider">
        /// The type info provider.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetDeviceTypeIdentifier(ITypeInfoProvider typeInfoProvider)
        {
            // Providers already carry their identifier, so it is returned unchanged rather than
            // rebuilt.
            return typeInfoProvider.Identifier;
        }
    }
}
