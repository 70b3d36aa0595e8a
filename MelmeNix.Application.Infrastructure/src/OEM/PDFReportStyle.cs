/*
 * String keys for PDF report styling: a font family, two logos and a project title, each valued as
 * its name.
 */
namespace MelmeNix.Application.Infrastructure.OEM
{
    public static class PDFReportStyle
    {
        public const string PDFReportFontFamily = "PDFReportFontFamily";
        public const string PDFReportCompanyLogo = "PDFReportCompanyLogo";
        public const string PDFReportApplicationLogo = "PDFReportApplicationLogo";
        public const string PDFReportProjectTitle = "PDFReportProjectTitle";
    }
}
