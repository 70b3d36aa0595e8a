using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Input;
using MelmeNix.Application.Model;

namespace MelmeNix.Application.WindowsManagement.ViewModel
{
    /// <summary>
    /// Converter from <see cref="MenuBuilderItem" /> to <see cref="InputBindingCollection" />.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public class MenuBuilderItemToInputBindingsConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value from <see cref="MenuBuilderItem" /> to <see cref="InputBindingCollection" />.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-menu value yields null rather than an empty collection.
            MenuBuilderItem source = value as MenuBuilderItem;
            if (source == null)
            {
                return null;
            }
            var result = new InputBindingCollection();
            foreach (MenuBuilderItem item in source.Children)
            {
                // The character after the first underscore is the access key, for example "_Open"
                // gives O. A trailing underscore is skipped by the length check.
                int index = item.Caption.IndexOf('_');
                if (index >= 0 && item.Caption.Length > index + 1)
                {
                    char keyCharacter = item.Caption[index + 1];
                    // Letters and digits share their upper-case character code with the virtual-key code,
                    // so the character is mapped to a Key through the virtual-key table.
                    Key key = KeyInterop.KeyFromVirtualKey(char.ToUpperInvariant(keyCharacter));
                    result.Add(new KeyBinding { Command = item.Command, Key = key });
                }
            }
            return result;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        /// <exception cref="System.NotSupportedException"><c>ConvertBack</c> is not expected to be used.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way converter; bindings must not write back.
            throw new NotSupportedException();
        }
    }
}
