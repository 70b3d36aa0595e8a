/*
 * Turns a resource key into an image for binding: the bound value is ignored, and the converter
 * parameter names an OEM resource whose string is treated as a relative or absolute URI. Icon
 * files load as a 32 by 32 icon, and every other file becomes a BitmapImage. It is one-way only.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using MelmeNix.Application.Infrastructure.Extension;
using MelmeNix.Application.Infrastructure.Service;

namespace MelmeNix.Application.ApplicationViews.Converter
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public class ImagePathToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var resourceName = OEMResourcesManager.Current.GetString(parameter.ToString());

            var resourceUri = new Uri(resourceName, UriKind.RelativeOrAbsolute);
#pragma warning disable spcpp004 // Variable declarations should not be placed too far apart

            // Takes the text after the last dot, so "app.ico" gives "ico" and loads as an icon. A
            // name with no dot yields LastIndexOf of -1, so the whole name is compared.
            if (string.Equals(resourceName.Substring(resourceName.LastIndexOf('.') + 1), "ICO", StringComparison.CurrentCultureIgnoreCase))
            {
                // System.Drawing.Size picks the 32 by 32 image from the icon resource.
                return IconExtension.LoadIconFromResource(resourceUri, new Size(32, 32), null);
            }
            return new BitmapImage(resourceUri);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
