#region NameSpace Imports
using System;
using System.Globalization;
using MelmeNix.Application.Infrastructure.Utility;
#endregion

namespace MelmeNix.Application.Infrastructure.Extension
{
    /// <summary>
    /// Class StringExtensionMethods
    /// </summary>
    public static class StringExtensionMethods
    {
        private const char Comma = '.';

        /// <summary>
        /// Formats the with.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The args.</param>
        /// <returns>System.String.</returns>
        public static string FormatWith(this string format, params object[] args)
        {
            // Uses the current culture, so numbers and dates in args follow the user's locale.
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// To the boolean.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>System.Boolean.</returns>
        public static bool ToBoolean(this string value)
        {
            Throws.IfNull(value, "value");

            // Accepts "true" or "false" in any case, with surrounding whitespace. Any other text
            // throws FormatException.
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// To the int32.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>System.Int32.</returns>
        public static Int32 ToInt32(this string value)
        {
            Throws.IfNull(value, "value");

            // Uses the invariant culture. Non-numeric text throws FormatException, and values
            // beyond Int32, such as "2147483648", throw OverflowException.
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parse String to Int32 value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>True if parsed; otherwise false.</returns>
        public static bool TryToInt32(this string value, out int result)
        {
            // Unlike ToInt32, this uses the current culture. Null or invalid text returns false
            // with result 0.
            return Int32.TryParse(value, out result);
        }

        /// <summary>
        /// Parse String to Double value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>True if parsed; otherwise false.</returns>
        public static bool TryToDouble(this string value, out double result)
        {
            // Uses the current culture, so "1.5" fails where the decimal separator is a comma. On
            // failure it returns false with result 0.
            return Double.TryParse(value, out result);
        }
    }
}
