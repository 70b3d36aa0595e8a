/*
 * Computes a margin that places an element just right of the text typed in a TextEdit, such as a
 * marker after the text. The left margin is the measured text width plus the editor's horizontal
 * margins plus 5, and the top margin is 2. It is one-way only.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Editors;
using MelmeNix.Application.Infrastructure.Utility;

namespace MelmeNix.Application.ApplicationViews.Converter
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed")]
    public class ObjectToMarginConverter : IMultiValueConverter
    {
        private const double SpaceBetweenTagAndStar = 5;

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var textEdit = values[0] as TextEdit;
            // If the first value is not a TextEdit, the width is 0 and the margin becomes (5, 2,
            // 0, 0). A text 40 wide with margins of 2 and 2 gives (49, 2, 0, 0).
            var textWidth = textEdit != null ? TextSizeCalculator.MeasureTextSize(textEdit.Text, textEdit.FontFamily, textEdit.FontStyle, textEdit.FontWeight, textEdit.FontStretch, textEdit.FontSize).Width + textEdit.Margin.Left + textEdit.Margin.Right : 0;

            return new Thickness(textWidth + SpaceBetweenTagAndStar, 2, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
