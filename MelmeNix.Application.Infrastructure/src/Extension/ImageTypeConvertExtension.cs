/*
 * Two extension methods turn a System.Drawing image into a frozen WPF bitmap. ToWpfBitmap saves
 * the image into an in-memory PNG and decodes it with a BitmapImage. ToBitmapSource copies the
 * image into a GDI bitmap handle, wraps that handle through interop and then deletes it.
 */
using MelmeNix.Application.Infrastructure.Utility;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Interop;

namespace MelmeNix.Application.Infrastructure.Extension
{
    public static class ImageTypeConvertExtension
    {
        /// <summary>
        /// Convert a System.Drawing.Bitmap object to a Wpf.Bitmap object.
        /// </summary>
        /// <param name="bitmap">A system.Drawing.Bitmap object.</param>
        /// <returns>A wpf.bitmap object</returns>
        public static System.Windows.Media.Imaging.BitmapImage ToWpfBitmap(this System.Drawing.Image bitmap)
        {
            Throws.IfNull(bitmap, "bitmap");

            using (var memory = new System.IO.MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);
                // Save leaves the stream at its end, so it is rewound before the decoder reads it.
                memory.Position = 0L;

                var bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                bitmapImage.BeginInit();
                // OnLoad makes the image decode fully during EndInit, so the MemoryStream can be
                // disposed when the using block ends without losing pixels.
                bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = memory;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }

        /// <summary>
        /// Convert Image instance to a WPF compatible Bitmap instance.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapSource ToBitmapSource(this System.Drawing.Image bitmap)
        {
            Throws.IfNull(bitmap, "bitmap");

            // Image has no GetHbitmap, so the image is first copied into a new Bitmap, which works
            // for any Image subtype.
            using (var source = new System.Drawing.Bitmap(bitmap))
            {
                global::System.IntPtr ptr = source.GetHbitmap();
                try
                {
                    var bitmapImage = Imaging.CreateBitmapSourceFromHBitmap(ptr, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    bitmapImage.Freeze();
                    return bitmapImage;
                }
                finally
                {
                    // GetHbitmap creates a GDI object that the caller must release; deleting it in
                    // finally frees it even when the conversion throws.
                    FoundationObjects.WinApi.NativeMethods.DeleteObject(ptr);
                }
            }
        }
    }
}
