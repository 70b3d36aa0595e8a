namespace MelmeNix.Application.UiAutomation.AutomationId.BackstagePage.Export
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation IDs for the
    /// elements in the mmFCA Shell Backstage Export view.
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.

    public static class ExportElements
    {
        /// <summary> 
        /// The id is defined as create report tab
        /// 
        /// </summary>
        public static readonly string CreateReportTab = "CreateReportTab";

        /// <summary> 
        /// The id is defined as export to XML tab
        /// 
        /// </summary>
        public static readonly string ExportToXmlTab = "ExportToXmlTab";
    }
}
