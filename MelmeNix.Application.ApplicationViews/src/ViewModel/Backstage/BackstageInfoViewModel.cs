/*
 * Keeps a set of display strings about the currently open project for the backstage info page, and
 * refreshes them whenever a project is generated or closed or the application menu's open state
 * changes. Every refresh goes through On_ProjectInfoChanged, which picks one of three outcomes:
 * all fields blank when no frame project exists, placeholder text for a project without a file on
 * disk, or values read from the project file's FileInfo. Each property setter raises its change
 * notification unconditionally, so a refresh notifies bound views for every field it writes, even
 * when the text is unchanged.
 */
namespace MelmeNix.Application.ApplicationViews.ViewModel.Backstage
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.IO;

    using Cinch;

    using MEFedMVVM.ViewModelLocator;

    using MelmeNix.Application.ApplicationViews.ServiceInterface;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Services;

    /// <summary>
    /// NonShared creation means each import builds a fresh instance, and each instance subscribes
    /// itself to the project and dock site events in its constructor.
    /// </summary>
    [ExportViewModel("BackstageInfoModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class BackstageInfoViewModel : ViewModelBase
    {
        #region readonly fields

        private readonly IDateTimeFormatProvider _dateTimeFormatProvider;

        private readonly IFdtProject _fdtProject;
        private readonly IProjectService _projectService;

        private readonly ILocalizeService _localizeService;

        /// <summary>
        /// Event args are built once per type from the property expression and reused by every
        /// setter call, instead of being allocated per notification.
        /// </summary>
        private readonly static PropertyChangedEventArgs CreateProjectTimeArgs = ObservableHelper.CreateArgs<BackstageInfoViewModel>(args => args.CreateProjectTime);

        private readonly static PropertyChangedEventArgs CurrentDevicesNumberArgs = ObservableHelper.CreateArgs<BackstageInfoViewModel>(args => args.CurrentDevicesNumber);

        private readonly IFilePathFormatProvider _filePathFormatProvider;

        private readonly static PropertyChangedEventArgs CurrentProjectFilePathArgs = ObservableHelper.CreateArgs<BackstageInfoViewModel>(args => args.CurrentProjectFilePath);

        private readonly static PropertyChangedEventArgs CurrentProjectNameArgs = ObservableHelper.CreateArgs<BackstageInfoViewModel>(args => args.CurrentProjectName);

        private readonly IProjectSizeFormatProvider _projectSizeFormatProvider;

        private readonly static PropertyChangedEventArgs CurrentProjectSizeArgs = ObservableHelper.CreateArgs<BackstageInfoViewModel>(args => args.CurrentProjectSize);

        private readonly static PropertyChangedEventArgs LastModifiedTimeArgs = ObservableHelper.CreateArgs<BackstageInfoViewModel>(args => args.LastModifiedTime);

        private readonly static PropertyChangedEventArgs CurrentProjectFullPathArgs = ObservableHelper.CreateArgs<BackstageInfoViewModel>(args => args.CurrentProjectFullPath);

        #endregion readonly fields

        #region fields

        private string _createProjectTime;

        private string _currentDevicesNumber;

        private string _currentProjectFilePath;

        private string _currentProjectFullPath;

        private string _currentProjectName;

        private string _currentProjectSize;

        private string _lastModifiedTime;

        #endregion fields

        #region ctor

        /// <summary>
        /// The constructor only wires the three events, and windowsManagerService is used solely
        /// for that subscription and not kept in a field. No refresh runs here, so every display
        /// string stays null until the first event fires.
        /// </summary>
        [ImportingConstructor]
        public BackstageInfoViewModel(
            IProjectSizeFormatProvider projectSizeFormatProvider,
            IDateTimeFormatProvider dateTimeFormatProvider,
            IFdtProject fdtProject,
            IProjectService projectService,
            ILocalizeService localizeService,
            IWindowsManagerService windowsManagerService,
            IFilePathFormatProvider filePathFormatProvider)
        {
            _projectSizeFormatProvider = projectSizeFormatProvider;
            _dateTimeFormatProvider = dateTimeFormatProvider;
            _fdtProject = fdtProject;
            _fdtProject.ProjectGenerated += On_ProjectInfoChanged;
            _fdtProject.ProjectClosed += On_ProjectInfoChanged;
            windowsManagerService.DockSiteHelper.IsApplicationMenuOpenChanged += On_ProjectInfoChanged;
            _projectService = projectService;
            _localizeService = localizeService;
            _filePathFormatProvider = filePathFormatProvider;
        }

        #endregion ctor

        #region public properties

        /// <summary>
        /// This is the complete path to the current open project.
        /// </summary>
        /// <value>The current project full path.</value>
        public string CurrentProjectFullPath
        {
            get
            {
                return _currentProjectFullPath;
            }

            set
            {
                _currentProjectFullPath = value;
                NotifyPropertyChanged(CurrentProjectFullPathArgs);
            }
        }

        public string CreateProjectTime
        {
            get
            {
                return _createProjectTime;
            }

            set
            {
                _createProjectTime = value;
                NotifyPropertyChanged(CreateProjectTimeArgs);
            }
        }

        public string CurrentDevicesNumber
        {
            get
            {
                return _currentDevicesNumber;
            }

            set
            {
                _currentDevicesNumber = value;
                NotifyPropertyChanged(CurrentDevicesNumberArgs);
            }
        }

        public string CurrentProjectFilePath
        {
            get
            {
                return _currentProjectFilePath;
            }

            set
            {
                _currentProjectFilePath = value;
                NotifyPropertyChanged(CurrentProjectFilePathArgs);
            }
        }

        public string CurrentProjectName
        {
            get
            {
                return _currentProjectName;
            }

            set
            {
                _currentProjectName = value;
                NotifyPropertyChanged(CurrentProjectNameArgs);
            }
        }

        public string CurrentProjectSize
        {
            get
            {
                return _currentProjectSize;
            }

            set
            {
                _currentProjectSize = value;
                NotifyPropertyChanged(CurrentProjectSizeArgs);
            }
        }

        public string LastModifiedTime
        {
            get
            {
                return _lastModifiedTime;
            }

            set
            {
                _lastModifiedTime = value;
                NotifyPropertyChanged(LastModifiedTimeArgs);
            }
        }

        #endregion public properties

        #region private members

        /// <summary>
        /// The order of the checks matters: a null FrameProject is tested first, so IsNew and
        /// CurrentProject are queried only when a project exists. Sender and event args are
        /// ignored, so all three subscribed events trigger the same full recomputation.
        /// </summary>
        private void On_ProjectInfoChanged(object sender, EventArgs e)
        {
            if (_projectService.FrameProject == null)
            {
                ClearProjectInfo();
                return;
            }

            if (_projectService.IsNew)
            {
                SetUnsavedProjectInfo();
                return;
            }

            SetSavedProjectInfo();
        }

        private void SetSavedProjectInfo()
        {
            // A project that is not new may still have no file at CurrentProject; in that case it
            // is shown like an unsaved project instead of reading times and size from a missing
            // file.
            var projectFileInfo = new FileInfo(_projectService.CurrentProject);

            if (!projectFileInfo.Exists)
            {
                SetUnsavedProjectInfo();
                return;
            }

            SetProjectFileInfo(projectFileInfo);
        }

        private void SetProjectFileInfo(FileInfo projectFile)
        {
            CreateProjectTime = _dateTimeFormatProvider.GetFormattedDateTime(projectFile.CreationTime);
            CurrentDevicesNumber = GetDevicesCount();
            CurrentProjectName = projectFile.Name;
            // Both separator kinds become " » " breadcrumbs, so a formatted path "C:\Work\Demo"
            // reads "C: » Work » Demo". A double separator first turns into " »  » ", and the last
            // Replace turns that back into "//", so "\\server\share" reads "//server » share".
            CurrentProjectFilePath = _filePathFormatProvider.GetFormattedFilePath(projectFile.DirectoryName)
                .Replace("\\", " » ")
                .Replace("/", " » ") 
                .Replace(" »  » ", "//");
            // Integer division truncates to whole kibibytes before formatting: 1500 bytes gives 1,
            // and any file under 1024 bytes gives 0.
            CurrentProjectSize = _projectSizeFormatProvider.GetFormattedProjectSize(projectFile.Length / 1024);
            LastModifiedTime = _dateTimeFormatProvider.GetFormattedDateTime(projectFile.LastWriteTime);
            CurrentProjectFullPath = projectFile.FullName;
        }

        private string GetDevicesCount()
        {
            // One node is left out of the count whenever the list is non-empty: 4 nodes give "3",
            // and an empty list gives "0" rather than -1. The invariant culture keeps the digits
            // independent of the UI language.
            return (_fdtProject.Nodes.Count > 0 ? _fdtProject.Nodes.Count - 1 : 0).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Used both for new projects and for saved ones whose file is not found. The device count
        /// is still computed from the live node list, while the name and size show localized
        /// placeholder resources.
        /// </summary>
        private void SetUnsavedProjectInfo()
        {
            CreateProjectTime = string.Empty;
            CurrentDevicesNumber = GetDevicesCount();
            CurrentProjectFilePath = string.Empty;
            CurrentProjectName = _localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "BackstageTab_Info_Unnamed");
            CurrentProjectSize = _localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "BackstageTab_Info_NotSavedYet");
            LastModifiedTime = string.Empty;
        }

        /// <summary>
        /// Blanks every listed field, including the device count. This is what separates the
        /// no-project state from an unsaved project, which still reports a count.
        /// </summary>
        private void ClearProjectInfo()
        {
            CreateProjectTime = string.Empty;
            CurrentDevicesNumber = string.Empty;
            CurrentProjectFilePath = string.Empty;
            CurrentProjectName = string.Empty;
            CurrentProjectSize = string.Empty;
            LastModifiedTime = string.Empty;
        }

        #endregion private members
    }
}
