/*
 * String identifiers for built-in orientation groups. They are arranged in blocks that parallel
 * the edit, device, topology and view button constants in the other classes.
 */
namespace MelmeNix.Application.OEMInterfaces.Constants
{
    /// <summary>
    /// Const values are embedded at compile time in referencing assemblies, so changing one
    /// requires rebuilding them.
    /// </summary>
    public class BuildInOrientationGroup
    {
        public const string CutCopy = "CutCopy";
        public const string AddRemove = "AddRemove";
        /// <summary>
        /// DeviceCatalog here is "DeviceCatalog", while BuildInTabGroups.DeviceCatalog is
        /// "DeviceCatalogue". Constants of the two classes cannot be swapped even where their names
        /// match.
        /// </summary>
        public const string DeviceCatalog = "DeviceCatalog";
        public const string DeviceCatalogExport = "DeviceCatalogExport";

        public const string Connection = "Connection";
        public const string LoadStore = "LoadStore";
        public const string OnlineOfflineUi = "OnlineOfflineUi";
        public const string CompareConfigObserver = "CompareConfigObserver";
        public const string DiagAdditionFuncChannelFunc = "DiagAdditionFuncChannelFunc";

        public const string TopologyNodes = "TopologyNodes";
        public const string TopologyImportExport = "TopologyImportExport";
        public const string TopologyScanning = "TopologyScanning";
        public const string TopologyReport = "TopologyReport";

        public const string ShowHideWindow = "ShowHideWindow";
        public const string ShowHideLog = "ShowHideLog";
        public const string Workspace = "Workspace";

        public const string WindowCloseAutoHide = "WindowCloseAutoHide";
        public const string WindowChangeWidth = "WindowChangeWidth";
        public const string WindowChangeHeight = "WindowChangeHeight";
        public const string WindowDeviceUiShowClose = "WindowDeviceUiShowClose";

        /// <summary>
        /// The field Layout maps to the value "WindowsLayout", not "Layout".
        /// </summary>
        public const string Layout = "WindowsLayout";
    }
}
