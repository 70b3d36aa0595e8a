/*
 * Works out which of four injected contextual grids belongs to the active docking tool window and
 * marks it as the active grid. Three window-manager events are subscribed; each handler recomputes
 * the grid through UpdateActiveContextualGrid and UpdateGrid, then raises ActiveGridChanged. The
 * closed and state-changed handlers briefly set the active window's ToolWindowType to None, so
 * that no grid tied to that window type matches, and put the saved type back afterwards. Only the
 * active-window handler copies the grid and column names into the shared ActiveGridState.Current.
 */
namespace MelmeNix.Application.Infrastructure.Service
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using ActiproSoftware.Windows.Controls.Docking;
    using Cinch;
    using MelmeNix.Application.Infrastructure.Extension;
    using MelmeNix.Application.Infrastructure.Utility;

    /// <summary>
    /// ContextualGridGroup implementation class.
    /// </summary>
    [Export(typeof(IContextualGridGroup))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ContextualGridGroup : NotifyPropertyChangedBase, IContextualGridGroup
    {
        /// <summary>
        /// The active grid
        /// </summary>
        private IContextualGrid _activeGrid;

        /// <summary>
        /// The ActiveGridChanged event.
        /// </summary>
        public event EventHandler ActiveGridChanged = (a, d) => { };

        /// <summary>
        /// The list of all ContextualGrid
        /// </summary>
        private List<IContextualGrid> _grids = new List<IContextualGrid>();

        private readonly IWindowsManagerService _windowsManagerService;

        /// <summary>
        /// The active grid event args instance.
        /// </summary>
        private readonly System.ComponentModel.PropertyChangedEventArgs _activeGridArgs =
            ObservableHelper.CreateArgs<ContextualGridGroup>(args => args.ActiveGrid);
        

        /// <summary>
        /// _toolWindowType
        /// </summary>
        private ToolWindowType _toolWindowType;
       
        /// <summary>
        /// Initializes a new instance of the <see cref="ContextualGridGroup"/> class.
        /// </summary>
        /// <param name="windowsManagerService"> WindowsManagerService DI parameter</param>
        /// <param name="deviceCatalogueGrid">DeviceCatalogueGrid DI parameter.</param>
        /// <param name="errorLogViewGrid">ErrorLogViewGrid DI parameter.</param>
        /// <param name="monitorViewGrid">MonitorViewGrid DI parameter.</param>
        /// <param name="networkViewTree"> NetworkViewTree DI parameter</param>
        [ImportingConstructor]
        public ContextualGridGroup(IWindowsManagerService windowsManagerService, [Import("DeviceCatalogContextualGrid")]IContextualGrid deviceCatalogueGrid, [Import("ErrorLogContextualGrid")]IContextualGrid errorLogViewGrid, [Import("MonitorViewContextualGrid")]IContextualGrid monitorViewGrid, [Import("NetworkViewContextualGrid")]IContextualGrid networkViewTree)
        {
            _windowsManagerService = windowsManagerService;
           
            DeviceCatalogueGrid = deviceCatalogueGrid;
            ErrorLogViewGrid = errorLogViewGrid;
            MonitorViewGrid = monitorViewGrid;
            NetworkViewTree = networkViewTree;

            _windowsManagerService.ActiveWindowChanged += OnWindowsManagerService_ActiveWindowChanged;
            _windowsManagerService.DockSiteWindowStateChanged += WindowsManagerServiceOnDockSiteWindowStateChanged;
            _windowsManagerService.DockSiteWindowClosed += WindowsManagerServiceOnDockSiteWindowClosed;
            // List order matters: UpdateGrid assigns ActiveGrid on every match, so if two grids
            // share a HostWindowType, the later one in this list becomes ActiveGrid, though both
            // get IsActive true.
            _grids = new List<IContextualGrid>
                {
                     DeviceCatalogueGrid, NetworkViewTree, ErrorLogViewGrid, MonitorViewGrid
                };
        }

        /// <summary>
        /// Gets or sets the ActiveGrid .
        /// </summary>
        public IContextualGrid ActiveGrid
        {
            get
            {
                return _activeGrid;
            }

            // Private, so only UpdateGrid changes it; each assignment, including null, raises
            // PropertyChanged.
            private set
            {
                _activeGrid = value;
                NotifyPropertyChanged(_activeGridArgs);
            }
        }

        /// <summary>
        /// Gets or sets the DeviceCatalogueGrid.
        /// </summary>
        public IContextualGrid DeviceCatalogueGrid { get; private set; }

        /// <summary>
        /// Gets or sets the ErrorLogViewGrid.
        /// </summary>
        public IContextualGrid ErrorLogViewGrid { get; private set; }

        /// <summary>
        /// Gets or sets the MonitorViewGrid.
        /// </summary>
        public IContextualGrid MonitorViewGrid { get; private set; }

        /// <summary>
        /// Gets or sets the NetworkViewTree.
        /// </summary>
        public IContextualGrid NetworkViewTree { get; private set; }

        private void WindowsManagerServiceOnDockSiteWindowClosed(object
                                                                    sender, DockingWindowEventArgs dockingWindowEventArgs)
        {
           
                // With no active window, UpdateActiveContextualGrid passes ToolWindowType.None,
                // and the event is raised without touching any window's type.
                if (_windowsManagerService.ActiveWindow == null)
                {
                    UpdateActiveContextualGrid();
                    ActiveGridChanged(this, EventArgs.Empty);
                    return;
                }
                var toolWindowType = DockingWindowExtension.GetToolWindowType(dockingWindowEventArgs.Window);
                // The field is shared with the state-changed handler and holds the real type only
                // until it is restored below.
                _toolWindowType = _windowsManagerService.ActiveWindow.ToolWindowType;
                if (!toolWindowType.Equals(_toolWindowType))
                {
                    // A closed window whose type differs from the active window's leaves the grids
                    // unchanged and raises no event.
                    return;
                }

                // Forcing None makes UpdateGrid activate only grids whose HostWindowType is None,
                // so the grid of the just-closed window type is deactivated.
                _windowsManagerService.ActiveWindow.ToolWindowType = ToolWindowType.None;
                UpdateActiveContextualGrid();
                // Subscribers run before the restore below, so during this call the active window
                // still reports ToolWindowType None.
                ActiveGridChanged(this, EventArgs.Empty);
                _windowsManagerService.ActiveWindow.ToolWindowType = _toolWindowType;
        }
        
        private void WindowsManagerServiceOnDockSiteWindowStateChanged(object sender,
                                                                       DockingWindowStateChangedEventArgs e)
        {
            if (_windowsManagerService.ActiveWindow == null)
            {
                // Unlike the closed handler, a state change with no active window does nothing at
                // all.
                return;
            }


            _toolWindowType = _windowsManagerService.ActiveWindow.ToolWindowType;
            // Only moving to AutoHide forces None; for any other state the real type is kept and
            // the grid is recomputed against it.
            if (e.Window.State == DockingWindowState.AutoHide)
            {
                _windowsManagerService.ActiveWindow.ToolWindowType = ToolWindowType.None;
            }


            UpdateActiveContextualGrid();
            ActiveGridChanged(this, EventArgs.Empty);

            // Always restored, whether or not it was overridden, so the active window keeps its
            // type after the recompute.
            _windowsManagerService.ActiveWindow.ToolWindowType = _toolWindowType;
        }

        /// <summary>
        /// Handles the WindowsManagerService ActiveWindowChanged event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DockingWindowPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnWindowsManagerService_ActiveWindowChanged(object sender, DockingWindowPropertyChangedEventArgs e)
        {
            // Changes reported with trigger source Event are ignored: no recompute, no
            // ActiveGridState update and no ActiveGridChanged.
            if (e.ActiveWindowSource == ActiveWindowTriggerSource.Event)
            {
                return;
            }

            UpdateActiveContextualGrid();

            // Both names are cleared first so that names left from an earlier grid don't remain
            // when there is no active grid or column now.
            ActiveGridState.Current.ActiveGridName = string.Empty;
            ActiveGridState.Current.ActiveColumnName = string.Empty;

            if (ActiveGrid != null)
            {
                ActiveGridState.Current.ActiveGridName = ActiveGrid.Name;
                if (ActiveGrid.ActiveColumn != null)
                {
                    // Example: an active grid with no active column publishes its name together
                    // with an empty column name.
                    ActiveGridState.Current.ActiveColumnName = ActiveGrid.ActiveColumn.Name;
                }
            }

            ActiveGridChanged(this, EventArgs.Empty);
        }


        /// <summary>
        /// The Update ActiveContextualGrid  when changed event.
        /// </summary>
        private void UpdateActiveContextualGrid()
        {
            if (_windowsManagerService.ActiveWindow == null)
            {
                // ToolWindowType.None stands for "no window", sharing the same matching path as a
                // real type.
                UpdateGrid(ToolWindowType.None);
            }
            else
            {
                ToolWindowType action = _windowsManagerService.ActiveWindow.ToolWindowType;
                UpdateGrid(action);
            }
        }

        /// <summary>
        /// The Update Grid when changed event.
        /// </summary>
        /// <param name="activeWindowName">The name of the active window.</param>
        private void UpdateGrid(ToolWindowType activeWindowName)
        {
            // Resetting first leaves ActiveGrid null when no grid matches the given type.
            ActiveGrid = null;

            foreach (var grid in _grids)
            {
                // Each grid's IsActive is rewritten on every pass, so a grid that matched earlier
                // is switched off when the type changes.
                if (activeWindowName == grid.HostWindowType)
                {
                    grid.IsActive = true;
                    ActiveGrid = grid;
                }
                else
                {
                    grid.IsActive = false;
                }
            }
        }
    }
}
