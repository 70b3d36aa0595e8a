/*
 * Attached Html property for WPF WebBrowser controls, so HTML text can be bound. Each change loads
 * the string as the browser's document.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelmeNix.Application.Infrastructure.Utility
{
    public class BrowserBehavior
    {
        public static readonly DependencyProperty HtmlProperty =
            DependencyProperty.RegisterAttached("Html", typeof(string), typeof(BrowserBehavior),
            new FrameworkPropertyMetadata(OnHtmlChanged));

        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static string GetHtml(DependencyObject d)
        {
            return (string)d.GetValue(HtmlProperty);
        }

        public static void SetHtml(DependencyObject d, string value)
        {
            d.SetValue(HtmlProperty, value);
        }

        static void OnHtmlChanged(DependencyObject dependencyObject,
                                  DependencyPropertyChangedEventArgs e)
        {
            // Changes on any element that is not a WebBrowser are ignored.
            var browser = dependencyObject as WebBrowser;

            if (browser != null)
            {
                var newValue = e.NewValue as string;
                // Null or empty HTML still navigates, to a page holding only a non-breaking space,
                // so the previous content is replaced instead of left on screen.
                if (string.IsNullOrEmpty(newValue))
                {
                    browser.NavigateToString("&nbsp;");
                }
                else
                {
                    browser.NavigateToString(newValue);
                }                
            }
        }
    }
}
