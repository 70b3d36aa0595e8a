using System.Windows;

namespace MelmeNix.Application.Infrastructure.Dialog
{
    /// <summary>
    /// Base of the application's dialog windows, which the dialog service shows for their view
    /// models.
    /// </summary>
    public class DialogWindow : Window
    {
        public static readonly DependencyProperty ShowIconProperty =
            DependencyProperty.Register("ShowIcon", typeof(bool), typeof(DialogWindow), new PropertyMetadata(false, OnShowIconChanged));

        private object _hiddenIcon;

        /// <summary>
        /// Whether the title bar shows the window's icon; without it the icon is taken off and
        /// put back when it is shown again.
        /// </summary>
        public bool ShowIcon
        {
            get { return (bool)GetValue(ShowIconProperty); }
            set { SetValue(ShowIconProperty, value); }
        }

        private static void OnShowIconChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var window = (DialogWindow)dependencyObject;
            if ((bool)e.NewValue)
            {
                if (window.Icon == null && window._hiddenIcon != null)
                {
                    window.Icon = (System.Windows.Media.ImageSource)window._hiddenIcon;
                }
            }
            else
            {
                window._hiddenIcon = window.Icon;
                window.Icon = null;
            }
        }
    }
}
