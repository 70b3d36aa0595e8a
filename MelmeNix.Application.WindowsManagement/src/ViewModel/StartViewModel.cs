/*
 * View model for the start page shown before the main view. On its first load it fills
 * RecentProjects from the recent service, and fills ProjectTemplateInfos with two fixed entries
 * (empty project and import from XML) followed by templates reported by a background scan. Each
 * recent-project command and each scanned-template command is wrapped so that it first closes the
 * application menu and switches to the main view. Opening a project goes through the backstage
 * menu; if MainViewLoadedEvent has not yet arrived, the request is remembered and carried out when
 * it does. It is a non-shared part, so every import gets its own lists and flags.
 */
namespace MelmeNix.Application.WindowsManagement.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.IO;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Cinch;
    using Microsoft.Expression.Interactivity.Core;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using CommonServiceLocator;
    using MEFedMVVM.ViewModelLocator;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Utility;
    using MelmeNix.Application.PersistencyControl;
    using MelmeNix.Application.Resources.Ui;
    using MelmeNix.Application.Services;
    using MelmeNix.Application.UiAutomation;
    using AutomationId = MelmeNix.Application.UiAutomation.AutomationId;
    using MelmeNix.Application.WindowsManagement.Views;
    using MelmeNix.Runtime;
    using static MelmeNix.Runtime.ApplicationLogger;

    [ExportViewModel("StartViewModel")]
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class StartViewModel : ViewModelBase
    {
        #region Fields   
        
        /// <summary>
        /// Built once from the property expression, so the name in the change notification follows
        /// the property.
        /// </summary>
        private static readonly PropertyChangedEventArgs _hasNoRecentProjectEventArgs = ObservableHelper.CreateArgs<StartViewModel>(args => args.HasNoRecentProject);
        /// <summary>
        /// Closes the application menu; it is registered first in every composite built by the
        /// single-argument GetCompositeCommand.
        /// </summary>
        private readonly ICommand _closeAppMenuCommand;  
        private readonly IProjectManagementCommands _projectManagementCommands;
        private readonly IUserAccountService _userAccountService;
        private readonly IWindowsManagerService _windowsManagerService;
        /// <summary>
        /// Set when OpenBackStagePage runs before the main view has loaded; Window_Loaded acts on
        /// it and clears it.
        /// </summary>
        private bool _needOpenBackstage;
        /// <summary>
        /// Makes StartViewLoaded fill the lists only once, even when the view raises Loaded again.
        /// </summary>
        private bool _isLoaded;
        private bool _isMainviewLoaded;
        private bool _hasNoRecentProject;
        private IDesktopFrameManager _desktopFrameManager;
        private ICursorStateService _cursorStateService;
        private IRecentService _recentService;

        #endregion Fields      

        #region Constructors

        [ImportingConstructor]
        public StartViewModel(
            IUserAccountService userAccountService,
            IRegionManager regionManager,
            IRecentService recentService,
            IWindowsManagerService windowsManagerService,
            IEventAggregator eventAggregator,
            IProjectManagementCommands projectManagementCommands,
            IDesktopFrameManager desktopFrameManager,
            ICursorStateService cursorStateService)
        {
            _desktopFrameManager = desktopFrameManager;
            _userAccountService = userAccountService;
            _projectManagementCommands = projectManagementCommands;
            _recentService = recentService;
            ImportFromXml = new SimpleCommand<object, object>(CanImportFromXml, ImportAndOpenMainView);
            _closeAppMenuCommand = new SimpleCommand<object, object>(CloseBackstagePage); 
            RecentProjects = new ObservableCollection<IRecentProjectInfo>();
            OpenProject = new ActionCommand(OpenBackStagePage);
            this.RegionManager = regionManager;
            _windowsManagerService = windowsManagerService;
            // Subscribing in the constructor lets _isMainviewLoaded follow the main view from the
            // moment this instance exists.
            eventAggregator.GetEvent<MainViewLoadedEvent>().Subscribe(Window_Loaded); 
            _cursorStateService = cursorStateService;
            this.KeyDownCommand = new SimpleCommand<object, EventToCommandArgs>(this.KeyDownCommandExecute);
            ProjectTemplateInfos = new ObservableCollection<IProjectTemplateInfo>();
        }

        #endregion Constructors

        #region Methods
        /// <summary>
        /// Only Enter on a ListBoxItem whose DataContext is a recent project runs that project's
        /// command; every other key or source is ignored.
        /// </summary>
        private void KeyDownCommandExecute(EventToCommandArgs obj)
        {
            var e = obj.EventArgs as KeyEventArgs;
            if (e == null)
            {
                return;
            }

            if (e.Key != Key.Return)
            {
                return;
            }

            var o = e.OriginalSource as ListBoxItem;
            if (o == null)
            {
                return;
            }

            var recentProject = o.DataContext as IRecentProjectInfo;

            if (recentProject == null)
            {
                return;
            }

            // Folder and file name are joined, for example "Projects" and "Plant.prj" give
            // "Projects\Plant.prj", and the result is passed as the command parameter.
            var parameter = Path.Combine(recentProject.ProjectFilePath, recentProject.ProjectName);
            var eventArg = new EventToCommandArgs(o, null, parameter, obj.EventArgs);

            // After the first load this is the composite from StartViewLoaded, so Enter also
            // closes the menu and switches to the main view.
            recentProject.Command.Execute(eventArg);
        }

        private bool CanImportFromXml(object obj)
        {
            return _projectManagementCommands.ImportFromXmlCommand.CanExecute(null);
        }

        private void ImportAndOpenMainView(object obj)
        {
            _projectManagementCommands.ImportFromXmlCommand.Execute(true);
        } 

        private string GetCurrentUserRole()
        {
            var role = _userAccountService.CurrentUser.UserRole;
            return _userAccountService.Convert(role);
        }

        private void OpenBackStagePage()
        {
            // The whole sequence runs under the waiting cursor; SwitchToMain wraps its own work
            // the same way.
            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                _desktopFrameManager.MainWindow.Window.Focus();
                // The main view is requested first; the backstage opens here only if the main view
                // has already reported loaded.
                this.SwitchToMain(null);
                if (_isMainviewLoaded)
                {
                    _windowsManagerService.OpenApplicationMenu(BackstageTabs.RecentProject);
                }
                else
                {
                    // Window mainview is loaded with andbefore backstage, anticipated _startManager.IsMainViewAlreadyLoaded had been set into true,
                    // but backstage should be opned after mainview load action finished, otherwise mouse click message maybe eaten by datawindows popuped by mainview load handler.
                    // Here is to record the intent of open backstage with and before mainview load, and handle intent after mainview actually loaded.
                    _needOpenBackstage = true;
                }
            });
        }
        
        /// <summary>
        /// The parameter is ignored; the object argument lets the method be used directly by
        /// ActionCommand.
        /// </summary>
        private void SwitchToMain(object param)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                var startupWorkflow = ServiceLocator.Current.GetInstance<IStartupWorkflow>();
                startupWorkflow.ShowMainView();
            });
        }

        /// <summary>
        /// Method set as listener for IEventAggregator MainViewLoadedEvent.
        /// </summary>
        /// <param name="args"></param>
        private void Window_Loaded(EventArgs args)
        {
            // The flag stays set afterwards, so later OpenBackStagePage calls open the menu
            // immediately.
            _isMainviewLoaded = true;

            if (_needOpenBackstage)
            {
                _windowsManagerService.OpenApplicationMenu(BackstageTabs.RecentProject);
                _needOpenBackstage = false;
            }
        }

        private void CloseBackstagePage(object parameter)
        {
            _windowsManagerService.CloseApplicationMenu();
        }

        /// <summary>
        /// Prism's CompositeCommand runs its commands in registration order: close the menu, switch
        /// to the main view, then the original command. It can execute only when all of them can.
        /// </summary>
        private ICommand GetCompositeCommand(ICommand command)
        {
            var postCommand = new CompositeCommand();

            postCommand.RegisterCommand(_closeAppMenuCommand);

            // Deactive Welcome view and Show Main view.
            postCommand.RegisterCommand(new ActionCommand(SwitchToMain));

            postCommand.RegisterCommand(command);
            return postCommand;
        }

        /// <summary>
        /// Registers the pre-commands, then the target, then the post-commands; a null list is
        /// skipped.
        /// </summary>
        private ICommand GetCompositeCommand(IEnumerable<ICommand> preCommands, ICommand targetCommand, IEnumerable<ICommand> postCommands)
        {
            var compositeCommand = new CompositeCommand();

            if (preCommands != null)
            {
                foreach (var command in preCommands)
                {
                    compositeCommand.RegisterCommand(command);
                }
            }

            compositeCommand.RegisterCommand(targetCommand);

            if (postCommands != null)
            {
                foreach (var command in postCommands)
                {
                    compositeCommand.RegisterCommand(command);
                }
            }
            return compositeCommand;
        }

        private void CreateConstantProjectTemplates()
        {
            var projectTemplateScanningService = ServiceLocator.Current.GetInstance<IProjectTemplateScanningService>();
            // The empty-project entry uses NewEmptyProject, which switches to the main view
            // itself, so it is not wrapped in a composite.
            var emptyProjectTemplateInfo = projectTemplateScanningService.CreateConstantProjectTemplate(ApplicationResource.StartView_Text_EmptyProject, NewEmptyProject, null, true);
            emptyProjectTemplateInfo.AutomationId = AutomationId.StartPage.StartPageElements.NewButton;

            ProjectTemplateInfos.Add(emptyProjectTemplateInfo);

            // This image uri is currently hardcoded. if other place also use it, please consider to put the uri into resource file. 
            const string xmlImportTemplateImageUri =
                "/MelmeNix.Application.Resources;component/Images/Image32/XML_import_template_normal.png";

            // The import entry uses ImportFromXml, whose availability follows the
            // project-management import command.
            var importFromXmlProjectTemplate = projectTemplateScanningService.CreateConstantProjectTemplate(
                                               ApplicationResource.StartView_Text_ImportFromXml,
                                               ImportFromXml,
                                               xmlImportTemplateImageUri,
                                               false);
            importFromXmlProjectTemplate.AutomationId = AutomationId.StartPage.StartPageElements.ImportButton;

            ProjectTemplateInfos.Add(importFromXmlProjectTemplate);
        }

        private void StartScanningProjectTemplates()
        {
            // The task is not awaited; results come back only through
            // ProjectTemplateFoundCallback, possibly on a worker thread.
            var task = Task.Run(() =>
            {
                ServiceLocator.Current.GetInstance<IProjectTemplateScanningService>()
                                            .ScanProjectTemplates(ProjectTemplateFoundCallback);
            });
        }

        // This callback may be called from worker thread which is started by method StartScanningProjectTemplates.
        private void ProjectTemplateFoundCallback(IProjectTemplateInfo projectTemplateInfo)
        {
            if (projectTemplateInfo == null)
            {
                return;
            }

            // Wraps the template's own command so that opening it also closes the menu and
            // switches to the main view.
            var compositeCommand = GetCompositeCommand(projectTemplateInfo.OpenProjectTemplateCommand);

            projectTemplateInfo.OpenProjectTemplateCommand = compositeCommand;
            // The count is read before this template is added. With only the two fixed entries in
            // the list, the suffix is "2".
            int templateCount = ProjectTemplateInfos.Count;
            projectTemplateInfo.AutomationId = AutomationId.ProjectTemplate.ProjectTemplateElements.ProjectTemplatePrefix + templateCount.ToString(CultureInfo.InvariantCulture);

            var dispatcher = ServiceLocator.Current.GetInstance<IDesktopFrameManager>().CurrentDispatcher;

            // The collection is bound to the UI, so it is changed on the dispatcher thread:
            // directly when already there, otherwise through a queued BeginInvoke.
            if (dispatcher.CheckAccess())
            {
                ProjectTemplateInfos.Add(projectTemplateInfo);
            }
            else
            {
                dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        ProjectTemplateInfos.Add(projectTemplateInfo);
                    }));
            }
        }

        /// <summary>
        /// Clears CanGoToStartView only when all three hold: it is currently set, the application
        /// menu is closed, and the start view is not visible.
        /// </summary>
        private void BrowseProjectTemplatePostAction()
        {
            if (_windowsManagerService.CanGoToStartView
                && !_windowsManagerService.DockSiteHelper.IsApplicationMenuOpen
                && !ServiceLocator.Current.GetInstance<IStartupWorkflow>().IsStartViewVisible)
            {
                _windowsManagerService.CanGoToStartView = false;
            }
        }

        #endregion Methods

        public string CurrentUserRole
        {
            // Computed on every read; StartViewLoaded raises a change for it on each load, so the
            // shown role follows the current user.
            get { return GetCurrentUserRole(); }
        }

        public bool HasNoRecentProject
        {
            get
            {
                return _hasNoRecentProject;
            }
            set
            {
                _hasNoRecentProject = value;
                NotifyPropertyChanged(_hasNoRecentProjectEventArgs);
            }
        }

        public ICommand ImportFromXml { get; set; }

        public ICommand LoadedCommand
        {
            // A new DelegateCommand is created on every read of the property.
            get { return new DelegateCommand<EventToCommandArgs>(this.StartViewLoaded); }
        }

        #region Command   
        
        public ICommand NewEmptyProject
        {
            get 
            {
                // Creates the project through the shared command and then switches to the main
                // view, in that order.
                return new DelegateCommand(() =>
                {
                    _projectManagementCommands.CreateNewProjectCommand.Execute(null);
                    SwitchToMain(null);
                });
            }
        }

        public ICommand OpenProject { get; set; }
        public ICommand KeyDownCommand { get; set; }

        #endregion Command
        #region Properties

        #region Genetral        

        /// <summary>
        /// List of numerous recentely opening FDT projects.
        /// </summary>
        public ObservableCollection<IRecentProjectInfo> RecentProjects { get; private set; }

        /// <summary>
        /// List of all project templates.
        /// </summary>
        public ObservableCollection<IProjectTemplateInfo> ProjectTemplateInfos { get; private set; }

        #endregion Genetral        

        #region Infrastructure        

        public IRegionManager RegionManager { get; private set; }
        #endregion Infrastructure        

        #endregion Properties

        #region Commands

        /// <summary>
        /// The role notification comes before the guard so it refreshes on every load, while the
        /// lists are filled only on the first.
        /// </summary>
        private void StartViewLoaded(EventToCommandArgs args)
        {
            NotifyPropertyChanged("CurrentUserRole");

            if (_isLoaded)
            {
                return;
            }  
                        
            _isLoaded = true;

            // GetRecentProjects is called twice; the flag comes from the first call's count and
            // the list from the second.
            HasNoRecentProject = _recentService.GetRecentProjects().Count == 0;

            RecentProjects.AddRange(_recentService.GetRecentProjects());

            foreach (var item in this.RecentProjects)
            {
                // Each recent project's command is replaced by a composite that also closes the
                // menu and switches to the main view.
                item.Command = GetCompositeCommand(item.Command);
            }

            // Create the product project templates.
            this.CreateConstantProjectTemplates();

            // Start to scan the product project templates: It will scan the specified directory where project templates are,
            // each found template is reported to the 'ProjectTemplateFoundCallback()' method. 
            this.StartScanningProjectTemplates();

            // If the sender is not a FrameworkElement, the lists are already filled but the help
            // notification and startup workflow steps are skipped.
            var sender = args.Sender as FrameworkElement;
                        
            if (sender == null)
            {
                return;
            }

            var onlineHelpManager = ServiceLocator.Current.GetInstance<IOnlineHelpManager>();

            onlineHelpManager.NotifyFocusedElement(sender);

            var startupWorkflow = ServiceLocator.Current.GetInstance<IStartupWorkflow>();

            // Checks the start view border and then warms up the main view, once, during the first
            // load.
            startupWorkflow.CheckStartViewBorder();
            startupWorkflow.WarmupMainView();
        }

        public ICommand ProjectTemplatesViewChangedCommand
        {
            get { return new DelegateCommand<EventToCommandArgs>(this.ProjectTemplatesViewChanged); }
        }
              
        private void ProjectTemplatesViewChanged(object args)
        {
        }

        #endregion Commands
    }
}
