/*
 * Creates WPF bitmap image sources from a Uri or from a string.
 */
namespace MelmeNix.Application.WindowsManagement.Util
{
    using System;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public class ImageUtility
    {
        #region Methods

        /// <summary>
        /// UriSource has to be set between BeginInit and EndInit, and EndInit starts loading from
        /// it.
        /// </summary>
        public static ImageSource CreateImageSource(Uri uriSource)
        {
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.UriSource = uriSource;
            bitmapImage.EndInit();
            return bitmapImage;
        }

        public static ImageSource CreateImageSource(string imageUri)
        {
            // Null or empty text returns null instead of throwing. Other text may be relative or
            // absolute, but text that is not a valid URI still makes the Uri constructor throw.
            if (string.IsNullOrEmpty(imageUri))
            {
                return null;
            }

            return CreateImageSource(new Uri(imageUri, UriKind.RelativeOrAbsolute));
        }

        #endregion Methods
    }
}
