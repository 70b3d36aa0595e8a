namespace MelmeNix.Application.UiAutomation.AutomationId.BackstagePage.Export.CreateReport
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation IDs for the
    /// elements in the mmFCA Shell Backstage Export Create report view.
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.

    public static class CreateReportElements
    {
        /// <summary> 
        /// The id is defined as create pdf report button
        /// 
        /// </summary>
        public static readonly string CreatePdfReport = "CreatePdfReport";
    }
}
