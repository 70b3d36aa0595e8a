namespace MelmeNix.Application.UiAutomation.AutomationId.ContextMenu.NetworkView
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for the Network View context menus and their items.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class NetworkViewElements
    {
        /// <summary>   The Add Device menu item. </summary>
        public static readonly string AddDevice = "AddDevice";

        /// <summary>   The Expand All menu item. </summary>
        public static readonly string ExpandAll = "ExpandAll";

        /// <summary>   The Collapse All menu item. </summary>
        public static readonly string CollapseAll = "CollapseAll";

        /// <summary>   The DTM Info menu item. </summary>
        public static readonly string DtmInfo = "DtmInfo";

        /// <summary>   The Go Offline menu item. </summary>
        public static readonly string GoOffline = "GoOffline";

        /// <summary>   The Go Online menu item. </summary>
        public static readonly string GoOnline = "GoOnline";

        /// <summary>   The Load From Device menu item. </summary>
        public static readonly string LoadFromDevice = "LoadFromDevice";

        /// <summary>   The Store To Device menu item. </summary>
        public static readonly string StoreToDevice = "StoreToDevice";
        /// <summary>
        /// The Remove Device menu item. The items below use no prefix, and several, such as Import
        /// and ChannelFunctions, repeat ids used elsewhere. Tests should search inside the open
        /// context menu.
        /// </summary>
        public static readonly string RemoveDevice = "RemoveDevice";
        public static readonly string RenameDevice = "RenameDevice";
        public static readonly string SortChildren = "SortChildren";

        /// <summary>
        /// Root item of the import and export submenu. Import and Export below are found beneath
        /// it, not on the menu's top level.
        /// </summary>
        public static readonly string ImportExportRoot = "ImportExportRoot";
        public static readonly string Import = "Import";
        public static readonly string Export = "Export";
        /// <summary>
        /// Root item of the scan submenu. CreateNetwork and LiftList are its entries.
        /// </summary>
        public static readonly string ScanRoot= "ScanRoot";
        public static readonly string CreateNetwork = "CreateNetwork";
        public static readonly string LiftList = "LiftList";
        /// <summary>
        /// The Channel Functions item. It uses the same string as DeviceElements.ChannelFunctions
        /// on the ribbon.
        /// </summary>
        public static readonly string ChannelFunctions = "ChannelFunctions";
        /// <summary>
        /// The root for device functions that appear at runtime, so its children have no fixed ids
        /// here.
        /// </summary>
        public static readonly string DynamicFunctions = "DynamicFunctions";
        /// <summary>
        /// The item that replaces the DTM assigned to the selected node.
        /// </summary>
        public static readonly string ReplaceDTM = "ReplaceDTM";
    }
}
