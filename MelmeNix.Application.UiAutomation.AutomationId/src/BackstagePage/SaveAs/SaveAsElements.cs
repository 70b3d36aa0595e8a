namespace MelmeNix.Application.UiAutomation.AutomationId.BackstagePage.SaveAs
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation IDs for the
    /// elements in the mmFCA Shell Backstage save as view.
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.

    public static class SaveasElements
    {
        /// <summary> 
        /// The id is defined as computer tab
        /// 
        /// </summary>
        public static readonly string ComputerTab = "ComputerTab";
    }
}
