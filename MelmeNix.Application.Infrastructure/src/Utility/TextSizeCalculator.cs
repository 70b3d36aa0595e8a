/*
 * Measures the rendered width and height of a string for the given font settings in WPF
 * device-independent units, using FormattedText.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace MelmeNix.Application.Infrastructure.Utility
{
    public static class TextSizeCalculator
    {
        public static Size MeasureTextSize(string stringValue, FontFamily fontFamily,
          FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch, double fontSize)
        {
            // Null is treated as an empty string because the FormattedText constructor does not
            // accept null text.
            stringValue = stringValue ?? string.Empty;
            // Culture and flow direction are fixed, and the brush only colors the text without
            // affecting the measured size.
            var fmTxt = new FormattedText(stringValue,
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(fontFamily, fontStyle, fontWeight, fontStretch),
                fontSize, Brushes.Black);

            return new Size(fmTxt.Width, fmTxt.Height);
        }
    }
}
