/*
 * Scales a bound length to 80 percent, so 200.0 becomes 160.0. It is one-way only.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Data;

namespace MelmeNix.Application.ApplicationViews.Converter
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public class GetPartLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed double: an int or a null fails on the unboxing cast.
            return (double)value * 0.8;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
