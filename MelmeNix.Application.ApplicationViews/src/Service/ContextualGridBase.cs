/*
 * Wraps a DevExpress grid or tree-list control supplied by an IGridControlProvider and exposes its
 * view options (search panel, auto filter row, column chooser, group panel, filter panel mode) as
 * change-notifying properties. Setting a property pushes the value into the view, and
 * value-changed hooks on the view push UI changes back into the property. The constructor
 * subscribes to GridControlLocated. When that event fires, the virtual InitializeGridControl must
 * set GridControl; then ConvertToGrid and ConvertToTree fill the typed view properties, handlers
 * are wired, the subscription is dropped, and InitializeGridState copies the view's current
 * settings in. Clicking a column header, or a tree column button, creates a contextual column
 * object and makes it ActiveColumn.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.Infrastructure.Utility;
using Point = System.Windows.Point;

namespace MelmeNix.Application.ApplicationViews.Service
{
    public class ContextualGridBase : NotifyPropertyChangedBase, IContextualGrid
    {
        #region Fields

        /// <summary>
        /// Argument objects are built once per type, so every notification reuses them instead of
        /// allocating new ones.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs _activeColumnArgs =
            Cinch.ObservableHelper.CreateArgs<ContextualGridBase>(x => x.ActiveColumn);

        private static readonly System.ComponentModel.PropertyChangedEventArgs _canShowAutoFilterRowArgs =
            Cinch.ObservableHelper.CreateArgs<ContextualGridBase>(x => x.CanShowAutoFilterRow);

        private static readonly System.ComponentModel.PropertyChangedEventArgs _displayFilterPanelModeArgs =
            Cinch.ObservableHelper.CreateArgs<ContextualGridBase>(x => x.DisplayFilterPanelMode);

        private static readonly System.ComponentModel.PropertyChangedEventArgs _showAutoFilterRowArgs =
            Cinch.ObservableHelper.CreateArgs<ContextualGridBase>(x => x.ShowAutoFilterRow);

        private static readonly System.ComponentModel.PropertyChangedEventArgs _showColumnChooserArgs =
            Cinch.ObservableHelper.CreateArgs<ContextualGridBase>(x => x.ShowColumnChooser);

        private static readonly System.ComponentModel.PropertyChangedEventArgs _showGroupPanelArgs =
            Cinch.ObservableHelper.CreateArgs<ContextualGridBase>(x => x.ShowGroupPanel);

        private static readonly System.ComponentModel.PropertyChangedEventArgs _showSearchPanelArgs =
            Cinch.ObservableHelper.CreateArgs<ContextualGridBase>(x => x.ShowSearchPanel);

        private static readonly System.ComponentModel.PropertyChangedEventArgs _supportGroupsArgs =
            Cinch.ObservableHelper.CreateArgs<ContextualGridBase>(x => x.SupportGroups);

        private static readonly System.ComponentModel.PropertyChangedEventArgs _supportSearchPanelArgs =
            Cinch.ObservableHelper.CreateArgs<ContextualGridBase>(x => x.SupportSearchPanel);

        private IContextualGridColumn _activeColumn;
        private bool _canShowAutoFilterRow;
        private DisplayFilterPanelMode _displayFilterPanelMode;
        private bool _showAutoFilterRow;
        private bool _showColumnChooser;
        private bool _showGroupPanel;
        private bool _showSearchPanel;
        private bool _supportGroups;
        private bool _supportSearchPanel;

        #endregion //Fields

        #region Properties

        public IContextualGridColumn ActiveColumn
        {
            get => _activeColumn;
            // There is no equality check, so every assignment notifies and updates
            // ActiveGridState, even re-assigning the same column or null.
            set
            {
                _activeColumn = value;

                NotifyPropertyChanged(_activeColumnArgs);
                OnActiveColumnChanged(_activeColumn);
            }
        }

        public bool CanShowAutoFilterRow
        {
            get => _canShowAutoFilterRow;
            set
            {
                _canShowAutoFilterRow = value;

                NotifyPropertyChanged(_canShowAutoFilterRowArgs);
            }
        }

        public DisplayFilterPanelMode DisplayFilterPanelMode
        {
            get => _displayFilterPanelMode;
            set
            {
                // The inequality guard means the view is only touched on a real change. Initial
                // state can be copied from the view without writing it back.
                if (value != _displayFilterPanelMode)
                {
                    _displayFilterPanelMode = value;

                    NotifyPropertyChanged(_displayFilterPanelModeArgs);
                    OnDisplayFilterPanelModeChanged(_displayFilterPanelMode);
                }
            }
        }

        /// <summary>
        /// False until a GridControl is located. It is always false for a tree list, because Grid
        /// is only set for a GridControl.
        /// </summary>
        public bool IsGrouped =>
            Grid != null && Grid.IsGrouped;

        public ToolWindowType HostWindowType { get; set; }

        public bool IsActive { get; set; }

        public string Label { get; set; }

        /// <summary>
        /// Empty string until InitializeGridControl has supplied a control.
        /// </summary>
        public string Name =>
            GridControl != null ? GridControl.Name : string.Empty;

        public bool ShowAutoFilterRow
        {
            get => _showAutoFilterRow;
            set
            {
                // The guard ends the round trip: a change from the grid sets this property, which
                // writes the same value back, and the second pass finds nothing changed.
                if (value != _showAutoFilterRow)
                {
                    _showAutoFilterRow = value;

                    NotifyPropertyChanged(_showAutoFilterRowArgs);
                    OnShowAutoFilterRowChanged(value);
                }
            }
        }

        public bool ShowColumnChooser
        {
            get => _showColumnChooser;
            set
            {
                // The shown and hidden chooser events call back into this setter through
                // OnTableViewColumnChooserChanged. The guard stops that from reopening or
                // re-hiding the chooser.
                if (value != _showColumnChooser)
                {
                    _showColumnChooser = value;

                    NotifyPropertyChanged(_showColumnChooserArgs);
                    OnShowColumnChooserChanged(value);
                }
            }
        }

        public bool ShowGroupPanel
        {
            get => _showGroupPanel;
            set
            {
                // OnGridShowGroupPanelChanged feeds UI changes back here. Because of this guard,
                // the echo to GridView.ShowGroupPanel happens once and stops.
                if (value != _showGroupPanel)
                {
                    _showGroupPanel = value;

                    NotifyPropertyChanged(_showGroupPanelArgs);
                    OnShowGroupPanelChanged(value);
                }
            }
        }

        public bool ShowSearchPanel
        {
            get => _showSearchPanel;
            set
            {
                if (value != _showSearchPanel)
                {
                    _showSearchPanel = value;

                    NotifyPropertyChanged(_showSearchPanelArgs);
                    OnShowSearchPanelChanged(value);
                }
            }
        }

        public bool SupportGroups
        {
            get => _supportGroups;
            set
            {
                _supportGroups = value;

                NotifyPropertyChanged(_supportGroupsArgs);
            }
        }

        public bool SupportSearchPanel
        {
            get => _supportSearchPanel;
            set
            {
                _supportSearchPanel = value;

                NotifyPropertyChanged(_supportSearchPanelArgs);
            }
        }

        /// <summary>
        /// Set only when the located control is a GridControl; null for a tree list.
        /// </summary>
        protected GridControl Grid { get; set; }

        protected GridDataControlBase GridControl { get; set; }

        protected IGridControlProvider GridControlProvider { get; set; }

        /// <summary>
        /// Despite the name, this holds the GridControl's view as a TableView. It is null for
        /// trees.
        /// </summary>
        protected TableView GridView { get; set; }

        /// <summary>
        /// For a grid this is the same object as GridView, and for a tree the same as TreeView.
        /// Shared operations such as search and column chooser go through this property.
        /// </summary>
        protected GridDataViewBase TableView { get; set; }

        protected TreeListControl Tree { get; set; }

        /// <summary>
        /// Set only when the located control is a TreeListControl.
        /// </summary>
        protected TreeListView TreeView { get; set; }

        #endregion //Properties

        #region constructor

        /// <summary>
        /// The provider must not be null. The subscription stays until a control is successfully
        /// located.
        /// </summary>
        public ContextualGridBase(IGridControlProvider gridControlProvider)
        {
            GridControlProvider = gridControlProvider;
            GridControlProvider.GridControlLocated += GridControlProvider_GridControlLocated;
        }

        #endregion //constructor

        #region Events

        /// <summary>
        /// Starts with an empty delegate, so it can be raised without a null check.
        /// </summary>
        public event EventHandler ActiveColumnChanged = delegate { };

        #endregion //Events

        #region Public methods

        public void BestFitAllColumns()
        {
            // Only one of GridView and TreeView is ever set, so at most one branch runs. Before
            // location the call does nothing.
            if (GridView != null)
            {
                GridView.BestFitColumns();
            }

            if (TreeView != null)
            {
                TreeView.BestFitColumns();
            }
        }

        public void ClearFilter()
        {
            if (GridControl != null)
            {
                // A null criteria removes every filter on the control.
                GridControl.FilterCriteria = null;
            }
        }

        public void ClearGrouping()
        {
            if (Grid != null)
            {
                Grid.ClearGrouping();
            }
        }

        public void ClearSearch()
        {
            if (TableView != null)
            {
                // Clearing the search text removes the search without hiding the search panel.
                TableView.SearchString = string.Empty;
            }
        }

        public void FullCollapse()
        {
            // Grid collapses groups and TreeView collapses nodes, so one call works for either
            // kind of control.
            if (Grid != null)
            {
                Grid.CollapseAllGroups();
            }

            if (TreeView != null)
            {
                TreeView.CollapseAllNodes();
            }
        }

        public void FullExpand()
        {
            if (Grid != null)
            {
                Grid.ExpandAllGroups();
            }

            if (TreeView != null)
            {
                TreeView.ExpandAllNodes();
            }
        }

        public void ShowFilterEditor()
        {
            if (TableView != null)
            {
                TableView.ShowFilterEditor(null);
            }
        }

        #endregion //Public methods

        #region Protected methods

        /// <summary>
        /// Maps the DevExpress mode to the application's own enum. Unknown values fall back to
        /// Defer. For the three named values, the inverse method below maps each one back.
        /// </summary>
        protected DisplayFilterPanelMode ConvertToDisplayFilterPanelMode(ShowFilterPanelMode value)
        {
            switch (value)
            {
                case ShowFilterPanelMode.ShowAlways:
                    return DisplayFilterPanelMode.Show;
                case ShowFilterPanelMode.Default:
                    return DisplayFilterPanelMode.Defer;
                case ShowFilterPanelMode.Never:
                    return DisplayFilterPanelMode.Hide;
                default:
                    return DisplayFilterPanelMode.Defer;
            }
        }

        /// <summary>
        /// Unknown values fall back to ShowFilterPanelMode.Default, mirroring the fallback to Defer
        /// above.
        /// </summary>
        protected ShowFilterPanelMode ConvertToShowFilterPanelMode(DisplayFilterPanelMode value)
        {
            switch (value)
            {
                case DisplayFilterPanelMode.Show:
                    return ShowFilterPanelMode.ShowAlways;
                case DisplayFilterPanelMode.Defer:
                    return ShowFilterPanelMode.Default;
                case DisplayFilterPanelMode.Hide:
                    return ShowFilterPanelMode.Never;
                default:
                    return ShowFilterPanelMode.Default;
            }
        }

        /// <summary>
        /// Resolves the column object by the key "GridContextualColumn" from the service locator.
        /// Subclasses can override this to supply a different column type.
        /// </summary>
        protected virtual IContextualGridColumn CreateContextualGridColumn()
        {
            return ServiceLocator.Current.GetInstance<IContextualGridColumn>("GridContextualColumn");
        }

        protected virtual void InitializeGridControl()
        {
        }

        protected void OnActiveColumnChanged(IContextualGridColumn newColumn)
        {
            // Only the active grid publishes itself. A null column is published as an empty column
            // name.
            if (IsActive)
            {
                ActiveGridState.Current.ActiveGridName = Name;
                ActiveGridState.Current.ActiveColumnName = newColumn != null ? newColumn.Name : string.Empty;
            }
        }

        protected void OnDisplayFilterPanelModeChanged(DisplayFilterPanelMode newValue)
        {
            // TableView and TreeView are the same object for a tree, so a tree view gets the mode
            // assigned twice with the same value.
            if (TableView != null)
            {
                TableView.ShowFilterPanelMode = ConvertToShowFilterPanelMode(newValue);
            }

            if (TreeView != null)
            {
                TreeView.ShowFilterPanelMode = ConvertToShowFilterPanelMode(newValue);
            }
        }

        protected void OnGridShowGroupPanelChanged(object sender, EventArgs e)
        {
            // False is also used when there is no GridView, that is for tree lists.
            ShowGroupPanel = GridView != null && GridView.ShowGroupPanel;
        }

        protected void OnSearchPanelChanged(object sender, EventArgs e)
        {
            // No null check is needed here, because this handler is only hooked after TableView
            // has been assigned.
            ShowSearchPanel = TableView.ActualShowSearchPanel;
        }

        protected void OnShowAutoFilterRowChanged(bool newValue)
        {
            if (GridView != null)
            {
                GridView.ShowAutoFilterRow = newValue;
            }

            if (TreeView != null)
            {
                TreeView.ShowAutoFilterRow = newValue;
            }
        }

        protected void OnShowColumnChooserChanged(bool newValue)
        {
            // Before a control is located, the property still changes but no chooser is shown or
            // hidden.
            if (TableView != null)
            {
                if (newValue)
                {
                    TableView.ShowColumnChooser();
                }
                else
                {
                    TableView.HideColumnChooser();
                }
            }
        }

        protected void OnShowGroupPanelChanged(bool newValue)
        {
            if (GridView != null)
            {
                GridView.ShowGroupPanel = newValue;
            }
        }

        protected void OnShowSearchPanelChanged(bool newValue)
        {
            if (TableView != null)
            {
                if (newValue)
                {
                    // Checking ActualShowSearchPanel first avoids calling ShowSearchPanel or
                    // HideSearchPanel when the view is already in the requested state.
                    if (!TableView.ActualShowSearchPanel)
                    {
                        TableView.ShowSearchPanel(false);
                    }
                }
                else if (TableView.ActualShowSearchPanel)
                {
                    TableView.HideSearchPanel();
                }
            }
        }

        protected void OnTableViewColumnChooserChanged(object sender, RoutedEventArgs e)
        {
            ShowColumnChooser = TableView.IsColumnChooserVisible;
        }

        protected void TableViewColumnHeaderClick(object sender, ColumnHeaderClickEventArgs e)
        {
            MakeColumnActive(e.Column);
        }

        #endregion //Protected method

        #region Private methods

        private void ConvertToGrid()
        {
            // The "as" cast leaves Grid null for a tree list. Then nothing else here runs, and
            // ConvertToTree handles the control instead.
            Grid = GridControl as GridControl;

            if (Grid != null)
            {
                TableView = Grid.View as TableView;
                GridView = Grid.View as TableView;

                // The descriptor hooks value changes of ShowGroupPanelProperty on this view, so
                // group panel changes made in the UI reach ShowGroupPanel.
                var showGroupProperty =
                    System.ComponentModel.DependencyPropertyDescriptor.FromProperty(GridViewBase.ShowGroupPanelProperty, typeof(TableView));

                showGroupProperty.AddValueChanged(TableView, OnGridShowGroupPanelChanged);
            }
        }

        private void ConvertToTree()
        {
            // Null for a GridControl, so at most one of ConvertToGrid and ConvertToTree assigns
            // views.
            Tree = GridControl as TreeListControl;

            if (Tree != null)
            {
                TableView = Tree.View;
                TreeView = Tree.View;
            }
        }

        private void GridControlProvider_GridControlLocated(object sender, EventArgs e)
        {
            // This check makes the handler one-shot. It also retries on later events while
            // InitializeGridControl has not yet produced a control.
            if (GridControl == null)
            {
                InitializeGridControl();

                if (GridControl != null)
                {
                    ConvertToGrid();
                    ConvertToTree();

                    // The header click covers grid columns. The preview handler only reacts to a
                    // TreeListView sender whose hit test is a column button.
                    TableView.ColumnHeaderClick += TableViewColumnHeaderClick;
                    TableView.PreviewMouseLeftButtonDown += TableViewPreviewMouseLeftButtonDown;
                    TableView.HiddenColumnChooser += OnTableViewColumnChooserChanged;
                    TableView.ShownColumnChooser += OnTableViewColumnChooserChanged;

                    // Watches ActualShowSearchPanel, so a search panel opened or closed in the UI
                    // updates ShowSearchPanel through OnSearchPanelChanged.
                    var showSearchProp =
                        System.ComponentModel.DependencyPropertyDescriptor.
                        FromProperty(DataViewBase.ActualShowSearchPanelProperty, typeof(TableView));

                    showSearchProp.AddValueChanged(TableView, OnSearchPanelChanged);

                    GridControlProvider.GridControlLocated -= GridControlProvider_GridControlLocated;

                    // Runs last, after every hook is in place. Example: the view already shows the
                    // search panel, so ShowSearchPanel becomes true, and OnShowSearchPanelChanged
                    // sees ActualShowSearchPanel is true and leaves the view alone.
                    InitializeGridState();
                }
            }
        }

        private void InitializeGridState()
        {
            ShowSearchPanel = TableView.ActualShowSearchPanel;
            // Auto filter row and filter panel mode are read from TreeView for a tree, otherwise
            // from the grid view.
            ShowAutoFilterRow = TreeView != null ? TreeView.ShowAutoFilterRow : GridView.ShowAutoFilterRow;
            ShowColumnChooser = TableView.IsColumnChooserVisible;
            // Always false for a tree list, since only GridView carries a group panel here.
            ShowGroupPanel = (GridView != null) && GridView.ShowGroupPanel;
            DisplayFilterPanelMode =
                ConvertToDisplayFilterPanelMode(TreeView != null ? TreeView.ShowFilterPanelMode : TableView.ShowFilterPanelMode);
        }

        /// <summary>
        /// The old column is closed and unhooked before it is replaced, so its Visible watcher no
        /// longer raises events into this object.
        /// </summary>
        private void MakeColumnActive(ColumnBase activeColumn)
        {
            //clean-up existing Active Column
            if (ActiveColumn != null)
            {
                ActiveColumn.Close();
                ActiveColumn.VisibleChanged -= OnActiveColumnVisibleChanged;
            }

            //make new Active Column
            var column = CreateContextualGridColumn();
            // SetContext runs before the assignment, so listeners to ActiveColumn see a column
            // already bound to its grid column.
            column.SetContext(GridControl, activeColumn);
            ActiveColumn = column;

            ActiveColumnChanged(this, EventArgs.Empty);
            // The visibility handler is subscribed after ActiveColumnChanged is raised.
            ActiveColumn.VisibleChanged += OnActiveColumnVisibleChanged;
        }

        private void OnActiveColumnVisibleChanged(object sender, EventArgs e)
        {
            // The sender check ignores events from any column that is no longer the active one.
            if (sender == ActiveColumn)
            {
                // A visibility change to shown leaves ActiveColumn as it is; only hiding the
                // column clears it, which also publishes an empty column name.
                if (ActiveColumn != null && ActiveColumn.IsVisible == false)
                {
                    ActiveColumn = null;
                }
            }
        }

        private void TableViewPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Grid views are not TreeListView, so they return here and rely on ColumnHeaderClick
            // instead.
            var tree = sender as TreeListView;

            if (tree == null)
            {
                return;
            }

            // The hit test runs on the element actually clicked, so only a press on a column
            // button changes the active column.
            TreeListViewHitInfo hit = tree.CalcHitInfo(e.OriginalSource as DependencyObject);

            if (hit.HitTest == TreeListViewHitTest.ColumnButton)
            {
                MakeColumnActive(hit.Column);
            }
        }

        #endregion //Private methods
    }
}
