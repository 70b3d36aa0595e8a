using System.Windows;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    /// <summary>
    /// Bindable StackPanel with configurable style
    /// </summary>
    public partial class BindableStackPanel : StackPanel
    {
        /// <summary>
        /// Identifies the <see cref="CustomStyleProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CustomStyleProperty =
            DependencyProperty.Register("CustomStyle", typeof(string), typeof(BindableStackPanel),
                new FrameworkPropertyMetadata(null, OnCustomStylePropertyChanged));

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
            // Clearing CustomStyle, or setting a non-string, keeps whatever Style is already
            // applied.
            if (!(e.NewValue is string style))
            {
                return;
            }

            var currentStackPanel = source as BindableStackPanel;
            if (currentStackPanel == null)
            {
                return;
            }

            // Null here means the key is missing or names something other than a Style.
            var newStyle = currentStackPanel.TryFindResource(style) as Style;
            if (newStyle == null)
            {
                return;
            }

            var targetType = newStyle.TargetType;
            var expectedType = typeof(BindableStackPanel);
            // Only a style aimed at this type or one of its bases can be assigned without WPF
            // throwing.
            if (targetType != expectedType && !expectedType.IsSubclassOf(targetType))
            {
                return;
            }

            currentStackPanel.Style = newStyle;
        }
    }
}
