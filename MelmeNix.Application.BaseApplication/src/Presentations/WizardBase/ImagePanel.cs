/*
 * Paints the panel's BackgroundImage once, at its own pixel size, at the position chosen by
 * BackImageAlign, over a fill of BackColor. OnPaint works out the top-left corner with two
 * separate switches, the first for the horizontal offset and the second for the vertical one.
 * Setting BackImageAlign repaints at once.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MelmeNix.Application.Presentations.WizardBase
{
    /// <summary>
    /// Summary description for ImagePanel.
    /// </summary>
    public class ImagePanel : Panel
    {
        private System.ComponentModel.Container components = null;
        private ContentAlignment backImageAlign;

        public ImagePanel()
        {
            // Background erasing is folded into WM_PAINT, so the BackColor fill and the image are
            // drawn in the same paint pass.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        public ContentAlignment BackImageAlign
        {
            get { return backImageAlign; }
            set
            {
                backImageAlign = value;
                // Refresh invalidates and repaints right away, so a new alignment shows without
                // waiting for another paint.
                Refresh();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (BackgroundImage != null)
            {
                var g = e.Graphics;
                // This fill paints over whatever the base background painting drew, so only the
                // single aligned copy of the image is seen.
                g.FillRectangle(new SolidBrush(BackColor), ClientRectangle);
                var p = new Point(0, 0);
                // Left alignments match no case and keep X at 0. For example, a client width of
                // 352 and an image width of 100 give a centre X of 126 and a right X of 252. An
                // image wider than the panel gets a negative X and is clipped on the left.
                switch (backImageAlign)
                {
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.TopCenter:
                        p.X = (ClientSize.Width - BackgroundImage.Width) / 2;
                        break;
                    case ContentAlignment.BottomRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.TopRight:
                        p.X = ClientSize.Width - BackgroundImage.Width;
                        break;
                }
                // Top alignments keep Y at 0. For example, a height of 232 and an image height of
                // 32 give a middle Y of 100 and a bottom Y of 200.
                switch (backImageAlign)
                {
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        p.Y = (ClientSize.Height - BackgroundImage.Height) / 2;
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        p.Y = ClientSize.Height - BackgroundImage.Height;
                        break;
                }
                // The destination rectangle and the source rectangle are both the full image size
                // in pixels, so the image is drawn unscaled whatever its stored resolution.
                g.DrawImage(BackgroundImage, new Rectangle(p.X, p.Y, BackgroundImage.Width, BackgroundImage.Height), 0, 0, BackgroundImage.Width, BackgroundImage.Height, GraphicsUnit.Pixel);
            }
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
		
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Size = new Size(352, 232);
        }
        #endregion
    }
}
