/*
 * Decides whether a label next to a text editor fits into the available width, using the area
 * width, the TextEdit and the TextBlock passed as the three multibinding values, and a numeric
 * layout id given as the parameter. Each width is the measured text plus the control's left and
 * right margins.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Editors;
using MelmeNix.Application.Infrastructure.Utility;

namespace MelmeNix.Application.ApplicationViews.Converter
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public class MultiValueToVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// The extra space in pixel units that must remain free before elements count as fitting.
        /// </summary>
        private const double Delta = 8;

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var myArea = (double)values[0];
            var myTextEdit = values[1] as TextEdit;
            var myLabel = values[2] as TextBlock;

            // If either control is missing, the element stays visible and the parameter is never
            // parsed.
            if (myTextEdit == null || myLabel == null)
            {
                return Visibility.Visible;
            }

            var layoutId = int.Parse(parameter.ToString(), CultureInfo.InvariantCulture);

            var inputWidth = TextSizeCalculator.MeasureTextSize(myTextEdit.Text, myTextEdit.FontFamily, myTextEdit.FontStyle, myTextEdit.FontWeight, myTextEdit.FontStretch, myTextEdit.FontSize).Width + myTextEdit.Margin.Left + myTextEdit.Margin.Right;

            var tagWidth = TextSizeCalculator.MeasureTextSize(myLabel.Text, myLabel.FontFamily, myLabel.FontStyle, myLabel.FontWeight, myLabel.FontStretch, myLabel.FontSize).Width + myLabel.Margin.Left + myLabel.Margin.Right;

            // Example: an area of 150, an input of 60 and a tag of 90 give 150 < 158, which is too
            // tight for both. Because 150 > 68, layout 2 collapses and other layouts stay visible.
            // If even the input plus the delta does not fit, the element collapses for every
            // layout.
            if (myArea < inputWidth + tagWidth + Delta)
            {
                if (myArea > inputWidth + Delta)
                {
                    return layoutId == 2 ? Visibility.Collapsed : Visibility.Visible;
                }

                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
