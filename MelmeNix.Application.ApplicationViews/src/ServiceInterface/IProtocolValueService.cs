/*
 * Derives a protocol display string from one device type info entry.
 */
namespace MelmeNix.Application.ApplicationViews.ServiceInterface
{
    using MelmeNix.Runtime;

    public interface IProtocolValueService
    {
        string GetProtocolValue(IDeviceTypeInfoEntry deviceTypeInfoEntry);
    }
}
