/*
 * Keeps a most-recent-first list of project folders derived from the recent-file settings, and
 * turns the recent-project actions into view entries whose commands open the chosen file. The
 * constructor subscribes to the actions' recent-projects change and forwards it as a folder
 * change, then fills RecentFolders from settings. ActivateProjectFolder moves a file's folder to
 * the front, trims the list to ten, writes it back to settings and raises both events. Opening
 * goes through the actions' Open, marked as template editing when templates are supported and the
 * file is a template.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Cinch;
using CommonServiceLocator;
using MelmeNix.Application.ApplicationViews.Model;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationViews.View
{
    [Export(typeof(IRecentService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RecentService : IRecentService
    {
        /// <summary>
        /// Upper bound on stored recent folders; extra entries are trimmed from the end.
        /// </summary>
        private const int MaxRecentNumber = 10;
        
        /// <summary>
        /// Read once at construction for RecentFiles and rewritten by MakeFolderPersistent on every
        /// folder update; when null, LoadRecentFolders leaves the list empty.
        /// </summary>
        private readonly IUserSettings _projectManagementSettings;
        /// <summary>
        /// Supplies RecentFiles for GetRecentProjects, the Open action used by OpenFile and the
        /// change event forwarded in the constructor.
        /// </summary>
        private readonly IProjectManagementActions _projectManagementActions;


        /// <summary>
        /// MEF supplies both arguments; the event subscription keeps this shared instance
        /// referenced by the actions object.
        /// </summary>
        [ImportingConstructor]
        public RecentService(IUserSettings projectManagementSettings, IProjectManagementActions projectManagementActions)
        {
            _projectManagementSettings = projectManagementSettings;
            _projectManagementActions = projectManagementActions;
            // Project list changes are forwarded as folder changes to listeners.
            _projectManagementActions.RecentProjectsChanged += OnRecentProjectsChanged;

            // Both lists must exist before LoadRecentFolders, which appends to RecentFolders.
            RecentFolders = new List<string>();
            CurrentFolder = new List<string>();
            LoadRecentFolders();
        }

        /// <summary>
        /// Empty delegates let events be raised without a null check.
        /// </summary>
        public event EventHandler RecentProjectsChanged = delegate { };
        
        public event EventHandler RecentProjectsFolderChanged = delegate { };

        private void OnRecentProjectsChanged(object sender, EventArgs e)
        {
            RecentProjectsFolderChanged(this, EventArgs.Empty);
        }

        public List<String> CurrentFolder { get; private set; }

        public string FileName { get; set; }

        public List<String> RecentFolders { get; private set; }

        /// <summary>
        /// Moves the file's folder to the top, persists the list, then raises both change events.
        /// </summary>
        public void ActivateProjectFolder(string fileName)
        {
            // FileInfo only parses the path, so the file need not exist; a bare file name is
            // resolved against the current directory.
            var info = new FileInfo(fileName);
            string recentCurrentFolder = info.DirectoryName;

            UpdateRecentFolders(recentCurrentFolder);
            // Folder listeners are notified before project listeners, and both fire even when the
            // folder was already first.
            RecentProjectsFolderChanged(this, new EventArgs());
            RecentProjectsChanged(this, new EventArgs());
        }

        public IList<IRecentProjectInfo> GetRecentProjects()
        {
            // Each recent action becomes one entry with its name, path and an open command; an
            // entry whose full name is empty gets no command.
            var recentProjects = _projectManagementActions.RecentFiles.Select(recentAction => new RecentProjectInfo
                                                                                                   {
                                                                                                       ProjectName =
                                                                                                           recentAction.FileName,
                                                                                                       ProjectFilePath =
                                                                                                           recentAction.FilePath,
                                                                                                       Command =
                                                                                                           ComposeCommand(
                                                                                                               recentAction.FileFullName)
                                                                                                   }).
                                                                                             ToList();
            // A list of the concrete type is not an IList of the interface type, so the entries
            // are copied into one.
            var properList = new List<IRecentProjectInfo>();
            properList.AddRange(recentProjects);
            return properList;
        }

        private ICommand ComposeCommand(string projectFilePath)
        {
            if (String.IsNullOrEmpty(projectFilePath))
            {
                return null;
            }


            // Returns null for an empty path, so that entry has no command; the file path comes
            // from CommandParameter, not this argument.
            return new SimpleCommand<object, EventToCommandArgs>(OpenRecentProject);
        }

        /// <summary>
        /// Only mouse button and keyboard events open the project; they are marked handled to stop
        /// further routing.
        /// </summary>
        private void OpenRecentProject(EventToCommandArgs eventToCommandArgs)
        {
            var mouseEvt = eventToCommandArgs.EventArgs as MouseButtonEventArgs;
            if (mouseEvt != null)
            {
                mouseEvt.Handled = true;
                // The bound CommandParameter supplies the file path as text.
                String fileName = eventToCommandArgs.CommandParameter.ToString();
                OpenFile(fileName);
            }
            else
            {
                var kbEvent = eventToCommandArgs.EventArgs as KeyboardEventArgs;
                if (kbEvent != null)
                {
                    kbEvent.Handled = true;

                    String fileName = eventToCommandArgs.CommandParameter.ToString();
                    OpenFile(fileName);
                }
            }
        }

        private void OpenFile(string fileName)
        {
            // Template editing is set only by the check below.
            var fileOpenEventArgs = new FileOpenEventArgs
                                    {
                                        FileName = fileName,
                                        IsFromOldProcess = false
                                    };
            // A template file opened from recents is opened for editing the template itself.
            if (SupportProjectTemplate() && IsOpeningProjectTemplate(fileName))
            {
                fileOpenEventArgs.IsEditingProjectTemplate = true;
            }
            
            _projectManagementActions.Open.ExecuteAction(fileOpenEventArgs);
        }
        
        /// <summary>
        /// Removes from the end, so the oldest folders go first; a list of 12 loses indexes 11 and
        /// 10 to leave 10.
        /// </summary>
        private void AdjustList(List<string> list)
        {
            while (list.Count > MaxRecentNumber)
            {
                list.RemoveAt(list.Count - 1);
            }
        }

        private void LoadRecentFolders()
        {
            // Without settings the folder list stays empty and nothing is loaded.
            if (_projectManagementSettings == null)
            {
                return;
            }

            // Folders are added in RecentFiles order, with duplicates and empty directory names
            // skipped, then trimmed to ten.
            foreach (String recentFile in _projectManagementSettings.RecentFiles)
            {
                var info = new FileInfo(recentFile);
                if (!String.IsNullOrEmpty(info.DirectoryName) && !RecentFolderContains(info.DirectoryName))
                {
                    RecentFolders.Add(info.DirectoryName);
                }
            }
            AdjustList(RecentFolders);
        }

        /// <summary>
        /// Replaces the stored folder list with the in-memory one and saves the settings.
        /// </summary>
        private void MakeFolderPersistent()
        {
            // Clearing first makes the stored list equal RecentFolders exactly, in the same order.
            _projectManagementSettings.RecentFolders.Clear();
            foreach (var recentfile in RecentFolders)
            {
                _projectManagementSettings.RecentFolders.Add(recentfile);
            }
            _projectManagementSettings.Save();
        }

        private int RecentFilesIndexOf(string filename)
        {
            return RecentFolders.IndexOf(filename);
        }

        private bool RecentFolderContains(string filename)
        {
            return RecentFolders.Contains(filename);
        }

        /// <summary>
        /// Example: with [A, B, C], activating C gives [C, A, B]; activating a new D gives [D, A,
        /// B, C], and with ten entries a new folder pushes the last one out.
        /// </summary>
        private void UpdateRecentFolders(string folderName)
        {
            // Contains and IndexOf use case-sensitive string equality, so paths differing only in
            // case are kept as separate folders.
            if (RecentFolderContains(folderName))
            {
                int idx = RecentFilesIndexOf(folderName);
                // Index 0 is already at the top, so no move is needed.
                if (idx > 0)
                {
                    RecentFolders.RemoveAt(idx);
                    RecentFolders.Insert(0, folderName);
                }
                AdjustList(RecentFolders);
            }
            else
            {
                RecentFolders.Insert(0, folderName);

                AdjustList(RecentFolders);
            }
            // Settings are saved on every update, even when the folder was already first.
            MakeFolderPersistent();
        }

        /// <summary>
        /// The template service is resolved from the service locator on each call.
        /// </summary>
        private bool SupportProjectTemplate()
        {
            return ServiceLocator.Current.GetInstance<IProjectTemplateService>().SupportProjectTemplate();
        }

        private bool IsOpeningProjectTemplate(string projectName)
        {
            return ServiceLocator.Current.GetInstance<IProjectTemplateService>().IsProjectTemplateFile(projectName);
        }
    }
}
