/*
 * Upper-case names of the three built-in ribbon tabs: device, topology and view.
 */
namespace MelmeNix.Application.OEMInterfaces.Constants
{
    public static class BuildInRibbonTabs
    {
        public const string DeviceTab = "DEVICE";
        public const string TopologyTab = "TOPOLOGY";
        public const string ViewTab = "VIEW";
    }
}
