namespace MelmeNix.Application.UiAutomation.AutomationId.MainPage.DeviceCatalog
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for the
    ///             elements in the mmFCA Shell Window Catalog view.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class DeviceCatalogElements
    {
        /// <summary>   The Add Device button of the Ribbon</summary>
        public static readonly string AddDevice = "AddDevice";
    }
}
