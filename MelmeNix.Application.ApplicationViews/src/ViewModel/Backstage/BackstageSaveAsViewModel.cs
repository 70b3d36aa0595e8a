/*
 * Feeds the backstage Save As page with a list of recent project folders and a single "current
 * folder" entry, and saves the project into a folder the user picks. The constructor subscribes to
 * project open, save and close events, which show or collapse the current-folder section. It also
 * subscribes to recent-project changes, which rebuild both lists, as the page-loaded command does
 * too. UpdateRecentFolders must run before UpdateCurrentFolder, because the current folder is
 * taken from the first recent entry. Selecting a folder in one list clears the selection in the
 * other. Each folder entry's command passes its path to SaveAs through an ActionWrapper, along
 * with a callback that closes the application menu.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Cinch;
using Microsoft.Practices.Prism.Commands;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.ApplicationViews.Model;
using MelmeNix.Application.ApplicationViews.ServiceInterface;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationViews.ViewModel.Backstage
{
    /// <summary>
    /// NonShared creation means each import gets a new instance, and each instance subscribes its
    /// own event handlers in the constructor.
    /// </summary>
    [MEFedMVVM.ViewModelLocator.ExportViewModel("BackstageSaveAsModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class BackstageSaveAsViewModel : ViewModelBase
    {
        private readonly IProjectManagementActions _projectManagementActions;
        private readonly IWindowsManagerService _windowsManagerService;
        private IRecentService _recentService;
        private IProjectService _projectService;
        private Visibility _currentFolderVisibility;
        private ProjectFolderInfo _selectedRecentProjectFolder;
        private ProjectFolderInfo _selectedCurrentProjectFolder;

        /// <summary>
        /// These event args are built once per instance and reused on every notification for the
        /// matching property.
        /// </summary>
        private readonly PropertyChangedEventArgs _selectedRecentProjectFolderArgs = ObservableHelper.CreateArgs<BackstageSaveAsViewModel>(args => args.SelectedRecentProjectFolder);
        private readonly PropertyChangedEventArgs _selectedCurrentProjectFolderArgs = ObservableHelper.CreateArgs<BackstageSaveAsViewModel>(args => args.SelectedCurrentProjectFolder);
        private readonly PropertyChangedEventArgs _currentFolderVisibilityArgs = ObservableHelper.CreateArgs<BackstageSaveAsViewModel>(args => args.CurrentFolderVisibility);

        private ObservableCollection<ProjectFolderInfo> _recentProjectFolders;
        private ObservableCollection<ProjectFolderInfo> _currentProjectFolders;

        [ImportingConstructor]
        public BackstageSaveAsViewModel(IProjectManagementCommands projectManagementCommands, IProjectService projectService,
            IRecentService recentService, IProjectManagementActions projectManagementActions, IWindowsManagerService windowsManagerService)
        {
            ProjectManagementCommands = projectManagementCommands;

            _projectService = projectService;
            _recentService = recentService;
            _projectManagementActions = projectManagementActions;
            _windowsManagerService = windowsManagerService;

            _projectService.Events.SaveProject += OnSaveProject;
            _projectService.Events.OpenProject += OnOpenProject;
            _projectService.Events.CloseProject += OnCloseProject;

            _projectManagementActions.RecentProjectsChanged += OnRecentProjectsChanged;

            // The current-folder section stays collapsed until a project is opened or saved.
            CurrentFolderVisibility = Visibility.Collapsed;

            _recentProjectFolders = new ObservableCollection<ProjectFolderInfo>();
            _currentProjectFolders = new ObservableCollection<ProjectFolderInfo>();

            SaveAsPageLoadedCommand = new DelegateCommand(SaveAsPageLoaded);
        }

        //Commands
        public IProjectManagementCommands ProjectManagementCommands { get; set; }

        [Import]
        public IFilePathFormatProvider FilePathFormatProvider { get; set; }

        /// <summary>
        /// A non-null value clears SelectedRecentProjectFolder. That setter gets null, so it does
        /// not call back here. Setting X therefore notifies the recent property first and then this
        /// one.
        /// </summary>
        public ProjectFolderInfo SelectedCurrentProjectFolder
        {
            get { return _selectedCurrentProjectFolder; }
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

        /// <summary>
        /// This mirrors SelectedCurrentProjectFolder. A non-null value clears the other selection,
        /// and a null value clears only this one.
        /// </summary>
        public ProjectFolderInfo SelectedRecentProjectFolder
        {
            get { return _selectedRecentProjectFolder; }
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

        public ObservableCollection<ProjectFolderInfo> RecentFoldersCollection
        {
            get { return _recentProjectFolders; }
        }

        public ObservableCollection<ProjectFolderInfo> CurrentFolder
        {
            get { return _currentProjectFolders; }
        }

        public Visibility CurrentFolderVisibility
        {
            get { return _currentFolderVisibility; }
            set
            {
                // Notification is raised only when the value actually changes.
                if (_currentFolderVisibility != value)
                {
                    _currentFolderVisibility = value;
                    NotifyPropertyChanged(_currentFolderVisibilityArgs);
                }
            }
        }

        public ICommand SaveAsPageLoadedCommand { get; set; }

        /// <summary>
        /// This does the same work as OnRecentProjectsChanged and rebuilds both lists each time the
        /// page loads.
        /// </summary>
        private void SaveAsPageLoaded()
        {
            UpdateRecentFolders();
            UpdateCurrentFolder();
        }

        private void OnOpenProject(object sender)
        {
            CurrentFolderVisibility = Visibility.Visible;
        }

        private void OnSaveProject(object sender)
        {
            CurrentFolderVisibility = Visibility.Visible;
        }

        private void OnCloseProject(object sender)
        {
            CurrentFolderVisibility = Visibility.Collapsed;
        }

        private void OnRecentProjectsChanged(object sender, EventArgs e)
        {
            UpdateRecentFolders();
            UpdateCurrentFolder();
        }

        /// <summary>
        /// Update of current folder based on recent service
        /// changes.
        /// </summary>
        private void UpdateCurrentFolder()
        {
            // The current folder is the first entry of the freshly rebuilt recent list, which is
            // why SaveAsPageLoaded and OnRecentProjectsChanged call UpdateRecentFolders first.
            CurrentFolder.Clear();
            CurrentFolder.Add(RecentFoldersCollection.FirstOrDefault());
        }

        /// <summary>
        /// Update of recent folders based on recent service
        /// changes.
        /// </summary>
        private void UpdateRecentFolders()
        {
            RecentFoldersCollection.Clear();
            // Entries keep the order of _recentService.RecentFolders. The collection is cleared
            // first, so repeated calls do not create duplicates.
            foreach (string path in _recentService.RecentFolders)
            {
                var projectFolderInfo = new ProjectFolderInfo(FilePathFormatProvider, path);
                // Every entry shares the same handler. The handler uses the parameter only through
                // ToString, so the bound parameter must be non-null, for example the folder path.
                projectFolderInfo.ProjectFolderCommand = new DelegateCommand<object>(ExecuteSaveToRecentFolderCommand);
                RecentFoldersCollection.Add(projectFolderInfo);
            }
        }

        /// <summary>
        /// Just calls command which calls project management actiosn
        /// </summary>
        /// <param name="path"></param>
        private void ExecuteSaveToRecentFolderCommand(object path)
        {
            // The folder path comes from the command parameter's string form.
            var recentProjectDescriptor = new FolderSaveAsEventArgs
                                             {
                                                 FolderFullPath = path.ToString()
                                             };
            // A new ActionWrapper is built on each call and its command is executed right away
            // with the descriptor as the argument. SaveAs and the close-menu callback are both
            // handed to it.
            new ActionWrapper<FolderSaveAsEventArgs>(_projectManagementActions.SaveAs, () => 
            _windowsManagerService.CloseApplicationMenu()).Command.Execute(recentProjectDescriptor);
        }
    }

}
