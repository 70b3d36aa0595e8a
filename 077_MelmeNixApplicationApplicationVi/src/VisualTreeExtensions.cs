namespace MelmeNix.Application.ApplicationViews
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;

    /// <summary>
    /// Searches of the visual tree and dispatcher calls that the views and services share.
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// Every descendant of the element in the visual tree that is a T, parents before children.
        /// </summary>
        public static IEnumerable<T> FindChildren<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element == null)
            {
                yield break;
            }

            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int index = 0; index < count; index++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, index);
                T typedChild = child as T;
                if (typedChild != null)
                {
                    yield return typedChild;
                }

                foreach (T descendant in child.FindChildren<T>())
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// Every descendant of the element in the visual tree that is a T.
        /// </summary>
        public static IEnumerable<T> FindChildControlsByType<T>(this DependencyObject element) where T : DependencyObject
        {
            return element.FindChildren<T>();
        }

        /// <summary>
        /// The first descendant of the element whose Name is the name; null when none is.
        /// </summary>
        public static FrameworkElement FindChildControlByName(this DependencyObject element, string name)
        {
            return element.FindChildren<FrameworkElement>().FirstOrDefault(child => child.Name == name);
        }

        /// <summary>
        /// Runs the action at once on the dispatcher's thread, or invokes it there with the priority.
        /// </summary>
        public static void InvokeIfRequired(this Dispatcher dispatcher, Action action, DispatcherPriority priority)
        {
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action, priority);
            }
        }
    }
}
