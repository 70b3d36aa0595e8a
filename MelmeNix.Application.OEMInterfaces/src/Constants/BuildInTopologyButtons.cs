/*
 * String identifiers for the built-in topology buttons. They cover sorting and expanding nodes,
 * XML import and export, scanning, and creating a PDF report.
 */
namespace MelmeNix.Application.OEMInterfaces.Constants
{
    public class BuildInTopologyButtons
    {
        public const string Sort = "Sort";
        public const string ExpandAll = "ExpandAll";
        public const string CollapseAll = "CollapseAll";

        public const string ImportFromXml = "ImportFromXml";
        public const string ExportToXml = "ExportToXml";

        public const string ScanAndCreate = "ScanAndCreate";
        public const string ScanAndSelect = "ScanAndSelect";

        public const string CreatePdfReport = "CreatePdfReport";
    }
}
