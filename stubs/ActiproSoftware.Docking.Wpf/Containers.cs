// Stand-in for the Actipro WPF docking: the containers that make up a dock site's layout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using ActiproSoftware.Docking;
using ActiproSoftware.Windows.Controls.Docking.Primitives;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// A tab control whose tabs are docking windows.
    /// </summary>
    public abstract class DockingWindowContainer : TabControl
    {
        private bool _isMovingWindow;

        /// <summary>
        /// The dock site the container belongs to, found up the logical tree (floating windows included).
        /// </summary>
        public DockSite DockSite
        {
            get { return DockingTreeWalker.FindDockSite(this); }
        }

        internal IEnumerable<DockingWindow> Windows
        {
            get { return Items.OfType<DockingWindow>(); }
        }

        internal void MoveWindow(DockingWindow window, int index)
        {
            var currentIndex = Items.IndexOf(window);
            if (currentIndex < 0)
            {
                return;
            }

            var wasSelected = ReferenceEquals(SelectedItem, window);
            _isMovingWindow = true;
            try
            {
                Items.RemoveAt(currentIndex);
                Items.Insert(Math.Max(0, Math.Min(index, Items.Count)), window);
            }
            finally
            {
                _isMovingWindow = false;
            }

            if (wasSelected)
            {
                SelectedItem = window;
            }
        }

        /// <summary>
        /// Each generated tab shows the window's title, on the window's tab tint colour.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var tabItem = element as TabItem;
            var window = item as DockingWindow;
            if (tabItem != null && window != null)
            {
                tabItem.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Title") { Source = window });
                var tint = new SolidColorBrush();
                BindingOperations.SetBinding(tint, SolidColorBrush.ColorProperty, new Binding("TabTintColor") { Source = window });
                tabItem.Background = tint;
            }
        }

        /// <summary>
        /// A window added as a tab is open; the dock site learns windows added this way.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (_isMovingWindow || e.NewItems == null)
            {
                return;
            }

            var dockSite = DockSite;
            foreach (var window in e.NewItems.OfType<DockingWindow>())
            {
                window.SyncIsOpen(true);
                if (dockSite != null)
                {
                    dockSite.RegisterWindow(window);
                }
            }

            if (SelectedItem == null && Items.Count > 0)
            {
                SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Keyboard focus coming to a tab the user selects, or into the selected window, activates that window.
        /// </summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            var window = SelectedItem as DockingWindow;
            var dockSite = DockSite;
            if (window != null && dockSite != null)
            {
                dockSite.ActivateFocusedWindow(window);
            }
        }
    }

    /// <summary>
    /// Container of tool windows.
    /// </summary>
    public class ToolWindowContainer : DockingWindowContainer
    {
        public ToolWindow SelectedToolWindow
        {
            get { return SelectedItem as ToolWindow; }
        }
    }

    /// <summary>
    /// Container of documents in the workspace's tabbed MDI.
    /// </summary>
    public class TabbedMdiContainer : DockingWindowContainer
    {
    }

    /// <summary>
    /// Hosts the tabbed MDI containers of a workspace: one container, or several in split containers
    /// while the documents are tiled.
    /// </summary>
    public class TabbedMdiHost : ContentControl
    {
    }

    /// <summary>
    /// The document area of a dock site; tool windows are docked around it.
    /// </summary>
    public class Workspace : ContentControl
    {
        /// <summary>
        /// Gathers every window of the workspace's tabbed MDI in one tabbed MDI container.
        /// </summary>
        public void SwitchToTabbedMdi()
        {
            var host = DockingTreeWalker.FindDescendants<TabbedMdiHost>(this).FirstOrDefault();
            if (host == null)
            {
                return;
            }

            var containers = DockingTreeWalker.FindDescendants<DockingWindowContainer>(host).ToList();
            var primary = containers.OfType<TabbedMdiContainer>().FirstOrDefault() ?? new TabbedMdiContainer();
            var selected = containers.Select(container => container.SelectedItem).OfType<DockingWindow>().FirstOrDefault();
            foreach (var container in containers.Where(container => !ReferenceEquals(container, primary)))
            {
                foreach (var window in container.Windows.ToList())
                {
                    container.Items.Remove(window);
                    primary.Items.Add(window);
                }
            }

            DockingTreeWalker.Detach(primary);
            host.Content = primary;
            if (selected != null)
            {
                primary.SelectedItem = selected;
            }
        }
    }

    /// <summary>
    /// Places its children side by side (horizontal) or one above the other (vertical), with a splitter
    /// between each two. The children are logical children of the split container itself.
    /// </summary>
    [ContentProperty("Children")]
    public class SplitContainer : Decorator
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation", typeof(Orientation), typeof(SplitContainer),
            new FrameworkPropertyMetadata(Orientation.Horizontal, OnOrientationChanged));

        private readonly ObservableCollection<FrameworkElement> _children = new ObservableCollection<FrameworkElement>();

        private readonly Dictionary<FrameworkElement, double> _slotWeights = new Dictionary<FrameworkElement, double>();

        private readonly SlotGrid _grid;

        public SplitContainer()
        {
            _grid = new SlotGrid(this);
            Child = _grid;
            _children.CollectionChanged += OnChildrenChanged;
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// The containers in the slots, in slot order.
        /// </summary>
        public ObservableCollection<FrameworkElement> Children
        {
            get { return _children; }
        }

        protected override IEnumerator LogicalChildren
        {
            get { return _children.ToList().GetEnumerator(); }
        }

        /// <summary>
        /// Gives the slots new sizes, in slot order; slots beyond the given sizes keep theirs. The sizes
        /// are kept as proportions of the split container's length.
        /// </summary>
        public void ResizeSlots(params double[] sizes)
        {
            if (sizes == null)
            {
                throw new ArgumentNullException("sizes");
            }

            for (var index = 0; index < sizes.Length && index < _children.Count; index++)
            {
                _slotWeights[_children[index]] = Math.Max(1.0, sizes[index]);
            }

            ApplySlotSizes();
        }

        internal double[] GetSlotSizes()
        {
            return _children.Select(GetSlotWeight).ToArray();
        }

        private double GetSlotWeight(FrameworkElement child)
        {
            double weight;
            return _slotWeights.TryGetValue(child, out weight) ? weight : 100.0;
        }

        private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SplitContainer)d).Rebuild();
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var removed in _slotWeights.Keys.Where(child => !_children.Contains(child)).ToList())
            {
                _slotWeights.Remove(removed);
            }

            Rebuild();
        }

        private void Rebuild()
        {
            _grid.Children.Clear();
            _grid.ColumnDefinitions.Clear();
            _grid.RowDefinitions.Clear();
            var horizontal = Orientation == Orientation.Horizontal;
            var slot = 0;
            for (var index = 0; index < _children.Count; index++)
            {
                if (index > 0)
                {
                    var splitter = new GridSplitter
                    {
                        ResizeBehavior = GridResizeBehavior.PreviousAndNext,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch
                    };
                    AddSlot(splitter, slot++, GridLength.Auto, horizontal);
                    if (horizontal)
                    {
                        splitter.Width = 4;
                    }
                    else
                    {
                        splitter.Height = 4;
                    }
                }

                AddSlot(_children[index], slot++, new GridLength(GetSlotWeight(_children[index]), GridUnitType.Star), horizontal);
            }
        }

        private void AddSlot(FrameworkElement element, int slot, GridLength length, bool horizontal)
        {
            if (horizontal)
            {
                _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = length });
                Grid.SetColumn(element, slot);
                Grid.SetRow(element, 0);
            }
            else
            {
                _grid.RowDefinitions.Add(new RowDefinition { Height = length });
                Grid.SetRow(element, slot);
                Grid.SetColumn(element, 0);
            }

            _grid.Children.Add(element);
        }

        private void ApplySlotSizes()
        {
            var horizontal = Orientation == Orientation.Horizontal;
            for (var index = 0; index < _children.Count; index++)
            {
                var length = new GridLength(GetSlotWeight(_children[index]), GridUnitType.Star);
                var slot = index * 2;
                if (horizontal && slot < _grid.ColumnDefinitions.Count)
                {
                    _grid.ColumnDefinitions[slot].Width = length;
                }
                else if (!horizontal && slot < _grid.RowDefinitions.Count)
                {
                    _grid.RowDefinitions[slot].Height = length;
                }
            }
        }

        /// <summary>
        /// The grid that lays the slots out; its children belong logically to the split container.
        /// </summary>
        private sealed class SlotGrid : Grid
        {
            private readonly SplitContainer _owner;

            public SlotGrid(SplitContainer owner)
            {
                _owner = owner;
            }

            protected override UIElementCollection CreateUIElementCollection(FrameworkElement logicalParent)
            {
                return new UIElementCollection(this, _owner);
            }
        }
    }

    /// <summary>
    /// Presents the dock site's layout; it spans the whole docking area.
    /// </summary>
    public class DockHost : ContentPresenter
    {
    }
}
