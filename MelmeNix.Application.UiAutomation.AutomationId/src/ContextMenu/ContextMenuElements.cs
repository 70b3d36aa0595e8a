namespace MelmeNix.Application.UiAutomation.AutomationId.ContextMenu
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for all mmFCA Shell
    ///             Context menus.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class ContextMenuElements
    {
        /// <summary>   The Network Node context menu.</summary>
        public static readonly string NetworkNodeContextMenu = "NetworkNodeContextMenu";

        /// <summary>   The Device Catalog context menu. </summary>
        public static readonly string DeviceCatalogContextMenu = "DeviceCatalogContextMenu";

        /// <summary>   The Additional Functions context menu. </summary>
        public static readonly string AdditionalFunctionsContextMenu = "AdditionalFunctionsContextMenu";

        /// <summary>
        /// The Set Offline Parameter context menu. Like the other menu ids in this class, it has no
        /// prefix, so a search should start from the menu's owning view.
        /// </summary>
        public static readonly string SetOfflineParameterContextMenu = "SetOfflineParameterContextMenu";

        /// <summary>   The Compare Objects context menu. </summary>
        public static readonly string CompareContextMenu = "CompareContextMenu";
    }
}
