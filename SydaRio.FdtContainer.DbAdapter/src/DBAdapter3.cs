using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using SydaRio.FdtContainer.DbAdapter.Database;
using SydaRio.FdtContainer.DbAdapter.Exceptions;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.DbAdapter
{
    /// <summary>
    /// The adapter to a SQLite project file (the current project file format).
    /// </summary>
    public sealed class DBAdapter3 : IDBAdapter2, IDisposable
    {
        /// <summary>
        /// The file the DTM catalog is kept in (not in the project file); none when empty.
        /// </summary>
        private readonly string _dtmCatalogLocation;
        private readonly ProjectManager _projects;
        private IDataManager _dataManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="DBAdapter3"/> class.
        /// </summary>
        /// <param name="dtmCatalogLocation">The DTM catalog location.</param>
        public DBAdapter3(string dtmCatalogLocation)
        {
            _dtmCatalogLocation = dtmCatalogLocation;
            _projects = new ProjectManager();
        }

        /// <summary>
        /// Gets the file name of the project file opened or saved last.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Gets the names of the projects in the file.
        /// </summary>
        public ReadOnlyCollection<string> ProjectNames => _projects.ProjectNames.AsReadOnly();

        /// <summary>
        /// Gets or sets the bulk data path; it must be absolute, null or empty clears it.
        /// </summary>
        public string BulkDataPath
        {
            get { return _projects.BulkDataPath; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _projects.BulkDataPath = null;
                    return;
                }
                if (!Path.IsPathRooted(value))
                {
                    throw new ArgumentException("The bulk data path should be a absolute path.");
                }
                _projects.BulkDataPath = value;
            }
        }

        /// <summary>
        /// Tells whether the file is a project file of this format, and whether it can be written or only read.
        /// </summary>
        /// <param name="databaseFile">The project file.</param>
        public static ProjectFileState CheckProjectFile(string databaseFile)
        {
            if (!File.Exists(databaseFile))
            {
                return ProjectFileState.NotExist;
            }

            if (CanReadProjects(databaseFile, DataAccessModeEnum.ReadWrite))
            {
                return ProjectFileState.Writable;
            }

            return CanReadProjects(databaseFile, DataAccessModeEnum.ReadOnly) ? ProjectFileState.ReadOnly : ProjectFileState.NotExist;
        }

        /// <summary>
        /// Opens a project file.
        /// </summary>
        /// <returns>False when the file is no project file of this format or can't be opened in the given mode.</returns>
        public bool Open(string databaseFile, DataAccessModeEnum dataAccessMode)
        {
            if (string.IsNullOrEmpty(databaseFile))
            {
                if (databaseFile == null)
                {
                    throw new ArgumentNullException(nameof(databaseFile));
                }
                throw new ArgumentException(DbAdapterResource.ArgumentExceptionProjectFileNameShouldNotBeEmpty, nameof(databaseFile));
            }
            if (dataAccessMode == DataAccessModeEnum.ReadWrite)
            {
                throw new ArgumentException(DbAdapterResource.ArgumentExceptionReadWriteModeNotSupported, nameof(dataAccessMode));
            }
            if (!File.Exists(databaseFile))
            {
                throw new ProjectFileNotFoundException(
                    string.Format(CultureInfo.InvariantCulture, "Cannot find the specified project file '{0}'.", databaseFile));
            }

            CloseDbConnection();
            FileName = databaseFile;
            var dataManager = new DataManager(databaseFile, dataAccessMode);
            if (!dataManager.OpenConnection())
            {
                dataManager.Dispose();
                return false;
            }

            _dataManager = dataManager;
            _projects.Open(_dataManager);
            return true;
        }

        /// <summary>
        /// Reads every project into memory and closes the file.
        /// </summary>
        public void LoadAllDataAndDisconnectDb()
        {
            if (_dataManager != null)
            {
                _projects.LoadProjectsForSaveAs();
            }
            CloseDbConnection();
        }

        /// <summary>
        /// Writes the projects to the open file.
        /// </summary>
        public void Save()
        {
            if (_dataManager == null)
            {
                throw new ProjectFileNotOpenedException(DbAdapterResource.ProjectFileNotOpenedExceptionProjectFileNotOpened);
            }
            _projects.SaveProjects();
        }

        /// <summary>
        /// Writes the projects to a new file made from the template database, which then stays open.
        /// </summary>
        public void SaveAs(string databaseFile)
        {
            if (string.IsNullOrEmpty(databaseFile))
            {
                if (databaseFile == null)
                {
                    throw new ArgumentNullException(nameof(databaseFile));
                }
                throw new ArgumentException(DbAdapterResource.ArgumentExceptionProjectFileNameShouldNotBeEmpty, nameof(databaseFile));
            }

            if (_dataManager != null)
            {
                _projects.LoadProjectsForSaveAs();
                CloseDbConnection();
            }

            FileName = databaseFile;
            _dataManager = new DataManager(databaseFile, DataAccessModeEnum.ReadWrite);
            _dataManager.CreateNewProjectFile();
            _dataManager.OpenConnection();
            _projects.SaveProjectsAs(_dataManager);
        }

        /// <summary>
        /// Closes the file; every project record must have been disposed.
        /// </summary>
        public void Close()
        {
            if (_projects.HasOpenedProject)
            {
                throw new ProjectNotClosedException(DbAdapterResource.ProjectNotClosedExceptionCannotCloseAdapterWhenProjectOpened);
            }

            _projects.Close();
            CloseDbConnection();
        }

        public void Dispose()
        {
            CloseDbConnection();
        }

        IDTMCatalogRecord2 IDBAdapter2.GetDtmCatalogRecord()
        {
            return string.IsNullOrEmpty(_dtmCatalogLocation) ? null : new DTMCatalogRecord2(_dtmCatalogLocation);
        }

        IProjectRecord2 IDBAdapter2.CreateNewProjectRecord(string projectName, UserInformation userInformation)
        {
            if (string.IsNullOrEmpty(projectName))
            {
                if (projectName == null)
                {
                    throw new ArgumentNullException(nameof(projectName));
                }
                throw new ArgumentException(DbAdapterResource.ArgumentExceptionProjectNameShouldNotBeEmpty, nameof(projectName));
            }
            if (userInformation == null)
            {
                throw new ArgumentNullException(nameof(userInformation));
            }
            if (_projects.ProjectExists(projectName))
            {
                throw new ProjectAlreadyExistException(DbAdapterResource.ProjectAlreadyExistExceptionProjectWithGivenNameAlreadyExist);
            }

            return _projects.CreateProject(projectName, userInformation);
        }

        IProjectRecord2 IDBAdapter2.GetProjectRecord(string projectName, UserInformation userInformation,
                                                    DataAccessModeEnum dataAccessMode,
                                                    out UserInformation[] competitiveUser)
        {
            if (string.IsNullOrEmpty(projectName))
            {
                if (projectName == null)
                {
                    throw new ArgumentNullException(nameof(projectName));
                }
                throw new ArgumentException(DbAdapterResource.ArgumentExceptionProjectNameShouldNotBeEmpty, nameof(projectName));
            }
            if (userInformation == null)
            {
                throw new ArgumentNullException(nameof(userInformation));
            }
            if (!_projects.ProjectExists(projectName))
            {
                throw new ProjectNotExistException(DbAdapterResource.ProjectNotExistExceptionProjectWithGivenNameNotExist);
            }
            // A file opened read only gives no record to write to.
            if (_dataManager != null && dataAccessMode > _dataManager.AccessMode)
            {
                competitiveUser = null;
                return null;
            }

            return _projects.OpenProject(projectName, userInformation, dataAccessMode, out competitiveUser);
        }

        void IDBAdapter2.DeleteProjectRecord(string projectName)
        {
            if (string.IsNullOrEmpty(projectName))
            {
                if (projectName == null)
                {
                    throw new ArgumentNullException(nameof(projectName));
                }
                throw new ArgumentException(DbAdapterResource.ArgumentExceptionProjectNameShouldNotBeEmpty, nameof(projectName));
            }
            if (!_projects.ProjectExists(projectName))
            {
                throw new ProjectNotExistException(DbAdapterResource.ProjectNotExistExceptionProjectWithGivenNameNotExist);
            }
            if (_projects.ProjectOpened(projectName))
            {
                throw new ProjectNotClosedException(DbAdapterResource.ProjectNotClosedExceptionCannotDeleteOpenedProject);
            }

            _projects.DeleteProject(projectName);
        }

        /// <summary>
        /// Opens the file in the given mode and reads its project list, which only a file of this format has.
        /// </summary>
        private static bool CanReadProjects(string databaseFile, DataAccessModeEnum dataAccessMode)
        {
            using (var dataManager = new DataManager(databaseFile, dataAccessMode))
            {
                try
                {
                    if (!dataManager.OpenConnection())
                    {
                        return false;
                    }
                    dataManager.Projects.GetEnumerator().Dispose();
                    return true;
                }
                catch (System.Data.Common.DbException)
                {
                    return false;
                }
                finally
                {
                    dataManager.CloseConnection();
                }
            }
        }

        private void CloseDbConnection()
        {
            if (_dataManager != null)
            {
                _dataManager.CloseConnection();
                _dataManager.Dispose();
                _dataManager = null;
                _projects.OnDbConnectionClosed();
            }
        }
    }
}
