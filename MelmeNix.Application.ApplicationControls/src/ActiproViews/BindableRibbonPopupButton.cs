using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    /// <summary>
    /// Bindable PopupButton with configurable style
    /// </summary>
    public class BindableRibbonPopupButton : PopupButton
    {
        /// <summary>
        /// Identifies the <see cref="CustomStyleProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CustomStyleProperty =
            DependencyProperty.Register("CustomStyle", typeof(string), typeof(BindableRibbonPopupButton),
                new FrameworkPropertyMetadata(null, OnCustomStylePropertyChanged));

        /// <summary>
        /// Default Constructor
        /// </summary>
        public BindableRibbonPopupButton()
        {
        }

        /// <summary>
        /// Custom Style
        /// </summary>
        public string CustomStyle
        {
            get { return (string)GetValue(CustomStyleProperty); }
            set { SetValue(CustomStyleProperty, value); }
        }

        /// <summary>
        /// When the CustomStyle property changed update the Style property
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private static void OnCustomStylePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is string style))
            {
                return;
            }

            var currentButton = source as BindableRibbonPopupButton;
            if (currentButton == null)
            {
                return;
            }

            // TryFindResource searches this element, its ancestors and the application resources,
            // and returns null when the key is missing; the null check also skips a resource that
            // is not a Style.
            var newStyle = currentButton.TryFindResource(style) as Style;
            if (newStyle == null)
            {
                return;
            }

            var targetType = newStyle.TargetType;
            var expectedType = typeof(BindableRibbonPopupButton);
            // WPF throws when a Style's TargetType is neither this type nor a base of it, so such
            // a style is skipped.
            if (targetType != expectedType && !expectedType.IsSubclassOf(targetType))
            {
                return;
            }

            currentButton.Style = newStyle;
        }
    }
}
