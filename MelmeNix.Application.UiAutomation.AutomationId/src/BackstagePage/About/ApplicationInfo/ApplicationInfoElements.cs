namespace MelmeNix.Application.UiAutomation.AutomationId.BackstagePage.About.ApplicationInfo
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation IDs for the
    /// elements in the mmFCA Shell Backstage Application Information view.
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.

    public static class ApplicationInfoElements
    {
        /// <summary> 
        /// The id is defined as application name
        /// 
        /// </summary>
        public static readonly string ApplicationName = "ApplicationName";
    }
}
