/*
 * Text box that passes its text through PathTrimmingConverter after every text change and replaces
 * the text with the converter's output.
 */
using System;
using System.Windows.Controls;
using MelmeNix.Application.Infrastructure.Converter;

namespace MelmeNix.Application.Infrastructure.View
{
    public class PathTrimmingTextBox : TextBox
    {
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            var converter = new PathTrimmingConverter();
            var value = (string)GetValue(TextProperty);
            SetValue(TextProperty, converter.Convert(value, typeof(string), null, null).ToString());
        }
    }
}
