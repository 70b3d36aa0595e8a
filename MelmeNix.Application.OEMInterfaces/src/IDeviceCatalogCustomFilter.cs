/*
 * Decides from a major FDT version number whether an entry may be added to the device type
 * catalog.
 */
namespace MelmeNix.Application.OEMInterfaces
{
    public interface IDeviceCatalogCustomFilter
    {
        bool AllowAddToDeviceTypeCatalog(int majorFdtVersion);
    }
}
