namespace MelmeNix.Application.WindowsManagement.Service.Launch
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using CommonServiceLocator;
    using Microsoft.Practices.Prism.Regions;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Utility;
    using MelmeNix.Application.PersistencyControl;
    using MelmeNix.Application.Services;
    using MelmeNix.Application.WindowsManagement.ViewModel;
    using MelmeNix.Application.WindowsManagement.Views;
    using MelmeNix.Runtime;

    /// <summary>
    /// The startup sequence that the launcher runs once the application is composed: it shows the
    /// shell window, logs the user in, starts the FDT runtime, then shows the start view when the user setting asks for it
    /// (else the main view), or the main view when the command line names a project to open, a file to import or a new project.
    /// </summary>
    [Export(typeof(IStartupWorkflow))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class StartupWorkflow : IStartupWorkflow
    {
        #region Fields

        private readonly IBaseAppServiceRegister _baseAppServiceRegister;
        private readonly IDesktopFrameManager _desktopFrameManager;
        private readonly IShellContentController _shellContentController;
        private readonly ICommandLineArgsManager _commandLineArgsManager;
        private readonly IRegionManager _regionManager;

        private ShellWindow _shellWindow;

        #endregion Fields

        #region Constructors

        [ImportingConstructor]
        public StartupWorkflow(IBaseAppServiceRegister baseAppServiceRegister, IDesktopFrameManager desktopFrameManager,
            IShellContentController shellContentController, ICommandLineArgsManager commandLineArgsManager,
            IRegionManager regionManager)
        {
            _baseAppServiceRegister = baseAppServiceRegister;
            _desktopFrameManager = desktopFrameManager;
            _shellContentController = shellContentController;
            _commandLineArgsManager = commandLineArgsManager;
            _regionManager = regionManager;
        }

        #endregion Constructors

        #region Events

        public event EventHandler StartPageLaunched = (_, __) => { };

        public event EventHandler OnMainViewLaunched = (_, __) => { };

        #endregion Events

        #region Properties

        /// <summary>
        /// Read from the start view's container, which the backstage's back button also shows.
        /// </summary>
        public bool IsStartViewVisible
        {
            get
            {
                var startViewContainer = _shellContentController.StartViewContainer;
                return startViewContainer != null && startViewContainer.Visibility == Visibility.Visible;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Creates the shell window with both views hidden, gives it the region manager that the
        /// views' regions register with, hands it to the desktop frame manager and shows it.
        /// </summary>
        public void Initialize()
        {
            // The shell window's view model builds the ribbon from the main view's tool windows,
            // which the main view hands to the windows manager when it is made: it is made first.
            ServiceLocator.Current.GetInstance<IMainView>();
            _shellWindow = new ShellWindow();
            RegionManager.SetRegionManager(_shellWindow, _regionManager);
            _shellContentController.RegisterShellContainer(_shellWindow.StartViewContainer, _shellWindow.MainViewContainer);
            _shellContentController.HideStartView();
            _shellContentController.HideMainView();
            _desktopFrameManager.StartDesktop(new MainWindow(_shellWindow), _commandLineArgsManager.CommandLineArgs);
        }

        /// <summary>
        /// Logs the user in, starts the FDT runtime and checks the device catalogue, then opens what the command line asks for, or
        /// the start view when the user setting asks for it, else the main view.
        /// </summary>
        public void DoWorkflow(bool firstTimeRunning)
        {
            // Without a login (role data corrupt, or the role not active) the user works as viewer.
            // The first start restores the role data and logs nobody in: the login then runs again
            // on the restored data.
            var loginService = ServiceLocator.Current.GetInstance<ILoginService>();
            if (!loginService.DoLogin()
                || (ServiceLocator.Current.GetInstance<IUserAccountService>().CurrentUser.UserRole == UserRoleEnum.None && !loginService.DoLogin()))
            {
                ServiceLocator.Current.GetInstance<IUserAccountServiceAdministration>().LogIn(new UserInformation
                {
                    UserName = UserRoleEnum.Viewer.ToString(),
                    UserRole = UserRoleEnum.Viewer,
                    OperationPhase = OperationPhaseEnum.Normal
                });
            }

            _baseAppServiceRegister.RegisterServices(firstTimeRunning);
            ServiceLocator.Current.GetInstance<ICatalogueUpdateService>().Update();

            var commandLineArgs = _commandLineArgsManager.CommandLineArgs;
            var projectOperationService = ServiceLocator.Current.GetInstance<IProjectOperationService>();
            if (!string.IsNullOrEmpty(commandLineArgs.ProjectFileToBeOpened))
            {
                projectOperationService.OpenProjectFromCommandLine();
            }
            else if (!string.IsNullOrEmpty(commandLineArgs.XmlFileToBeImported))
            {
                projectOperationService.ImportProjectFromCommandLine();
            }
            else if (commandLineArgs.New)
            {
                projectOperationService.CreateNewProjectFromCommandLine();
            }
            else if (ServiceLocator.Current.GetInstance<IUserSettings>().IsShowStartScreen)
            {
                ShowStartPage();
            }
            else
            {
                ShowMainView();
            }
        }

        public void ShowStartPage()
        {
            _shellContentController.HideMainView();
            _shellContentController.ShowStartView();
            CheckStartViewBorder();
            StartPageLaunched(this, EventArgs.Empty);
        }

        public void ShowMainView()
        {
            _shellContentController.HideStartView();
            _shellContentController.ShowMainView();
            CheckStartViewBorder();
            OnMainViewLaunched(this, EventArgs.Empty);
        }

        /// <summary>
        /// Creates the main view's content while the start view shows, so that switching to it
        /// later is quick; the main view stays hidden.
        /// </summary>
        public void WarmupMainView()
        {
            if (IsStartViewVisible)
            {
                _shellContentController.InitializeMainViewContent();
            }
        }

        /// <summary>
        /// The shell shows the start page's frame while the start view is visible, and hides it
        /// with the main view.
        /// </summary>
        public void CheckStartViewBorder()
        {
            var shellViewModel = _shellWindow == null ? null : _shellWindow.DataContext as ShellViewModel;
            if (shellViewModel != null)
            {
                shellViewModel.StartPageVisibility = IsStartViewVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion Methods
    }
}
