/*
 * Shows a comma-separated list one entry per line by replacing each comma with
 * Environment.NewLine. It is one-way only.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;

namespace MelmeNix.Application.ApplicationViews.Converter
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public class StackProtocolsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // "A,B" becomes "A" and "B" on separate lines. Spaces after a comma are kept, so "A,
            // B" leaves the second line starting with a space.
            return value.ToString().Replace(",", Environment.NewLine);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
