// Stand-in for the Actipro WPF docking: walks and edits the layout tree of a dock site.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Docking.Primitives;

namespace ActiproSoftware.Docking
{
    internal static class DockingTreeWalker
    {
        /// <summary>
        /// The dock site above the element; a floating window leads to the dock site that made it.
        /// </summary>
        internal static DockSite FindDockSite(DependencyObject element)
        {
            for (var current = element; current != null; current = LogicalTreeHelper.GetParent(current))
            {
                var dockSite = current as DockSite;
                if (dockSite != null)
                {
                    return dockSite;
                }

                var raftingHost = current as RaftingHost;
                if (raftingHost != null)
                {
                    return raftingHost.DockSite;
                }
            }

            return null;
        }

        /// <summary>
        /// Elements of type T in the layout below root, in tree order; the content of docking windows
        /// is not searched.
        /// </summary>
        internal static IEnumerable<T> FindDescendants<T>(DependencyObject root) where T : DependencyObject
        {
            foreach (var child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>().ToList())
            {
                var match = child as T;
                if (match != null)
                {
                    yield return match;
                }

                if (child is DockingWindow)
                {
                    continue;
                }

                foreach (var descendant in FindDescendants<T>(child))
                {
                    yield return descendant;
                }
            }
        }

        internal static bool IsBelow(DependencyObject element, DependencyObject ancestor)
        {
            for (var current = element; current != null; current = LogicalTreeHelper.GetParent(current))
            {
                if (ReferenceEquals(current, ancestor))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes the element out of the split container, content control or docking window container
        /// that holds it.
        /// </summary>
        internal static void Detach(FrameworkElement element)
        {
            var parent = element.Parent;
            var splitContainer = parent as SplitContainer;
            if (splitContainer != null)
            {
                splitContainer.Children.Remove(element);
                return;
            }

            var container = parent as DockingWindowContainer;
            if (container != null)
            {
                container.Items.Remove(element);
                return;
            }

            var contentControl = parent as ContentControl;
            if (contentControl != null)
            {
                contentControl.Content = null;
            }
        }

        /// <summary>
        /// Puts newElement at the given side of existing: into existing's split container when it runs the
        /// same way, else into a new split container that takes existing's place.
        /// </summary>
        internal static void InsertBeside(FrameworkElement existing, FrameworkElement newElement, Direction direction)
        {
            var orientation = direction == Direction.Left || direction == Direction.Right ? Orientation.Horizontal : Orientation.Vertical;
            var before = direction == Direction.Left || direction == Direction.Top;
            var parentSplit = existing.Parent as SplitContainer;
            if (parentSplit != null && parentSplit.Orientation == orientation)
            {
                var index = parentSplit.Children.IndexOf(existing);
                parentSplit.Children.Insert(before ? index : index + 1, newElement);
                return;
            }

            var split = new SplitContainer { Orientation = orientation };
            var parent = existing.Parent;
            if (parentSplit != null)
            {
                var index = parentSplit.Children.IndexOf(existing);
                parentSplit.Children.RemoveAt(index);
                AddPair(split, existing, newElement, before);
                parentSplit.Children.Insert(index, split);
                return;
            }

            var contentControl = parent as ContentControl;
            if (contentControl == null)
            {
                throw new InvalidOperationException(string.Format("A window cannot be docked beside a {0} that is not part of a dock site layout.", existing.GetType().Name));
            }

            contentControl.Content = null;
            AddPair(split, existing, newElement, before);
            contentControl.Content = split;
        }

        /// <summary>
        /// Removes an element left empty; a split container left with one child gives its place to it.
        /// </summary>
        internal static void RemoveEmpty(FrameworkElement element)
        {
            var parentSplit = element.Parent as SplitContainer;
            Detach(element);
            if (parentSplit == null)
            {
                return;
            }

            if (parentSplit.Children.Count == 0)
            {
                RemoveEmpty(parentSplit);
                return;
            }

            if (parentSplit.Children.Count != 1)
            {
                return;
            }

            var remaining = parentSplit.Children[0];
            var grandParentSplit = parentSplit.Parent as SplitContainer;
            var grandParentContent = parentSplit.Parent as ContentControl;
            if (grandParentSplit != null)
            {
                var index = grandParentSplit.Children.IndexOf(parentSplit);
                parentSplit.Children.Clear();
                grandParentSplit.Children[index] = remaining;
            }
            else if (grandParentContent != null)
            {
                parentSplit.Children.Clear();
                grandParentContent.Content = remaining;
            }
        }

        private static void AddPair(SplitContainer split, FrameworkElement existing, FrameworkElement newElement, bool newFirst)
        {
            if (newFirst)
            {
                split.Children.Add(newElement);
                split.Children.Add(existing);
            }
            else
            {
                split.Children.Add(existing);
                split.Children.Add(newElement);
            }
        }
    }
}
