/*
 * Formats a bound value for display by appending a percent sign, so 42 becomes "42%". A null value
 * shows as "0%". It is one-way only: ConvertBack throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Data;

namespace MelmeNix.Application.ApplicationViews.Converter
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public class AddPercentageUnitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return "0%";
            }

            // The value is concatenated through its ToString, so any type is accepted, and a
            // string such as "7.5" gives "7.5%".
            return value + "%";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
