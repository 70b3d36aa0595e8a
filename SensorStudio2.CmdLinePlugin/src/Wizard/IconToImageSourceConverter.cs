/*
 * Converts an icon object into the small Device-category image from the shared DTM icon provider
 * for WPF bindings; conversion runs one way only.
 */
namespace SensorStudio2.CmdLinePlugin.Wizard
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Data;
    using CommonServiceLocator;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Model;
    using Fdt.Dtm;

    public class IconToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null input returns null without consulting the provider. A non-Icon value reaches
            // the provider as null.
            if (value == null)
            {
                return null;
            }

            var iconProvider = ServiceLocator.Current.GetInstance<IDtmIconProvider>();
            var icon = value as Icon;
            return iconProvider.GetDtmIconFromResource(icon, DtmCategory.Device, DtmIconSizes.Small);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
