namespace MelmeNix.Application.PDFReport
{
    using System;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using MelmeNix.Application.PDFReport.TextFormats;
    using PdfSharp.Drawing;
    using PdfSharp.Drawing.Layout;
    using PdfSharp.Pdf;

    /// <summary>
    /// Wraps one A4 PDF page and keeps a vertical cursor (CurrentPos) that the drawing and move
    /// methods advance from the top margin.
    /// </summary>
    class PdfPageWrapper
    {
        private readonly XPen _linePen;

        // After testing, we found the XPdf auto measurement is not so accurate.
        // When turn on 'EmbedFonts' flag for some fonts, the measured text will overflow in PDF report viewer.
        // For example, text 'This setting can be accessed by system administrator only.' overflow if page content width is not changed.
        // We add some width for string measurement here to amend reader display.
        private const double AdjustmentForEmbedFonts = 15.0;

        public PdfPageWrapper(PdfPage page)
        {
            this.Page = page;
            // The size is set before XGraphics is created, so the graphics and the cached PageSize
            // match A4.
            page.Size = PdfSharp.PageSize.A4;

            this._linePen = new XPen(PdfReportSettings.TextColor, 0.1);
            this.CurrentPos = PdfReportSettings.PageMargin.Top;

            this.Graphics = XGraphics.FromPdfPage(page);
            this.Formatter = new XTextFormatter(this.Graphics);
            this.PageSize = new Size(this.Page.Width, this.Page.Height);
        }

        public string BookmarkName { get; set; }

        public bool IsOverViewPage { get; set; }

        public double CurrentPos { get; set; }

        public XTextFormatter Formatter { get; private set; }

        public XGraphics Graphics { get; private set; }

        public bool IsBookmarkPage { get; set; }

        public double LeftMargin
        {
            get
            {
                return PdfReportSettings.PageMargin.Left;
            }
        }

        public PdfPage Page { get; private set; }

        public Size PageSize { get; private set; }

        public int Index { get; set; }

        public bool ReachBottom
        {
            get
            {
                // True once the cursor reaches the bottom margin; the caller has to start a new
                // page.
                return this.CurrentPos >= this.Page.Height - PdfReportSettings.PageMargin.Bottom;
            }
        }

        public double Right
        {
            get
            {
                return this.PageSize.Width - PdfReportSettings.PageMargin.Right;
            }
        }

        public double Left
        {
            get
            {
                return PdfReportSettings.PageMargin.Left;
            }
        }

        public string DeviceName { get; set; }

        public void DrawHorizonLine()
        {
            this.Graphics.DrawLine(this._linePen, this.LeftMargin, this.CurrentPos, this.Right, this.CurrentPos);
        }

        public XSize DrawImage(BitmapSource bitmap, Point point, bool alignRight = false)
        {
            // The served PDFsharp build reads images from streams, so the bitmap is handed on as PNG.
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            var stream = new System.IO.MemoryStream();
            encoder.Save(stream);
            var image = XImage.FromStream(stream);
            var size = new XSize(image.PointWidth, image.PointHeight);
            var x = point.X;
            if (alignRight)
            {
                // With right alignment the point is the right edge, so the image is shifted left
                // by its own width.
                x = point.X - size.Width;
            }

            this.Graphics.DrawImage(image, new XRect(x, point.Y, size.Width, size.Height));

            return size;
        }

        public XSize DrawString(string text, XFont font, Point point, double availableWidth = 0)
        {
            var str = text;
            // Empty or null text is drawn as a single space so that measuring still gives a line
            // height and the cursor can advance.
            if (string.IsNullOrEmpty(str))
            {
                str = " ";
            }

            var size = this.EstimateTextSize(str, font, availableWidth);
            // The rectangle runs to the bottom of the page, so wrapped text is not clipped early;
            // the returned size is the estimated one.
            this.Formatter.DrawString(str, font, XBrushes.Black, new XRect(point.X, point.Y, size.Width, this.PageSize.Height - point.Y));

            return size;
        }

        /// <summary>
        /// Estimate the text size. if availableWidth <= 0, single line text size; if availableWidth > 0, use PdfTextFormater to estimate the text.
        /// It's helpful for the string with digit. When print the log version figure, if version string is 1.09, and pdf estimate the string size wrongly.
        /// </summary>
        /// <param name="text">Text string.</param>
        /// <param name="font">Text font.</param>
        /// <param name="availableWidth">Available width for text. Default value is 0.</param>
        /// <returns>Text single line size or text size.</returns>
        private XSize EstimateTextSize(string text, XFont font, double availableWidth = 0)
        {
            var str = text;
            if (string.IsNullOrEmpty(str))
            {
                str = " ";
            }

            var size = this.Graphics.MeasureString(str, font);
            // The padding is added before the branch, but only the single-line result keeps it;
            // the wrapped measurement below is returned as is.
            size.Width += AdjustmentForEmbedFonts;

            if (availableWidth <= 0)
            {
                return size;
            }

            // The original text is passed here, not the space substitute, so null or empty input
            // reaches the formatter unchanged.
            var pdfTextFormater = new PdfTextFormater(this.Graphics, text, font, new XRect(0, 0, availableWidth, this.PageSize.Height));

            return pdfTextFormater.MeasureText();
        }

        public void DrawStringToCenter(string text, XFont font, Point center, double leftBoundary, double rightBoundary)
        {
            var str = text;
            if (string.IsNullOrEmpty(str))
            {
                str = " ";
            }

            var size = this.Graphics.MeasureString(str, font);
            // Clamped to the left boundary, so text wider than the space starts at the boundary
            // instead of left of it.
            var x = Math.Max(center.X - (size.Width / 2), leftBoundary);
            // The width stops at whichever is smaller, the right margin or rightBoundary.
            this.Formatter.DrawString(str, font, XBrushes.Black, new XRect(x, center.Y, Math.Min(this.Right, rightBoundary) - x, size.Height));
        }

        public void DrawVerticalLine(double x, double y1, double y2)
        {
            this.Graphics.DrawLine(this._linePen, x, y1, x, y2);
        }

        public void MoveCurrentPos(double verticalOffset)
        {
            this.CurrentPos += verticalOffset;
        }

        /// <summary>
        /// Moves the cursor down by a small fixed 3 units.
        /// </summary>
        public void MoveTinyMargin()
        {
            this.MoveCurrentPos(3);
        }

        public void MoveToNextLine()
        {
            this.MoveCurrentPos(PdfReportSettings.TextMargin.Bottom);
        }

        public double TableFirstColumnLeft
        {
            get
            {
                return PdfReportSettings.PageMargin.Left;
            }
        }

        public double TableSecondColumnLeft
        {
            get
            {
                // The second column starts at two fifths of the page width; on A4 (about 595 wide)
                // that is about 238.
                return this.PageSize.Width * 2 / 5;
            }
        }

        /// <summary>
        /// Draws the left, middle and right table borders from startPos down to the current cursor,
        /// so call it after the rows are drawn.
        /// </summary>
        public void EncloseTable(double startPos)
        {
            this.DrawVerticalLine(PdfReportSettings.PageMargin.Left, startPos, this.CurrentPos);
            this.DrawVerticalLine(this.TableSecondColumnLeft, startPos, this.CurrentPos);
            this.DrawVerticalLine(this.PageSize.Width - PdfReportSettings.PageMargin.Right, startPos, this.CurrentPos);
        }
    }
}
