namespace MelmeNix.Application.UiAutomation.AutomationId.MainPage.Ribbon.View
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for the elements (Tab Group
    ///             view) in the mmFCA Shell Window Ribbon.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class ViewElements
    {
        /// <summary>   The Network View.</summary>
        public static readonly string NetworkView = "NetworkView";

        /// <summary>   The Device Catalog.</summary>
        public static readonly string DeviceCatalogue = "DeviceCatalogue";

        /// <summary>   The General Node Info.</summary>
        public static readonly string GeneralNodeInfo = "GeneralNodeInfo";

        /// <summary>   The Error Log.</summary>
        public static readonly string ErrorLog = "ErrorLog";

        /// <summary>   The FDT Monitor.</summary>
        public static readonly string FDTMonitor = "FDTMonitor";

        /// <summary>   The Single Tab Group.</summary>
        public static readonly string SingleTabGroup = "SingleTabGroup";

        /// <summary>   The Tile Horizontally.</summary>
        public static readonly string TileHorizontally = "TileHorizontally";

        /// <summary>   The Tile Vertically.</summary>
        public static readonly string TileVertically = "TileVertically";

        /// <summary>   The Close.</summary>
        public static readonly string Close = "Close";

        /// <summary>   The Auto Hide.</summary>
        public static readonly string AutoHide = "AutoHide";

        /// <summary>   The Increase Width.</summary>
        public static readonly string IncreaseWidth = "IncreaseWidth";

        /// <summary>   The Decrease Width.</summary>
        public static readonly string DecreaseWidth = "DecreaseWidth";

        /// <summary>   The Increase Height.</summary>
        public static readonly string IncreaseHeight = "IncreaseHeight";

        /// <summary>   The Decrease Height.</summary>
        public static readonly string DecreaseHeight = "DecreaseHeight";

        /// <summary>   The Show Selected Device U I Only.</summary>
        public static readonly string ShowSelectedDeviceUIOnly = "ShowSelectedDeviceUIOnly";

        /// <summary>   The Close All Device Windows.</summary>
        public static readonly string CloseAllDeviceWindows = "CloseAllDeviceWindows";

        /// <summary>   The Save Layout.</summary>
        public static readonly string SaveLayout = "SaveLayout";

        /// <summary>   The Reset Layout.</summary>
        public static readonly string ResetLayout = "ResetLayout";
    }
}
