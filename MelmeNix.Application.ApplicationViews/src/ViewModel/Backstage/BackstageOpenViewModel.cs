/*
 * Backs the backstage Open page with three observable lists: recent projects, recent folders, and
 * a one-entry current folder taken from the top of the recent folders. Change events from the
 * recent service or the project management actions, and project save and close events, rebuild all
 * three lists through UpdateRecentProjects; opening a project only makes the current folder
 * section visible. Every recent project's command is wrapped so that it first closes the
 * application menu under a wait cursor and then runs the project's own command. Folder entries
 * open their folder through the project management Open action.
 */
namespace MelmeNix.Application.ApplicationViews.ViewModel.Backstage
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Cinch;

    using DevExpress.Xpf.Editors.Helpers;

    using MEFedMVVM.ViewModelLocator;

    using Microsoft.Practices.Prism.Commands;

    using MelmeNix.Application.ApplicationViews.Model;
    using MelmeNix.Application.ApplicationViews.ServiceInterface;
    using MelmeNix.Application.FoundationObjects.Actions;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Utility;
    using MelmeNix.Application.Services;

    [ExportViewModel("BackstageOpenModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class BackstageOpenViewModel : ViewModelBase
    {
        #region readonly fields

        private readonly IWindowsManagerService _windowsManagerService;
        private readonly ICommand _closeAppMenuCommand;

        private readonly IProjectManagementActions _projectManagementActions;
        private readonly IRecentService _recentService;

        private readonly IProjectService _projectService;

        private readonly IFilePathFormatProvider _filePathFormatProvider;

        private readonly ICursorStateService _cursorStateService;

        private readonly PropertyChangedEventArgs _currentFolderVisibilityArgs = ObservableHelper.CreateArgs<BackstageOpenViewModel>(args => args.CurrentFolderVisibility);

        private readonly static PropertyChangedEventArgs _hasNoRecentProjectEventArgs = ObservableHelper.CreateArgs<BackstageOpenViewModel>(args => args.HasNoRecentProject);

        private readonly PropertyChangedEventArgs _selectedRecentProjectArgs = ObservableHelper.CreateArgs<BackstageOpenViewModel>(args => args.SelectedRecentProject);

        private readonly PropertyChangedEventArgs _selectedCurrentProjectFolderArgs = ObservableHelper.CreateArgs<BackstageOpenViewModel>(args => args.SelectedCurrentProjectFolder);

        private readonly PropertyChangedEventArgs _selectedRecentProjectFolderArgs = ObservableHelper.CreateArgs<BackstageOpenViewModel>(args => args.SelectedRecentProjectFolder);

        #endregion readonly fields

        #region fields

        private Visibility _currentFolderVisibility;

        private RecentProjectInfo _selectedRecentProject;

        private ProjectFolderInfo _selectedCurrentProjectFolder;
        private ProjectFolderInfo _selectedRecentProjectFolder;

        private bool _hasNoRecentProject;

        #endregion fields

        #region ctor

        /// <summary>
        /// The order of steps matters: the collections must exist before UpdateRecentProjects
        /// clears and fills them, and _closeAppMenuCommand must be built before
        /// UpdateRecentProjects wraps each recent project's command with it. Two separate sources
        /// raise RecentProjectsChanged into the same handler, and each of them triggers a full
        /// rebuild.
        /// </summary>
        [ImportingConstructor]
        public BackstageOpenViewModel(
            IProjectManagementActions projectManagementActions,
            IWindowsManagerService windowsManagerService,
            IProjectManagementCommands projectManagementCommands,
            IProjectService projectService,
            IFilePathFormatProvider filePathFormatProvider,
            IRecentService recentService,
            ICursorStateService cursorStateService)
        {
            _projectManagementActions = projectManagementActions;
            _projectManagementActions.RecentProjectsChanged += OnRecentProjectsChanged;
            _windowsManagerService = windowsManagerService;
            ProjectManagementCommands = projectManagementCommands;
            _recentService = recentService;
            _projectService = projectService;
            _filePathFormatProvider = filePathFormatProvider;
            _cursorStateService = cursorStateService;

            recentService.RecentProjectsChanged += OnRecentProjectsChanged;

            _projectService.Events.SaveProject += SaveProjectEvent;
            _projectService.Events.OpenProject += OpenProjectEvent;
            _projectService.Events.CloseProject += CloseProjectEvent;

            InitializeCollection();

            CurrentFolderVisibility = Visibility.Collapsed;

            _closeAppMenuCommand = new SimpleCommand<object, object>(CloseBackstagePage);

            OpenPageLoadedCommand = new DelegateCommand(OpenPageLoaded);

            UpdateRecentProjects();
        }

        #endregion ctor

        #region properties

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

        public ICommand OpenPageLoadedCommand
        {
            get;
            set;
        }

        public IProjectManagementCommands ProjectManagementCommands
        {
            get; 
            set;
        }

        public AddRangeObservableCollection<IRecentProjectInfo> RecentProjectsCollection 
        { 
            get; 
            private set; 
        }

        public AddRangeObservableCollection<ProjectFolderInfo> RecentFoldersCollection 
        { 
            get; 
            private set; 
        }

        public AddRangeObservableCollection<ProjectFolderInfo> CurrentFolder 
        { 
            get; 
            private set; 
        }

        #endregion properties

        #region public properties

        public RecentProjectInfo SelectedRecentProject
        {
            get { return _selectedRecentProject; }
            set
            {
                // A null value is ignored and the previous selection is kept, yet the change
                // notification is raised either way, so a view that tried to clear the selection
                // rebinds to the old item.
                if (value != null && !ReferenceEquals(value, _selectedRecentProject))
                {
                    _selectedRecentProject = value;
                }

                NotifyPropertyChanged(_selectedRecentProjectArgs);
            }
        }

        public ProjectFolderInfo SelectedCurrentProjectFolder
        {
            get { return _selectedCurrentProjectFolder; }

            // Setting a non-null current folder clears the recent folder selection. The other
            // setter receives null and so does not call back, which keeps at most one of the two
            // selections non-null. Example: selecting folder A here sets
            // SelectedRecentProjectFolder to null, which notifies and returns, and then this
            // setter notifies for A.
            set
            {
                _selectedCurrentProjectFolder = value;

                if (value != null)
                {
                    _selectedCurrentProjectFolder = value;
                    SelectedRecentProjectFolder = null;
                }

                NotifyPropertyChanged(_selectedCurrentProjectFolderArgs);
            }
        }

        public ProjectFolderInfo SelectedRecentProjectFolder
        {
            get { return _selectedRecentProjectFolder; }

            // Mirror of SelectedCurrentProjectFolder: a non-null recent folder clears the current
            // folder selection.
            set
            {
                _selectedRecentProjectFolder = value;

                if (value != null)
                {
                    _selectedRecentProjectFolder = value;
                    SelectedCurrentProjectFolder = null;
                }

                NotifyPropertyChanged(_selectedRecentProjectFolderArgs);
            }
        }

        public Visibility CurrentFolderVisibility
        {
            get
            {
                return _currentFolderVisibility;
            }

            // Notifies on every assignment, even when the value is unchanged.
            set
            {
                if (_currentFolderVisibility != value)
                {
                    _currentFolderVisibility = value;
                }

                NotifyPropertyChanged(_currentFolderVisibilityArgs);
            }
        }

        #endregion public properties

        #region private members
 
        private void InitializeCollection()
        {
            RecentFoldersCollection = new AddRangeObservableCollection<ProjectFolderInfo>();
            CurrentFolder = new AddRangeObservableCollection<ProjectFolderInfo>();
            RecentProjectsCollection = new AddRangeObservableCollection<IRecentProjectInfo>();
        }

        /// <summary>
        /// Closing hides the current folder section and rebuilds the lists; opening only shows the
        /// section, while saving shows it and rebuilds as well.
        /// </summary>
        private void CloseProjectEvent(object sender)
        {
            CurrentFolderVisibility = Visibility.Collapsed;
            UpdateRecentProjects();
        }

        private void OpenProjectEvent(object sender)
        {
            CurrentFolderVisibility = Visibility.Visible;
        }

        private void SaveProjectEvent(object sender)
        {
            CurrentFolderVisibility = Visibility.Visible;
            UpdateRecentProjects();
        }

        /// <summary>
        /// Runs as the first part of every wrapped recent project command, so the application menu
        /// closes before the project's own command executes.
        /// </summary>
        private void CloseBackstagePage(object parameter)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                _windowsManagerService.CloseApplicationMenu();
            });
        }

        /// <summary>
        /// Prism's CompositeCommand runs its registered commands in registration order and can
        /// execute only when every registered command can, so closing the menu comes before the
        /// wrapped command.
        /// </summary>
        private ICommand GetCompositeCommand(ICommand command)
        {
            var compositeCommand = new CompositeCommand();
            compositeCommand.RegisterCommand(_closeAppMenuCommand);
            compositeCommand.RegisterCommand(command);

            return compositeCommand;
        }

        private void OnRecentProjectsChanged(object sender, EventArgs e)
        {
            UpdateRecentProjects();
        }

        /// <summary>
        /// HasNoRecentProject is computed from the fetched list, so an empty result also leaves the
        /// project collection empty. UpdateCurrentFolder must run after UpdateRecentFolders because
        /// it copies the first recent folder.
        /// </summary>
        private void UpdateRecentProjects()
        {
            var recentProjects = _recentService.GetRecentProjects();

            HasNoRecentProject = recentProjects.Count == 0;

            // Each fetched item's own Command is replaced in place by its composite wrapper before
            // the items enter the collection.
            recentProjects.ForEach(x => x.Command = GetCompositeCommand(x.Command));
            
            // Clear and AddRange run under a lock on the collection object itself, so other code
            // locking that object does not see it half-filled.
            lock (RecentProjectsCollection)
            {
                RecentProjectsCollection.Clear();
                RecentProjectsCollection.AddRange(recentProjects);
            }

            UpdateRecentFolders();
            UpdateCurrentFolder();
        }

        private void OpenPageLoaded()
        {
            UpdateRecentFolders();
            UpdateCurrentFolder();
            // Writes the backing field directly, so no change notification is raised and bound
            // views are not told about this value.
            _currentFolderVisibility = Visibility.Collapsed;
        }

        private void UpdateCurrentFolder()
        {
            CurrentFolder.Clear();
            // With no recent folders, FirstOrDefault yields null, and the list then holds a single
            // null entry.
            CurrentFolder.Add(RecentFoldersCollection.FirstOrDefault());
        }

        private void UpdateRecentFolders()
        {
            RecentFoldersCollection.Clear();

            foreach (string path in _recentService.RecentFolders)
            {
                // Each folder gets its own command instance bound to ExecuteRecentFolderCommand,
                // and that handler takes the folder path from the command parameter.
                var folder = 
                    new ProjectFolderInfo(_filePathFormatProvider, path)
                        {
                            ProjectFolderCommand = new DelegateCommand<object>(ExecuteRecentFolderCommand)
                        };

                RecentFoldersCollection.Add(folder);
            }
        }

        private void ExecuteRecentFolderCommand(object path)
        {
            var projectOpenInfo = new FolderOpenEventArgs();
            // ToString is called on the parameter without a null check, so the command needs a
            // non-null parameter.
            projectOpenInfo.FolderFullPath = path.ToString();

            // The Open action is wrapped in a new ActionWrapperWithEvent on every execution, and
            // its command runs immediately with the folder path arguments.
            var openCommand = new ActionWrapperWithEvent<FolderOpenEventArgs>(_projectManagementActions.Open).Command;
            openCommand.Execute(projectOpenInfo);
        }

        #endregion private members
    }
}
