/*
 * Defines a WPF attached property that tags any element with a ToolWindowType through a static
 * get/set pair, and elements that are never tagged read as None.
 */
using System.Windows;


namespace MelmeNix.Application.Infrastructure.Extension
{
    public class DockingWindowExtension
    {
        /// <summary>
        /// The metadata default of None is what elements report until a value is set.
        /// </summary>
        public static readonly DependencyProperty ToolWindowTypeProperty = DependencyProperty.RegisterAttached(
              "ToolWindowType", typeof(ToolWindowType), typeof(DockingWindowExtension),
              new FrameworkPropertyMetadata(ToolWindowType.None));

        // GetToolWindowType is needed by XAML
        public static ToolWindowType GetToolWindowType(DependencyObject dependencyObject)
        {
            // A null element reads as None instead of throwing.
            return dependencyObject == null ? ToolWindowType.None : (ToolWindowType)dependencyObject.GetValue(ToolWindowTypeProperty);
        }

        // SetToolWindowType is needed by XAML
        public static void SetToolWindowType(DependencyObject dependencyObject, ToolWindowType value)
        {
            // Setting on a null element does nothing.
            if (dependencyObject != null)
              dependencyObject.SetValue(DockingWindowExtension.ToolWindowTypeProperty, value);
        }
    }
}
