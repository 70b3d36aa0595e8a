/*
 * Supplies a catalog filter, exported through MEF as IDeviceCatalogCustomFilter, that admits every
 * device description into the device type catalog regardless of its major FDT version.
 */
using System.ComponentModel.Composition;
using MelmeNix.Application.OEMInterfaces;

namespace SensorStudio2.Application
{
    /// <summary>
    /// OEM-specific logic for filtering which device descriptions are indexed, based on the FDT version
    /// they support. All device descriptions are currently accepted.
    /// </summary>
    [Export(typeof(IDeviceCatalogCustomFilter))]
    public class DeviceCatalogCustomFilter : IDeviceCatalogCustomFilter
    {
        /// <summary>
        /// Determines whether the device, based on the Major FDT version provided in the device description,
        /// should be added to the device type catalog
        /// </summary>
        /// <param name="majorFdtVersion">Major FDT version supported by the device</param>
        public bool AllowAddToDeviceTypeCatalog(int majorFdtVersion)
        {
            // The version argument is never read, so zero, negative or unknown versions are
            // accepted too.
            return true;
        }
    }
}
