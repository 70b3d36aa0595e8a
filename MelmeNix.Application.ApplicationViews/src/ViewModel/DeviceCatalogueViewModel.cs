/*
 * Feeds a DevExpress grid that lists the installable device drivers built from the DTM info
 * service, and serves both the main catalogue and the add-device dialog, which are told apart by
 * the region context read on first load. Rows start in _originalDeviceCatalogues, which is rebuilt
 * from the service's list. ComposeDeviceCatalogues then copies them into the bound
 * DeviceCatalogues collection, splitting comma-separated Protocol and Classification values into
 * one row per part when those columns are grouped. Grid events arrive as commands wired in the
 * constructor, covering version sorting, custom row filtering, grouping start and end, focus
 * changes and context menus. The focused row is mirrored into the shared selection service and
 * restored by DtmId after each rebuild, while the collapsed state of single-level groups is
 * recorded by group value and reapplied.
 */
namespace MelmeNix.Application.ApplicationViews.ViewModel
{
    #region Namespace
    
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using ActiproSoftware.Windows.Media;
    using ApplicationViews.Service;
    using ApplicationViews.ServiceInterface;
    using ApplicationViews.View;
    using Cinch;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpf.Grid;
    using Infrastructure;
    using Infrastructure.OnlineHelp;
    using Infrastructure.View;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using MEFedMVVM.ViewModelLocator;
    using Model;
    using MelmeNix.Application.Model;
    using UiAutomation.AutomationId.ContextMenu;
    using FoundationObjects.WinApi;

    #endregion

