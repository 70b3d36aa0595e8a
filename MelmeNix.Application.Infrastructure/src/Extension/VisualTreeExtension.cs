using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MelmeNix.Application.Infrastructure.Extension
{
    /// <summary>
    /// Searches of the visual tree below an element.
    /// </summary>
    public static class VisualTreeExtension
    {
        /// <summary>
        /// Every descendant of the element in the visual tree that is a T, parents before children.
        /// </summary>
        public static IEnumerable<T> FindChildControlsByType<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element == null)
            {
                yield break;
            }

            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int index = 0; index < count; index++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, index);
                if (child is T typedChild)
                {
                    yield return typedChild;
                }

                foreach (T descendant in child.FindChildControlsByType<T>())
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// The first descendant of the element whose Name is the name; null when none is.
        /// </summary>
        public static FrameworkElement FindChildControlByName(this DependencyObject element, string name)
        {
            return element.FindChildControlsByType<FrameworkElement>().FirstOrDefault(child => child.Name == name);
        }
    }
}
