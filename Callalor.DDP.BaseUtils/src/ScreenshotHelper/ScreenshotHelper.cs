namespace Callalor.DDP.BaseUtils.ScreenshotHelper
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Takes a picture of the whole screen, as it is at the moment of the call, and keeps it until
    /// it is disposed.
    /// </summary>
    public class ScreenshotHelper : IDisposable
    {
        private Bitmap _image;

        /// <summary>
        /// Copies every screen into one image; a screen that cannot be read leaves no image.
        /// </summary>
        public void TakeScreenshot()
        {
            DisposeImage();
            Rectangle bounds = SystemInformation.VirtualScreen;
            Bitmap image = new Bitmap(bounds.Width, bounds.Height);
            try
            {
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                }
                _image = image;
            }
            catch (Exception exception)
            {
                image.Dispose();
                System.Diagnostics.Trace.WriteLine("The screenshot could not be taken: " + exception.Message);
            }
        }

        /// <summary>
        /// The image of the last screenshot, or null when none was taken.
        /// </summary>
        public Bitmap GetImage()
        {
            return _image;
        }

        /// <summary>
        /// Releases the image.
        /// </summary>
        public void Dispose()
        {
            DisposeImage();
        }

        private void DisposeImage()
        {
            if (_image != null)
            {
                _image.Dispose();
                _image = null;
            }
        }
    }
}
