namespace MelmeNix.Application.ApplicationViews
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Threading;
    using MelmeNix.Application.Infrastructure.Extension;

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
            return VisualTreeExtension.FindChildControlsByType<T>(element);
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
