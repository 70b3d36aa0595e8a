namespace MelmeNix.Application.UiAutomation.AutomationId.BackstagePage.Open
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation IDs for the
    /// elements in the mmFCA Shell Backstage Open view.
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.

    public static class OpenTabElements
    {
        /// <summary> 
        /// The id is defined as recent project tab
        /// 
        /// </summary>
        public static readonly string RecentProjectTab = "RecentProjectTab";

        /// <summary> 
        /// The id is defined as browse computer project tab
        /// 
        /// </summary>
        public static readonly string BrowseComputerProjectTab = "BrowseComputerProjectTab";
    }
}
