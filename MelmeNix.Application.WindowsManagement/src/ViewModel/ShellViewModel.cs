/*
 * Provides the view model behind the main shell window: its ribbon, backstage and title bar
 * bindings, and the commands wired to them. The constructor stores the imported services, then
 * builds commands, the ribbon view model, event subscriptions and a resize timer, in that order.
 * After that it is driven from outside: project-state, title and device-menu events update
 * bindable properties, and view events arrive as commands. When the window loads, edit commands
 * are looked up by name in the ribbon's DEVICE/Edit group and bound to keyboard shortcuts. At
 * non-96 DPI, ribbon resizes start a short timer that nudges the width of the last ribbon group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using Cinch;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using MEFedMVVM.ViewModelLocator;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Extension;
using MelmeNix.Application.Infrastructure.OnlineHelp;
using MelmeNix.Application.Model;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.RibbonView;
using MelmeNix.Application.Services;
using MelmeNix.Application.WindowsManagement.Service.Ribbon;
using MelmeNix.Application.WindowsManagement.Views;
using MelmeNix.Runtime;
using IRibbon = MelmeNix.Application.RibbonView.IRibbon;

namespace MelmeNix.Application.WindowsManagement.ViewModel
{
    /// <summary>
    /// Exported both as a view model and as IRibbonAccessor with a shared creation policy, so every
    /// import of either contract receives the same instance and therefore the same ribbon view
    /// model.
    /// </summary>
    [Export(typeof(IRibbonAccessor))]
    [SuppressMessage("Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling", Justification = "It's OK")]
    [ExportViewModel("ShellViewModel")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ShellViewModel : ViewModelBase, IRibbonAccessor
    {
        #region Constants

        private const string ResourceKey = "MelmeNix.Application.Resources:Ui.ApplicationResource:";

        #endregion

        #region PropertyChangedEventArgs

        /// <summary>
        /// Change-notification arguments are built once per type and reused, so raising a
        /// notification does not allocate new event arguments.
        /// </summary>
        private static readonly PropertyChangedEventArgs _applicationTitleArgs
            = ObservableHelper.CreateArgs<ShellViewModel>(args => args.ApplicationTitle);

        private static readonly PropertyChangedEventArgs _compareMenuItemEnabledArgs
            = ObservableHelper.CreateArgs<ShellViewModel>(args => args.CompareMenuItemEnabled);

        private static readonly PropertyChangedEventArgs _currentUserRoleArgs
            = ObservableHelper.CreateArgs<ShellViewModel>(args => args.CurrentUserRole);

        private static readonly PropertyChangedEventArgs _hasAdditionalMenusArgs
            = ObservableHelper.CreateArgs<ShellViewModel>(args => args.HasAdditionalMenus);

        private static readonly PropertyChangedEventArgs _isProjectAvailableArgs
            = ObservableHelper.CreateArgs<ShellViewModel>(args => args.IsProjectAvailable);

        private static readonly PropertyChangedEventArgs _startPageVisibilityArgs
            = ObservableHelper.CreateArgs<ShellViewModel>(args => args.StartPageVisibility);

        /// <summary>
        /// Empty action handed to Dispatcher.Invoke when the resize tick only needs the dispatcher
        /// to reach Render priority.
        /// </summary>
        private static readonly Action _emptyDelegate = delegate { };

        #endregion

        #region Fields

        /// <summary>
        /// Source of DeviceMenuChanged events, which refresh the compare menu and the
        /// additional-menus flag.
        /// </summary>
        private readonly IDeviceRibbonMenuBuilder _deviceRibbonMenuBuilder;

        private readonly IEditOperationCommands _editOperationCommands;

        private readonly IKeyboardShortcutRegistry _keyboardShortcutRegistry;

        private readonly IProjectService _projectService;

        private readonly IUserAccountService _userAccountService;

        /// <summary>
        /// Supplies the window title that ApplicationTitle reads through, and raises
        /// WindowTitleChanged when it changes.
        /// </summary>
        private readonly IDefaultTitleBarManager _titleBarManager;

        private readonly IWindowsManagerService _windowsManagerService;

        private readonly IDesktopFrameManager _desktopFrameManager;

        private readonly IDocumentsListMenuItemBuilder _documentsListMenuItemBuilder;

        private readonly IShowOptionDialogService _showOptionDialogService;

        private readonly IRibbonViewModelBuilder _ribbonViewModelBuilder;

        private bool _compareMenuItemEnabled;

        private bool _hasAdditionalMenus;
        private bool _isProjectAvailable;

        /// <summary>
        /// One-shot debounce timer for ribbon resizes; it is created in InitializeTimers and only
        /// runs after a size change at non-96 DPI.
        /// </summary>
        private DispatcherTimer _resizeTimer;

        /// <summary>
        /// Last ribbon control seen by OnRibbonSizeChanged; it stays null until a size change
        /// arrives at non-96 DPI, and the tick handler does nothing while it is null.
        /// </summary>
        private Ribbon _mainRibbon;

        private Visibility _startPageVisibility;
        private bool _isAdditionalFunctionsPopupOpen;

        #endregion

        #region Constructor

        /// <summary>
        /// Imported by the composition container. All dependencies are stored before the Initialize
        /// calls, because InitializeCommands reads DeviceCommands, and the event handlers wired in
        /// InitializeData use the stored services.
        /// </summary>
        [ImportingConstructor]
        public ShellViewModel(IUserAccountService userAccountService, IProjectManagementCommands projectManagementCommands,
            ShellLayoutViewModel layoutViewModel, IDefaultTitleBarManager titleBarManager, IWindowsManagerService windowsManagerService,
            IDeviceCommands deviceCommands, IDeviceRibbonMenuBuilder deviceRibbonMenuBuilder, IEditOperationCommands editOperationCommands,
            IProjectService projectService, IKeyboardShortcutRegistry keyboardShortcutRegistry, BackstageViewModel backstageViewModel,
            IDeviceCatalogueFilter deviceCatalogueFilter, IUserSettings userSettings, IUserSettingsExtension userSettingsExtension,
            IDesktopFrameManager desktopFrameManager, IDocumentsListMenuItemBuilder documentsListMenuItemBuilder, 
            IShowOptionDialogService showOptionDialogService,IRibbonViewModelBuilder ribbonViewModelBuilder)
        {
            _userAccountService = userAccountService;
            _projectService = projectService;
            _editOperationCommands = editOperationCommands;
            ProjectManagementCommands = projectManagementCommands;
            LayoutViewModel = layoutViewModel;
            DeviceCommands = deviceCommands;
            Backstage = backstageViewModel;
            _titleBarManager = titleBarManager;
            _windowsManagerService = windowsManagerService;
            _deviceRibbonMenuBuilder = deviceRibbonMenuBuilder;
            DeviceCatalogueFilter = deviceCatalogueFilter;
            _desktopFrameManager = desktopFrameManager;
            UserSettings = userSettings;
            UserSettingsExtensionObject = userSettingsExtension;
            _keyboardShortcutRegistry = keyboardShortcutRegistry;
            _documentsListMenuItemBuilder = documentsListMenuItemBuilder;
            _showOptionDialogService = showOptionDialogService;
            _ribbonViewModelBuilder = ribbonViewModelBuilder;
            
            // Commands come first, and none of them runs during construction, so the resize
            // command can refer to _resizeTimer before InitializeTimers creates it.
            InitializeCommands();
            InitializeRibbon();
            // Creates the compare collection and subscribes to project, title and device-menu
            // events; after this the instance stays reachable from those services.
            InitializeData();
            InitializeTimers();
        }

        #endregion

        #region RibbonAccess

        private void InitializeRibbon()
        {
            RibbonControl = _ribbonViewModelBuilder.CreateRibbonViewModel();
        }

        #endregion

        #region Timers

        private void InitializeTimers()
        {
            // A 200 ms interval means a burst of size changes produces a single tick 200 ms after
            // the last one.
            _resizeTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(200),
                IsEnabled = false
            };

            _resizeTimer.Tick += OnResizeTimerTick;
        }

        private void OnResizeTimerTick(object sender, EventArgs e)
        {
            // Disabling at the start of the tick makes the timer fire only once per restart.
            _resizeTimer.IsEnabled = false;

            if (_mainRibbon == null)
            {
                return;
            }

            // Only the last Group found in the ribbon is adjusted; with no groups the tick ends
            // without changes.
            var groups = _mainRibbon.FindChildControlsByType<Group>();
            Group lastGroup = groups.LastOrDefault();

            if (lastGroup == null)
            {
                return;
            }

            // Widens the group by one pixel (for example, an actual width of 120 becomes a fixed
            // 121), then synchronously runs the empty delegate at Render priority so the
            // dispatcher gets to that priority with the temporary width in place. Setting NaN
            // afterwards returns the group to automatic sizing, so the net effect is a forced
            // re-measure and no lasting width change.
            lastGroup.Width = lastGroup.ActualWidth + 1;
            lastGroup.Dispatcher.Invoke(DispatcherPriority.Render, _emptyDelegate);
            lastGroup.Width = double.NaN;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Set once in InitializeRibbon; GetRibbonTabGroup searches it for named tabs and groups.
        /// </summary>
        public RibbonControlViewModel RibbonControl { get; private set; }

        public Visibility StartPageVisibility
        {
            get { return _startPageVisibility; }
            set
            {
                _startPageVisibility = value;
                NotifyPropertyChanged(_startPageVisibilityArgs);
            }
        }

        public IDeviceCatalogueFilter DeviceCatalogueFilter { get; private set; }

        /// <summary>
        /// Every set raises a change notification, even when the value is unchanged. Unlike the
        /// other properties, it passes the property name as a string instead of cached arguments.
        /// </summary>
        public bool IsAdditionalFunctionsPopupOpen
        {
            get { return _isAdditionalFunctionsPopupOpen; }
            set
            {
                _isAdditionalFunctionsPopupOpen = value;
                NotifyPropertyChanged("IsAdditionalFunctionsPopupOpen");
            }
        }

        #region Ribbon operation Commands

        public ICommand AddFromListCommand { get; set; }

        #endregion

        /// <summary>
        /// Gets the application title.
        /// </summary>
        /// <value>The application title.</value>
        public string ApplicationTitle
        {
            // Read through to the title bar manager on every get, so UpdateTitle only has to raise
            // the notification for bindings to pick up the new text.
            get { return _titleBarManager.WindowTitle; }
        }

        /// <summary>
        /// Gets or sets the file backstage.
        /// </summary>
        /// <value>The file backstage.</value>
        public BackstageViewModel Backstage { get; set; }

        /// <summary>
        /// Gets or sets the back stage import from XML command.
        /// </summary>
        /// <value>The back stage import from XML command.</value>
        public ICommand BackstageImportFromXmlCommand { get; set; }

        /// <summary>
        /// Gets or sets the browse project file command.
        /// </summary>
        /// <value>The browse project file command.</value>
        public ICommand BrowseProjectFileCommand { get; set; }

        /// <summary>
        /// Gets or sets the browse project file for save command.
        /// </summary>
        /// <value>The browse project file for save command.</value>
        public ICommand BrowseProjectFileForSaveCommand { get; set; }

        /// <summary>
        /// Gets or sets the close project command.
        /// </summary>
        /// <value>The close project command.</value>
        public ICommand CloseProjectCommand { get; set; }

        /// <summary>
        /// Gets the command that opens the options dialog (the backstage's Options).
        /// </summary>
        public ICommand ShowOptionDialogCommand { get; private set; }

        /// <summary>
        /// Gets or sets the show documents list command.
        /// </summary>
        /// <value>The show documents list command.</value>
        public DelegateCommand ShowOpenedDocumentsListCommand { get; set; }

        /// <summary>
        /// Gets the compare menu item data collection.
        /// </summary>
        /// <value>The compare menu item data collection.</value>
        public AddRangeObservableCollection<MenuBuilderItem> CompareMenuItemDataCollection { get; private set; }

        /// <summary>
        /// Set by the device-menu handler from the compare menu item's Enabled flag; every set
        /// notifies, even when the value is unchanged.
        /// </summary>
        public bool CompareMenuItemEnabled
        {
            get { return _compareMenuItemEnabled; }
            set
            {
                _compareMenuItemEnabled = value;
                NotifyPropertyChanged(_compareMenuItemEnabledArgs);
            }
        }

        /// <summary>
        /// Gets or sets the index of the create document.
        /// </summary>
        /// <value>The index of the create document.</value>
        public int CreateDocumentIndex { get; set; }

        /// <summary>
        /// Gets the current user's role.
        /// </summary>
        /// <value>The current user's role.</value>
        public string CurrentUserRole
        {
            // Resolved from the current user on every read; bindings only refresh after
            // MainViewLoaded raises its notification.
            get { return GetCurrentUserRole(); }
        }

        /// <summary>
        /// Gets or sets the device commands.
        /// </summary>
        /// <value>The device commands.</value>
        public IDeviceCommands DeviceCommands { get; set; }

        /// <summary>
        /// Gets or sets the export to HTML command.
        /// </summary>
        /// <value>The export to HTML command.</value>
        public ICommand ExportToHtmlCommand { get; set; }

        /// <summary>
        /// Persisted by MonitorAutoScrollCommand right after it toggles the extension flag.
        /// </summary>
        public IUserSettings UserSettings { get; set; }

        public IUserSettingsExtension UserSettingsExtensionObject { get; set; }

        /// <summary>
        /// Gets or sets the MonitorAutoScrollCommand command.
        /// </summary>
        /// <value>The MonitorAutoScrollCommand command.</value>
        public ICommand MonitorAutoScrollCommand { get; set; }

        /// <summary>
        /// Mirrors the Enabled flag of the additional-functions menu item from the most recent
        /// DeviceMenuChanged event.
        /// </summary>
        public bool HasAdditionalMenus
        {
            get { return _hasAdditionalMenus; }
            set
            {
                _hasAdditionalMenus = value;
                NotifyPropertyChanged(_hasAdditionalMenusArgs);
            }
        }

        /// <summary>
        /// Copied from the project service each time the project state changes.
        /// </summary>
        public bool IsProjectAvailable
        {
            get { return _isProjectAvailable; }
            set
            {
                _isProjectAvailable = value;
                NotifyPropertyChanged(_isProjectAvailableArgs);
            }
        }

        /// <summary>
        /// Gets or sets the layout view model.
        /// </summary>
        /// <value>The layout view model.</value>
        public ShellLayoutViewModel LayoutViewModel { get; set; }

        /// <summary>
        /// Gets or sets the main view loaded command.
        /// </summary>
        /// <value>The main view loaded command.</value>
        public ICommand MainViewLoadedCommand { get; private set; }

        /// <summary>
        /// Gets or sets the project management commands.
        /// </summary>
        /// <value>The project management commands.</value>
        public IProjectManagementCommands ProjectManagementCommands { get; set; }

        /// <summary>
        /// Gets or sets the show help command.
        /// </summary>
        /// <value>The show help command.</value>
        public ICommand ShowHelper { get; set; }

        /// <summary>
        /// Gets or sets the window loaded command.
        /// </summary>
        /// <value>The window loaded command.</value>
        public ICommand WindowLoadedCommand { get; private set; }

        /// <summary>
        /// Gets or sets the ribbon size changed command.
        /// </summary>
        public ICommand RibbonSizeChangedCommand { get; private set; }

        /// <summary>
        /// Gets or sets the application menu open changed command.
        /// </summary>
        public ICommand ApplicationMenuOpenChangedCommand { get; private set; }

        /// <summary>
        /// Checked against the user account service on every read; no change notification is raised
        /// for it.
        /// </summary>
        public bool IsUserAccessingProjectInfoAllowed
        {
            get { return _userAccountService.IsOperationValid(UserAccountOperationEnum.UserAccessingProjectInfo); }
        }

        /// <summary>
        /// IRibbonAccessor implementation that exposes the same object as RibbonControl.
        /// </summary>
        public IRibbon Ribbon => RibbonControl;

        #endregion

        #region Event Handlers

        /// <summary>
        /// Replaces the compare menu's contents instead of merging them: the collection is cleared,
        /// then refilled with the new item's children, so stale entries never remain. The enabled
        /// flags are copied from the event arguments.
        /// </summary>
        public void OnDeviceRibbonMenuBuilderDeviceMenuChanged(object sender, DeviceMenuChangedEventArgs e)
        {
            HasAdditionalMenus = e.AdditionalFunctionsMenuItem.Enabled;
            CompareMenuItemDataCollection.Clear();
            CompareMenuItemDataCollection.AddRange(e.CompareMenuItem.Children);
            CompareMenuItemEnabled = e.CompareMenuItem.Enabled;
        }

        #endregion

        #region Command Handlers

        /// <summary>
        /// Closes the application menu first, then runs the close command only if it can execute.
        /// If the project service has no current project afterwards, it asks whether this instance
        /// should shut down.
        /// </summary>
        private void CloseProject(object parameter)
        {
            _windowsManagerService.CloseApplicationMenu();
            if (ProjectManagementCommands.CloseProjectCommand.CanExecute(null))
            {
                ProjectManagementCommands.CloseProjectCommand.Execute(null);

                if (_projectService.CurrentProject == null)
                {
                    CloseCurrentApplication();
                }
            }
        }

        /// <summary>
        /// Counts running processes with the same name and the same executable file path as this
        /// one. Index 1 exists only when there are at least two matches: with two instances running
        /// the array has two entries and the desktop frame shuts down normally, while a single
        /// instance gets null and the application stays open.
        /// </summary>
        private void CloseCurrentApplication()
        {
            Process[] processesByName = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
            string currentProcessPath = Process.GetCurrentProcess().MainModule.FileVersionInfo.FileName;
            Process anotherProcess = processesByName.Where(e => e.MainModule.FileVersionInfo.FileName == currentProcessPath)
                .ToArray().ElementAtOrDefault(1);

            if (anotherProcess != null)
            {
                _desktopFrameManager.Shutdown(DesktopShutdownReasons.UserNormal);
            }
        }

        private string GetCurrentUserRole()
        {
            // The role enum is turned into display text by the account service's Convert.
            UserRoleEnum userRole = _userAccountService.CurrentUser.UserRole;
            return _userAccountService.Convert(userRole);
        }

        /// <summary>
        /// Part of InitializeCommands; ExportToHtmlCommand is reused from DeviceCommands, not
        /// wrapped.
        /// </summary>
        private void InitializeRibbonHomeCommand()
        {
            InitializeBackstageCommand();
            InitializeRibbonCommand();
        }

        private void InitializeBackstageCommand()
        {
            ExportToHtmlCommand = DeviceCommands.ExportToHtml;
        }

        private void InitializeRibbonCommand()
        {
            ShowHelper = new DelegateCommand(ShowHelp);
        }

        /// <summary>
        /// The collection is created before DeviceMenuChanged is subscribed, so the handler's Clear
        /// and AddRange always have a collection to work on.
        /// </summary>
        private void InitializeData()
        {
            _projectService.Events.ProjectStateChanged += OnProjectStateChanged;
            _titleBarManager.WindowTitleChanged += OnWindowTitleService_TitleChanged;
            
            CompareMenuItemDataCollection = new AddRangeObservableCollection<MenuBuilderItem>();

            _deviceRibbonMenuBuilder.DeviceMenuChanged += OnDeviceRibbonMenuBuilderDeviceMenuChanged;
        }

        /// <summary>
        /// Initializes the command data.
        /// </summary>
        private void InitializeCommands()
        {
            // Flips the auto-scroll flag for the monitor view and saves the user settings straight
            // away, so the choice is persisted on every toggle.
            MonitorAutoScrollCommand = new DelegateCommand(() =>
            {
                UserSettingsExtensionObject.EncapsulationIsAllowAutoScrollForMonitorView =
                    !UserSettingsExtensionObject.EncapsulationIsAllowAutoScrollForMonitorView;
                UserSettings.Save();
            });

            MainViewLoadedCommand = new DelegateCommand(MainViewLoaded);
            WindowLoadedCommand = new SimpleCommand<object, EventToCommandArgs>(WindowLoaded);
            CloseProjectCommand = new SimpleCommand<object, object>(CloseProject);
            // Reuses the device import command as is, so its CanExecute state comes from
            // DeviceCommands.
            BackstageImportFromXmlCommand = DeviceCommands.ImportFromFile;
            ShowOpenedDocumentsListCommand = new DelegateCommand(ShowOpenedDocumentsList);
            ShowOptionDialogCommand = new DelegateCommand(ShowOptionDialog);
            RibbonSizeChangedCommand = new SimpleCommand<object, EventToCommandArgs>(OnRibbonSizeChanged);
            ApplicationMenuOpenChangedCommand = new DelegateCommand<object>(OnApplicationMenuOpenChanged);
            
            InitializeRibbonHomeCommand();
        }

        /// <summary>
        /// Reads the non-public static SystemParameters.Dpi property through reflection. At exactly
        /// 96 the method returns before remembering the ribbon or starting the timer, so the width
        /// nudge happens only at other DPI settings.
        /// </summary>
        private void OnRibbonSizeChanged(EventToCommandArgs obj)
        {
            var dpi = (int)typeof(SystemParameters)
                .GetProperty("Dpi", BindingFlags.NonPublic | BindingFlags.Static)
                .GetValue(null, null);

            if (dpi == 96)
            {
                return;
            }

            // A sender that is not a Ribbon leaves the last stored ribbon in place rather than
            // clearing it.
            var mainRibbon = obj.Sender as Ribbon;

            if (mainRibbon != null)
            {
                _mainRibbon = mainRibbon;
            }

            // Stop followed by Start restarts the 200 ms interval, so each further size change
            // pushes the tick back.
            _resizeTimer.IsEnabled = true;
            _resizeTimer.Stop();
            _resizeTimer.Start();
        }

        /// <summary>
        /// Casts the parameter and its sender directly, so it expects EventToCommandArgs whose
        /// Sender is a Ribbon. Floating windows are hidden while the application menu is open and
        /// shown again when it closes.
        /// </summary>
        private void OnApplicationMenuOpenChanged(object obj)
        {
            var eventArgs = (EventToCommandArgs)obj;
            var ribbon = (Ribbon) eventArgs.Sender;

            if (ribbon.IsApplicationMenuOpen)
            {
                _windowsManagerService.HideAllFloatingWindows();
            }
            else
            {
                _windowsManagerService.ShowAllFloatingWindows();
            }
        }

        private void ShowOpenedDocumentsList()
        {
            _documentsListMenuItemBuilder.ShowDocumentsListMenuItem();
        }

        /// <summary>
        /// The application menu is closed before the options dialog opens on its General page.
        /// </summary>
        private void ShowOptionDialog()
        {
            _windowsManagerService.CloseApplicationMenu();
            _showOptionDialogService.Show(OptionDialogPageType.General);
        }

        /// <summary>
        /// Raised once the main view has loaded, so bindings to CurrentUserRole re-read the role
        /// text.
        /// </summary>
        private void MainViewLoaded()
        {
            NotifyPropertyChanged(_currentUserRoleArgs);
        }

        /// <summary>
        /// Uses reflection to set InputManager's non-public _mostRecentInputDevice field to the
        /// primary keyboard device.
        /// </summary>
        private void SetKeyboardAsPrimaryInputDevice()
        {
            (typeof(InputManager)
                .GetMember("_mostRecentInputDevice", MemberTypes.Field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic)[0]
                as FieldInfo)
                .SetValue(InputManager.Current, InputManager.Current.PrimaryKeyboardDevice);
        }

        /// <summary>
        /// Only switches CanGoToStartView off when a project becomes available; this handler never
        /// switches it back on.
        /// </summary>
        private void OnProjectStateChanged(object sender)
        {
            IsProjectAvailable = _projectService.IsProjectAvailable;
            // With a project open, closing the backstage returns to the main view, not the start view.
            if (IsProjectAvailable)
            {
                _windowsManagerService.CanGoToStartView = false;
            }
        }

        private void OnWindowTitleService_TitleChanged(object sender, EventArgs e)
        {
            UpdateTitle();
        }

        private void ShowHelp()
        {
            // Chooses one of three help routes: the start-page topic while the start view is
            // visible, the WPF Help command while the application menu is open, and the general
            // topic otherwise.
            if (ServiceLocator.Current.GetInstance<IStartupWorkflow>().IsStartViewVisible)
            {
                ServiceLocator.Current.GetInstance<IOnlineHelpManager>().ShowHelpTopic(HelpTopic.StartPage.ToString());
            }
            else
            {
                if (_windowsManagerService.DockSiteHelper.IsApplicationMenuOpen)
                {
                    ApplicationCommands.Help.Execute(null, null);
                }
                else
                {
                    ServiceLocator.Current.GetInstance<IOnlineHelpManager>().ShowHelpTopic(HelpTopic.General.ToString());
                }
            }
        }

        private void UpdateTitle()
        {
            NotifyPropertyChanged(_applicationTitleArgs);
        }

        /// <summary>
        /// The sender is cast with as, so mainView is null if the sender is not a Window. Any edit
        /// command not found in the ribbon is registered as null.
        /// </summary>
        private void WindowLoaded(EventToCommandArgs obj)
        {
            ICommand copyNodeCommand;
            ICommand cutNodeCommand;
            ICommand pasteNodeCommand;

            GetEditNodeCommands(out copyNodeCommand, out cutNodeCommand, out pasteNodeCommand);

            var mainView = obj.Sender as Window;

            // Ctrl+C, Ctrl+X and Ctrl+V go to the DEVICE/Edit ribbon buttons, and Ctrl+S to the
            // project save command.
            _keyboardShortcutRegistry.RegisterShortcut(mainView, new KeyGesture(Key.C, ModifierKeys.Control), copyNodeCommand);
            _keyboardShortcutRegistry.RegisterShortcut(mainView, new KeyGesture(Key.X, ModifierKeys.Control), cutNodeCommand);
            _keyboardShortcutRegistry.RegisterShortcut(mainView, new KeyGesture(Key.V, ModifierKeys.Control), pasteNodeCommand);
            _keyboardShortcutRegistry.RegisterShortcut(mainView, new KeyGesture(Key.S, ModifierKeys.Control), ProjectManagementCommands.SaveProjectCommand);

            // Gives the backstage a reference back to this view model once the window has loaded.
            Backstage.ShellViewModel = this;
        }

        /// <summary>
        /// Looks up the three buttons by name in the DEVICE tab's Edit group; each out value is
        /// null if the tab, the group or the button cannot be found.
        /// </summary>
        private void GetEditNodeCommands(out ICommand copyNodeCommand, out ICommand cutNodeCommand, out ICommand pasteNodeCommand)
        {
            RibbonGroupViewModel tabGroup = GetRibbonTabGroup("DEVICE", "Edit");

            copyNodeCommand = GetRibbonCommand(tabGroup, "CopySelectedNode");
            cutNodeCommand = GetRibbonCommand(tabGroup, "CutSelectedNode");
            pasteNodeCommand = GetRibbonCommand(tabGroup, "PastSelectedNode");
        }

        /// <summary>
        /// Matches the item name case-insensitively and returns null when the group is null, no
        /// item matches, or the match is not a RibbonButtonViewModel.
        /// </summary>
        private ICommand GetRibbonCommand(RibbonGroupViewModel tabGroup, string commandName)
        {
            if (tabGroup == null)
            {
                return null;
            }

            var button =
                tabGroup.GroupItems.FirstOrDefault(x => x.Name.Equals(commandName, StringComparison.OrdinalIgnoreCase))
                    as RibbonButtonViewModel;

            if (button == null)
            {
                return null;
            }

            return button.Command;
        }

        /// <summary>
        /// Returns the first tab and then the first group matched case-insensitively by name, or
        /// null at any missing step, including when RibbonControl has not been built.
        /// </summary>
        private RibbonGroupViewModel GetRibbonTabGroup(string tabName, string groupName)
        {
            if (RibbonControl == null)
            {
                return null;
            }

            RibbonTabViewModel tab = RibbonControl.Tabs.FirstOrDefault(item => item.Name.Equals(tabName, StringComparison.OrdinalIgnoreCase));

            if (tab == null)
            {
                return null;
            }

            return tab.Groups.FirstOrDefault(item => item.Name.Equals(groupName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Shows the contextual ribbon tab groups.
        /// </summary>
        public void ShowContextualRibbonTabGroups()
        {
            // Resolves the main view from the service locator on every call; a null result skips
            // the call.
            var mainView = ServiceLocator.Current.GetInstance<IMainView>();

            if (mainView != null)
            {
                mainView.ShowContextualRibbonTabGroups();
            }
        }

        /// <summary>
        /// Hides the contextual ribbon tab groups.
        /// </summary>
        public void HideContextualRibbonTabGroups()
        {
            // Mirrors ShowContextualRibbonTabGroups, resolving the main view on each call and
            // skipping a null result.
            var mainView = ServiceLocator.Current.GetInstance<IMainView>();

            if (mainView != null)
            {
                mainView.HideContextualRibbonTabGroups();
            }
        }

        #endregion

    }
}
