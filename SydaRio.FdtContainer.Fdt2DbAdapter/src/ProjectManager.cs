/*
 * Keeps a name-indexed set of ProjectItem objects for one IDataManager and forwards project
 * operations and connection events to them. Open loads the list from the data manager. Deleting a
 * stored project only queues it, and queued deletions run in SaveProjects or FlushSingleProject
 * ahead of saves. A save-as to another store takes two calls in order: LoadProjectsForSaveAs
 * against the current manager, then SaveProjectsAs with the new one. _projectsLock guards the
 * dictionary and the queue; item Create and Open run outside it, and the other item calls run
 * inside it.
 */
using System.Collections.Generic;
using MelmeNix.Runtime;
using System.Linq;

namespace SydaRio.FdtContainer.Fdt2DbAdapter
{
    internal class ProjectManager
    {
        /// <summary>
        /// Replaced by Open and SaveProjectsAs and set to null by Close; methods that use it assume
        /// one of the first two has run.
        /// </summary>
        private IDataManager _dataManager;

        private readonly Dictionary<string, ProjectItem> _projects;
        private readonly object _projectsLock;
        /// <summary>
        /// Projects already removed from _projects but still stored; they are deleted from the
        /// store on the next SaveProjects or FlushSingleProject.
        /// </summary>
        private readonly List<ProjectItem> _delayDeleteProjects;
        
        public ProjectManager()
        {
            _projectsLock = new object();
            _projects = new Dictionary<string, ProjectItem>();
            _delayDeleteProjects = new List<ProjectItem>();
        }

            
        public List<string> ProjectNames
        {
            get
            {
                lock (_projectsLock)
                {
                    return
                        _projects.Values
                            .Select(item => item.Name)
                            .ToList();
                }
            }
        }

        public bool HasOpenedProject
        {
            get
            {
                lock (_projectsLock)
                {
                    return _projects.Values.Any(item => item.Opened);
                }
            }
        }

        public string BulkDataPath
        {
            get; 
            set;
        }
        
        #region Public methods

        public void Open(IDataManager dataManager)
        {
            _dataManager = dataManager;
            LoadProjectList();
        }

        public void Close()
        {
            // Deletions queued in _delayDeleteProjects are dropped with the store.
            _dataManager = null;
            lock (_projectsLock)
            {
                _projects.Clear();
                _delayDeleteProjects.Clear();
            }
        }


        
        public void LoadProjectsForSaveAs()
        {
            lock (_projectsLock)
            {
                foreach (var item in _projects.Values)
                {
                    item.LoadForSaveAs(_dataManager);
                }                
            }
        }

        /// <summary>
        /// Deletions run before saves, so the queue is empty before any item is saved. An item
        /// still in WaitToCreate makes Save throw and stops the loop partway.
        /// </summary>
        public void SaveProjects()
        {
            lock (_projectsLock)
            {
                foreach (var item in _delayDeleteProjects)
                {
                    item.Delete(_dataManager);
                }
                _delayDeleteProjects.Clear();

                foreach (var item in _projects.Values)
                {
                    item.Save(_dataManager);
                }
            }
        }

        /// <summary>
        /// A pending deletion wins: if the name is queued, only that delete runs, even when a new
        /// project of the same name has been created since. Otherwise an existing project is saved,
        /// and an unknown name does nothing.
        /// </summary>
        public void FlushSingleProject(string name)
        {
            lock (_projectsLock)
            {
                var deleted = _delayDeleteProjects.Where(it => it.Name == name).FirstOrDefault();
                if (deleted != null)
                {
                    deleted.Delete(_dataManager);
                    _delayDeleteProjects.Remove(deleted);
                }
                else if (_projects.ContainsKey(name))
                {
                    _projects[name].Save(_dataManager);
                }
            }
        }

        /// <summary>
        /// Switches to the target manager and clears the queue; those projects are already gone
        /// from _projects, so they are never written to the new store. DbOnly items throw here
        /// unless LoadProjectsForSaveAs ran first.
        /// </summary>
        public void SaveProjectsAs(IDataManager dataManager)
        {
            _dataManager = dataManager;
            
            lock (_projectsLock)
            {
                _delayDeleteProjects.Clear();
                foreach (var item in _projects.Values)
                {                    
                    item.SaveAs(_dataManager);                                        
                }
            }
        }

        public bool ProjectExists(string name)
        {
            lock (_projectsLock)
            {
                return _projects.ContainsKey(name);
            }
        }

        public bool ProjectOpened(string name)
        {
            lock (_projectsLock)
            {
                return _projects.ContainsKey(name) && _projects[name].Opened;
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException for a name already present. The item is added
        /// before Create, so the name stays taken even if Create throws.
        /// </summary>
        public ProjectRecord2 CreateProject(string name, UserInformation userInformation)
        {
            ProjectItem item;
            lock (_projectsLock)
            {
                item = new ProjectItem(name, BulkDataPath);
                _projects.Add(name, item);
            }

            return item.Create(userInformation);
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an unknown name. The item's Open may return
        /// null with competitiveUser filled.
        /// </summary>
        public ProjectRecord2 OpenProject(string name, UserInformation userInformation, DataAccessModeEnum dataAccessMode,
                                         out UserInformation[] competitiveUser)
        {            
            ProjectItem item;
            lock (_projectsLock)
            {
                item = _projects[name];                
            }
            
            return item.Open(_dataManager, userInformation, dataAccessMode, out competitiveUser);
        }

        /// <summary>
        /// Stored projects are queued, so the store changes only on the next save; others go
        /// through ProjectItem.Delete at once. Unless that throws, the name leaves _projects
        /// immediately, so ProjectExists turns false and the name can be reused.
        /// </summary>
        public void DeleteProject(string name)
        {
            lock (_projectsLock)
            {
                var item = _projects[name];
                if (item.InDatabase)
                {
                    _delayDeleteProjects.Add(item);
                }
                else
                {
                    item.Delete(_dataManager);
                }
                _projects.Remove(name);
            }            
        }


        public void OnDbConnectionClosed()
        {
            lock (_projectsLock)
            {
                foreach (var item in _projects)
                {
                    item.Value.OnDbConnectionClosed();
                }
            }            
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Rebuilds both collections from scratch. A null project list leaves them empty, and a
        /// duplicate name in the list makes Add throw.
        /// </summary>
        private void LoadProjectList()
        {
            lock (_projectsLock)
            {
                _projects.Clear();
                _delayDeleteProjects.Clear();
                var projectList = _dataManager.Projects;
                if (projectList == null)
                {
                    return;
                }
                foreach (var item in projectList)
                {
                    _projects.Add(item.Name, new ProjectItem(item, BulkDataPath));
                }
            }
        }
        #endregion
    }
}
