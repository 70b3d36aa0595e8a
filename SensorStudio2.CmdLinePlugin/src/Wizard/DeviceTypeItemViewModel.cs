/*
 * Wraps an FDT 1 type info provider so the device list can bind its name, version, vendor, icon
 * and required protocols.
 */
namespace SensorStudio2.CmdLinePlugin.Wizard
{
    using System.Drawing;
    using System.Linq;
    using MelmeNix.Runtime;

    public class DeviceTypeItemViewModel
    {
        public DeviceTypeItemViewModel(ITypeInfoProviderFdt1 typeInfoProvider)
        {
            TypeInfoProvider = typeInfoProvider;
        }

        public ITypeInfoProviderFdt1 TypeInfoProvider { get; }

        public string DeviceName => TypeInfoProvider.Name;

        public string DeviceVersion => TypeInfoProvider.Version;

        /// <summary>
        /// Names are joined by a bare comma, so two protocols named A and B give "A,B".
        /// </summary>
        public string Protocols => string.Join(",", TypeInfoProvider.RequiredProtocols.Select(p => p.ProtocolName));

        public Icon DeviceIcon => TypeInfoProvider.DeviceIcon;

        public string DeviceVendor => TypeInfoProvider.Vendor;

        public override string ToString()
        {
            return TypeInfoProvider.Name + " (" + TypeInfoProvider.Vendor + ")";
        }
    }
}
