using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Cinch;
using MEFedMVVM.ViewModelLocator;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Application.WindowsManagement.Model;

namespace MelmeNix.Application.WindowsManagement.ViewModel
{
    /// <summary>
    ///     Represents the Info's mode <see cref="ContextualTabBase" /> tab group.
    ///     Implements the <see cref="Cinch.ViewModelBase" />
    /// </summary>
    /// <seealso cref="Cinch.ViewModelBase" />
    [ExportViewModel(nameof(GroupAndFilterContextualTabGroupViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class GroupAndFilterContextualTabGroupViewModel : ViewModelBase
    {
        /// <summary>
        ///     The <see cref="ActiveGrid" /> property's <see cref="PropertyChangedEventArgs" />.
        /// </summary>
        private static readonly PropertyChangedEventArgs _activeGridArgs;

        /// <summary>
        ///     The <see cref="AutoScroll" /> property's <see cref="PropertyChangedEventArgs" />.
        /// </summary>
        private static readonly PropertyChangedEventArgs _autoScrollArgs;

        /// <summary>
        ///     The <see cref="AutoScrollCommand" /> property's <see cref="PropertyChangedEventArgs" />.
        /// </summary>
        private static readonly PropertyChangedEventArgs _autoScrollCommandArgs;

        /// <summary>
        ///     The <see cref="ClearMessageCommand" /> property's <see cref="PropertyChangedEventArgs" />.
        /// </summary>
        private static readonly PropertyChangedEventArgs _clearMessageCommandArgs;

        /// <summary>
        ///     The <see cref="CopyAllMessageCommand" /> property's <see cref="PropertyChangedEventArgs" />.
        /// </summary>
        private static readonly PropertyChangedEventArgs _copyAllMessageCommandArgs;

        /// <summary>
        ///     The <see cref="CopySelectedMessageCommand" /> property's <see cref="PropertyChangedEventArgs" />.
        /// </summary>
        private static readonly PropertyChangedEventArgs _copySelectedMessageCommandArgs;
        

        /// <summary>
        /// The contextual grid group field.
        /// </summary>
        private readonly IContextualGridGroup _contextualGridGroup;

        /// <summary>
        /// The cursor state service field.
        /// </summary>
        private readonly ICursorStateService _cursorStateService;

        /// <summary>
        ///     The <see cref="IsActive" /> property's <see cref="PropertyChangedEventArgs" />.
        /// </summary>
        private static readonly PropertyChangedEventArgs _isActiveArgs;

        /// <summary>
        /// The <see cref="ActiveGrid" /> field.
        /// </summary>
        private IContextualGrid _activeGrid;

        /// <summary>
        /// Indication of whether <see cref="IsActive" /> is <c>true</c>.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// Mirrors the catalogue selection's empty flag; it stays false until the
        /// IsDeviceCatalogueEmptyChanged handler first runs, so the filter editor is enabled for
        /// the catalogue until then.
        /// </summary>
        private bool _isDeviceCatalogueEmpty;

        /// <summary>
        ///     Initializes the static members of the class.
        /// </summary>
        static GroupAndFilterContextualTabGroupViewModel()
        {
            // Argument objects are built once per type and reused on every notification, so a
            // renamed property is caught by the expression at compile time instead of by a string
            // mismatch at run time.
            _autoScrollArgs = ObservableHelper.CreateArgs<GroupAndFilterContextualTabGroupViewModel>(args => args.AutoScroll);
            _activeGridArgs = ObservableHelper.CreateArgs<GroupAndFilterContextualTabGroupViewModel>(args => args.ActiveGrid);
            _isActiveArgs = ObservableHelper.CreateArgs<GroupAndFilterContextualTabGroupViewModel>(args => args.IsActive);
            _copyAllMessageCommandArgs = ObservableHelper.CreateArgs<GroupAndFilterContextualTabGroupViewModel>(args => args.CopyAllMessageCommand);
            _copySelectedMessageCommandArgs = ObservableHelper.CreateArgs<GroupAndFilterContextualTabGroupViewModel>(args => args.CopySelectedMessageCommand);
            _clearMessageCommandArgs = ObservableHelper.CreateArgs<GroupAndFilterContextualTabGroupViewModel>(args => args.ClearMessageCommand);
            _autoScrollCommandArgs = ObservableHelper.CreateArgs<GroupAndFilterContextualTabGroupViewModel>(args => args.AutoScrollCommand);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupAndFilterContextualTabGroupViewModel" /> class.
        /// </summary>
        /// <param name="contextualGridGroup">The contextual grid group.</param>
        /// <param name="localizeService">The localize service.</param>
        /// <param name="windowsManagerService">The windows manager service.</param>
        /// <param name="cursorStateService">The cursor state service.</param>
        [ImportingConstructor]
        public GroupAndFilterContextualTabGroupViewModel(IContextualGridGroup contextualGridGroup,
                                                         ILocalizeService localizeService,
                                                         IWindowsManagerService windowsManagerService,
                                                         ICursorStateService cursorStateService)
        {
            LocalizeService = localizeService;
            _contextualGridGroup = contextualGridGroup;
            WindowsManagerService = windowsManagerService;
            _cursorStateService = cursorStateService;
            // The view model is shared, so these subscriptions live as long as the services and
            // are never removed.
            _contextualGridGroup.ActiveGridChanged += OnContextualGridGroupActiveGridChanged;
            WindowsManagerService.ActiveWindowChanged += OnUpdateMessageCommand;

            // Commands must exist before InitializeFilterSource, which copies
            // SelectFilterModeCommand into each filter entry; reversing the two calls would leave
            // every entry's Command null.
            InitializeCommands();

            InitializeFilterSource();
        }

        /// <summary>
        /// Gets or sets the device catalogue selection.
        /// </summary>
        /// <value>The device catalogue selection.</value>
        public IDeviceCatalogueSelection DeviceCatalogueSelection { get; set; }

        /// <summary>
        ///     Gets or sets the property value for represents the active grid.
        /// </summary>
        /// <value>The active grid.</value>
        public IContextualGrid ActiveGrid
        {
            get => _activeGrid;
            set
            {
                // No equality check: assigning the same grid still raises PropertyChanged, which
                // is what lets bindings re-query the command states.
                _activeGrid = value;
                NotifyPropertyChanged(_activeGridArgs);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the grid should be auto scrolled to the last message. This is a bindable
        ///     property.
        /// </summary>
        /// <value><c>true</c> if the grid should be auto scrolled to the last message; otherwise, <c>false</c>.</value>
        public bool AutoScroll
        {
            get
            {
                // AutoScroll has no storage of its own; it reads through to whichever log view
                // hosts the active grid, and any other host reports false.
                if (ActiveGrid != null)
                {
                    // The null checks on the log views matter because they are only resolved when
                    // the group's loaded command runs; before that, this getter must not throw.
                    if (ActiveGrid.HostWindowType == ToolWindowType.ErrorMessage && ErrorLogViewModel != null)
                        return ErrorLogViewModel.AutoScroll;

                    if (ActiveGrid.HostWindowType == ToolWindowType.Monitor && MonitorLogViewModel != null) return MonitorLogViewModel.AutoScroll;
                }

                return false;
            }
            // Setting AutoScroll for a grid that is not hosted by a log window changes nothing,
            // but change is still notified so the binding snaps back to false.
            set
            {
                if (ActiveGrid != null)
                {
                    if (ActiveGrid.HostWindowType == ToolWindowType.ErrorMessage && ErrorLogViewModel != null) ErrorLogViewModel.AutoScroll = value;

                    if (ActiveGrid.HostWindowType == ToolWindowType.Monitor && MonitorLogViewModel != null) MonitorLogViewModel.AutoScroll = value;
                }

                NotifyPropertyChanged(_autoScrollArgs);
            }
        }

        /// <summary>
        ///     Gets the command for toggling the automatic scroll. This is an automatic property.
        /// </summary>
        /// <value>The auto scroll command.</value>
        public ICommand AutoScrollCommand { get; private set; }

        /// <summary>
        ///     Gets or sets the best fit all columns command. This is an automatic property.
        /// </summary>
        /// <value>The best fit command.</value>
        public ICommand BestFitAllColumnsCommand { get; set; }

        /// <summary>
        ///     Gets or sets the best fit command. This is an automatic property.
        /// </summary>
        /// <value>The best fit command.</value>
        public ICommand BestFitCommand { get; set; }
        
        /// <summary>
        ///     Gets or sets the clear filter command. This is an automatic property.
        /// </summary>
        /// <value>The clear filter command.</value>
        public ICommand ClearFilterCommand { get; set; }

        /// <summary>
        ///     Gets or sets the clear grouping command. This is an automatic property.
        /// </summary>
        /// <value>The clear grouping command.</value>
        public ICommand ClearGroupingCommand { get; set; }

        /// <summary>
        ///     Gets the command for clear message. This is an automatic property.
        /// </summary>
        /// <value>The clear command.</value>
        public ICommand ClearMessageCommand { get; set; }

        /// <summary>
        ///     Gets or sets the clear search command. This is an automatic property.
        /// </summary>
        /// <value>The clear search command.</value>
        public ICommand ClearSearchCommand { get; set; }

        /// <summary>
        ///     Gets or sets the clear sorting command. This is an automatic property.
        /// </summary>
        /// <value>The clear sorting command.</value>
        public ICommand ClearSortingCommand { get; set; }

        /// <summary>
        ///     Gets or sets the collapse all command. This is an automatic property.
        /// </summary>
        /// <value>The collapse all command.</value>
        public ICommand CollapseAllCommand { get; set; }

        /// <summary>
        ///     Gets or sets the command for contextual group loaded. This is an automatic property.
        /// </summary>
        /// <value>The contextual group loaded command.</value>
        public ICommand ContextualGroupLoadedCommand { get; set; }

        /// <summary>
        ///     Gets the command for copy all messages. This is an automatic property.
        /// </summary>
        /// <value>The copy command.</value>
        public ICommand CopyAllMessageCommand { get; set; }

        /// <summary>
        ///     Gets the command for copy selected message. This is an automatic property.
        /// </summary>
        /// <value>The copy command.</value>
        public ICommand CopySelectedMessageCommand { get; set; }

        /// <summary>
        ///     Gets or sets the create pdf report command. This is an automatic property.
        /// </summary>
        /// <value>The create pdf report command.</value>
        public ICommand CreatePdfReportCommand { get; set; }

        /// <summary>
        ///     Gets or sets the error log view model. This is an automatic property.
        /// </summary>
        /// <value>The error log view model.</value>
        public ILogView ErrorLogViewModel { get; set; }

        /// <summary>
        ///     Gets or sets the expand all command. This is an automatic property.
        /// </summary>
        /// <value>The expand all command.</value>
        public ICommand ExpandAllCommand { get; set; }

        /// <summary>
        ///     Gets or sets the export DTM to XML command. This is an automatic property.
        /// </summary>
        /// <value>The export DTM to XML command.</value>
        public ICommand ExportDtmToXmlCommand { get; set; }

        /// <summary>
        ///     Gets or sets the filter mode popup opened command. This is an automatic property.
        /// </summary>
        /// <value>The filter mode popup opened command.</value>
        public ICommand FilterModePopupOpenedCommand { get; set; }

        /// <summary>
        ///     Gets or sets the filter mode source. This is an automatic property.
        /// </summary>
        /// <value>The filter mode source.</value>
        public ObservableCollection<DisplayFilterPanel> FilterModeSource { get; private set; }

        /// <summary>
        ///     Gets or sets the full collapse command. This is an automatic property.
        /// </summary>
        /// <value>The full collapse command.</value>
        public ICommand FullCollapseCommand { get; set; }

        /// <summary>
        ///     Gets or sets the full expand command. This is an automatic property.
        /// </summary>
        /// <value>The full expand command.</value>
        public ICommand FullExpandCommand { get; set; }

        /// <summary>
        ///     Gets or sets the group by column command. This is an automatic property.
        /// </summary>
        /// <value>The group by column command.</value>
        public ICommand GroupByColumnCommand { get; set; }

        /// <summary>
        ///     Gets or sets the import from XML command. This is an automatic property.
        /// </summary>
        /// <value>The import from XML command.</value>
        public ICommand ImportFromXmlCommand { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance represents Info's mode <see cref="ContextualTabBase" /> tab
        ///     group and the <see cref="ActiveGrid" /> is not null.
        /// </summary>
        /// <value><c>true</c> if this instance is <see cref="ContextualTabBase" /> active; otherwise, <c>false</c>.</value>
        public bool IsActive
        {
            // Kept in step with ActiveGrid by the active-grid handler: true exactly when a grid is
            // active.
            get => _isActive;
            set
            {
                _isActive = value;
                NotifyPropertyChanged(_isActiveArgs);
            }
        }

        /// <summary>
        ///     Gets or sets the localization service. This is an automatic property.
        /// </summary>
        /// <value>The localization service.</value>
        public ILocalizeService LocalizeService { get; set; }

        /// <summary>
        ///     Gets or sets the log view model. This is an automatic property.
        /// </summary>
        /// <value>The log view model.</value>
        public ILogView MonitorLogViewModel { get; set; }

        /// <summary>
        ///     Gets or sets the scan and create command. This is an automatic property.
        /// </summary>
        /// <value>The scan and create command.</value>
        public ICommand ScanAndCreateCommand { get; set; }

        /// <summary>
        ///     Gets or sets the scan and select command. This is an automatic property.
        /// </summary>
        /// <value>The scan and select command.</value>
        public ICommand ScanAndSelectCommand { get; set; }

        /// <summary>
        ///     Gets or sets the select filter command. This is an automatic property.
        /// </summary>
        /// <value>The select filter command.</value>
        public ICommand SelectFilterCommand { get; set; }

        /// <summary>
        ///     Gets or sets the select filter mode.
        /// </summary>
        /// <value>The select filter mode.</value>
        public ICommand SelectFilterMode { get; set; }

        /// <summary>
        ///     Gets or sets the select filter mode.
        /// </summary>
        /// <value>The select filter mode.</value>
        public ICommand SelectFilterModeCommand { get; set; }

        /// <summary>
        ///     Gets or sets the show filter editor command. This is an automatic property.
        /// </summary>
        /// <value>The show filter editor command.</value>
        public ICommand ShowFilterEditorCommand { get; set; }

        /// <summary>
        ///     Gets or sets the sort ascending command. This is an automatic property.
        /// </summary>
        /// <value>The sort ascending command.</value>
        public ICommand SortAscendingCommand { get; set; }

        /// <summary>
        ///     Gets or sets the sort descending command. This is an automatic property.
        /// </summary>
        /// <value>The sort descending command.</value>
        public ICommand SortDescendingCommand { get; set; }

        /// <summary>
        ///     Gets or sets the ungroup command. This is an automatic property.
        /// </summary>
        /// <value>The ungroup command.</value>
        public ICommand UngroupCommand { get; set; }

        /// <summary>
        ///     Gets or sets the windows manager service. This is an automatic property.
        /// </summary>
        /// <value>The windows manager service.</value>
        public IWindowsManagerService WindowsManagerService { get; set; }

        /// <summary>
        ///     Determines whether this instance can execute the best fit all columns command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the best fit all columns command; otherwise, <c>false</c>.</returns>
        private bool CanBestFitAllColumnsCommandExecute(object args)
        {
            return ActiveGrid != null;
        }

        /// <summary>
        ///     Determines whether this instance can execute the best fit command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the best fit command; otherwise, <c>false</c>.</returns>
        private bool CanBestFitCommandExecute(object args)
        {
            return ActiveGrid != null && ActiveGrid.ActiveColumn != null;
        }

        /// <summary>
        ///     Determines whether this instance can execute the clear filter command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the clear filter command; otherwise, <c>false</c>.</returns>
        private bool CanClearFilterCommandExecute(object args)
        {
            return ActiveGrid != null;
        }

        /// <summary>
        ///     Determines whether this instance can execute the clear grouping command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the clear grouping command; otherwise, <c>false</c>.</returns>
        private bool CanClearGroupingCommandExecute(object args)
        {
            return ActiveGrid != null && ActiveGrid.SupportGroups && ActiveGrid.IsGrouped;
        }

        /// <summary>
        ///     Determines whether this instance can execute the clear message command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the clear message command; otherwise, <c>false</c>.</returns>
        private bool CanClearMessageCommandExecute(object args)
        {
            // Unlike the AutoScroll property, these checks do not guard against the log views
            // being null, so they rely on ContextualGroupLoaded having run first; in practice the
            // message commands themselves are only created there.
            if (ActiveGrid != null)
            {
                if (ActiveGrid.HostWindowType == ToolWindowType.ErrorMessage) return ErrorLogViewModel.ClearMessageCommand.CanExecute(null);

                if (ActiveGrid.HostWindowType == ToolWindowType.Monitor) return MonitorLogViewModel.ClearMessageCommand.CanExecute(null);
            }

            return false;
        }

        /// <summary>
        ///     Determines whether this instance can execute the clear search command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the clear search command; otherwise, <c>false</c>.</returns>
        private bool CanClearSearchCommandExecute(object args)
        {
            return ActiveGrid != null && ActiveGrid.SupportSearchPanel;
        }

        /// <summary>
        ///     Determines whether this instance can execute the clear sorting command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the clear sorting command; otherwise, <c>false</c>.</returns>
        private bool CanClearSortingCommandExecute(object args)
        {
            // Sorting is disabled for device-hosted grids, and clearing a sort is further refused
            // on a grouped column.
            return ActiveGrid != null && ActiveGrid.HostWindowType != ToolWindowType.Device && ActiveGrid.ActiveColumn != null &&
                   !ActiveGrid.ActiveColumn.IsGrouped;
        }

        /// <summary>
        ///     Determines whether this instance can execute the copy all message command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the copy all message command; otherwise, <c>false</c>.</returns>
        private bool CanCopyAllMessageCommandExecute(object args)
        {
            if (ActiveGrid != null)
            {
                if (ActiveGrid.HostWindowType == ToolWindowType.ErrorMessage) return ErrorLogViewModel.CopyAllMessageCommand.CanExecute(null);

                if (ActiveGrid.HostWindowType == ToolWindowType.Monitor) return MonitorLogViewModel.CopyAllMessageCommand.CanExecute(null);
            }

            return false;
        }

        /// <summary>
        ///     Determines whether this instance can execute the copy selected message command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the copy selected message command; otherwise, <c>false</c>.</returns>
        private bool CanCopySelectedMessageCommandExecute(object args)
        {
            if (ActiveGrid != null)
            {
                if (ActiveGrid.HostWindowType == ToolWindowType.ErrorMessage)
                    return ErrorLogViewModel.CopySelectedMessageCommand.CanExecute(null);

                if (ActiveGrid.HostWindowType == ToolWindowType.Monitor) return MonitorLogViewModel.CopySelectedMessageCommand.CanExecute(null);
            }

            return false;
        }

        /// <summary>
        ///     Determines whether this instance can execute the full collapse command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the full collapse command; otherwise, <c>false</c>.</returns>
        private bool CanFullCollapseCommandExecute(object args)
        {
            return ActiveGrid != null && ActiveGrid.SupportGroups;
        }

        /// <summary>
        ///     Determines whether this instance can execute the full expand command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the full expand command; otherwise, <c>false</c>.</returns>
        private bool CanFullExpandCommandExecute(object args)
        {
            return ActiveGrid != null && ActiveGrid.SupportGroups;
        }

        /// <summary>
        ///     Determines whether this instance can execute the group by column command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the group by column command; otherwise, <c>false</c>.</returns>
        private bool CanGroupByColumnCommandExecute(object args)
        {
            return ActiveGrid != null && ActiveGrid.SupportGroups && ActiveGrid.ActiveColumn != null;
        }

        /// <summary>
        ///     Determines whether this instance can execute the select filter command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the select filter command; otherwise, <c>false</c>.</returns>
        private bool CanSelectFilterCommandExecute(object args)
        {
            return ActiveGrid != null && ActiveGrid.ActiveColumn != null;
        }

        /// <summary>
        ///     Determines whether this instance can execute the show filter editor command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the show filter editor command; otherwise, <c>false</c>.</returns>
        private bool CanShowFilterEditorCommandExecute(object args)
        {
            // For the device catalogue window the filter editor is offered only while the
            // catalogue is not empty; other hosts only need an active grid.
            return ActiveGrid != null && CheckDeviceCatalogue();
        }

        private bool CheckDeviceCatalogue()
        {
            // Assumes ActiveGrid is non-null; the only caller checks that first.
            return ActiveGrid.HostWindowType != ToolWindowType.DeviceCatalogue || !_isDeviceCatalogueEmpty;
        }

        /// <summary>
        ///     Determines whether this instance can execute the sort ascending command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the sort ascending command; otherwise, <c>false</c>.</returns>
        private bool CanSortAscendingCommandExecute(object args)
        {
            return ActiveGrid != null && ActiveGrid.HostWindowType != ToolWindowType.Device && ActiveGrid.ActiveColumn != null;
        }

        /// <summary>
        ///     Determines whether this instance can execute the sort descending command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the sort descending command; otherwise, <c>false</c>.</returns>
        private bool CanSortDescendingCommandExecute(object args)
        {
            return ActiveGrid != null && ActiveGrid.HostWindowType != ToolWindowType.Device && ActiveGrid.ActiveColumn != null;
        }

        /// <summary>
        ///     Determines whether this instance can execute the ungroup command.
        /// </summary>
        /// <param name="args">The event argument.</param>
        /// <returns><c>true</c> if this instance can execute the ungroup command; otherwise, <c>false</c>.</returns>
        private bool CanUngroupCommandExecute(object args)
        {
            return ActiveGrid != null && ActiveGrid.SupportGroups && ActiveGrid.ActiveColumn != null;
        }

        /// <summary>
        ///     Clears the message command execute.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void ClearMessageCommandExecute(object obj)
        {
            // Errors and monitor messages share one ribbon button; the command is forwarded to the
            // log view matching the active grid's host, and nothing happens for other hosts.
            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                if (ActiveGrid != null)
                {
                    if (ActiveGrid.HostWindowType == ToolWindowType.ErrorMessage) ErrorLogViewModel.ClearMessageCommand.Execute(null);

                    if (ActiveGrid.HostWindowType == ToolWindowType.Monitor) MonitorLogViewModel.ClearMessageCommand.Execute(null);
                }
            });
        }

        /// <summary>
        ///     Contextual grid group loaded.
        /// </summary>
        private void ContextualGroupLoaded()
        {
            // Resolved lazily here rather than imported, so these members stay null until the
            // ribbon group has loaded. Each load creates new message commands and adds another
            // AutoScrollChanged and catalogue subscription, so loading twice doubles the handlers.
            MonitorLogViewModel = ServiceLocator.Current.GetInstance<ILogView>("LogViewModel");
            ErrorLogViewModel = ServiceLocator.Current.GetInstance<ILogView>("ErrorLogViewModel");
            DeviceCatalogueSelection = ServiceLocator.Current.GetInstance<IDeviceCatalogueSelection>();
            // The message commands are replaced here, after construction, so bindings only see
            // them through the notifications raised on active-window changes.
            CopyAllMessageCommand = new SimpleCommand<object, object>(CanCopyAllMessageCommandExecute, CopyAllMessageCommandExecute);
            CopySelectedMessageCommand = new SimpleCommand<object, object>(CanCopySelectedMessageCommandExecute, CopySelectedMessageCommandExecute);
            ClearMessageCommand = new SimpleCommand<object, object>(CanClearMessageCommandExecute, ClearMessageCommandExecute);
            AutoScrollCommand = new DelegateCommand(OnAutoScrollCommand);
            MonitorLogViewModel.AutoScrollChanged += OnUpdateAutoScroll;
            ErrorLogViewModel.AutoScrollChanged += OnUpdateAutoScroll;
            DeviceCatalogueSelection.IsDeviceCatalogueEmptyChanged += OnIsDeviceCatalogueEmptyChanged;
        }

        private void OnIsDeviceCatalogueEmptyChanged(object sender, EventArgs e)
        {
            // Cached rather than read on demand so the can-execute check for the filter editor
            // does not query the selection object.
            _isDeviceCatalogueEmpty = DeviceCatalogueSelection.IsDeviceCatalogueEmpty;
        }

        /// <summary>
        ///     Called when [update automatic scroll].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnUpdateAutoScroll(object sender, EventArgs e)
        {
            NotifyPropertyChanged(_autoScrollArgs);
        }

        /// <summary>
        ///     Copies all message command execute.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void CopyAllMessageCommandExecute(object obj)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                if (ActiveGrid != null)
                {
                    if (ActiveGrid.HostWindowType == ToolWindowType.ErrorMessage) ErrorLogViewModel.CopyAllMessageCommand.Execute(null);

                    if (ActiveGrid.HostWindowType == ToolWindowType.Monitor) MonitorLogViewModel.CopyAllMessageCommand.Execute(null);
                }
            });
        }

        /// <summary>
        ///     Copies the selected message command execute.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void CopySelectedMessageCommandExecute(object obj)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                if (ActiveGrid != null)
                {
                    if (ActiveGrid.HostWindowType == ToolWindowType.ErrorMessage) ErrorLogViewModel.CopySelectedMessageCommand.Execute(null);

                    if (ActiveGrid.HostWindowType == ToolWindowType.Monitor) MonitorLogViewModel.CopySelectedMessageCommand.Execute(null);
                }
            });
        }

