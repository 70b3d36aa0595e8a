namespace MelmeNix.Application.PDFReport
{
    using System.Windows;
    using PdfSharp.Drawing;

    /// <summary>
    /// The fixed layout of the report pages the frame draws on: the colour of text and lines, the
    /// margins of an A4 page and the space around a line of header or footer text (in points).
    /// </summary>
    internal static class PdfReportSettings
    {
        public static readonly XColor TextColor = XColors.Black;

        public static readonly Thickness PageMargin = new Thickness(36, 36, 36, 36);

        public static readonly Thickness TextMargin = new Thickness(4, 4, 4, 4);
    }
}
