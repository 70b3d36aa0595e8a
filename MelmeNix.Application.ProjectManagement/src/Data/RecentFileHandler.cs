using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Security;
using System.Windows;
using System.Windows.Shell;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.ProjectManagement.Actions;
using MelmeNix.Application.ProjectManagement.Resources;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ProjectManagement.Data
{
    /// <summary>Handles the recent file list.</summary>
    [Export]
    public class RecentFileHandler
    {
        private const string ResourceKey = "MelmeNix.Application.Resources:Ui.ApplicationResource:";
        /// <summary>
        /// The storage of the current file names
        /// </summary>
        private readonly List<string> _recentFiles = new List<string>();
        private MelmeNix.Application.Infrastructure.ILocalizeService _localizeService;
        private readonly MelmeNix.Application.PersistencyControl.IUserSettings _projectManagementSettings;
        private List<RecentFile> _recentActions;
        /// <summary>
        /// Singleton instance of the manager
        /// </summary>
        private static RecentFileHandler _recentFileHandler;
        private ILoggingService _loggingService;
        private IDesktopFrameManager _desktopFrameManager;
        
        [Import]
        public Lazy<IRecentService> RecentFolderService { get; set; }
        /// <summary>
        /// Holds the maximum file count in the recent file list
        /// </summary>
        private int _maxRecentFiles = 7;

        /// <summary>Notification that the list of recent projects has changed.</summary>
        public event EventHandler RecentProjectsChanged = delegate { };

        /// <summary>Initializes a new instance of the <see cref="RecentFileHandler"/> class.</summary>
        [ImportingConstructor]
        private RecentFileHandler(MelmeNix.Application.PersistencyControl.IUserSettings projectManagementSettings,
                                 ILoggingService loggingService,
                                 MelmeNix.Application.Infrastructure.ILocalizeService localizeService,
                                 IDesktopFrameManager desktopFrameManager)
        {
            _localizeService = localizeService;
            _loggingService = loggingService;
            _projectManagementSettings = projectManagementSettings;
            _desktopFrameManager = desktopFrameManager;
            _desktopFrameManager.DesktopStarting += OnDesktopStarting;
            _recentActions = new List<RecentFile>();
        }

        /// <summary>Gets the instance of the recent file manager.</summary>
        /// <returns> The instance of the recent file manager.</returns>
        public static RecentFileHandler GetInstance()
        {
            // The container instance is cached so that the DesktopStarting subscription and the
            // list belong to one object.
            return _recentFileHandler ?? (_recentFileHandler = ServiceLocator.Current.GetInstance<RecentFileHandler>());
        }

        /// <summary>Shifts a recent file name to the top.</summary>
        /// <param name="filename">Name of the file to shift.</param>
        public void ActivateItem(string filename)
        {
            // Names are made full paths first so that relative and absolute forms of one file
            // match; an invalid name becomes an empty string.
            filename = NormalizeFileName(filename);
            // The folder service is told even when the file is already first in the list.
            RecentFolderService.Value.ActivateProjectFolder(filename);
            
            if (RecentFilesContains(filename))
            {
                try
                {
                    var currentPosition = RecentFilesIndexOf(filename);
                    if (currentPosition != 0)
                    {
                        // Removing and then inserting at 0 moves the entry to the top without
                        // creating a duplicate.
                        _recentFiles.RemoveAt(currentPosition);
                        _recentFiles.Insert(0, filename);
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    //no handling needed - index is contains but index is not founded. It is not possible.
                    return;
                }
                UpdateActions();
                return;
            }
            // New entries are inserted at the top without trimming here; UpdateActions shows at
            // most the maximum, while the stored list keeps growing.
            _recentFiles.Insert(0, filename);
            UpdateActions();
        }

        /// <summary>Creates the recent actions.</summary>
        /// <returns> An array with the recent actions.</returns>
        public RecentFile[] CreateRecentActions()
        {
            return _recentActions.ToArray();
        }

        /// <summary>Removes an non-existing file from list.</summary>
        /// <param name="filename">The name of the non-existing file to remove.</param>
        public void RemoveUnexisting(string filename)
        {
            filename = NormalizeFileName(filename);
            if (RecentFilesContains(filename))
            {
                var position = RecentFilesIndexOf(filename);
                _recentFiles.RemoveAt(position);
            }
            // Runs even when the file was not listed, so settings and the jump list are still
            // saved.
            UpdateActions();
        }

        /// <summary>Initializes the recent file manager.</summary>
        private void Initialize()
        {
            try
            {
                // A missing or non-numeric count keeps the default of 7.
                _maxRecentFiles = int.Parse(TokenBundle.ResourceManager.GetString("RecentFile_Text_MaxCount"));
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }

            // Runs on DesktopStarting rather than in the constructor, so settings and resources
            // are already in place.
            LoadRecentFileNames();
            UpdateActions();
        }

        private void OnDesktopStarting(object sender, WindowStartupArgs windowStartupArgs)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the recent file names from persistent memory.
        /// </summary>
        private void LoadRecentFileNames()
        {
            if (_projectManagementSettings == null)
            {
                return;
            }

            for (int i = 0; i < _projectManagementSettings.RecentFiles.Count; ++i)
            {
                var recentFile = _projectManagementSettings.RecentFiles[i];
                recentFile = NormalizeFileName(recentFile);
                // Entries that cannot be normalized, missing files and case-insensitive duplicates
                // are dropped while loading.
                if (recentFile != string.Empty && File.Exists(recentFile))
                {
                    if (!RecentFilesContains(recentFile))
                    {
                        _recentFiles.Add(recentFile);
                    }
                }
            }
            ShortenList();
        }

        /// <summary>
        /// Logs the error from tokens.
        /// </summary>
        /// <param name="token">The token.</param>
        private void LogError(String token)
        {
            if (_loggingService == null)
            {
                return;
            }
            String errorText = TokenBundle.ResourceManager.GetString(token);
            _loggingService.DtmErrorLogEvent(null, errorText);
        }

        /// <summary>
        /// Puts the file names list into persistent memory
        /// </summary>
        private void MakePersistent()
        {
            // The stored list is replaced as a whole, so its order always matches the in-memory
            // list.
            _projectManagementSettings.RecentFiles.Clear();
            for (int i = 0; i < _recentFiles.Count; ++i)
            {
                _projectManagementSettings.RecentFiles.Add(_recentFiles[i]);
            }
            _projectManagementSettings.Save();
        }

        /// <summary>
        /// Returns the normalized representation of the given filename
        /// </summary>
        /// <param name="filename">File name which shall be normalized</param>
        /// <returns>Normalized representation of the given filename</returns>
        private string NormalizeFileName(string filename)
        {
            try
            {
                return Path.GetFullPath(filename);
            }
            catch (ArgumentNullException)
            {
                LogError(TokenBundle.RecentNullException);
                return string.Empty;
            }
            catch (ArgumentException)
            {
                LogError(TokenBundle.RecentArgumentException);
                return string.Empty;
            }
            catch (NotSupportedException)
            {
                LogError(TokenBundle.RecentNotSupported);
                return string.Empty;
            }
            catch (PathTooLongException)
            {
                LogError(TokenBundle.RecentPathTooLong);
                return string.Empty;
            }
            catch (SecurityException)
            {
                LogError(TokenBundle.RecentSecurityException);
                return string.Empty;
            }
        }

        /// <summary>Returns whether the file lise contains a given filename.</summary>
        /// <param name="filename">The file name for which is searched.</param>
        /// <returns> true if the file is contained; otherwise, false.</returns>
        private bool RecentFilesContains(string filename)
        {
            foreach (string f in _recentFiles)
            {
                // Paths are compared ignoring case to match Windows file name rules.
                if (string.Compare(filename, f, true, CultureInfo.InvariantCulture) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Returns the index of a recent file name.</summary>
        /// <param name="filename">The file name for which is searched.</param>
        /// <returns>The index of the recent file.</returns>
        private int RecentFilesIndexOf(string filename)
        {
            foreach (var f in _recentFiles)
            {
                if (string.Equals(f, filename, StringComparison.InvariantCultureIgnoreCase))
                {
                    // IndexOf finds the exact stored string, which is the same entry as the
                    // case-insensitive match.
                    return _recentFiles.IndexOf(f);
                }
            }
            return -1;
        }

        /// <summary>
        /// Shortens the File list.
        /// </summary>
        private void ShortenList()
        {
            while (_recentFiles.Count > _maxRecentFiles)
            {
                _recentFiles.RemoveAt(_recentFiles.Count - 1);
            }
        }

        /// <summary>Updates the recent actions.</summary>
        private void UpdateActions()
        {
            _recentActions.Clear();

            // Only the first maximum-count entries become actions.
            for (int i = 0; i < _maxRecentFiles && i < _recentFiles.Count; ++i)
            {
                var action = new RecentFile(_recentFiles[i]);
                _recentActions.Add(action);
            }
            // Every change is saved and pushed to the jump list before listeners are told.
            MakePersistent();
            UpdateJumpList();
            RecentProjectsChanged(this, new EventArgs());
        }

        private void UpdateJumpList()
        {
            // With an empty list the old jump list is kept and not cleared.
            if (_recentActions.Count > 0)
            {
                var jumpList = new JumpList();
                for (int i = 0; i < _maxRecentFiles && i < _recentFiles.Count; ++i)
                {
                    var taks = new JumpTask
                    {
                        Title = _recentActions[i].FileName,
                        Arguments = "\"" + _recentActions[i].FileFullName + "\"",
                        Description = _recentActions[i].FileFullName,
                        ApplicationPath = "\"" + PathHelper.Instance.GetApplicationExecutablePath() + "\"",
                        CustomCategory = _localizeService.GetLocalizedStringByFullKey(ResourceKey + "StartView_Text_RecentProjects")
                    };
                    jumpList.JumpItems.Add(taks);
                }
                JumpList.SetJumpList(System.Windows.Application.Current, jumpList);
            }
        }
    }
}
