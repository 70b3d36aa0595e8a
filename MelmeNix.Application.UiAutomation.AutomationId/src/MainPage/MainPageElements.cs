namespace MelmeNix.Application.UiAutomation.AutomationId.MainPage
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for the 
    ///             elements in the mmFCA Shell Window Main Page.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class MainPageElements
    {
        /// <summary>   The Device Catalog view. </summary>
        public static readonly string DeviceCatalogView = CommonAid.PrefixId + "DeviceCatalogView";

        /// <summary>   The General Node Info view. </summary>
        public static readonly string GeneralInfoView = CommonAid.PrefixId + "GeneralInfoView";

        /// <summary>   The Error Log view.</summary>
        public static readonly string ErrorLogView = CommonAid.PrefixId + "ErrorLogView";

        /// <summary>   The FDT Monitor view.</summary>
        public static readonly string FdtMonitorView = CommonAid.PrefixId + "FdtMonitorView";

        /// <summary>   The Network view.</summary>
        public static readonly string NetworkView = CommonAid.PrefixId + "NetworkView";

        /// <summary>   The mmFCA Suite Ribbon view.</summary>
        public static readonly string RibbonView = "RibbonView";
    }
}