    /// <summary>
    /// Exported to MEF with a NonShared creation policy, so each import gets a new instance. The
    /// main catalogue and the add-device dialog therefore each keep their own rows, focus, grouping
    /// record and event subscriptions.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling", Justification = "OK")]
    [ExportViewModel("DeviceCatalogueViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceCatalogueViewModel : EditableViewModel
    {
        #region  fields

        /// <summary>
        /// Field name of the grid column that shows whether a row can be added. That column gets
        /// localized display text, stays visible when grouped, is hidden in the dialog, can never
        /// be removed through the grid menu, and is grouped again when the active node changes.
        /// </summary>
        public const string AddButtonStateField = "AddButtonState";
        #region private fields

        /// <summary>
        /// Separator inside combined Protocol and Classification values. It is used both to split
        /// catalogue rows for grouping and to split the entries of the filter drop-down.
        /// </summary>
        private const char Comma = ',';

        /// <summary>
        /// These are the field names passed to the custom row filter for the columns whose values
        /// hold comma-separated lists.
        /// </summary>
        private static readonly string[] _operandCharacters = new[] { "Protocol", "Classification" };

        /// <summary>
        /// Builds the popup shown for a focused row, either from the grid's row-cell menu or from
        /// the Apps key.
        /// </summary>
        private readonly DeviceCatalogueContextMenuBuilder _deviceCatalogueContextMenuBuilder
            ;

        /// <summary>
        /// Supplies DtmInfoList, the source of every catalogue entry. Its DtmInfoListUpdated event
        /// triggers a full reload, recomposition and update of the empty-catalogue UI.
        /// </summary>
        private readonly IDtmInfoService _dtmInfoService;

        /// <summary>
        /// The PropertyChangedEventArgs fields are built once from property expressions and reused
        /// on every notification, so no property name is written as a string.
        /// </summary>
        private readonly PropertyChangedEventArgs _deviceCatalogueFocusedRowArgs =
                    ObservableHelper.CreateArgs<DeviceCatalogueViewModel>(
                        args => args.DeviceCatalogueFocusedRow);

        /// <summary>
        /// Shared selection: it receives the whole focused row in the main catalogue and only its
        /// type info in the dialog. It is also read when rows are built, to set
        /// IsContextMenuVisible, and it receives the IsDeviceCatalogueEmpty flag.
        /// </summary>
        private readonly IDeviceCatalogueSelection _deviceCatalogueSelection;

        /// <summary>
        /// Turns a row double-click event into the catalogue row that was clicked.
        /// </summary>
        private readonly IEventDataExtractor _eventDataExtractor;

        /// <summary>
        /// Unsplit entries, one per DTM info. The grid never binds to this list; every composition
        /// copies from it, and its emptiness decides whether the grid or the help text is shown.
        /// </summary>
        private readonly List<IDeviceCatalogue> _originalDeviceCatalogues;

        /// <summary>
        /// Runs the grid's custom row filter. It is given the list-valued field names so that a row
        /// can match on one part of a combined value.
        /// </summary>
        private readonly IGridControlCustomFilter _gridControlCustomFilter;

        /// <summary>
        /// Raises ActiveNodeChanged, on which the add-button grouping is reapplied and the grid
        /// data refreshed.
        /// </summary>
        private readonly IProjectActiveNodeService _projectActiveNodeService;

        private readonly PropertyChangedEventArgs _helpingTextVisibilityArgs =
                    ObservableHelper.CreateArgs<DeviceCatalogueViewModel>(
                        args => args.HelpingTextVisibility);

        /// <summary>
        /// Provides the localized texts for the Allowed and NotAllowed add states.
        /// </summary>
        private readonly ILocalizeService _localizeService;

        private readonly PropertyChangedEventArgs _deviceCatalogueVisibilityArgs =
                    ObservableHelper.CreateArgs<DeviceCatalogueViewModel>(
                        args => args.DeviceCatalogueVisibility);

        private readonly PropertyChangedEventArgs _canRemoveColumnArgs =
                ObservableHelper.CreateArgs<DeviceCatalogueViewModel>(args => args.CanRemoveColumn);

        /// <summary>
        /// Raised from the DataFilter setter and again whenever the filter service reports any
        /// property change, so bindings re-read the filter from whichever store applies.
        /// </summary>
        private readonly PropertyChangedEventArgs _dataFilterArgs =
                    ObservableHelper.CreateArgs<DeviceCatalogueViewModel>(
                        args => args.DataFilter);

        /// <summary>
        /// Holds the main catalogue's filter. The constructor attaches its events only when it is
        /// not null.
        /// </summary>
        private readonly IDeviceCatalogueFilter _deviceCatalogueFilter;

        /// <summary>
        /// Last non-null focused row. After rows are rebuilt, RestoreTheFocusedRow uses its DtmId
        /// to focus the matching new copy.
        /// </summary>
        private IDeviceCatalogue _deviceCatalogueFocusedRowBackUp;

        private IDeviceCatalogue _deviceCatalogueFocusedRow;

        /// <summary>
        /// Field names of the currently grouped columns, filled only when fewer columns are grouped
        /// than before.
        /// </summary>
        private List<string> _fieldNames;

        /// <summary>
        /// Set by the first Loaded call and never cleared, so later Loaded events skip setup.
        /// </summary>
        private bool _firstLoaded;

        /// <summary>
        /// True when the last mouse press landed on a TextBox. CanCut and CanPaste consult the
        /// standard commands only while it is set.
        /// </summary>
        private bool _isUsingSystemCommand;

        /// <summary>
        /// Grouped field names recorded at Loaded and after each StartGrouping. They are the
        /// baseline for deciding which columns to show again after ungrouping.
        /// </summary>
        private IList<string> _previouslyGroupedColumnFieldNames = new List<string>();

        /// <summary>
        /// Maps a group row handle to that group's value. Restoring matches on the value and not on
        /// the handle, because handles can change when the rows are rebuilt.
        /// </summary>
        private Dictionary<int, object> _collpasedRows;

        private Visibility _helpingTextVisibility = Visibility.Collapsed;

        /// <summary>
        /// Left at the enum default, Visibility.Visible, so the grid shows and the help text stays
        /// collapsed until UpdateCatalogEmptyRelatedUi first runs.
        /// </summary>
        private Visibility _deviceCatalogueVisibility;

        private bool _canRemoveColumn;

        /// <summary>
        /// Filter used only by the add-device dialog, and also used while IsAddingDeviceDialog is
        /// still null.
        /// </summary>
        private CriteriaOperator _dataFilterForAddingDialog;

        /// <summary>
        /// Guards ComposeDeviceCatalogues: a call made while a composition is running returns at
        /// once, so the bound collection is not cleared while it is being filled.
        /// </summary>
        private bool _isComposing;

        /// <summary>
        /// True while RetoreTheGroupedRowsCollapsedState expands and collapses group rows itself.
        /// The expand and collapse handlers ignore those events, so they don't edit the record
        /// being replayed.
        /// </summary>
        private bool _isExpandingManually;

        /// <summary>
        /// Name of the column that was grouped the last time EndGrouping saw exactly one group. A
        /// different name clears the collapsed-row record.
        /// </summary>
        private string _groupName;
        #endregion

        #endregion

        #region ctor

        [ImportingConstructor]
        public DeviceCatalogueViewModel(IDeviceCatalogueSelection deviceCatalogueSelection, IEventDataExtractor eventDataExtractor, IDeviceCommands deviceCommands, IDtmInfoService dtmInfoService, DeviceCatalogueContextMenuBuilder deviceCatalogueContextMenuBuilder, IDeviceCatalogueFilter deviceCatalogueFilter, IGridControlCustomFilter gridControlCustomFilter, IProjectActiveNodeService projectActiveNodeService, ILocalizeService localizeService)
        {
            _deviceCatalogueSelection = deviceCatalogueSelection;
            _gridControlCustomFilter = gridControlCustomFilter;
            _projectActiveNodeService = projectActiveNodeService;
            _dtmInfoService = dtmInfoService;

            _deviceCatalogueContextMenuBuilder = deviceCatalogueContextMenuBuilder;
            DeviceCommands = deviceCommands;
            _eventDataExtractor = eventDataExtractor;
            _localizeService = localizeService;

            DeviceCatalogues = new AddRangeObservableCollection<IDeviceCatalogue>();
            _collpasedRows = new Dictionary<int, object>();
            _originalDeviceCatalogues = new List<IDeviceCatalogue>();
            // In Unload, only the dialog instance removes these subscriptions.
            _dtmInfoService.DtmInfoListUpdated += DtmInfoService_DtmInfoListUpdated;
            _projectActiveNodeService.ActiveNodeChanged += OnActiveNodeChanged;

            _deviceCatalogueFilter = deviceCatalogueFilter;
            if (_deviceCatalogueFilter != null)
            {
                _deviceCatalogueFilter.PropertyChanged += DeviceCatalogueViewModelFilterOnAllowedChanged;
                _deviceCatalogueFilter.FilterOnAllowedChanged += DeviceCatalogueFilterOnAllowedChanged;
            }

            // Runs last because it reads DeviceCommands.AddDevice and GetDtmInfoForCatalogue, and
            // DeviceCommands is assigned above.
            InitializeCommands();
        }

        #endregion

        #region public properties

        /// <summary>
        /// The main catalogue stores its filter in the shared filter service. The add-device dialog
        /// keeps its own filter, so the two never overwrite each other.
        /// </summary>
        public CriteriaOperator DataFilter
        {
            get
            {
                // IsAddingDeviceDialog is nullable, and Equals(false) is true only for false.
                // While it is still null, before Loaded decides, the getter returns the dialog's
                // own field and not the shared filter.
                return IsAddingDeviceDialog.Equals(false) ? _deviceCatalogueFilter.DataFilter : _dataFilterForAddingDialog;
            }
            set
            {
                // The same null rule applies here: a value set before Loaded decides the mode goes
                // to _dataFilterForAddingDialog.
                if (IsAddingDeviceDialog.Equals(false))
                {
                    _deviceCatalogueFilter.DataFilter = value;
                }
                else
                {
                    _dataFilterForAddingDialog = value;
                }

                NotifyPropertyChanged(_dataFilterArgs);
            }
        }

        /// <summary>
        /// Recomputed by OnShowGridMenu each time a grid menu opens, from the column the menu was
        /// opened on.
        /// </summary>
        public bool CanRemoveColumn
        {
            get
            {
                return _canRemoveColumn;
            }

            set
            {
                _canRemoveColumn = value;
                NotifyPropertyChanged(_canRemoveColumnArgs);
            }
        }

        /// <summary>
        /// Shown in place of the grid when the catalogue has no entries;
        /// UpdateCatalogEmptyRelatedUi keeps it opposite to DeviceCatalogueVisibility.
        /// </summary>
        public Visibility HelpingTextVisibility
        {
            get
            {
                return _helpingTextVisibility;
            }

            set
            {
                _helpingTextVisibility = value;
                NotifyPropertyChanged(_helpingTextVisibilityArgs);
            }
        }

        public Visibility DeviceCatalogueVisibility
        {
            get
            {
                return _deviceCatalogueVisibility;
            }

            set
            {
                _deviceCatalogueVisibility = value;
                NotifyPropertyChanged(_deviceCatalogueVisibilityArgs);
            }
        }

        /// <summary>
        /// Opens the device context menu when the Apps key is released.
        /// </summary>
        public ICommand PreviewKeyUpCommand { get; set; }

        public ICommand RemoveColumnCommand { get; set; }

        public ICommand CustomNodeFilterCommand { get; set; }

        public ICommand AddDeviceByDoubleClickCommand { get; set; }

        public ICommand AddDeviceCommand { get; set; }

        public ICommand CustomColumnSortCommand { get; set; }

        public ICommand ShowFilterPopupCommand { get; set; }

        public ICommand CustomCustomColumnGroupCommand { get; set; }

        /// <summary>
        /// Set from outside before the grid's events arrive. Loaded, the grouping handlers, the
        /// expand and collapse handlers and OnActiveNodeChanged all read it.
        /// </summary>
        public GridControl DeviceCatalogueControl { get; set; }

        public ICommand CustomColumnDisplayCommand { get; set; }

        /// <summary>
        /// Row focused in the grid. Setting it also updates the shared selection service through
        /// SetDeviceCatalogueFocusedRow.
        /// </summary>
        public IDeviceCatalogue DeviceCatalogueFocusedRow
        {
            get
            {
                return _deviceCatalogueFocusedRow;
            }

            set
            {
                // A null value never overwrites the backup, so the last non-null row can still be
                // restored after a refresh clears the focus.
                if (value != null)
                {
                    // save the backup first then set the DeviceCatalogueFocusedRow, so the IsAddingDeviceDialog.Equals(true) can restore the FocusedRow
                    _deviceCatalogueFocusedRowBackUp = value;
                }

                _deviceCatalogueFocusedRow = value;
                NotifyPropertyChanged(_deviceCatalogueFocusedRowArgs);
                // Runs for null too, so clearing the focus also clears the selection service's
                // entry for the current mode.
                SetDeviceCatalogueFocusedRow();
            }
        }

        /// <summary>
        /// Rows bound to the grid, rebuilt only by ComposeDeviceCatalogues. When Protocol or
        /// Classification is grouped, one driver can appear here as several copies.
        /// </summary>
        public AddRangeObservableCollection<IDeviceCatalogue> DeviceCatalogues { get; private set; }

        public IDeviceCommands DeviceCommands { get; set; }

        /// <summary>
        /// Window that hosts the dialog's view. It is found from the double-clicked element and
        /// closed after a device is added.
        /// </summary>
        public Window DeviceDialog { get; set; }

        public ICommand FocusedRowChangedCommand { get; set; }

        public ICommand GetDtmInfoForCatalogueCommand { get; set; }

        public ICommand ContextMenuOpeningCommand { get; set; }

        /// <summary>
        /// Set in StartGrouping from whether the Classification column is grouped; when true,
        /// classifications are split into separate rows.
        /// </summary>
        public bool GroupColumnGrouping { get; set; }

        /// <summary>
        /// Null until Loaded reads the region context, then true for the dialog and false
        /// otherwise. Checks written as Equals(true) and as Equals(false) are both false while it
        /// is null.
        /// </summary>
        public bool? IsAddingDeviceDialog { get; set; }
        public override bool IsUsingSystemCommand => _isUsingSystemCommand;

        public ICommand GroupRowExpandedCommand { get; set; }

        public ICommand GroupRowCollapsedCommand { get; set; }

        public ICommand LoadedCommand { get; set; }

        public ICommand PreviewMouseDownCommand { get; set; }

        public bool ProtocolColumnGrouping { get; set; }

        public ICommand ShowGridMenuCommand { get; set; }

        /// <summary>
        /// Arguments of the sort or group comparison currently being handled. SortVersion sets it
        /// and ColumnSortByVersion reads it.
        /// </summary>
        public CustomColumnSortEventArgs SortEventArgs { get; set; }

        public ICommand StartGroupingCommand { get; set; }

        public ICommand EndGroupingCommand { get; set; }

        /// <summary>
        /// Reassigned in Loaded, FocusedRowChanged and GetTableView, and holds the view that raised
        /// the latest of these.
        /// </summary>
        public TableView TableView { get; set; }

        public ICommand UnloadedCommand { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Copy is never offered from the catalogue.
        /// </summary>
        public override bool CanCopy()
        {
            return false;
        }

        /// <summary>
        /// Cut is offered only when the last mouse press was on a TextBox. In that case the answer
        /// comes from the standard Cut command, queried against the element focused in the main
        /// window.
        /// </summary>
        public override bool CanCut()
        {
            if (_isUsingSystemCommand)
            {
                var focusedElement = FocusManager.GetFocusedElement(System.Windows.Application.Current.MainWindow);
                return ApplicationCommands.Cut.CanExecute(this, focusedElement);
            }

            return false;
        }

        /// <summary>
        /// Uses the same TextBox rule as CanCut, asking the standard Paste command instead.
        /// </summary>
        public override bool CanPaste()
        {
            if (_isUsingSystemCommand)
            {
                var focusedElement = FocusManager.GetFocusedElement(System.Windows.Application.Current.MainWindow);
                return ApplicationCommands.Paste.CanExecute(this, focusedElement);
            }

            return false;
        }

        #endregion

        #region implementation

        /// <summary>
        /// Maps each grid event to its handler. The add and DTM-info commands are taken from
        /// DeviceCommands as they are, not wrapped.
        /// </summary>
        private void InitializeCommands()
        {
            LoadedCommand = new DelegateCommand<object>(Loaded);
            CustomCustomColumnGroupCommand = new DelegateCommand<EventArgs>(CustomCustomColumnGroup);
            AddDeviceCommand = DeviceCommands.AddDevice;
            CustomColumnSortCommand = new DelegateCommand<object>(CustomColumnSorting);
            StartGroupingCommand = new DelegateCommand<object>(StartGrouping);
            EndGroupingCommand = new DelegateCommand<object>(EndGrouping);
            FocusedRowChangedCommand = new DelegateCommand<EventArgs>(FocusedRowChanged);
            PreviewMouseDownCommand = new SimpleCommand<object, RoutedEventArgs>(OnPreviewMouseDownCommand);
            GetDtmInfoForCatalogueCommand = DeviceCommands.GetDtmInfoForCatalogue;
            ShowGridMenuCommand = new SimpleCommand<object, RoutedEventArgs>(OnShowGridMenu);
            CustomNodeFilterCommand = new SimpleCommand<object, EventArgs>(CustomRowFilter);
            ShowFilterPopupCommand = new SimpleCommand<object, RoutedEventArgs>(OnShowFilterPopupCommand);
            AddDeviceByDoubleClickCommand = new DelegateCommand<object>(OnAddDeviceByDoubleClickCommand);
            UnloadedCommand = new DelegateCommand<object>(Unload);
            ContextMenuOpeningCommand = new SimpleCommand<object, RoutedEventArgs>(OnContextMenuOpening);
            CustomColumnDisplayCommand = new SimpleCommand<object, EventArgs>(OnCustomColumnDisplayText);
            RemoveColumnCommand = new DelegateCommand<object>(RemoveColumnCommandExecute);
            PreviewKeyUpCommand = new DelegateCommand<object>(PreviewKeyUp);
            GroupRowExpandedCommand = new DelegateCommand<RowEventArgs>(GroupRowExpanded);
            GroupRowCollapsedCommand = new DelegateCommand<RowEventArgs>(GroupRowCollapsed);
        }

        /// <summary>
        /// Drops a group from the collapsed record when the user expands it. It does nothing during
        /// a manual restore or when two or more group levels exist.
        /// </summary>
        private void GroupRowExpanded(RowEventArgs rowEventArgs)
        {
            if (_isExpandingManually)
            {
                return;
            }

            // With two or more group levels nothing is recorded, because the restore then just
            // expands every group.
            if (rowEventArgs.Row == null || DeviceCatalogueControl.GroupCount >= 2)
            {
                return;
            }

            // handled expand action is controlled by CollapseGroup
            if (_collpasedRows.ContainsKey(rowEventArgs.RowHandle))
            {
                _collpasedRows.Remove(rowEventArgs.RowHandle);
            }
        }

        /// <summary>
        /// Records a group the user collapsed, keyed by its row handle, so the restore can find it
        /// again by value.
        /// </summary>
        private void GroupRowCollapsed(RowEventArgs rowEventArgs)
        {
            if (_isExpandingManually)
            {
                return;
            }

            if (rowEventArgs.Row == null || DeviceCatalogueControl.GroupCount >= 2)
            {
                return;
            }

            // The value is read before the duplicate check, but it is stored only the first time a
            // handle collapses, so a handle keeps the value it was first recorded with.
            var groupValue = DeviceCatalogueControl.GetGroupRowValue(rowEventArgs.RowHandle);

            if (_collpasedRows.ContainsKey(rowEventArgs.RowHandle))
            {
                return;
            }

            _collpasedRows.Add(rowEventArgs.RowHandle, groupValue);
        }

        /// <summary>
        /// The Apps key opens the same context menu as a right-click, placed at the current mouse
        /// position.
        /// </summary>
        private void PreviewKeyUp(object eventToCommandArgs)
        {
            KeyEventArgs args = eventToCommandArgs as KeyEventArgs;
            if (args != null && args.Key == Key.Apps)
            {
                ShowContextMenu();
            }
        }

        /// <summary>
        /// Replaces the raw enum text in the add-button column with localized wording. The value's
        /// string form is compared with the enum member names, so any other value keeps the grid's
        /// default text.
        /// </summary>
        private void OnCustomColumnDisplayText(EventArgs obj)
        {
            CustomColumnDisplayTextEventArgs eventArgs = obj as CustomColumnDisplayTextEventArgs;
            if (eventArgs == null)
            {
                return;
            }

            if (eventArgs.Column.FieldName != AddButtonStateField)
            {
                return;
            }

            if (eventArgs.Value == null)
            {
                return;
            }

            string candidate = eventArgs.Value.ToString();
            if (candidate == AddButtonState.Allowed.ToString())
            {
                eventArgs.DisplayText =
                _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "DeviceCatalogue_Text_Allowed");
            }

            // The two checks are not chained, but a value can equal at most one of the two names,
            // so at most one text is applied.
            if (candidate == AddButtonState.NotAllowed.ToString())
            {
                eventArgs.DisplayText =
                _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "DeviceCatalogue_Text_NotAllowed");
            }
        }

        /// <summary>
        /// Expects the grid menu's GridColumnMenuInfo. The column is ungrouped before it is hidden,
        /// so rows don't stay grouped by a column that is no longer shown.
        /// </summary>
        private void RemoveColumnCommandExecute(object obj)
        {
            var column = ((GridColumnMenuInfo)obj).Column;
            var grid = (GridControl)column.Parent;
            if (column.IsGrouped)
            {
                grid.UngroupBy(column);
            }

            // The column is hidden through the grid's own column collection, looked up by field
            // name.
            grid.Columns[column.FieldName].Visible = false;
        }

        private void CustomRowFilter(EventArgs eventArgs)
        {
            RowFilterEventArgs args = eventArgs as RowFilterEventArgs;
            if (args == null)
            {
                return;
            }

            // Filtering for every row is left to the filter service, together with the field names
            // whose values are comma-separated lists.
            _gridControlCustomFilter.FilterGridControl(args, _operandCharacters);
        }

        /// <summary>
        /// Rewrites the filter drop-down for list-valued columns so that it offers single values.
        /// </summary>
        private void OnShowFilterPopupCommand(RoutedEventArgs args)
        {
            FilterPopupEventArgs e = args as FilterPopupEventArgs;
            if (e == null)
            {
                return;
            }

            // The match is a substring test, so any field name that contains either word gets this
            // treatment.
            if (e.Column.FieldName.Contains("Protocol") || e.Column.FieldName.Contains("Classification"))
            {
                // The existing items are expected to be CustomComboBoxItem entries in an
                // IList<object>.
                var items = (IList<object>)e.ComboBoxEdit.ItemsSource;
                var filteredListValues = new List<CustomComboBoxItem>();

                // The filter drop-down lists each part of a combined value on its own. For example
                // "A,B" adds "A" and "B", and any duplicates are dropped.
                foreach (var item in items.Cast<CustomComboBoxItem>())
                {
                    var displayedValue = item.DisplayValue.ToString();
                    // A value with no comma is also split, into one part equal to itself; the
                    // duplicate check keeps it from being listed twice.
                    if (!displayedValue.Contains(DeviceCatalogueViewModel.Comma))
                    {
                        AddDistinguishedItemToComboBoxItems(filteredListValues, item);
                    }

                    foreach (var customComboBoxItem in displayedValue.Split(DeviceCatalogueViewModel.Comma))
                    {
                        AddDistinguishedItemToComboBoxItems(filteredListValues, new CustomComboBoxItem() { DisplayValue = customComboBoxItem, EditValue = customComboBoxItem });
                    }
                }

                // The list is replaced by a sequence ordered by display value.
                e.ComboBoxEdit.ItemsSource = filteredListValues.OrderBy(i => i.DisplayValue);
            }
        }

        /// <summary>
        /// Adds the item only if no entry already has the same display text, so the first entry
        /// with a given text is kept. For example, a second "A" is skipped.
        /// </summary>
        private void AddDistinguishedItemToComboBoxItems(ICollection<CustomComboBoxItem> items, CustomComboBoxItem newItem)
        {
            var itemExists = items.Any(item => item.DisplayValue.ToString().Equals(newItem.DisplayValue));
            if (itemExists)
            {
                return;
            }

            items.Add(newItem);
        }

        private void AddButtonColumnIsVisibleWhenGrouped(IEnumerable<GridColumn> groupedColumns)
        {
            // Despite its name, this method hides every grouped column except the add-button
            // column.
            var visibleColumns =
                groupedColumns.Where(groupedColumn => groupedColumn.FieldName != AddButtonStateField).ToList();
            foreach (var column in visibleColumns)
            {
                column.Visible = false;
            }
        }

        private void FindDeviceDialog(FrameworkElement element)
        {
            if (element != null)
            {
                DeviceDialog = Window.GetWindow(element);
            }
        }

        /// <summary>
        /// Closes the hosting window only in dialog mode; the main catalogue stays open after an
        /// add.
        /// </summary>
        private void CloseAddingDeviceDialog(FrameworkElement frameworkElement)
        {
            if (IsAddingDeviceDialog.Equals(true))
            {
                FindDeviceDialog(frameworkElement);
                DeviceDialog?.Close();
            }
        }

        /// <summary>
        /// Version comparison is used only for the three version columns; all other columns keep
        /// the grid's default ordering.
        /// </summary>
        private void ColumnSortByVersion()
        {
            if (SortEventArgs.Column.FieldName == "DeviceVersion"
                || SortEventArgs.Column.FieldName == "DtmVersion"
                || SortEventArgs.Column.FieldName == "FdtVersion")
            {
                var v1 = SortEventArgs.Value1 as CustomVersion;
                var v2 = SortEventArgs.Value2 as CustomVersion;
                // Each pair is handled even when one value is not a CustomVersion; in that case
                // the grid's default result stands. This stops plain string ordering on version
                // columns, where for example "10" would sort before "9".
                if (v1 != null && v2 != null)
                {
                    SortEventArgs.Result = v1.CompareTo(v2);
                }

                SortEventArgs.Handled = true;
            }
        }

        /// <summary>
        /// Acts only when fewer columns are grouped than before. For example, if Protocol and
        /// Classification were grouped and now only Protocol is, Classification is made visible
        /// again. When the count is equal or larger, nothing is shown again.
        /// </summary>
        private void CompareColumnsCountWithPrevious(IList<GridColumn> groupedColumns)
        {
            // Columns that were grouped before but are not grouped any more are made visible
            // again, since grouping hid them.
            if (groupedColumns.Count < _previouslyGroupedColumnFieldNames.Count())
            {
                _fieldNames = groupedColumns.Select(groupedColumn => groupedColumn.FieldName).ToList();

                foreach (var gc in _previouslyGroupedColumnFieldNames)
                {
                    if (!_fieldNames.Contains(gc))
                    {
                        DeviceCatalogueControl.Columns[gc].Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds only the unsplit originals from the service. ComposeDeviceCatalogues must run
        /// afterwards for the grid rows to change.
        /// </summary>
        private void ComposeOrigionalDeviceCatalogData()
        {
            LoadDeviceCatalogues();
        }

        private void ComposeDeviceCatalogues()
        {
            if (_isComposing)
            {
                return;
            }

            _isComposing = true;

            try
            {
                // In the add-device dialog only rows whose add state is Allowed are shown; the
                // main catalogue shows every row.
                DeviceCatalogues.Clear();

                // Each grouping mode builds its rows from copies of the original catalogues, so
                // splitting a value never changes _originalDeviceCatalogues. With no grouping, one
                // copy is made per entry.
                var newCatalogues = new List<IDeviceCatalogue>();
                // no multi grouping
                if (!GroupColumnGrouping && !ProtocolColumnGrouping)
                {
                    newCatalogues = NoMultiGrouping();
                }
                else if (GroupColumnGrouping && ProtocolColumnGrouping)
                {
                    newCatalogues = GroupByProtocolAndGroupColumns();
                }
                else if (GroupColumnGrouping)
                {
                    // group only by "Group"
                    newCatalogues = GroupByGroupColumn();
                }
                else if (ProtocolColumnGrouping)
                {
                    // group only by "Protocol"
                    newCatalogues = GroupByProtocolColumn();
                }

                // Equals(true) treats a null mode as the main catalogue, so every row is added
                // until the dialog mode is known.
                DeviceCatalogues.AddRange(IsAddingDeviceDialog.Equals(true) ? newCatalogues.Where(item => item.AddButtonState == AddButtonState.Allowed) : newCatalogues);
            }
            finally
            {
                // The focused row is restored only after the flag is cleared and the rows are
                // rebuilt, because the lookup by DtmId searches the new copies.
                _isComposing = false;
                RestoreTheFocusedRow();
            }
        }

        /// <summary>
        /// Custom group comparisons use the same version ordering as sorting. Arguments that are
        /// not a CustomColumnSortEventArgs are ignored.
        /// </summary>
        private void CustomCustomColumnGroup(EventArgs parameter)
        {
            SortVersion(parameter);
        }

        private void CustomColumnSorting(object parameter)
        {
            SortVersion(parameter);
        }

        private void SortVersion(object parameter)
        {
            // The arguments are stored in a property so that ColumnSortByVersion can read and
            // write the same event.
            SortEventArgs = parameter as CustomColumnSortEventArgs;
            if (SortEventArgs == null)
            {
                return;
            }

            ColumnSortByVersion();
        }

        /// <summary>
        /// Keeps the view that raised the event and makes the selection follow the focused row.
        /// </summary>
        private void FocusedRowChanged(EventArgs parameter)
        {
            var eventArgs = parameter as FocusedRowChangedEventArgs;
            if (eventArgs == null)
            {
                return;
            }

            TableView = eventArgs.Source as TableView;
            GetSelectedRowsSource(eventArgs);
        }

        private List<string> GetPreviouslyGroupedColumnFieldNames(IEnumerable<GridColumn> currentGroupedColumns)
        {
            return currentGroupedColumns.Select(groupColumn => groupColumn.FieldName).ToList();
        }

        /// <summary>
        /// Narrows the selection to the newly focused row. When there is no new row, the selection
        /// is just cleared.
        /// </summary>
        private void GetSelectedRowsSource(FocusedRowChangedEventArgs eventArgs)
        {
            TableView.ClearSelection();
            if (eventArgs.NewRow != null)
            {
                TableView.SelectedRowsSource = new List<object> { eventArgs.NewRow };
            }
        }

        /// <summary>
        /// Returns true when the grid's view is not a TableView, which tells StartGrouping to stop
        /// before using the view.
        /// </summary>
        private bool GetTableView()
        {
            TableView = DeviceCatalogueControl.View as TableView;
            if (TableView == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Regroups by the add-button column with its current sort order, but only when that column
        /// is already grouped.
        /// </summary>
        private void GroupByAddButtonColumn(GridColumn addButtonColumn)
        {
            if (addButtonColumn != null && addButtonColumn.IsGrouped)
            {
                DeviceCatalogueControl.GroupBy(addButtonColumn, addButtonColumn.SortOrder);
            }
        }

        /// <summary>
        /// Each grouping builder starts a new list and fills it with copies of every original
        /// entry.
        /// </summary>
        private List<IDeviceCatalogue> GroupByGroupColumn()
        {
            var newCatalogues = new List<IDeviceCatalogue>();
            foreach (var catalogue in _originalDeviceCatalogues)
            {
                ResetGroupValue(catalogue, newCatalogues);
            }

            return newCatalogues;
        }

        private List<IDeviceCatalogue> GroupByProtocolAndGroupColumns()
        {
            var newCatalogues = new List<IDeviceCatalogue>();
            foreach (var catalogue in _originalDeviceCatalogues)
            {
                ResetProtocolAndGroupValues(catalogue, newCatalogues);
            }

            return newCatalogues;
        }

        private List<IDeviceCatalogue> GroupByProtocolColumn()
        {
            var newCatalogues = new List<IDeviceCatalogue>();
            foreach (var catalogue in _originalDeviceCatalogues)
            {
                ResetProtocolValue(catalogue, newCatalogues);
            }

            return newCatalogues;
        }

        private bool IsDeviceTypesEmpty()
        {
            return _originalDeviceCatalogues.Count == 0;
        }

        /// <summary>
        /// The readonly list keeps its instance; only its contents are replaced with entries built
        /// from the current DTM infos.
        /// </summary>
        private void LoadDeviceCatalogues()
        {
            _originalDeviceCatalogues.Clear();
            var dtmInfos = _dtmInfoService.DtmInfoList;
            _originalDeviceCatalogues.AddRange(GetDeviceCataloguesFromDtmInfos(dtmInfos));
        }

        /// <summary>
        /// Creates one catalogue entry per DTM info and wraps the three version strings in
        /// CustomVersion, which the version sort compares.
        /// </summary>
        private IEnumerable<IDeviceCatalogue> GetDeviceCataloguesFromDtmInfos(IEnumerable<IDtmInfo> dtmInfos)
        {
            var newCatalogues = new List<IDeviceCatalogue>();
            foreach (var dtmInfo in dtmInfos)
            {
                var catalogue = new DeviceCatalogue(DeviceCommands, dtmInfo)
                {
                    AutomationId = dtmInfo.AutomationId, 
                    DeviceName = dtmInfo.DeviceName, 
                    DeviceDate = dtmInfo.DeviceDate, 
                    Classification = dtmInfo.Classifications, 
                    Category = dtmInfo.DtmCategoryName, 
                    DeviceVendor = dtmInfo.DeviceVendor, 
                    DtmVendor = dtmInfo.DtmVendor, 
                    DtmDate = dtmInfo.DtmDate, 
                    DtmName = dtmInfo.DtmName, 
                    DtmVersion = new CustomVersion(dtmInfo.DtmVersion), 
                    FdtVersion = new CustomVersion(dtmInfo.FdtVersion), 
                    DeviceIcon = dtmInfo.DeviceIcon, 
                    DeviceVersion = new CustomVersion(dtmInfo.DeviceVersion), 
                    Protocol = dtmInfo.Protocol, 
                    TypeInfo = dtmInfo.TypeInfo, 
                    RequiredProtocols = dtmInfo.RequiredProtocols, 
                    SupportedProtocols = dtmInfo.SupportedProtocols, 
                    DtmCategory = dtmInfo.DtmCategory
                };

                // Computed from the selection as it is at build time, so every entry built in one
                // pass gets the same value.
                catalogue.IsContextMenuVisible = _deviceCatalogueSelection.SelectedDevice != null && _deviceCatalogueSelection.SelectedDevice.TypeInfo != null;

                newCatalogues.Add(catalogue);
            }

            return newCatalogues;
        }

        /// <summary>
        /// For example, DpiForX 100 and DpiForY 125 turn layout rounding off, while 100 for both
        /// leaves the view's setting unchanged.
        /// </summary>
        private void SetUseLayoutRounding()
        {
            int x = Utilities.DpiForX;
            int y = Utilities.DpiForY;
            // Layout rounding is turned off whenever either DPI value is not 100.
            if (x == 100 && y == 100)
            {
                return;
            }

            TableView.UseLayoutRounding = false;
        }

        /// <summary>
        /// Called at the end of each composition and when the filter service reports an
        /// allowed-state change.
        /// </summary>
        private void RestoreTheFocusedRow()
        {
            // The focused row is not restored while the filter contains a Contains operator.
            if (DataFilter?.ToString().Contains("Contains") == true)
            {
                return;
            }

            // Rows are rebuilt as new copies, so the backup row is matched by DtmId and not by
            // reference. If no row matches, the focused row becomes null, but the backup is kept.
            var selectedDtmId = _deviceCatalogueFocusedRowBackUp?.DtmInfo.DtmId;
            if (!string.IsNullOrEmpty(selectedDtmId))
            {
                DeviceCatalogueFocusedRow = DeviceCatalogues.FirstOrDefault(device => device.DtmInfo.DtmId == selectedDtmId);
            }

            // The collapsed state is restored even when there is no backup row to focus.
            RetoreTheGroupedRowsCollapsedState();
        }

        /// <summary>
        /// Reapplies recorded collapsed groups after a rebuild or regroup. It does nothing unless
        /// the grid exists and is grouped, loaded and visible.
        /// </summary>
        private void RetoreTheGroupedRowsCollapsedState()
        {
            if (DeviceCatalogueControl == null || !DeviceCatalogueControl.IsGrouped || !DeviceCatalogueControl.IsLoaded || DeviceCatalogueControl.Visibility != Visibility.Visible)
            {
                return;
            }

            // only ONE group, just collpase Group row
            const int MaxDataRowsCount = 100;
            // With several group levels the record is discarded and every group is shown expanded.
            if (DeviceCatalogueControl.GroupCount >= 2)
            {
                _collpasedRows.Clear();
                DeviceCatalogueControl.ExpandAllGroups();
                return;
            }

            // need expand group manually otherwise "GroupRowExpanded"/"GroupRowCollapsed" may be invoked by mistake
            _isExpandingManually = true;
            // Every group is expanded first, so groups that are not in the record end up open.
            DeviceCatalogueControl.ExpandAllGroups();
            // Group rows use negative handles starting at -1. The loop stops at the first handle
            // with a null value; with three groups, for example, -4 ends it. Groups past the
            // hundredth stay expanded.
            for (int i = 1; i <= MaxDataRowsCount; i++)
            {
                var groupValue = DeviceCatalogueControl.GetGroupRowValue(-i);
                if (groupValue == null)
                {
                    _isExpandingManually = false;
                    return;
                }

                // Groups are matched by value, so a group recorded at -2 as "X" is collapsed even
                // if "X" now sits at -1.
                if (_collpasedRows.ContainsValue(groupValue))
                {
                    DeviceCatalogueControl.CollapseGroupRow(-i);
                }
            }

            _isExpandingManually = false;
        }

        /// <summary>
        /// One-time setup: it hooks the custom grid's row request, decides the dialog mode and
        /// records the grouping baseline. The dialog then builds its own rows, while the main
        /// catalogue only updates its filter.
        /// </summary>
        private void Loaded(object parameter)
        {
            // Only the first Loaded event runs setup, so event handlers are not attached twice
            // when the view is reloaded.
            if (_firstLoaded)
            {
                return;
            }

            _firstLoaded = true;

            // _firstLoaded is already set at this point, so a later Loaded call does not run setup
            // again even when this cast fails.
            DeviceCatalogueView devicesView = ((RoutedEventArgs)parameter).OriginalSource as DeviceCatalogueView;
            if (devicesView == null)
            {
                return;
            }

            TableView = DeviceCatalogueControl.View as TableView;
            (TableView.Grid as CustomGridControl).RowRequiredEvent += OnRowRequiredEvent;

            if (TableView != null)
            {
                SetUseLayoutRounding();
                var groupedColumns = TableView.GroupedColumns;

                // The region context attached to the view decides whether this instance is the
                // dialog.
                ObservableObject<object> context = RegionContext.GetObservableContext(devicesView);
                SetAddDeviceDialogContext(context, devicesView);
                SetVisibilityForGroupedColumns(groupedColumns);

                // The grouping present at load becomes the baseline for the next StartGrouping
                // comparison.
                _previouslyGroupedColumnFieldNames = GetPreviouslyGroupedColumnFieldNames(groupedColumns);
            }

            // Only the dialog composes its rows here. The main catalogue's rows come from DTM list
            // updates and grouping starts.
            if (IsAddingDeviceDialog.Equals(true))
            {
                if (IsDeviceTypesEmpty())
                {
                    ComposeOrigionalDeviceCatalogData();
                }

                ComposeDeviceCatalogues();
            }
            else
            {
                _deviceCatalogueFilter.UpdateFilter();
            }
        }

        private void OnRowRequiredEvent(object sender, RowRequiredEventArgs rowRequiredEventArgs)
        {
            // The row is found by automation-id prefix with ordinal comparison; the first match in
            // the current row order is used.
            IDeviceCatalogue requiredCatalogue = DeviceCatalogues.FirstOrDefault(x => x.AutomationId.StartsWith(rowRequiredEventArgs.AutomationId, StringComparison.Ordinal));
            if (requiredCatalogue != null)
            {
                DeviceCatalogueFocusedRow = requiredCatalogue;
            }
        }

        /// <summary>
        /// With no split columns grouped, each original entry gives exactly one copy.
        /// </summary>
        private List<IDeviceCatalogue> NoMultiGrouping()
        {
            return _originalDeviceCatalogues.Select(catalogue => catalogue.Copy()).ToList();
        }

        /// <summary>
        /// Adds the double-clicked device when the add command allows it, then closes the dialog if
        /// this instance is one.
        /// </summary>
        private void OnAddDeviceByDoubleClickCommand(object parameter)
        {
            RoutedEventArgs e = parameter as RoutedEventArgs;
            if (e != null)
            {
                var addCandidate = _eventDataExtractor.GetDeviceCatalogueByRowDoubleClick(e) as IDeviceCatalogue;
                // CanExecute is asked with the whole row, but Execute is passed only the row's
                // TypeInfo.
                if (addCandidate != null && AddDeviceCommand.CanExecute(addCandidate))
                {
                    // The selection is pointed at the new device for the add command. In the
                    // dialog the earlier selection is put back afterwards, so the main catalogue's
                    // selection is left as it was.
                    var selectedDevice = _deviceCatalogueSelection.SelectedDevice;
                    _deviceCatalogueSelection.SelectedDevice = addCandidate;
                    AddDeviceCommand.Execute(addCandidate.TypeInfo);
                    CloseAddingDeviceDialog(e.OriginalSource as FrameworkElement);

                    if (IsAddingDeviceDialog == true)
                    {
                        _deviceCatalogueSelection.SelectedDevice = selectedDevice;
                    }
                }
            }
        }

        /// <summary>
        /// The order is needed: the originals are reloaded first, then the grid rows are composed
        /// from them, then visibility is updated from the new count.
        /// </summary>
        private void DtmInfoService_DtmInfoListUpdated(object sender, EventArgs e)
        {
            ComposeOrigionalDeviceCatalogData();
            ComposeDeviceCatalogues();
            UpdateCatalogEmptyRelatedUi();
        }

        private void UpdateCatalogEmptyRelatedUi()
        {
            // With no installable drivers, the grid is hidden and the help text is shown in its
            // place.
            DeviceCatalogueVisibility = _originalDeviceCatalogues.Any() ? Visibility.Visible : Visibility.Collapsed;
            HelpingTextVisibility = _originalDeviceCatalogues.Any() ? Visibility.Collapsed : Visibility.Visible;
            _deviceCatalogueSelection.IsDeviceCatalogueEmpty = IsDeviceTypesEmpty();
        }

        /// <summary>
        /// A press on any element whose type name contains "TextBox" turns on system cut and paste;
        /// a press on anything else turns them off.
        /// </summary>
        private void OnPreviewMouseDownCommand(RoutedEventArgs routedEventArgs)
        {
            if (routedEventArgs != null && routedEventArgs.OriginalSource != null && routedEventArgs.OriginalSource.GetType().Name.Contains("TextBox"))
            {
                _isUsingSystemCommand = true;
                return;
            }

            _isUsingSystemCommand = false;
        }

        /// <summary>
        /// Sets CanRemoveColumn for the column under the menu and opens the device context menu for
        /// row cells. The dialog shows neither.
        /// </summary>
        private void OnShowGridMenu(RoutedEventArgs parameter)
        {
            if (IsAddingDeviceDialog.Equals(true))
            {
                return;
            }

            var e = parameter as GridMenuEventArgs;
            if (e == null)
            {
                return;
            }

            var c = e.MenuInfo.Column as GridColumn;
            // The grid is taken as the parent of the element that raised the menu event.
            var grid = ((FrameworkElement)e.Source).Parent as GridControl;
            if (grid != null && c != null)
            {
                // The add-button column can never be removed. Another column can be removed only
                // if it is grouped or more than two columns are visible, so at least one visible
                // column besides the add-button column remains.
                CanRemoveColumn = c.FieldName != AddButtonStateField && (c.IsGrouped || grid.Columns.Count(a => a.Visible) > 2);
            }

            if (DeviceCatalogueFocusedRow == null)
            {
                return;
            }

            // The device menu opens only for a row cell, and only when a row is focused.
            if (e.MenuType == GridMenuType.RowCell)
            {
                ShowContextMenu();
            }
        }

        /// <summary>
        /// Opens the builder's context menu near the mouse.
        /// System.Windows.Forms.Control.MousePosition gives screen coordinates.
        /// </summary>
        private void ShowContextMenu()
        {
            var point = System.Windows.Forms.Control.MousePosition;
            var contextMenu = _deviceCatalogueContextMenuBuilder.CreateContext();
            if (contextMenu != null)
            {
                // Gives the menu a fixed automation id so that UI automation can find it.
                contextMenu.SetValue(
                    AutomationProperties.AutomationIdProperty, ContextMenuElements.DeviceCatalogContextMenu);
                contextMenu.IsOpen = true;
                contextMenu.PointToScreen(new System.Windows.Point() { X = point.X, Y = point.Y });
                // Any key other than the arrow keys, Escape or Tab closes the popup, because
                // StaysOpen keeps it open otherwise.
                contextMenu.PreviewKeyDown += ContextMenuPreviewKeyDown;
                contextMenu.StaysOpen = true;
            }
        }

        /// <summary>
        /// Arrow keys, Escape and Tab pass through to the menu. Any other key closes the Popup that
        /// is the parent of the element that raised the event.
        /// </summary>
        private void ContextMenuPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Escape || e.Key == Key.Tab)
            {
                return;
            }

            ((Popup)((FrameworkElement)sender).Parent).IsOpen = false;
        }

        /// <summary>
        /// Groups by the add-button column again when it is already grouped, then refreshes the
        /// grid data.
        /// </summary>
        private void OnActiveNodeChanged(object sender, EventArgs eventArgs)
        {
            var addButtonColumn = DeviceCatalogueControl.Columns[AddButtonStateField];
            GroupByAddButtonColumn(addButtonColumn);

            DeviceCatalogueControl.RefreshData();
        }

        private void ResetGroupValue(IDeviceCatalogue catalogue, List<IDeviceCatalogue> list)
        {
            // Makes one copy per comma-separated classification. For example "A,B" gives two rows,
            // one with "A" and one with "B", so the entry appears under both groups. An entry with
            // no comma gives a single copy.
            foreach (var c in catalogue.Classification.Split(Comma))
            {
                IDeviceCatalogue deviceCatalogue1 = catalogue.Copy();
                deviceCatalogue1.Classification = c;
                list.Add(deviceCatalogue1);
            }
        }

        private void ResetProtocolAndGroupValues(IDeviceCatalogue catalogue, List<IDeviceCatalogue> list)
        {
            // This builds the cross product of protocols and classifications. For example 2
            // protocols and 3 classifications give 6 rows.
            foreach (var protocol in catalogue.Protocol.Split(Comma))
            {
                foreach (var c in catalogue.Classification.Split(Comma))
                {
                    IDeviceCatalogue deviceCatalogue = catalogue.Copy();
                    deviceCatalogue.Classification = c;
                    deviceCatalogue.Protocol = protocol;
                    list.Add(deviceCatalogue);
                }
            }
        }

        /// <summary>
        /// The copies keep the original Classification; only Protocol is replaced. For example,
        /// "P1,P2" gives two rows.
        /// </summary>
        private void ResetProtocolValue(IDeviceCatalogue catalogue, List<IDeviceCatalogue> list)
        {
            // Makes one copy per comma-separated protocol, so a multi-protocol driver is listed
            // under each of its protocol groups.
            foreach (var protocol in catalogue.Protocol.Split(Comma))
            {
                IDeviceCatalogue deviceCatalogue1 = catalogue.Copy();
                deviceCatalogue1.Protocol = protocol;
                list.Add(deviceCatalogue1);
            }
        }

        private void SetAddDeviceDialogContext(ObservableObject<object> context, DeviceCatalogueView catalogueView)
        {
            // The region context value "AddDevice" marks this instance as the add-device dialog.
            // That clears the filter, hides the add-button column and sets the dialog's help
            // topic.
            if (context.Value != null && context.Value.ToString().Equals("AddDevice"))
            {
                DeviceCatalogueControl.FilterString = string.Empty;
                IsAddingDeviceDialog = true;
                DeviceCatalogueControl.Columns[AddButtonStateField].Visible = false;
                OnlineHelpManager.SetHelpTopic(catalogueView, HelpTopic.Overview_Tab);
            }
            else
            {
                IsAddingDeviceDialog = false;
            }
        }

        /// <summary>
        /// Pushes the focused row into the selection service. While IsAddingDeviceDialog is still
        /// null, Equals(false) is false, so the dialog branch runs.
        /// </summary>
        private void SetDeviceCatalogueFocusedRow()
        {
            if (IsAddingDeviceDialog.Equals(false))
            {
                _deviceCatalogueSelection.SelectedDevice = _deviceCatalogueFocusedRow;
                return;
            }
            // In the dialog only the type info is shared; the main catalogue gets the whole
            // focused row.
            _deviceCatalogueSelection.SelectedDeviceInDialog = _deviceCatalogueFocusedRow == null ? null : _deviceCatalogueFocusedRow.TypeInfo;
        }

        /// <summary>
        /// Makes the current grouping the baseline for the next comparison.
        /// </summary>
        private void SetPreviouslyGroupedColumnFiledNames(IEnumerable<GridColumn> groupedColumns)
        {
            _previouslyGroupedColumnFieldNames = GetPreviouslyGroupedColumnFieldNames(groupedColumns);
        }

        /// <summary>
        /// Grouped columns are hidden first, and columns that are no longer grouped are then shown
        /// against the previous baseline.
        /// </summary>
        private void SetVisibilityForGroupedColumns(IList<GridColumn> groupedColumns)
        {
            AddButtonColumnIsVisibleWhenGrouped(groupedColumns);

            CompareColumnsCountWithPrevious(groupedColumns);
        }

        /// <summary>
        /// After grouping ends, the collapsed-row record is kept only when exactly one column is
        /// grouped and it is the same column as before. The stored groups are then reapplied.
        /// </summary>
        private void EndGrouping(object parameter)
        {
            if (DeviceCatalogueControl == null)
            {
                return;
            }

            // group by "Group" then "Protocol", so don't need handle it
            if (DeviceCatalogueControl.GroupCount != 1)
            {
                DeviceCatalogueControl.ExpandAllGroups();
                _collpasedRows.Clear();
                return;
            }

            // it's to handle grouping from different column, just clear the previous collapsed row record
            var groupName = GetGroupName();
            // Switching to a different grouped column makes the recorded group values meaningless,
            // so the record is cleared.
            if (_groupName != groupName)
            {
                _collpasedRows.Clear();
                _groupName = groupName;
            }

            RetoreTheGroupedRowsCollapsedState();
        }

        /// <summary>
        /// Returns the Name, not the FieldName, of the first grouped column in column order, or an
        /// empty string when none is grouped.
        /// </summary>
        private string GetGroupName()
        {
            foreach (var column in DeviceCatalogueControl.Columns)
            {
                if (column.IsGrouped)
                {
                    return column.Name;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Before regrouping, rows are rebuilt with the right columns split, loading the originals
        /// first when the list is empty. Grouped columns are then hidden and the baseline updated.
        /// </summary>
        private void StartGrouping(object parameter)
        {
            if (DeviceCatalogueControl == null)
            {
                return;
            }

            // These flags choose which columns are split into separate rows before grouping. They
            // are read from the grid each time grouping starts.
            GroupColumnGrouping = DeviceCatalogueControl.Columns["Classification"].IsGrouped;
            ProtocolColumnGrouping = DeviceCatalogueControl.Columns["Protocol"].IsGrouped;

            if (IsDeviceTypesEmpty())
            {
                ComposeOrigionalDeviceCatalogData();
            }

            ComposeDeviceCatalogues();

            if (GetTableView())
            {
                return;
            }

            var groupedColumns = TableView.GroupedColumns;
            SetVisibilityForGroupedColumns(groupedColumns);
            SetPreviouslyGroupedColumnFiledNames(groupedColumns);
        }

        /// <summary>
        /// Clearing the focus in the dialog also clears SelectedDeviceInDialog through the property
        /// setter. The backup row is kept.
        /// </summary>
        private void UnSelectFocusedRow()
        {
            if (IsAddingDeviceDialog.Equals(true))
            {
                DeviceCatalogueFocusedRow = null;
            }
        }

        /// <summary>
        /// Clears the dialog's focus and detaches its service and filter handlers. The main
        /// catalogue keeps its subscriptions.
        /// </summary>
        private void Unload(object parameter)
        {
            UnSelectFocusedRow();

            // Only the dialog instance detaches its handlers when unloaded.
            if (IsAddingDeviceDialog.Equals(true))
            {
                _dtmInfoService.DtmInfoListUpdated -= DtmInfoService_DtmInfoListUpdated;
                _projectActiveNodeService.ActiveNodeChanged -= OnActiveNodeChanged;

                if (_deviceCatalogueFilter != null)
                {
                    _deviceCatalogueFilter.PropertyChanged -= DeviceCatalogueViewModelFilterOnAllowedChanged;
                    _deviceCatalogueFilter.FilterOnAllowedChanged -= DeviceCatalogueFilterOnAllowedChanged;
                }
            }
        }

        /// <summary>
        /// Finds the grid from the event source or its nearest GridControl ancestor, then
        /// suppresses the menu on column headers, on group-panel headers, and everywhere in the
        /// dialog.
        /// </summary>
        private void OnContextMenuOpening(RoutedEventArgs args)
        {
            GridControl dataControl = args.OriginalSource as GridControl;
            if (dataControl == null)
            {
                dataControl = ActiproSoftware.Windows.Media.VisualTreeHelperExtended.GetAncestor(args.OriginalSource as DependencyObject, typeof(GridControl)) as GridControl;
            }

            if (dataControl == null)
            {
                return;
            }

            TableView dataView = dataControl.View as TableView;
            if (dataView == null)
            {
                return;
            }

            ContextMenuEventArgs e = args as ContextMenuEventArgs;
            if (e == null || e.OriginalSource == null)
            {
                return;
            }

            TableViewHitInfo info = dataView.CalcHitInfo(e.OriginalSource as DependencyObject);

            if ((info.HitTest == TableViewHitTest.ColumnHeader) ||
                (info.HitTest == TableViewHitTest.GroupPanelColumnHeader) || IsAddingDeviceDialog.Equals(true))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// A change of the filter's allowed state can hide or show rows, so the focused row and
        /// collapsed groups are restored.
        /// </summary>
        private void DeviceCatalogueFilterOnAllowedChanged(object sender, EventArgs e)
        {
            RestoreTheFocusedRow();
        }

        /// <summary>
        /// Any property change of the filter service is passed on as a DataFilter change, whichever
        /// property changed.
        /// </summary>
        private void DeviceCatalogueViewModelFilterOnAllowedChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(_dataFilterArgs);
        }
        #endregion
    }
}
