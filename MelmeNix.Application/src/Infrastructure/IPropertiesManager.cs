using MelmeNix.Runtime;
namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Interface for manager that handle how to get DTM's properties
    /// </summary>
    public interface IPropertiesManager
    {
        /// <summary>
        /// Get DTM's properties
        /// </summary>
        /// <param name="deviceTypeInfo">Information set to identify dtm</param>
        /// <returns>DTM's properties</returns>
        DeviceProperties GetDeviceProperties(IDeviceTypeInfoEntry deviceTypeInfo);

        /// <summary>
        /// Get DTM's properties
        /// </summary>
        /// <param name="dtmItem">DtmListItem</param>
        /// <returns>DTM's properties</returns>
        DeviceProperties GetDeviceProperties(IDTMListItem dtmItem);

        /// <summary>
        /// Overload that looks up the properties by type info provider.
        /// </summary>
        DeviceProperties GetDeviceProperties(ITypeInfoProvider typeInfoProvider);
    }
}
