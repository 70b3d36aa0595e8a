/*
 * String identifiers for built-in view buttons. These buttons show tool windows, arrange tab
 * groups, resize or close docking windows, and save or reset the layout.
 */
namespace MelmeNix.Application.OEMInterfaces.Constants
{
    public class BuildInViewButtons
    {
        public const string ShowNetworkView = "ShowNetworkView";
        public const string ShowDeviceCatalog = "ShowDeviceCatalog";
        /// <summary>
        /// The value "ShowInfoDialog" differs from the field name ShowGeneralNodeInfo.
        /// </summary>
        public const string ShowGeneralNodeInfo = "ShowInfoDialog";
        public const string ShowErrorLog = "ShowErrorLog";
        public const string ShowFdtMonitor = "ShowFdtMonitor";

        public const string SingleTabGroup = "SingleTabGroup";
        public const string TileHorizontally = "TileHorizontally";
        public const string TileVertically = "TileVertically";

        public const string CloseDockingWindow = "CloseDockingWindow";
        /// <summary>
        /// The value "AutoHideWindow" differs from the field name AutoHide.
        /// </summary>
        public const string AutoHide = "AutoHideWindow";
        public const string IncreaseWidth = "IncreaseWidth";
        public const string DecreaseWidth = "DecreaseWidth";
        public const string IncreaseHeight = "IncreaseHeight";
        public const string DecreaseHeight = "DecreaseHeight";
        public const string ShowSelectDeviceUiOnly = "ShowSelectDeviceUiOnly";
        public const string CloseAllDeviceWindows = "CloseAllDeviceWindows";

        public const string SaveLayout = "SaveLayout";
        public const string ResetLayout = "ResetLayout";
    }
}
