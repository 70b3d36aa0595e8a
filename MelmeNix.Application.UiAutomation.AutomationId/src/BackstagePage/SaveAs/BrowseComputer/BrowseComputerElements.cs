namespace MelmeNix.Application.UiAutomation.AutomationId.BackstagePage.SaveAs.BrowseComputer
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation IDs for the
    /// elements in the mmFCA Shell Backstage save as view.
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.

    public static class BrowseComputerElements
    {
        /// <summary> 
        /// The id is defined as browse button
        /// 
        /// </summary>
        public static readonly string Browse = "Browse";
    }
}
