using System.Windows;
using System.Windows.Media;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Walks up the element tree.
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// The element's parent: its visual parent, or its logical parent where it has no visual one
        /// (a content element, or an element not shown yet); null at the root.
        /// </summary>
        public static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            DependencyObject parent = child is Visual ? VisualTreeHelper.GetParent(child) : null;
            return parent ?? LogicalTreeHelper.GetParent(child);
        }
    }
}