        /// <summary>
        ///     Filter mode popup opened command execute.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void FilterModePopupOpenedCommandExecute(object obj)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                // Single throws if the grid's current mode is not exactly one of the three entries
                // in FilterModeSource, and it also needs ActiveGrid to be non-null when the popup
                // opens.
                var currentMode = FilterModeSource.Single(e => e.FilterPanelMode == ActiveGrid.DisplayFilterPanelMode);
                SetCurrentMode(currentMode);
            });
        }

        /// <summary>
        ///     Groups the by column command execute.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void GroupByColumnCommandExecute(object obj)
        {
            // No guard here; WPF calls the can-execute check first, which requires an active grid,
            // group support and an active column.
            ActiveGrid.ActiveColumn.IsGrouped = true;
        }

        /// <summary>
        ///     Initializes the commands.
        /// </summary>
        private void InitializeCommands()
        {
            ContextualGroupLoadedCommand = new DelegateCommand(ContextualGroupLoaded);
            ClearSearchCommand = new SimpleCommand<object, object>(CanClearSearchCommandExecute, ClearSearchCommandExecute);
            FullExpandCommand = new SimpleCommand<object, object>(CanFullExpandCommandExecute, FullExpandCommandExecute);
            FullCollapseCommand = new SimpleCommand<object, object>(CanFullCollapseCommandExecute, FullCollapseCommandExecute);
            ClearGroupingCommand = new SimpleCommand<object, object>(CanClearGroupingCommandExecute, ClearGroupingCommandExecute);
            GroupByColumnCommand = new SimpleCommand<object, object>(CanGroupByColumnCommandExecute, GroupByColumnCommandExecute);
            UngroupCommand = new SimpleCommand<object, object>(CanUngroupCommandExecute, UngroupCommandExecute);
            BestFitCommand = new SimpleCommand<object, object>(CanBestFitCommandExecute, BestFitCommandExecute);
            BestFitAllColumnsCommand = new SimpleCommand<object, object>(CanBestFitAllColumnsCommandExecute, BestFitAllColumnsCommandExecute);
            SelectFilterCommand = new SimpleCommand<object, object>(CanSelectFilterCommandExecute, SelectFilterCommandExecute);
            SortAscendingCommand = new SimpleCommand<object, object>(CanSortAscendingCommandExecute, SortAscendingCommandExecute);
            SortDescendingCommand = new SimpleCommand<object, object>(CanSortDescendingCommandExecute, SortDescendingCommandExecute);
            ClearSortingCommand = new SimpleCommand<object, object>(CanClearSortingCommandExecute, ClearSortingCommandExecute);
            ClearFilterCommand = new SimpleCommand<object, object>(CanClearFilterCommandExecute, ClearFilterCommandExecute);
            ShowFilterEditorCommand = new SimpleCommand<object, object>(CanShowFilterEditorCommandExecute, ShowFilterEditorCommandExecute);
            // These two commands have no can-execute predicate, so they are always enabled.
            SelectFilterModeCommand = new SimpleCommand<object, object>(SelectFilterModeCommandExecute);
            FilterModePopupOpenedCommand = new SimpleCommand<object, object>(FilterModePopupOpenedCommandExecute);
        }

        /// <summary>
        ///     Initializes the filter source.
        /// </summary>
        private void InitializeFilterSource()
        {
            // Three fixed entries, one per DisplayFilterPanelMode; SetCurrentMode and the popup
            // handler rely on each mode appearing exactly once.
            FilterModeSource = new ObservableCollection<DisplayFilterPanel>
            {
                new DisplayFilterPanel
                {
                    DisplayName = LocalizeService.GetLocalizedStringByKey(ResourceCategory.String, "RibbonButton_Text_FilterModeDefault"),
                    FilterPanelMode = DisplayFilterPanelMode.Default,
                    AccessText = "D"
                },
                new DisplayFilterPanel
                {
                    DisplayName = LocalizeService.GetLocalizedStringByKey(ResourceCategory.String, "RibbonButton_Text_FilterModeAlways"),
                    FilterPanelMode = DisplayFilterPanelMode.Always,
                    AccessText = "A"
                },
                new DisplayFilterPanel
                {
                    DisplayName = LocalizeService.GetLocalizedStringByKey(ResourceCategory.String, "RibbonButton_Text_FilterModeNever"),
                    FilterPanelMode = DisplayFilterPanelMode.Never,
                    AccessText = "N"
                }
            };

            // ToList is used only to get ForEach; every entry shares the same command and passes
            // itself as the parameter.
            FilterModeSource.ToList().ForEach(e => e.Command = SelectFilterModeCommand);
        }

        /// <summary>
        ///     Called when [automatic scroll command].
        /// </summary>
        private void OnAutoScrollCommand()
        {
            // Flips the current value on the log view; the view raises AutoScrollChanged, which
            // re-notifies AutoScroll through OnUpdateAutoScroll.
            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                if (ActiveGrid != null)
                {
                    if (ActiveGrid.HostWindowType == ToolWindowType.ErrorMessage) ErrorLogViewModel.AutoScroll = !ErrorLogViewModel.AutoScroll;

                    if (ActiveGrid.HostWindowType == ToolWindowType.Monitor) MonitorLogViewModel.AutoScroll = !MonitorLogViewModel.AutoScroll;
                }
            });
        }


        /// <summary>
        ///     Called when [contextual grid group active grid changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnContextualGridGroupActiveGridChanged(object sender, EventArgs e)
        {
            ActiveGrid = _contextualGridGroup.ActiveGrid;
            // A null active grid hides the contextual tab group.
            IsActive = ActiveGrid != null;
        }

        /// <summary>
        ///     Called when [update message command].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnUpdateMessageCommand(object sender, EventArgs e)
        {
            // Raised so bindings re-read the message commands and the AutoScroll state whenever
            // the active window changes, because which log view they forward to depends on that
            // window.
            NotifyPropertyChanged(_copyAllMessageCommandArgs);
            NotifyPropertyChanged(_copySelectedMessageCommandArgs);
            NotifyPropertyChanged(_clearMessageCommandArgs);
            NotifyPropertyChanged(_autoScrollCommandArgs);
            NotifyPropertyChanged(_autoScrollArgs);
        }

        /// <summary>
        ///     Selects the filter mode command execute.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void SelectFilterModeCommandExecute(object obj)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                // Any parameter that is not a DisplayFilterPanel is ignored.
                var currentMode = obj as DisplayFilterPanel;
                if (currentMode != null)
                {
                    SetCurrentMode(currentMode);
                }
            });
        }

        /// <summary>
        ///     Sets the current mode.
        /// </summary>
        /// <param name="currentMode">The current mode.</param>
        private void SetCurrentMode(DisplayFilterPanel currentMode)
        {
            if (currentMode != null)
            {
                // Acts as a radio group: all check icons are hidden, then only the chosen mode's
                // icon is shown, so at most one entry looks selected.
                FilterModeSource.ToList().ForEach(e => { e.IconVisibility = Visibility.Hidden; });
                FilterModeSource.Single(e => e.FilterPanelMode == currentMode.FilterPanelMode).IconVisibility = Visibility.Visible;
                // Needs a non-null ActiveGrid; the mode is applied to the grid as well as to the
                // menu icons.
                ActiveGrid.DisplayFilterPanelMode = currentMode.FilterPanelMode;
            }
        }

        /// <summary>
        ///     Shows the filter editor command execute.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void ShowFilterEditorCommandExecute(object obj)
        {
            ActiveGrid.ShowFilterEditor();
        }

        /// <summary>
        ///     Ungroups the command execute.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void UngroupCommandExecute(object obj)
        {
            ActiveGrid.ActiveColumn.IsGrouped = false;
        }
    }
}
