namespace MelmeNix.Application.UiAutomation.AutomationId.ContextMenu.DeviceCatalog
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for the Device Catalog
    ///             context menus and their items.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class DeviceCatalogElements
    {
        /// <summary>   The Add Device menu item. </summary>
        public static readonly string AddDevice = "AddDevice";

        /// <summary>   The DTM Info menu item. </summary>
        public static readonly string DtmInfo = "DtmInfo";

        /// <summary>   The Update Catalog menu item. </summary>
        public static readonly string UpdateCatalog = "UpdateCatalog";

        /// <summary>   The Filter On Allowed menu item. </summary>
        public static readonly string FilterOnAllowed = "FilterOnAllowed";
    }
}
