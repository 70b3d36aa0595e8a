/*
 * Passes the first multibinding value through unchanged; the other values only serve to make the
 * binding evaluate again when they change. It is one-way only.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Data;

namespace MelmeNix.Application.ApplicationViews.Converter
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public class TriggerConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length >= 1)
            {
                return values[0];
            }
            // With no values at all, Binding.DoNothing leaves the target property at its current
            // value.
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
