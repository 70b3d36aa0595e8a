/*
 * Gives a ribbon button a CustomStyle string that names a Style resource, so the style can be
 * chosen by binding. The change callback runs only when the key actually changes. It searches
 * resources from the button upward and applies the found Style only if it targets
 * BindableRibbonButton or one of its base types.
 */
using System.Windows;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    /// <summary>
    /// This class allows to add binding to <see cref="Button"/> controls custom style in Ribbon control.
    /// </summary>
    public class BindableRibbonButton : Button
    {
        public BindableRibbonButton() { }
        public BindableRibbonButton(ICommand command) : base(command) { }

        public string CustomStyle
        {
            get => (string)GetValue(CustomStyleProperty);
            set => SetValue(CustomStyleProperty, value);
        }

        private static void OnCustomStylePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var styleKey = e.NewValue as string;
            if (styleKey == null)
            {
                return;
            }

            var button = source as BindableRibbonButton;
            if (button == null)
            {
                return;
            }

            // TryFindResource returns null when the key is not found.
            var style = button.TryFindResource(styleKey) as Style;
            if (style == null)
            {
                return;
            }

            var baseType = style.TargetType;
            var type = typeof(BindableRibbonButton);
            // The style must target this exact type or a class it inherits, such as the ribbon
            // Button. WPF rejects a Style whose TargetType does not fit the element, so such a
            // style is skipped and the old Style stays.
            if (baseType != type && !type.IsSubclassOf(baseType))
            {
                return;
            }

            button.Style = style;
        }

        /// <summary>
        /// The null default means no lookup happens until a key is set.
        /// </summary>
        public static readonly DependencyProperty CustomStyleProperty = DependencyProperty.Register(
            nameof(CustomStyle),
            typeof(string),
            typeof(BindableRibbonButton),
            new FrameworkPropertyMetadata(null, OnCustomStylePropertyChanged));
    }
}
