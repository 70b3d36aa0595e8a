/*
 * Extension methods that bind a property of a FrameworkElement to a named property path on an
 * explicit source object.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace MelmeNix.Application.ApplicationControls.Ribbon.Utilities
{
    static class BindingCreator
    {
        public static void SetupVisibilityBinding(this FrameworkElement target, object source)
        {
            // One-way binding of Visibility to the source's Visible property: true shows the
            // element, false collapses it.
            SetupBinding(target,
                UIElement.VisibilityProperty,
                source,
                "Visible",
                BindingMode.OneWay,
                new BooleanToVisibilityConverter());
        }

        /// <summary>
        /// BindingMode.Default lets the target property's metadata choose the mode, for example
        /// two-way for properties registered that way.
        /// </summary>
        public static void SetupBinding(this FrameworkElement target, DependencyProperty property, object source,
            string bindingProperty, BindingMode bindingMode = BindingMode.Default)
        {
            var binding = new Binding(bindingProperty) { Source = source, Mode = bindingMode };
            target.SetBinding(property, binding);
        }

        public static void SetupBinding(this FrameworkElement target, DependencyProperty property, object source,
            string bindingProperty, BindingMode bindingMode, IValueConverter valueConverter)
        {
            var binding = new Binding(bindingProperty) { Source = source, Mode = bindingMode, Converter = valueConverter };
            target.SetBinding(property, binding);
        }
    }
}
