namespace MelmeNix.Application.UiAutomation.AutomationId.BackstagePage.Export.ExportToXml
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation IDs for the
    /// elements in the mmFCA Shell Backstage Export to Xml view.
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.

    public static class ExportToXmlElements
    {
        /// <summary> 
        /// The id is defined as export to xml
        /// 
        /// </summary>
        public static readonly string ExportToXml = "ExportToXml";
    }
}
