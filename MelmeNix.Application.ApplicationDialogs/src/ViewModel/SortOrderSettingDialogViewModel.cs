/*
 * Backs a dialog that sets the sorting rule for the node passed in as INetworkInfo: a default
 * order, a Dtm-defined order (never offered for the root node), or up to five custom sort columns,
 * plus an apply scope for device nodes. Initialize reads the node's current rule from the sorting
 * controller and maps it onto bindable flags and five column slots. Each slot has its own option
 * list, and every slot change rewrites the other four lists, so a column picked in one slot drops
 * out of the rest. SaveExecute turns the flags and slots back into a new SortingRule and passes it
 * to the controller.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Cinch;
using MelmeNix.Application.ApplicationDialogs.View;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    /// <summary>
    /// NonShared creation makes MEF build a new instance for each import, so each time the dialog
    /// opens it starts from fresh fields and fresh option lists.
    /// </summary>
    [Export("SortChildrenWindow", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(SortOrderSettingDialog))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SortOrderSettingDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Resource keys for the default option's label; InitializeSortType uses the first for the
        /// root node and the second for device nodes.
        /// </summary>
        private const string DefaultSortOrderForRootNodeResourceKey = "SortOrderSettingDialog_NotRootSortOption_DefaultSortOrderForRootNode";
        private const string DefaultSortOrderResourceKey = "SortOrderSettingDialog_NotRootSortOption_DefaultSortOrder";
        private readonly INetworkColumnInfoProvider _networkColumnInfoProvider;
        private readonly ISortingController _sortingController;
        private readonly IProjectService _projectService;
        private readonly ILocalizeService _localizeService;


        /// <summary>
        /// Scope flags: InitializeApplyScope sets at most one of them true, and ComposeSortingScope
        /// reads them in order, so the last true flag wins.
        /// </summary>
        private bool _isTheSelectedDeviceOnly;
        private bool _isAllDevicesOfThisDeviceType;
        private bool _isAllDevicesInProject;
        private bool _projectIsReadOnly;
        /// <summary>
        /// Sort type flags: InitializeSortType leaves exactly one of them true, and
        /// ComposeSortingMode maps them back to a SortingMode.
        /// </summary>
        private bool _isSortByDefaultConfigured;
        private bool _isSortByDtmDefined;
        private bool _isSortByCustom;
        private ColumnInfo _sortOrder1;
        private ColumnInfo _sortOrder2;
        private ColumnInfo _sortOrder3;
        private ColumnInfo _sortOrder4;
        private ColumnInfo _sortOrder5;
        /// <summary>
        /// The 'not used' placeholder, taken from a separately built list. UpdateSource compares
        /// entries against its Caption rather than its reference, so it still matches index 0 of
        /// each of the five slot lists.
        /// </summary>
        private ColumnInfo _notUsedOption;
        /// <summary>
        /// Used only inside GetAvailableSortOrder; each call replaces it with the newly built
        /// collection.
        /// </summary>
        private AddRangeObservableCollection<ColumnInfo> _availableSortOrderOptions;
        private INetworkInfo _networkInfo;
        private SortingRule _sortingRule;
        private string _defaultSortTypeText;

        /// <summary>
        /// Event args are built once per type, so the setters can raise notifications without
        /// rebuilding them from the property expression each time.
        /// </summary>
        private static readonly PropertyChangedEventArgs _isTheSelectedDeviceOnlyArgs = ObservableHelper.CreateArgs<SortOrderSettingDialogViewModel>(x => x.IsTheSelectedDeviceOnly);
        private static readonly PropertyChangedEventArgs _isAllDevicesOfThisDeviceTypeArgs = ObservableHelper.CreateArgs<SortOrderSettingDialogViewModel>(x => x.IsAllDevicesOfThisDeviceType);
        private static readonly PropertyChangedEventArgs _isAllDevicesInProjectArgs = ObservableHelper.CreateArgs<SortOrderSettingDialogViewModel>(x => x.IsAllDevicesInProject);
        private static readonly PropertyChangedEventArgs _projectIsReadOnlyArgs = ObservableHelper.CreateArgs<SortOrderSettingDialogViewModel>(x => x.ProjectIsReadOnly);
        private static readonly PropertyChangedEventArgs _isSortByDefaultConfiguredArgs = ObservableHelper.CreateArgs<SortOrderSettingDialogViewModel>(x => x.IsSortByDefaultConfigured);
        private static readonly PropertyChangedEventArgs _isSortByDtmDefinedByClearArgs = ObservableHelper.CreateArgs<SortOrderSettingDialogViewModel>(x => x.IsSortByDtmDefined);
        private static readonly PropertyChangedEventArgs _isSortByCustomArgs = ObservableHelper.CreateArgs<SortOrderSettingDialogViewModel>(x => x.IsSortByCustom);
        private static readonly PropertyChangedEventArgs _combineIsSortByUserAndProjectIsReadOnlyArgs = ObservableHelper.CreateArgs<SortOrderSettingDialogViewModel>(x => x.CombineIsSortByUserAndProjectIsReadOnly);
        private static readonly PropertyChangedEventArgs _sortOrder1Args = ObservableHelper.CreateArgs<SortOrderSettingDialogViewModel>(x => x.SortOrder1);
        private static readonly PropertyChangedEventArgs _sortOrder2Args = ObservableHelper.CreateArgs<SortOrderSettingDialogViewModel>(x => x.SortOrder2);
        private static readonly PropertyChangedEventArgs _sortOrder3Args = ObservableHelper.CreateArgs<SortOrderSettingDialogViewModel>(x => x.SortOrder3);
        private static readonly PropertyChangedEventArgs _sortOrder4Args = ObservableHelper.CreateArgs<SortOrderSettingDialogViewModel>(x => x.SortOrder4);
        private static readonly PropertyChangedEventArgs _sortOrder5Args = ObservableHelper.CreateArgs<SortOrderSettingDialogViewModel>(x => x.SortOrder5);
        private static readonly PropertyChangedEventArgs _defaultSortTypeTextArgs = ObservableHelper.CreateArgs<SortOrderSettingDialogViewModel>(x => x.DefaultSortTypeText);
 
        public bool IsHelpAvailable { get; set; }

        /// <summary>
        /// These visibilities and the three device strings below are plain auto-properties;
        /// InitializeView raises the two visibility notifications by name, and the device strings
        /// raise none.
        /// </summary>
        public Visibility IsDisplayInRootNode { get; set; }

        public Visibility IsDisplayInGeneralNode { get; set; }

        public string ForDeviceTagName { get; set; }

        public string ForDeviceDeviceType { get; set; }

        public string ForDeviceVendor { get; set; }

        #region Binding
        //// Binding
        public bool IsTheSelectedDeviceOnly
        {
            get
            {
                return _isTheSelectedDeviceOnly;
            }
            set
            {
                _isTheSelectedDeviceOnly = value;
                NotifyPropertyChanged(_isTheSelectedDeviceOnlyArgs);
            }
        }

        public bool IsAllDevicesOfThisDeviceType
        {
            get
            {
                return _isAllDevicesOfThisDeviceType;
            }
            set
            {
                _isAllDevicesOfThisDeviceType = value;
                NotifyPropertyChanged(_isAllDevicesOfThisDeviceTypeArgs);
            }
        }

        public bool IsAllDevicesInProject
        {
            get
            {
                return _isAllDevicesInProject;
            }
            set
            {
                _isAllDevicesInProject = value;
                NotifyPropertyChanged(_isAllDevicesInProjectArgs);
            }
        }

        public bool ProjectIsReadOnly
        {
            get
            {
                return _projectIsReadOnly;
            }
            set
            {
                _projectIsReadOnly = value;
                NotifyPropertyChanged(_projectIsReadOnlyArgs);
                // CombineIsSortByUserAndProjectIsReadOnly is computed from this flag and
                // IsSortByCustom, so the setters of both raise its change as well.
                NotifyPropertyChanged(_combineIsSortByUserAndProjectIsReadOnlyArgs);
            }
        }

        public bool IsSortByDefaultConfigured
        {
            get
            {

                return _isSortByDefaultConfigured;
            }
            set
            {
                _isSortByDefaultConfigured = value;
                NotifyPropertyChanged(_isSortByDefaultConfiguredArgs);
            }
        }

        public bool IsSortByDtmDefined
        {
            get
            {

                return _isSortByDtmDefined;
            }
            set
            {
                _isSortByDtmDefined = value;
                NotifyPropertyChanged(_isSortByDtmDefinedByClearArgs);
            }
        }

        public bool IsSortByCustom
        {
            get
            {
                return _isSortByCustom;
            }
            set
            {
                _isSortByCustom = value;
                NotifyPropertyChanged(_isSortByCustomArgs);
                NotifyPropertyChanged(_combineIsSortByUserAndProjectIsReadOnlyArgs);
            }
        }


        public bool CombineIsSortByUserAndProjectIsReadOnly
        {
            get
            {
                // True only while custom sorting is selected and ProjectIsReadOnly holds true.
                return ProjectIsReadOnly && IsSortByCustom;
            }
        }

        /// <summary>
        /// Each slot needs its own collection because UpdateSource adds entries to, and removes
        /// entries from, each list separately; one shared collection would also strip a picked
        /// column from its own slot's list.
        /// </summary>
        public ObservableCollection<ColumnInfo> AvailableSortOrderOptions1
        {
            get;
            private set;
        }

        public ObservableCollection<ColumnInfo> AvailableSortOrderOptions2
        {
            get;
            private set;
        }

        public ObservableCollection<ColumnInfo> AvailableSortOrderOptions3
        {
            get;
            private set;
        }

        public ObservableCollection<ColumnInfo> AvailableSortOrderOptions4
        {
            get;
            private set;
        }

        public ObservableCollection<ColumnInfo> AvailableSortOrderOptions5
        {
            get;
            private set;
        }

        public ColumnInfo SortOrder1
        {
            get
            {

                return _sortOrder1;
            }
            set
            {
                // The update runs before the field is assigned, so it still receives the previous
                // selection as the old item and can return it to the other four lists; the other
                // slot setters follow the same order.
                UpdateAvailableSortingProperties(AvailableSortOrderOptions1, _sortOrder1, value);
                _sortOrder1 = value;
                NotifyPropertyChanged(_sortOrder1Args);
            }
        }

        public ColumnInfo SortOrder2
        {
            get
            {

                return _sortOrder2;
            }
            set
            {
                UpdateAvailableSortingProperties(AvailableSortOrderOptions2, _sortOrder2, value);
                _sortOrder2 = value;
                NotifyPropertyChanged(_sortOrder2Args);
            }
        }

        public ColumnInfo SortOrder3
        {
            get
            {
                return _sortOrder3;
            }
            set
            {
                UpdateAvailableSortingProperties(AvailableSortOrderOptions3, _sortOrder3, value);
                _sortOrder3 = value;
                NotifyPropertyChanged(_sortOrder3Args);
            }
        }

        public ColumnInfo SortOrder4
        {
            get
            {

                return _sortOrder4;
            }
            set
            {
                UpdateAvailableSortingProperties(AvailableSortOrderOptions4, _sortOrder4, value);
                _sortOrder4 = value;
                NotifyPropertyChanged(_sortOrder4Args);
            }
        }

        public ColumnInfo SortOrder5
        {
            get
            {

                return _sortOrder5;
            }
            set
            {
                UpdateAvailableSortingProperties(AvailableSortOrderOptions5, _sortOrder5, value);
                _sortOrder5 = value;
                NotifyPropertyChanged(_sortOrder5Args);
            }
        }

        public string DefaultSortTypeText
        {
            get
            {

                return _defaultSortTypeText;
            }
            set
            {
                _defaultSortTypeText = value;
                NotifyPropertyChanged(_defaultSortTypeTextArgs);
            }
        }
        #endregion

        #region Command
        public ICommand OkCommand { get; set; }

        public ICommand CancelCommand { get; set; }
        #endregion Command

        [ImportingConstructor]
        public SortOrderSettingDialogViewModel(IDialogService dialogService, ILocalizeService localizeService, INetworkColumnInfoProvider sortNetworkColumnProvider, ISortingController sortingController, IProjectService projectService)
            : base(dialogService)
        {
            _localizeService = localizeService;
            _networkColumnInfoProvider = sortNetworkColumnProvider;
            _sortingController = sortingController;
            _projectService = projectService;
            IsHelpAvailable = true;
        }

        public override void Initialize(params object[] parameters)
        {
            // The first parameter must be an INetworkInfo. An empty parameter array throws
            // IndexOutOfRangeException, and a null first element or one of another type throws the
            // InvalidOperationException below.
            _networkInfo = parameters[0] as INetworkInfo;
            if (_networkInfo == null)
            {
                throw new System.InvalidOperationException("The network info is null.");
            }
            // The service's IsReadonly value is stored negated, so with custom sorting
            // CombineIsSortByUserAndProjectIsReadOnly is true when the service reports IsReadonly
            // as false.
            ProjectIsReadOnly = !_projectService.IsReadonly;
            // A null or empty DtmId selects the root-node layout here, while ComposeSortingRule
            // uses _networkInfo.IsRootNode for the same choice.
            if (string.IsNullOrEmpty(_networkInfo.DtmId))
            {
                InitializeView(true);
            }
            else
            {
                InitializeView(false);
            }
            InitializeCommonBinding();
        }

        private void InitializeView(bool isRootNode)
        {
            if (!isRootNode)
            {
                InitializeDeviceProperties();
            }
            // Exactly one of the two panels is visible: the root panel for the root node, the
            // general panel for a device node.
            IsDisplayInGeneralNode = isRootNode ? Visibility.Collapsed : Visibility.Visible;
            IsDisplayInRootNode = isRootNode ? Visibility.Visible : Visibility.Collapsed;
            NotifyPropertyChanged("IsDisplayInGeneralNode");
            NotifyPropertyChanged("IsDisplayInRootNode");

            // Index 0 of a freshly built list is always the 'not used' entry, which has an empty
            // field name.
            _notUsedOption = GetAvailableSortOrder(isRootNode).First();
            // This can be null. InitializeSortType, InitializeApplyScope,
            // InitializeSelectedSortOrder and InitializeSelectedValue check for null.
            _sortingRule = _sortingController.GetSuitableSortRule(_networkInfo);

            // The option lists must exist before InitializeSelectedSortOrder, which indexes each
            // list and whose SortOrder setters update the other lists. _notUsedOption must be set
            // before that, because UpdateSource reads its Caption.
            InitializeSortableOptions(isRootNode);
            InitializeSortType(isRootNode);
            InitializeSelectedSortOrder(isRootNode);
            InitializeApplyScope();
        }

        private void InitializeDeviceProperties()
        {
            ForDeviceTagName = _networkInfo.Tag;
            ForDeviceDeviceType = _networkInfo.DeviceName;
            ForDeviceVendor = _networkInfo.DeviceVendor;
        }

        private void InitializeCommonBinding()
        {
            // Neither DelegateCommand has a canExecute delegate, so both are always executable.
            // They are assigned without change notification and stay null until Initialize reaches
            // this point.
            OkCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(SaveExecute);
            CancelCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(CloseExecute);
           
        }

        private void InitializeSelectedSortOrder(bool isRootNode)
        {
            // Resetting the slots first means each later assignment sees the 'not used' entry as
            // its old item, so no column is added back to the other lists during initialization.
            SetSelectedSortOrderToEmpty();

            // This clears the SortingProperties of the rule object returned by
            // GetSuitableSortRule, so for a Dtm rule every slot stays 'not used'.
            if (_sortingRule != null && _sortingRule.SortingMode == SortingMode.Dtm)
            {
                _sortingRule.SortingProperties.Clear();
            }
            else if (_sortingRule != null && _sortingRule.SortingMode == SortingMode.Default)
            {
                _sortingRule.SortingProperties.Clear();
                // For a Default rule the slots show the provider's default columns instead of the
                // stored ones; for example, defaults [A, B] give SortOrder1 = A, SortOrder2 = B
                // and 'not used' in slots 3 to 5. Custom rules keep their stored list.
                foreach (ColumnInfo column in _networkColumnInfoProvider.GetDefaultSortProperties(isRootNode))
                {
                    _sortingRule.SortingProperties.Add(column.FieldName);
                }
            }
            InitializeSelectedValue();
        }

        private void InitializeSortType(bool isRootNode)
        {
            // Without a rule, the root node starts on Default and a device node starts on Dtm. The
            // root node never sets the Dtm flag.
            if (isRootNode)
            {
                DefaultSortTypeText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, DefaultSortOrderForRootNodeResourceKey);
                IsSortByDefaultConfigured = true;
                IsSortByDtmDefined = false;
                IsSortByCustom = false;

                if (_sortingRule == null)
                {
                    return;
                }
                // Only Custom overrides the root default, so a root rule in Dtm mode still shows
                // Default.
                if (_sortingRule.SortingMode == SortingMode.Custom)
                {
                    IsSortByCustom = true;
                    IsSortByDefaultConfigured = false;
                    IsSortByDtmDefined = false;
                }
            }
            else
            {
                DefaultSortTypeText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, DefaultSortOrderResourceKey);
                IsSortByDtmDefined = true;
                IsSortByDefaultConfigured = false;
                IsSortByCustom = false;

                if (_sortingRule == null)
                {
                    return;
                }
                if (_sortingRule.SortingMode == SortingMode.Default)
                {
                    IsSortByDefaultConfigured = true;
                    IsSortByDtmDefined = false;
                    IsSortByCustom = false;
                }
                if (_sortingRule.SortingMode == SortingMode.Custom)
                {
                    IsSortByCustom = true;
                    IsSortByDefaultConfigured = false;
                    IsSortByDtmDefined = false;
                }
            }
        }

        private void InitializeSortableOptions(bool isRootNode)
        {
            AvailableSortOrderOptions1 = GetAvailableSortOrder(isRootNode);
            AvailableSortOrderOptions2 = GetAvailableSortOrder(isRootNode);
            AvailableSortOrderOptions3 = GetAvailableSortOrder(isRootNode);
            AvailableSortOrderOptions4 = GetAvailableSortOrder(isRootNode);
            AvailableSortOrderOptions5 = GetAvailableSortOrder(isRootNode);
        }

        /// <summary>
        /// Returns a new collection on each call: the 'not used' entry first, then the provider's
        /// sortable columns in the order the provider returns them.
        /// </summary>
        public ObservableCollection<ColumnInfo> GetAvailableSortOrder(bool isRootNode)
        {
            _availableSortOrderOptions = new AddRangeObservableCollection<ColumnInfo>();
            _availableSortOrderOptions.Add(new ColumnInfo(string.Empty, _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "SortOrderOptions_Option_NotUsed")));
            var columnInfos = _networkColumnInfoProvider.GetSortableProperties(isRootNode);

            _availableSortOrderOptions.AddRange(columnInfos);
            return _availableSortOrderOptions;
        }

        private void InitializeApplyScope()
        {
            // The root node (empty DtmId) leaves all three scope flags untouched. A device node
            // without a rule starts on the selected device only. If ApplyScope is not Device,
            // DeviceType or Project, the flags keep their current values.
            if (!string.IsNullOrEmpty(_networkInfo.DtmId))
            {
                if (_sortingRule == null)
                {
                    IsTheSelectedDeviceOnly = true;
                    IsAllDevicesOfThisDeviceType = false;
                    IsAllDevicesInProject = false;
                    return;
                }
                if (_sortingRule.ApplyScope == SortingRuleScope.Device)
                {
                    IsTheSelectedDeviceOnly = true;
                    IsAllDevicesOfThisDeviceType = false;
                    IsAllDevicesInProject = false;
                }
                if (_sortingRule.ApplyScope == SortingRuleScope.DeviceType)
                {
                    IsAllDevicesOfThisDeviceType = true;
                    IsTheSelectedDeviceOnly = false;
                    IsAllDevicesInProject = false;
                }

                if (_sortingRule.ApplyScope == SortingRuleScope.Project)
                {
                    IsAllDevicesInProject = true;
                    IsTheSelectedDeviceOnly = false;
                    IsAllDevicesOfThisDeviceType = false;
                }
            }
        }

        /// <summary>
        /// Slot n takes the nth stored field name and looks it up in that slot's own list. Slots
        /// past the list's count get index 0, names not found fall back to the list's first entry,
        /// and names after the fifth are ignored.
        /// </summary>
        private void InitializeSelectedValue()
        {
            if (_sortingRule == null || _sortingRule.SortingProperties == null)
            {
                SetSelectedSortOrderToEmpty();
                return;
            }
            int count = _sortingRule.SortingProperties.Count;
            // Slots are filled in order, and each assignment removes its column from the later
            // lists, so a repeated name is no longer found there; for example, [A, A] gives
            // SortOrder1 = A and SortOrder2 = 'not used'.
            SortOrder1 = count >= 1 ? FindColumnInfo(AvailableSortOrderOptions1, _sortingRule.SortingProperties[0]) : AvailableSortOrderOptions1[0];
            SortOrder2 = count >= 2 ? FindColumnInfo(AvailableSortOrderOptions2, _sortingRule.SortingProperties[1]) : AvailableSortOrderOptions2[0];
            SortOrder3 = count >= 3 ? FindColumnInfo(AvailableSortOrderOptions3, _sortingRule.SortingProperties[2]) : AvailableSortOrderOptions3[0];
            SortOrder4 = count >= 4 ? FindColumnInfo(AvailableSortOrderOptions4, _sortingRule.SortingProperties[3]) : AvailableSortOrderOptions4[0];
            SortOrder5 = count >= 5 ? FindColumnInfo(AvailableSortOrderOptions5, _sortingRule.SortingProperties[4]) : AvailableSortOrderOptions5[0];
        }

        private ColumnInfo FindColumnInfo(IEnumerable<ColumnInfo> columns, string fieldName)
        {
            // The list is copied to an array unless it already is one, then searched for an exact
            // FieldName match. With no match the first entry is returned, which is the 'not used'
            // entry while the lists keep their initial order; an empty sequence makes First throw.
            var columnInfos = columns as ColumnInfo[] ?? columns.ToArray();
            foreach (var columnInfo in columnInfos)
            {
                if (columnInfo.FieldName == fieldName)
                {
                    return columnInfo;
                }
            }
            return columnInfos.First();
        }

        /// <summary>
        /// Selects index 0 in every slot through the setters, so any column chosen before is
        /// returned to the other lists.
        /// </summary>
        public void SetSelectedSortOrderToEmpty()
        {
            SortOrder1 = AvailableSortOrderOptions1[0];
            SortOrder2 = AvailableSortOrderOptions2[0];
            SortOrder3 = AvailableSortOrderOptions3[0];
            SortOrder4 = AvailableSortOrderOptions4[0];
            SortOrder5 = AvailableSortOrderOptions5[0];
        }

        public void SaveExecute()
        {
            // The rule is composed from the bindings before the dialog closes, and ApplySortRule
            // runs only after CloseDialog returns.
            SortingRule sortingRule = ComposeSortingRule();
            CloseDialog();
            _sortingController.ApplySortRule(sortingRule, _networkInfo);
        }

        private SortingRule ComposeSortingRule()
        {
            // The mode must be composed before the properties, because ComposeSortingProperties
            // fills the list only for Custom.
            var sortingRule = new SortingRule(_networkInfo.IsRootNode);
            ComposeSortingMode(sortingRule);
            ComposeSortingProperties(sortingRule);
            ComposeSortingScope(sortingRule);
            return sortingRule;
        }

        private void ComposeSortingScope(SortingRule sortingRule)
        {
            // For the root node, ApplyScope stays as the SortingRule constructor set it. For
            // device nodes the checks run in order, so if several flags were true, Project wins
            // over DeviceType and DeviceType wins over Device.
            if (!_networkInfo.IsRootNode)
            {
                if (IsTheSelectedDeviceOnly)
                {
                    sortingRule.ApplyScope = SortingRuleScope.Device;
                }
                if (IsAllDevicesOfThisDeviceType)
                {
                    sortingRule.ApplyScope = SortingRuleScope.DeviceType;
                }
                if (IsAllDevicesInProject)
                {
                    sortingRule.ApplyScope = SortingRuleScope.Project;
                }
             }
        }

        private void ComposeSortingProperties(SortingRule sortingRule)
        {
            // Only Custom rules take columns from the slots. Entries with empty field names, such
            // as 'not used', are skipped so gaps close up; for example, slots A, not used, B, not
            // used, not used give [A, B]. Other modes keep the list the constructor created.
            if (sortingRule.SortingMode == SortingMode.Custom)
            {
                sortingRule.SortingProperties.Clear();
                if (SortOrder1 != null && !string.IsNullOrEmpty(SortOrder1.FieldName))
                {
                    sortingRule.SortingProperties.Add(SortOrder1.FieldName);
                }

                if (SortOrder2 != null && !string.IsNullOrEmpty(SortOrder2.FieldName))
                {
                    sortingRule.SortingProperties.Add(SortOrder2.FieldName);
                }

                if (SortOrder3 != null && !string.IsNullOrEmpty(SortOrder3.FieldName))
                {
                    sortingRule.SortingProperties.Add(SortOrder3.FieldName);
                }

                if (SortOrder4 != null && !string.IsNullOrEmpty(SortOrder4.FieldName))
                {
                    sortingRule.SortingProperties.Add(SortOrder4.FieldName);
                }

                if (SortOrder5 != null && !string.IsNullOrEmpty(SortOrder5.FieldName))
                {
                    sortingRule.SortingProperties.Add(SortOrder5.FieldName);
                }
            }
        }

        private void ComposeSortingMode(SortingRule sortingRule)
        {
            // Device nodes map all three flags, while the root node ignores IsSortByDtmDefined.
            // Later checks overwrite earlier ones, and if no flag is true the mode stays as the
            // constructor set it.
            if (!_networkInfo.IsRootNode)
            {
                if (IsSortByDefaultConfigured)
                {
                    sortingRule.SortingMode = SortingMode.Default;
                }
                if (IsSortByDtmDefined)
                {
                    sortingRule.SortingMode = SortingMode.Dtm;
                }
                if (IsSortByCustom)
                {
                    sortingRule.SortingMode = SortingMode.Custom;
                }
            }
            else
            {
                if (IsSortByDefaultConfigured)
                {
                    sortingRule.SortingMode = SortingMode.Default;
                }
                if (IsSortByCustom)
                {
                    sortingRule.SortingMode = SortingMode.Custom;
                }
            }
        }

        private void CloseExecute()
        {
            CloseDialog();
        }

        /// <summary>
        /// Moves item to the index it has in the whole list ordered by Caption, the 'not used'
        /// entry included, and leaves the other entries in place; for example, captions [B, D, A]
        /// with A at index 2 become [A, B, D] through Move(2, 0).
        /// </summary>
        private void SortSource(ObservableCollection<ColumnInfo> source, ColumnInfo item)
        {
            var oldIndex = source.IndexOf(item);
            var newIndex = source.OrderBy(e => e.Caption).ToList().IndexOf(item);
            source.Move(oldIndex, newIndex);
        }

        private void UpdateAvailableSortingProperties(
            ObservableCollection<ColumnInfo> currentSource, ColumnInfo oldItem, ColumnInfo newItem)
        {
            // Keeps the other four slot lists in step after one slot changes; for example, slot 1
            // changing from A to B returns A to lists 2 to 5 and removes B from them.
            var sources = new System.Collections.Generic.List<ObservableCollection<ColumnInfo>>
            {
                AvailableSortOrderOptions1, AvailableSortOrderOptions2, AvailableSortOrderOptions3, 
                AvailableSortOrderOptions4, AvailableSortOrderOptions5
            };

            // List.Remove compares the collections by reference; if currentSource is not one of
            // the five, it returns false and no list is updated.
            if (sources.Remove(currentSource))//Ignore the current
            {
                foreach (var source in sources)//Update the others
                {
                    UpdateSource(source, oldItem, newItem);
                }
            }
        }

        private void UpdateSource(ObservableCollection<ColumnInfo> source, ColumnInfo oldItem, ColumnInfo newItem)
        {
            // Matching is by Caption, not by reference or FieldName. The old item comes back only
            // if it is a real column and no entry with the same caption is already present, and it
            // is then moved into caption order.
            if (oldItem != null && oldItem.Caption != _notUsedOption.Caption
                && source.All(e => e.Caption != oldItem.Caption))
            {
                source.Add(oldItem);
                SortSource(source, oldItem);
            }
            if (newItem != null && newItem.Caption != _notUsedOption.Caption)
            {
                // SingleOrDefault throws if two entries share the caption. If no entry matches,
                // Remove receives null and leaves the list unchanged.
                var reduplicateItem = source.SingleOrDefault(e => e.Caption == newItem.Caption);
                source.Remove(reduplicateItem);
            }
        }
    }
}
