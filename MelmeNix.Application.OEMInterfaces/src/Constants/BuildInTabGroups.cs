/*
 * Names of the built-in groups within the device, topology and view ribbon tabs, listed in that
 * tab order.
 */
namespace MelmeNix.Application.OEMInterfaces.Constants
{
    public static class BuildInTabGroups
    {
        public const string Edit = "Edit";
        public const string DeviceOperations = "DeviceOperations";
        public const string DeviceFunctions = "DeviceFunctions";
        public const string DeviceCatalog = "DeviceCatalogue";

        /// <summary>
        /// Topology and view group values drop their prefix. For example, TopologyNodes is "Nodes"
        /// and ViewShow is "Show".
        /// </summary>
        public const string TopologyNodes = "Nodes";
        public const string TopologyImportExport = "ImportExport";
        public const string TopologyScanning = "Scanning";
        public const string TopologyReport = "Report";

        public const string ViewShow = "Show";
        public const string ViewWorkspace = "Workspace";
        public const string ViewWindow = "Window";
        public const string ViewLayout = "Layout";
    }
}
