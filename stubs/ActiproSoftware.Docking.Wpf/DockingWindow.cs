// Stand-in for the Actipro WPF docking: the docking windows (tool windows and document windows).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// A window of a dock site: it sits as a tab in a container, is auto-hidden at a side, or floats.
    /// All placement goes through the <see cref="DockSite"/> the window is registered with.
    /// </summary>
    public abstract class DockingWindow : ContentControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(DockingWindow), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Setting it opens or closes the window, so it can be bound two-way to a check box.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen", typeof(bool), typeof(DockingWindow),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        public static readonly DependencyProperty TabTintColorProperty = DependencyProperty.Register(
            "TabTintColor", typeof(Color), typeof(DockingWindow), new FrameworkPropertyMetadata(Colors.Transparent));

        public static readonly DependencyProperty CanRaftProperty = DependencyProperty.Register(
            "CanRaft", typeof(bool), typeof(DockingWindow), new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty CanDragProperty = DependencyProperty.Register(
            "CanDrag", typeof(bool), typeof(DockingWindow), new FrameworkPropertyMetadata(true));

        private bool _isSyncingIsOpen;

        protected DockingWindow()
        {
            UniqueId = Guid.NewGuid();
            LastDirection = Direction.Left;
            AutoHideSide = Dock.Left;
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// Tint of the window's tab; animating it makes the tab flash.
        /// </summary>
        public Color TabTintColor
        {
            get { return (Color)GetValue(TabTintColorProperty); }
            set { SetValue(TabTintColorProperty, value); }
        }

        /// <summary>
        /// Whether the window may be torn off into a floating window.
        /// </summary>
        public bool CanRaft
        {
            get { return (bool)GetValue(CanRaftProperty); }
            set { SetValue(CanRaftProperty, value); }
        }

        public bool CanDrag
        {
            get { return (bool)GetValue(CanDragProperty); }
            set { SetValue(CanDragProperty, value); }
        }

        /// <summary>
        /// Identifies the window; a layout saved by the dock site keeps it.
        /// </summary>
        public Guid UniqueId { get; set; }

        public DockingWindowState State { get; private set; }

        /// <summary>
        /// The dock site the window is registered with, or null.
        /// </summary>
        public DockSite DockSite { get; internal set; }

        /// <summary>
        /// The container the window is a tab of, or null while it is closed or auto-hidden.
        /// </summary>
        public DockingWindowContainer ParentContainer
        {
            get { return Parent as DockingWindowContainer; }
        }

        /// <summary>
        /// Container and position the window had before it left it, to go back there.
        /// </summary>
        internal DockingWindowContainer LastContainer { get; set; }

        internal int LastIndex { get; set; }

        /// <summary>
        /// Side of the dock site the window was last docked at by direction.
        /// </summary>
        internal Direction LastDirection { get; set; }

        internal Dock AutoHideSide { get; set; }

        /// <summary>
        /// Whether the dock site shows the window (in a container, auto-hidden or floating); IsOpen can
        /// run ahead of it while a change of IsOpen is being carried out.
        /// </summary>
        internal bool IsShown { get; private set; }

        internal bool IsDocumentHosted
        {
            get { return ParentContainer is TabbedMdiContainer; }
        }

        public void Activate()
        {
            Activate(true);
        }

        /// <summary>
        /// Opens the window if needed, selects its tab and makes it the active window of its dock site.
        /// </summary>
        public void Activate(bool focus)
        {
            RequireDockSite().ActivateWindow(this, focus);
        }

        /// <summary>
        /// Puts the window back where it was before it was closed.
        /// </summary>
        public void Open()
        {
            RequireDockSite().OpenWindow(this);
        }

        public void Close()
        {
            if (DockSite == null)
            {
                SyncIsOpen(false);
                return;
            }

            DockSite.CloseWindow(this);
        }

        /// <summary>
        /// Moves the window to the given tab position in its container.
        /// </summary>
        public void MoveToIndex(int index)
        {
            var container = ParentContainer;
            if (container != null)
            {
                container.MoveWindow(this, index);
            }
        }

        internal void SyncIsOpen(bool isOpen)
        {
            IsShown = isOpen;
            _isSyncingIsOpen = true;
            try
            {
                IsOpen = isOpen;
            }
            finally
            {
                _isSyncingIsOpen = false;
            }
        }

        internal void SetState(DockingWindowState state)
        {
            var oldState = State;
            if (oldState == state)
            {
                return;
            }

            State = state;
            OnStateChanged(oldState, state);
        }

        /// <summary>
        /// Called after the state changed; the dock site then raises WindowStateChanged.
        /// </summary>
        protected virtual void OnStateChanged(DockingWindowState oldValue, DockingWindowState newValue)
        {
            if (DockSite != null)
            {
                DockSite.RaiseWindowStateChanged(this, oldValue, newValue);
            }
        }

        internal void FocusContent()
        {
            if (!MoveFocus(new TraversalRequest(FocusNavigationDirection.First)))
            {
                Focus();
            }
        }

        private DockSite RequireDockSite()
        {
            if (DockSite == null)
            {
                throw new InvalidOperationException(string.Format("The window '{0}' is registered with no dock site.", Name));
            }

            return DockSite;
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (DockingWindow)d;
            if (window._isSyncingIsOpen || window.DockSite == null)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                window.Open();
            }
            else
            {
                window.Close();
            }
        }
    }

    /// <summary>
    /// A tool window: closing keeps it registered, so it can be opened again; it can be docked at a side
    /// of the dock site or of a tabbed MDI container, and auto-hidden.
    /// </summary>
    public class ToolWindow : DockingWindow
    {
        public static readonly DependencyProperty CanAutoHideProperty = DependencyProperty.Register(
            "CanAutoHide", typeof(bool), typeof(ToolWindow), new FrameworkPropertyMetadata(true));

        public bool CanAutoHide
        {
            get { return (bool)GetValue(CanAutoHideProperty); }
            set { SetValue(CanAutoHideProperty, value); }
        }

        /// <summary>
        /// Whether the window can be auto-hidden now: it allows it and is registered with a dock site.
        /// </summary>
        public bool CanAutoHideResolved
        {
            get { return CanAutoHide && DockSite != null; }
        }

        /// <summary>
        /// Auto-hides the window at the side of the dock site it was last docked at.
        /// </summary>
        public void AutoHide()
        {
            switch (LastDirection)
            {
                case Direction.Top:
                    AutoHide(System.Windows.Controls.Dock.Top);
                    break;
                case Direction.Right:
                    AutoHide(System.Windows.Controls.Dock.Right);
                    break;
                case Direction.Bottom:
                    AutoHide(System.Windows.Controls.Dock.Bottom);
                    break;
                default:
                    AutoHide(System.Windows.Controls.Dock.Left);
                    break;
            }
        }

        public void AutoHide(Dock side)
        {
            if (CanAutoHideResolved)
            {
                DockSite.AutoHideWindow(this, side);
            }
        }

        /// <summary>
        /// Docks an auto-hidden or floating window back into its last container.
        /// </summary>
        public void Dock()
        {
            if (DockSite != null)
            {
                DockSite.DockWindow(this);
            }
        }

        /// <summary>
        /// Docks the window in a new container at the given side of the whole dock site.
        /// </summary>
        public void Dock(DockSite dockSite, Direction direction)
        {
            if (dockSite == null)
            {
                throw new ArgumentNullException("dockSite");
            }

            dockSite.DockWindowBeside(this, dockSite, direction);
        }

        /// <summary>
        /// Docks the window in a new container at the given side of a tabbed MDI container.
        /// </summary>
        public void Dock(TabbedMdiContainer target, Direction direction)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            var dockSite = target.DockSite ?? DockSite;
            if (dockSite == null)
            {
                throw new InvalidOperationException("The tabbed MDI container belongs to no dock site.");
            }

            dockSite.DockWindowBeside(this, target, direction);
        }
    }

    /// <summary>
    /// A document window: it opens in the workspace's tabbed MDI, and closing it removes it from the
    /// dock site's document windows.
    /// </summary>
    public class DocumentWindow : DockingWindow
    {
    }
}
