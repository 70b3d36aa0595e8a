/*
 * Builds one device type identifier string from a catalogue entry, a DTM list item or a type info
 * provider.
 */
namespace MelmeNix.Application.Services
{
    using MelmeNix.Runtime;

    public interface IDeviceTypeIdentificationHelper
    {
        string GetDeviceTypeIdentifier(IDeviceTypeInfoEntry deviceTypeInfo);

        string GetDeviceTypeIdentifier(IDTMListItem dtmListItem);

        string GetDeviceTypeIdentifier(ITypeInfoProvider ITypeInfoProvider);
    }
}
