namespace MelmeNix.Application.UiAutomation.AutomationId.BackstagePage.About
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation IDs for the
    /// elements in the mmFCA Shell Backstage About view.
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.

    public static class AboutElements
    {
        /// <summary> 
        /// The id is defined as application info tab
        /// 
        /// </summary>
        public static readonly string ApplicationInfoTab = "ApplicationInfoTab";

        /// <summary> 
        /// The id is defined as contact support info
        /// 
        /// </summary>
        public static readonly string ContactSupportTab = "ContactSupportTab";

        /// <summary> 
        /// The id is defined as product website tab
        /// 
        /// </summary>
        public static readonly string ProductWebsiteTab = "ProductWebsiteTab";

        /// <summary> 
        /// The id is defined as register product tab
        /// 
        /// </summary>
        public static readonly string RegisterProductTab = "RegisterProductTab";
    }
}
