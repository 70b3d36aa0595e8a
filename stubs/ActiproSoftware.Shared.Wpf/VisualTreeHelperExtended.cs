// Stand-in for the Actipro WPF shared library: visual tree look-ups.
using System;
using System.Windows;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Media
{
    /// <summary>
    /// Visual tree helpers beyond those of VisualTreeHelper.
    /// </summary>
    public static class VisualTreeHelperExtended
    {
        /// <summary>
        /// Returns the nearest ancestor of the element that is of the given type (or derives from it),
        /// or null when there is none. The element itself is not tested.
        /// </summary>
        public static DependencyObject GetAncestor(DependencyObject element, Type ancestorType)
        {
            if (element == null || ancestorType == null)
            {
                return null;
            }

            var current = GetParent(element);
            while (current != null && !ancestorType.IsInstanceOfType(current))
            {
                current = GetParent(current);
            }

            return current;
        }

        /// <summary>
        /// Visual parent where there is one; content elements (runs, hyperlinks) only have a logical parent.
        /// </summary>
        private static DependencyObject GetParent(DependencyObject element)
        {
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                return VisualTreeHelper.GetParent(element);
            }

            return LogicalTreeHelper.GetParent(element);
        }
    }
}
