using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cinch;
using DevExpress.Xpf.Grid;
using Microsoft.Practices.Prism.Regions;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// This class provides the Grids from the MonitorView, ErrorLogView and ShellMainView.
    /// </summary>
    [Export(typeof(IGridControlProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GridControlProvider : IGridControlProvider
    {
        /// <summary>
        /// The region manager.
        /// </summary>
        private readonly IRegionManager _regionManager;

        /// <summary>
        /// The grid list.
        /// </summary>
        private readonly Dictionary<string, object> _grids;

        /// <inheritdoc/>
        public event EventHandler GridControlLocated = delegate { };

        /// <summary>
        /// Initializes a new instance of the <see cref="GridControlProvider"/> class.
        /// </summary>
        /// <param name="regionManager">The region manager.</param>
        /// <param name="startupWorkflow">Startup workflow instance for handling MainViewLaunched event.</param>
        [ImportingConstructor]
        public GridControlProvider(IRegionManager regionManager, IStartupWorkflow startupWorkflow)
        {
            _regionManager = regionManager;
            // The four keys are the region names searched for grids; a null value means that
            // region's grid has not been found yet, and the grid properties read these same keys.
            _grids = new Dictionary<string, object>() { { "ErrorLogRegion", null }, { "MonitorRegion", null }, { "NetworkRegion", null }, { "DeviceCatalogueRegion", null } };

            // Grids are searched whenever a region is added or removed, because views can load in
            // any order after this provider is created.
            _regionManager.Regions.CollectionChanged += Regions_CollectionChanged;
            // Re-runs the search once the main view is up, since its regions may already exist and
            // raise no further collection change.
            startupWorkflow.OnMainViewLaunched += OnStartupWorkflow_OnMainViewLaunched;
        }

        /// <summary>
        /// Called when [startup workflow on main view launched].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnStartupWorkflow_OnMainViewLaunched(object sender, EventArgs e)
        {
            // Null arguments are fine here because the handler never reads its sender or event
            // data.
            Regions_CollectionChanged(null, null);
        }

        /// <summary>
        /// Handles the CollectionChanged event of the Regions control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void Regions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            bool isAllRegionContainsGrid = true;
            // Keys are copied to an array first because SearchGridInRegion writes into _grids, and
            // changing a dictionary while enumerating its live key collection throws.
            foreach (string regionName in _grids.Keys.ToArray())
            {
                // Regions whose grid is already stored are skipped, so each grid is located and
                // announced only once.
                if (_grids[regionName] == null && !SearchGridInRegion(regionName))
                {
                    isAllRegionContainsGrid = false;
                }
            }

            if (isAllRegionContainsGrid)
            {
                // The handler detaches itself only after every region has a grid; until then each
                // region change retries the missing ones.
                _regionManager.Regions.CollectionChanged -= Regions_CollectionChanged;
            }
        }

        /// <summary>
        /// Gets the device catalog grid.
        /// </summary>
        /// <value>
        /// The device catalog grid.
        /// </value>
        public GridControl DeviceCatalogGrid
        {
            // Returns null until the grid is found, or if the stored control is of another type.
            get { return _grids["DeviceCatalogueRegion"] as GridControl; }
        }

        /// <summary>
        /// Gets the error log grid.
        /// </summary>
        /// <value>
        /// The error log grid.
        /// </value>
        public GridControl ErrorLogGrid
        {
            get { return _grids["ErrorLogRegion"] as GridControl; }
        }

        /// <summary>
        /// Gets the monitor grid.
        /// </summary>
        /// <value>
        /// The monitor grid.
        /// </value>
        public GridControl MonitorGrid
        {
            get { return _grids["MonitorRegion"] as GridControl; }
        }

        /// <summary>
        /// Gets the network view grid.
        /// </summary>
        /// <value>
        /// The network view grid.
        /// </value>
        public TreeListControl NetworkViewGrid
        {
            // The network region holds a TreeListControl rather than a GridControl, so the two
            // grid types are stored side by side as object.
            get { return _grids["NetworkRegion"] as TreeListControl; }
        }

        /// <summary>
        /// Search the grid contained by specify the view from tool window.
        /// </summary>
        /// <param name="regionName">Name of the region.</param>
        /// <returns>Perform search operation result.</returns>
        protected bool SearchGridInRegion(string regionName)
        {
            if (!_regionManager.Regions.ContainsRegionWithName(regionName))
            {
                return false;
            }

            // Only the first active view of the region is searched; a region with no active view
            // yields false and is tried again on the next change.
            var view = _regionManager.Regions[regionName].ActiveViews.FirstOrDefault() as FrameworkElement;
            if (view != null)
            {
                // Tree lists are checked before plain grids, so a view holding both is recorded as
                // its tree list.
                var treeListControls = view.FindChildren<TreeListControl>();
                var treeList = treeListControls as TreeListControl[] ?? treeListControls.ToArray();
                if (treeList.Any())
                {
                    var treeListControl = treeList.First();
                    _grids[regionName] = treeListControl;
                    // Raised on every successful find, so listeners see one event per region and
                    // must check for their own grid.
                    GridControlLocated(this, EventArgs.Empty);
                    return true;
                }

                var gridControl = view.FindChildren<GridControl>();
                var gridControls = gridControl as GridControl[] ?? gridControl.ToArray();
                if (gridControls.Any())
                {
                    var grid = gridControls.First();
                    _grids[regionName] = grid;
                    GridControlLocated(this, EventArgs.Empty);
                    return true;
                }
            }

            return false;
        }
    }
}
