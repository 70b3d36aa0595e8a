// Stand-in for the Actipro WPF docking: the dock site, which keeps and places its docking windows.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Docking;
using ActiproSoftware.Windows.Controls.Docking.Primitives;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// Root of a docking layout. Its content is the layout tree (split containers, tool window containers
    /// and the workspace with its tabbed MDI); it keeps the tool windows and document windows registered
    /// with it, places them when they are opened, closed, docked, auto-hidden or floated, and tells which
    /// document and tool window were active last.
    /// </summary>
    public class DockSite : ContentControl
    {
        private readonly DockingWindowList<ToolWindow> _toolWindows;

        private readonly DockingWindowList<DocumentWindow> _documentWindows;

        private readonly List<IRaftingWindow> _raftingWindows = new List<IRaftingWindow>();

        private DockingWindow _lastActiveDocument;

        private DockingWindow _lastActiveToolWindow;

        private DockingWindow _activeWindow;

        static DockSite()
        {
            var template = new ControlTemplate(typeof(DockSite)) { VisualTree = new FrameworkElementFactory(typeof(DockHost)) };
            template.Seal();
            TemplateProperty.OverrideMetadata(typeof(DockSite), new FrameworkPropertyMetadata(template));
        }

        public DockSite()
        {
            _toolWindows = new DockingWindowList<ToolWindow>(this);
            _documentWindows = new DockingWindowList<DocumentWindow>(this);
        }

        public event EventHandler<DockingWindowEventArgs> WindowActivated;

        public event EventHandler<DockingWindowEventArgs> WindowClosing;

        public event EventHandler<DockingWindowEventArgs> WindowClosed;

        public event EventHandler<DockingWindowStateChangedEventArgs> WindowStateChanged;

        public event EventHandler<DockingWindowPropertyChangedRoutedEventArgs> LastActiveDocumentChanged;

        public event EventHandler<DockingWindowPropertyChangedRoutedEventArgs> LastActiveToolWindowChanged;

        /// <summary>
        /// Every tool window of the site, open or closed.
        /// </summary>
        public IList<ToolWindow> ToolWindows
        {
            get { return _toolWindows; }
        }

        /// <summary>
        /// Every document window of the site; adding one registers it, and it shows once it is opened or
        /// activated.
        /// </summary>
        public IList<DocumentWindow> DocumentWindows
        {
            get { return _documentWindows; }
        }

        /// <summary>
        /// The open windows in the workspace's tabbed MDI, document windows and tool windows alike.
        /// </summary>
        public ReadOnlyDockingWindowCollection Documents
        {
            get
            {
                var windows = GetLayoutRoots()
                    .SelectMany(root => DockingTreeWalker.FindDescendants<TabbedMdiContainer>(root))
                    .SelectMany(container => container.Windows)
                    .ToList();
                return new ReadOnlyDockingWindowCollection(windows);
            }
        }

        public Workspace Workspace
        {
            get
            {
                var content = Content as DependencyObject;
                if (content == null)
                {
                    return null;
                }

                return content as Workspace ?? DockingTreeWalker.FindDescendants<Workspace>(content).FirstOrDefault();
            }
        }

        /// <summary>
        /// The stand-in's tabbed MDI has no overlapping windows: cascading gathers all documents in one
        /// tab group, as SwitchToTabbedMdi does.
        /// </summary>
        public void CascadeDocuments()
        {
            var workspace = Workspace;
            if (workspace != null)
            {
                workspace.SwitchToTabbedMdi();
            }
        }

        /// <summary>
        /// Gives each document its own tab group, the groups one above the other.
        /// </summary>
        public void TileDocumentsHorizontally()
        {
            TileDocuments(Orientation.Vertical);
        }

        /// <summary>
        /// Gives each document its own tab group, the groups side by side.
        /// </summary>
        public void TileDocumentsVertically()
        {
            TileDocuments(Orientation.Horizontal);
        }

        /// <summary>
        /// Makes the top-level window that holds floating windows.
        /// </summary>
        protected virtual IRaftingWindow CreateRaftingWindow(RaftingHost raftingHost)
        {
            return new RaftingWindow(raftingHost);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            RegisterLayoutWindows();
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (IsInitialized)
            {
                RegisterLayoutWindows();
            }
        }

        internal IEnumerable<IRaftingWindow> RaftingWindows
        {
            get { return _raftingWindows; }
        }

        internal void RegisterWindow(DockingWindow window)
        {
            var toolWindow = window as ToolWindow;
            if (toolWindow != null && !_toolWindows.Contains(toolWindow))
            {
                _toolWindows.Add(toolWindow);
            }

            var documentWindow = window as DocumentWindow;
            if (documentWindow != null && !_documentWindows.Contains(documentWindow))
            {
                _documentWindows.Add(documentWindow);
            }
        }

        internal void OpenWindow(DockingWindow window)
        {
            RegisterWindow(window);
            if (window.IsShown && (window.ParentContainer != null || window.State == DockingWindowState.AutoHide))
            {
                return;
            }

            if (window.State == DockingWindowState.AutoHide)
            {
                window.SyncIsOpen(true);
                return;
            }

            var lastContainer = window.LastContainer;
            if (lastContainer != null && DockingTreeWalker.FindDockSite(lastContainer) == this)
            {
                lastContainer.Items.Insert(Math.Min(window.LastIndex, lastContainer.Items.Count), window);
                lastContainer.SelectedItem = window;
                window.SetState(IsFloatingContainer(lastContainer) ? DockingWindowState.Floating : DockingWindowState.Docked);
            }
            else if (window is DocumentWindow)
            {
                var container = GetPrimaryDocumentContainer();
                container.Items.Add(window);
                container.SelectedItem = window;
                window.SetState(DockingWindowState.Docked);
            }
            else
            {
                DockWindowBeside((ToolWindow)window, this, window.LastDirection);
            }

            window.SyncIsOpen(true);
        }

        internal void ActivateWindow(DockingWindow window, bool focus)
        {
            OpenWindow(window);
            var container = window.ParentContainer;
            if (container != null)
            {
                container.SelectedItem = window;
            }

            if (window.IsDocumentHosted)
            {
                SetLastActiveDocument(window);
            }
            else
            {
                SetLastActiveToolWindow(window);
            }

            _activeWindow = window;
            Raise(WindowActivated, new DockingWindowEventArgs(window));
            if (focus)
            {
                window.FocusContent();
            }
        }

        /// <summary>
        /// The user selected the window's tab or moved the keyboard focus into it: it becomes the active window,
        /// unless it is already.
        /// </summary>
        internal void ActivateFocusedWindow(DockingWindow window)
        {
            if (!ReferenceEquals(_activeWindow, window))
            {
                ActivateWindow(window, false);
            }
        }

        internal void CloseWindow(DockingWindow window)
        {
            if (!window.IsShown)
            {
                window.SyncIsOpen(false);
                return;
            }

            // Handlers here cannot stop the close, because the window is always taken out of the
            // layout and closed once they return; in Actipro, a WindowClosing handler can cancel
            // the close through the event arguments.
            Raise(WindowClosing, new DockingWindowEventArgs(window));
            TakeOutOfLayout(window);
            window.SyncIsOpen(false);
            var documentWindow = window as DocumentWindow;
            if (documentWindow != null)
            {
                _documentWindows.Remove(documentWindow);
            }

            Raise(WindowClosed, new DockingWindowEventArgs(window));
            if (ReferenceEquals(_lastActiveDocument, window))
            {
                SetLastActiveDocument(null);
            }

            if (ReferenceEquals(_lastActiveToolWindow, window))
            {
                SetLastActiveToolWindow(null);
            }

            if (ReferenceEquals(_activeWindow, window))
            {
                _activeWindow = null;
            }
        }

        internal void AutoHideWindow(ToolWindow window, Dock side)
        {
            TakeOutOfLayout(window);
            window.AutoHideSide = side;
            window.SyncIsOpen(true);
            window.SetState(DockingWindowState.AutoHide);
        }

        /// <summary>
        /// Docks an auto-hidden, floating or closed tool window back into its last docked container, or
        /// else at the side of the dock site it was auto-hidden at.
        /// </summary>
        internal void DockWindow(ToolWindow window)
        {
            if (window.State == DockingWindowState.Docked && window.ParentContainer != null)
            {
                return;
            }

            var wasAutoHidden = window.State == DockingWindowState.AutoHide;
            TakeOutOfLayout(window);
            var lastContainer = window.LastContainer;
            if (lastContainer != null && DockingTreeWalker.FindDockSite(lastContainer) == this && !IsFloatingContainer(lastContainer))
            {
                lastContainer.Items.Insert(Math.Min(window.LastIndex, lastContainer.Items.Count), window);
                lastContainer.SelectedItem = window;
                window.SyncIsOpen(true);
                window.SetState(DockingWindowState.Docked);
                return;
            }

            DockWindowBeside(window, this, wasAutoHidden ? ToDirection(window.AutoHideSide) : window.LastDirection);
        }

        /// <summary>
        /// Docks the tool window in a new tool window container at the given side of the target: the whole
        /// dock site, or one of its containers.
        /// </summary>
        internal void DockWindowBeside(ToolWindow window, FrameworkElement target, Direction direction)
        {
            RegisterWindow(window);
            TakeOutOfLayout(window);
            var container = new ToolWindowContainer();
            container.Items.Add(window);
            container.SelectedItem = window;
            var root = Content as FrameworkElement;
            if (ReferenceEquals(target, this) && root == null)
            {
                Content = container;
            }
            else
            {
                DockingTreeWalker.InsertBeside(ReferenceEquals(target, this) ? root : target, container, direction);
            }

            window.LastDirection = direction;
            window.SyncIsOpen(true);
            window.SetState(DockingWindowState.Docked);
        }

        /// <summary>
        /// Puts the windows in a new container in a new floating window.
        /// </summary>
        internal IRaftingWindow FloatWindows(IList<ToolWindow> windows)
        {
            var container = new ToolWindowContainer();
            var raftingHost = new RaftingHost(this) { Content = container };
            foreach (var window in windows)
            {
                RegisterWindow(window);
                TakeOutOfLayout(window);
                container.Items.Add(window);
            }

            var raftingWindow = CreateRaftingWindow(raftingHost);
            _raftingWindows.Add(raftingWindow);
            foreach (var window in windows)
            {
                window.SyncIsOpen(true);
                window.SetState(DockingWindowState.Floating);
            }

            raftingWindow.Show();
            return raftingWindow;
        }

        /// <summary>
        /// Takes the window out of its container, remembering where it was; a tool window container left
        /// empty leaves the layout, and so does a floating window left empty.
        /// </summary>
        internal void TakeOutOfLayout(DockingWindow window)
        {
            var container = window.ParentContainer;
            if (container == null)
            {
                return;
            }

            window.LastContainer = container;
            window.LastIndex = container.Items.IndexOf(window);
            container.Items.Remove(window);
            if (container.Items.Count > 0)
            {
                return;
            }

            var raftingWindow = _raftingWindows.FirstOrDefault(candidate => DockingTreeWalker.IsBelow(container, candidate.RaftingHost));
            if (raftingWindow != null)
            {
                _raftingWindows.Remove(raftingWindow);
                raftingWindow.RaftingHost.Content = null;
                raftingWindow.Close();
                return;
            }

            if (container is ToolWindowContainer || !IsPrimaryDocumentContainer(container))
            {
                DockingTreeWalker.RemoveEmpty(container);
            }
        }

        internal void RaiseWindowStateChanged(DockingWindow window, DockingWindowState oldState, DockingWindowState newState)
        {
            Raise(WindowStateChanged, new DockingWindowStateChangedEventArgs(window, oldState, newState));
        }

        internal TabbedMdiContainer GetPrimaryDocumentContainer()
        {
            var workspace = Workspace;
            if (workspace == null)
            {
                throw new InvalidOperationException("The dock site has no workspace to open documents in.");
            }

            return GetPrimaryDocumentContainer(workspace);
        }

        internal static TabbedMdiContainer GetPrimaryDocumentContainer(Workspace workspace)
        {
            var container = DockingTreeWalker.FindDescendants<TabbedMdiContainer>(workspace).FirstOrDefault();
            if (container != null)
            {
                return container;
            }

            var host = DockingTreeWalker.FindDescendants<TabbedMdiHost>(workspace).FirstOrDefault();
            if (host == null)
            {
                host = new TabbedMdiHost();
                workspace.Content = host;
            }

            container = new TabbedMdiContainer();
            host.Content = container;
            return container;
        }

        /// <summary>
        /// Closes every floating window; the windows in them are taken out first.
        /// </summary>
        internal void CloseRaftingWindows()
        {
            foreach (var raftingWindow in _raftingWindows.ToList())
            {
                raftingWindow.RaftingHost.Content = null;
                raftingWindow.Close();
            }

            _raftingWindows.Clear();
        }

        internal IEnumerable<DependencyObject> GetLayoutRoots()
        {
            var content = Content as DependencyObject;
            if (content != null)
            {
                yield return content;
            }

            foreach (var raftingWindow in _raftingWindows)
            {
                yield return raftingWindow.RaftingHost;
            }
        }

        internal static bool IsFloatingContainer(DockingWindowContainer container)
        {
            return LogicalAncestorIs<RaftingHost>(container);
        }

        private static bool LogicalAncestorIs<T>(DependencyObject element) where T : DependencyObject
        {
            for (var current = LogicalTreeHelper.GetParent(element); current != null; current = LogicalTreeHelper.GetParent(current))
            {
                if (current is T)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsPrimaryDocumentContainer(DockingWindowContainer container)
        {
            var workspace = Workspace;
            return workspace != null
                && ReferenceEquals(DockingTreeWalker.FindDescendants<TabbedMdiContainer>(workspace).FirstOrDefault(), container)
                && DockingTreeWalker.FindDescendants<TabbedMdiContainer>(workspace).Count() == 1;
        }

        private void RegisterLayoutWindows()
        {
            foreach (var root in GetLayoutRoots().ToList())
            {
                foreach (var window in DockingTreeWalker.FindDescendants<DockingWindow>(root))
                {
                    window.SyncIsOpen(true);
                    RegisterWindow(window);
                }
            }
        }

        private void TileDocuments(Orientation orientation)
        {
            var workspace = Workspace;
            if (workspace == null)
            {
                return;
            }

            workspace.SwitchToTabbedMdi();
            var host = DockingTreeWalker.FindDescendants<TabbedMdiHost>(workspace).FirstOrDefault();
            var primary = host == null ? null : host.Content as TabbedMdiContainer;
            if (primary == null || primary.Items.Count < 2)
            {
                return;
            }

            var split = new SplitContainer { Orientation = orientation };
            var windows = primary.Windows.ToList();
            host.Content = null;
            split.Children.Add(primary);
            foreach (var window in windows.Skip(1))
            {
                primary.Items.Remove(window);
                var container = new TabbedMdiContainer();
                container.Items.Add(window);
                split.Children.Add(container);
            }

            host.Content = split;
        }

        private void SetLastActiveDocument(DockingWindow window)
        {
            var oldWindow = _lastActiveDocument;
            if (ReferenceEquals(oldWindow, window))
            {
                return;
            }

            _lastActiveDocument = window;
            Raise(LastActiveDocumentChanged, new DockingWindowPropertyChangedRoutedEventArgs(oldWindow, window));
        }

        private void SetLastActiveToolWindow(DockingWindow window)
        {
            var oldWindow = _lastActiveToolWindow;
            if (ReferenceEquals(oldWindow, window))
            {
                return;
            }

            _lastActiveToolWindow = window;
            Raise(LastActiveToolWindowChanged, new DockingWindowPropertyChangedRoutedEventArgs(oldWindow, window));
        }

        private static Direction ToDirection(Dock side)
        {
            switch (side)
            {
                case Dock.Top:
                    return Direction.Top;
                case Dock.Right:
                    return Direction.Right;
                case Dock.Bottom:
                    return Direction.Bottom;
                default:
                    return Direction.Left;
            }
        }

        private void Raise<T>(EventHandler<T> handler, T eventArgs)
        {
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        /// <summary>
        /// The site's list of tool or document windows: adding a window registers it with the site, and
        /// removing an open one takes it out of the layout.
        /// </summary>
        private sealed class DockingWindowList<T> : Collection<T> where T : DockingWindow
        {
            private readonly DockSite _dockSite;

            public DockingWindowList(DockSite dockSite)
            {
                _dockSite = dockSite;
            }

            protected override void InsertItem(int index, T item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("item");
                }

                base.InsertItem(index, item);
                item.DockSite = _dockSite;
            }

            protected override void RemoveItem(int index)
            {
                var item = this[index];
                base.RemoveItem(index);
                _dockSite.TakeOutOfLayout(item);
            }

            protected override void SetItem(int index, T item)
            {
                RemoveItem(index);
                InsertItem(index, item);
            }

            protected override void ClearItems()
            {
                while (Count > 0)
                {
                    RemoveItem(Count - 1);
                }
            }
        }
    }
}
