// Stand-in for the DevExpress WPF core library (DevExpress.Xpf.Core.Native): walks of the visual tree.
using System;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Core.Native
{
    /// <summary>
    /// Depth-first walks over the visual tree below (and including) an element.
    /// </summary>
    public static class LayoutHelper
    {
        /// <summary>
        /// Returns the first element, the root first, that the predicate accepts; null if none.
        /// </summary>
        public static FrameworkElement FindElement(FrameworkElement treeRoot, Func<FrameworkElement, bool> predicate)
        {
            FrameworkElement found = null;
            Walk(treeRoot, element =>
            {
                if (predicate(element))
                {
                    found = element;
                    return true;
                }
                return false;
            });
            return found;
        }

        /// <summary>
        /// Calls the action for every framework element of the subtree, the root first.
        /// </summary>
        public static void ForEachElement(FrameworkElement treeRoot, Action<FrameworkElement> action)
        {
            Walk(treeRoot, element =>
            {
                action(element);
                return false;
            });
        }

        private static bool Walk(DependencyObject node, Func<FrameworkElement, bool> visit)
        {
            if (node == null)
            {
                return false;
            }
            var element = node as FrameworkElement;
            if (element != null && visit(element))
            {
                return true;
            }
            if (!(node is Visual) && !(node is System.Windows.Media.Media3D.Visual3D))
            {
                return false;
            }
            var count = VisualTreeHelper.GetChildrenCount(node);
            for (int i = 0; i < count; i++)
            {
                if (Walk(VisualTreeHelper.GetChild(node, i), visit))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
