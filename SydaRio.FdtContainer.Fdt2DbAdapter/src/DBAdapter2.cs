using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions;
using SydaRio.FdtContainer.Fdt2DbAdapter.FileOperation;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter
{
    /// <summary>
    /// The adapter to a sql compact file.
    /// </summary>
    public sealed class DBAdapter2 : IDBAdapter2, IDisposable
    {
        /// <summary>
        /// Kept from construction and never read in the methods shown.
        /// </summary>
        private readonly string _dtmCatalogLocation;
        private readonly ProjectManager _projects;
        #region FileOperation
        /// <summary>
        /// Operation for connect Db file
        /// </summary>
        private IDbFile _databaseFile;
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="DBAdapter2"/> class.
        /// </summary>
        /// <param name="dtmCatalogLocation">The DTM catalog location.</param>
        public DBAdapter2(string dtmCatalogLocation)
        {
            // Stored as given; null or relative paths are not checked here.
            _dtmCatalogLocation = dtmCatalogLocation;
            _projects = new ProjectManager();
        }

        /// <summary>
        /// Gets file name of the project (sdf file) as opened in the logged on directory.
        /// </summary>
        /// <value>The name of the loaded project file.</value>
        public string FileName { get; private set; }

        /// <summary>
        /// Gets the collection of project names stored in the database.
        /// </summary>
        /// <value>The project names.</value>
        public ReadOnlyCollection<string> ProjectNames => _projects.ProjectNames.AsReadOnly();

        /// <summary>
        /// Gets or sets the bulk data path.
        /// </summary>
        /// <value>The bulk data path.</value>
        public string BulkDataPath
        {
            get { return _projects.BulkDataPath; }
            set
            {
                // Null and empty both clear the path, so a caller cannot tell afterwards which one
                // was passed.
                if (string.IsNullOrEmpty(value))
                {
                    _projects.BulkDataPath = null;
                    return;
                }
                // Relative paths are refused rather than resolved, because resolving them would
                // depend on the current directory at call time.
                if (!Path.IsPathRooted(value))
                {
                    throw new ArgumentException("The bulk data path should be a absolute path.");
                }
                _projects.BulkDataPath = value;
            }
        }

        /// <summary>
        /// Checks if the specified project file can be opened.
        /// </summary>
        /// <param name="databaseFile">Name of the file.</param>
        /// <param name="tempDbDirectory">Directory to create temp DB file if SqlCe. Will use the running directory if it's null.</param>
        /// <returns>
        /// The ProjectFileState
        /// </returns>
        public static ProjectFileState CheckProjectFile(string databaseFile, string tempDbDirectory = null)
        {
            // The file operation object is created only to read the state and is disposed right
            // away, so no connection stays open after the check.
            using (var dbFileOperation = DbFileFactory.CreateDbFileOperation(databaseFile))
            {
                return dbFileOperation.GetProjectFileState(tempDbDirectory);
            }
        }

        /// <summary>
        /// Sets the specified project file for the adapter.
        /// </summary>
        /// <param name="databaseFile">Project file to open.</param>
        /// <param name="dataAccessMode">The project file data access mode.</param>
        /// <param name="tempDbDirecotry">The directory to place the temp DB file generated if using SqlCe.</param>
        /// <returns>True if operation succeeded; False if errors.</returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public bool Open(string databaseFile, DataAccessModeEnum dataAccessMode, string tempDbDirecotry = null)
        {
            if (string.IsNullOrEmpty(databaseFile))
            {
                // Null gets ArgumentNullException and empty gets ArgumentException, so callers can
                // tell the two cases apart.
                if (databaseFile == null)
                {
                    throw new ArgumentNullException(nameof(databaseFile));
                }
                throw new ArgumentException(DbAdapterResource.ArgumentExceptionProjectFileNameShouldNotBeEmpty, nameof(databaseFile));
            }
            // Only modes other than ReadWrite get past this check.
            if (dataAccessMode == DataAccessModeEnum.ReadWrite)
            {
                throw new ArgumentException(DbAdapterResource.ArgumentExceptionReadWriteModeNotSupported, nameof(dataAccessMode));
            }
            // The existence check runs before any open connection is closed, so a missing file
            // leaves the current database untouched.
            if (!File.Exists(databaseFile))
            {
                throw new ProjectFileNotFoundException(
                    string.Format(CultureInfo.InvariantCulture, "Cannot find the specified project file '{0}'.",
                                  databaseFile));
            }
            return OpenDbFile(databaseFile, dataAccessMode, tempDbDirecotry);
        }

        /// <summary>
        /// Loads project data from DB and disconnect record and unlock
        /// </summary>
        public void LoadAllDataAndDisconnectDb()
        {
            // Projects are loaded only while a file is connected; the connection is closed either
            // way.
            if (_databaseFile != null)
            {
                _projects.LoadProjectsForSaveAs();
            }
            CloseDbConnection();
        }

        /// <summary>
        /// Flushes all unwritten data to the file.
        /// </summary>
        /// <exception cref="ProjectFileNotOpenedException"></exception>
        public void Save()
        {
            if (_databaseFile == null)
            {
                throw new ProjectFileNotOpenedException(DbAdapterResource.ProjectFileNotOpenedExceptionProjectFileNotOpened);
            }
            // Project data is written to the connection first and the file is saved after, so the
            // save holds the latest changes.
            _projects.SaveProjects();
            _databaseFile.SaveFile();
        }

        /// <summary>
        /// Flushes opened project data to the file.
        /// </summary>
        /// <exception cref="ProjectFileNotOpenedException"></exception>
        public void FlushProject(string projectName)
        {
            if (_databaseFile == null)
            {
                throw new ProjectFileNotOpenedException(DbAdapterResource.ProjectFileNotOpenedExceptionProjectFileNotOpened);
            }

            // Only the named project is flushed, but the whole file is then saved.
            _projects.FlushSingleProject(projectName);
            _databaseFile.SaveFile();
        }

        /// <summary>
        /// Saves the runtime database to the specified file.
        /// </summary>
        /// <param name="databaseFile">File name to save the database as.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ArgumentException"></exception>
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

            // Project data must be read into memory before the old connection closes, because the
            // new file is filled from memory and not from the old file.
            if (_databaseFile != null)
            {
                _projects.LoadProjectsForSaveAs();
                CloseDbConnection();
            }

            // After this the adapter points at the new file, so later saves go there and not to
            // the file that was open before.
            CreateNewDbFile(databaseFile);
            _projects.SaveProjectsAs(_databaseFile.DbConnection);
            _databaseFile.SaveFile();
        }

        /// <summary>
        /// Closes the currently opend project.
        /// </summary>
        public void Close()
        {
            // Closing while a project is open would drop the connection under a live project
            // record, so this is refused.
            if (_projects.HasOpenedProject)
            {
                throw new ProjectNotClosedException(DbAdapterResource.ProjectNotClosedExceptionCannotCloseAdapterWhenProjectOpened);
            }

            _projects.Close();
            CloseDbConnection();
        }

        /// <summary>
        /// Releases all resources used by the <see cref="DBAdapter2"/>.
        /// </summary>
        public void Dispose()
        {
            CloseDbConnection();
        }

        /// <summary>
        /// Gets the DTM catalog record.
        /// </summary>
        /// <returns>Always <c>null</c>.</returns>
        IDTMCatalogRecord2 IDBAdapter2.GetDtmCatalogRecord()
        {
            // Always returns null, even when a catalog location was given.
            return null;
        }

        /// <summary>
        /// Creates a new project record. The adapter must provide a new unique project ID for the project.
        /// </summary>
        /// <param name="projectName">Name of the project for which to create the record.</param>
        /// <param name="userInformation">User information of the current user performing this operation.</param>
        /// <returns>
        /// The newly created project record.
        /// </returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="ProjectAlreadyExistException"></exception>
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

            // Check if a project with this name already exists.
            if (_projects.ProjectExists(projectName))
            {
                throw new ProjectAlreadyExistException(DbAdapterResource.ProjectAlreadyExistExceptionProjectWithGivenNameAlreadyExist);
            }

            return _projects.CreateProject(projectName, userInformation);
        }

        /// <summary>
        /// Gets a project record from the given project name.
        /// </summary>
        /// <param name="projectName">Name of the project to retrieve the record.</param>
        /// <param name="userInformation">User information of the current user performing this operation.</param>
        /// <param name="dataAccessMode">Data access mode in which the project should be opened.</param>
        /// <param name="competitiveUser">Returns informations about a competitive user, if the record is already open in a more exclusive mode.</param>
        /// <returns>
        /// The requested project record.
        /// </returns>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ProjectNotExistException"></exception>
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

            // A closed file is reported as a missing project, with the real reason kept as the
            // inner exception.
            if (_databaseFile == null)
            {
                var innerException = new ProjectFileNotOpenedException(DbAdapterResource.ProjectFileNotOpenedExceptionProjectFileNotOpened);
                throw new ProjectNotExistException(DbAdapterResource.ProjectFileNotOpenedExceptionProjectFileNotOpened, innerException);
            }

            if (!_projects.ProjectExists(projectName))
            {
                throw new ProjectNotExistException(DbAdapterResource.ProjectNotExistExceptionProjectWithGivenNameNotExist);
            }

            // Check the access mode.
            if (dataAccessMode > _databaseFile.DbConnection.AccessMode)
            {
                competitiveUser = null;
                return null;
            }

            return _projects.OpenProject(projectName, userInformation, dataAccessMode, out competitiveUser);
        }

        /// <summary>
        /// Deletes the project record from the database. Should also delete all data related to the project. The
        /// adapter should make sure that no project can be deleted if it is already opened for the given project name.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        /// <exception cref="ProjectNotClosedException">The project with the given name is currently opened.</exception>
        /// <exception cref="ProjectNotExistException">There is no project with a given name.</exception>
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

            // The existence check comes first, so an unknown name reports "not exist" even if it
            // might otherwise count as opened.
            if (_projects.ProjectOpened(projectName))
            {
                throw new ProjectNotClosedException(DbAdapterResource.ProjectNotClosedExceptionCannotDeleteOpenedProject);
            }

            _projects.DeleteProject(projectName);
        }

        /// <summary>
        /// Creates and opens a new runtime project databse.
        /// </summary>
        /// <param name="databaseFile">Name of the new db file.</param>
        private void CreateNewDbFile(string databaseFile)
        {
            // FileName is set before the create call, so it holds the new name even if creating
            // the file fails.
            FileName = databaseFile;
            _databaseFile = DbFileFactory.CreateDbFileOperation(databaseFile);
            _databaseFile.CreateNew();
        }

        /// <summary>
        /// Opens an existing database
        /// </summary>
        /// <param name="databaseFile">Name of the existing database file.</param>
        /// <param name="dataAccessMode">The data access mode.</param>
        /// <param name="tempDbDirectory">The temporary database directory when using SqlCe.</param>
        /// <returns>True if succeeds</returns>
        private bool OpenDbFile(string databaseFile, DataAccessModeEnum dataAccessMode, string tempDbDirectory)
        {
            // Store and close the currently opened database
            CloseDbConnection();

            FileName = databaseFile;
            _databaseFile = DbFileFactory.CreateDbFileOperation(databaseFile);

            // Projects are attached only when the open succeeds; on failure the adapter keeps the
            // new FileName and file object but no projects.
            bool retval = _databaseFile.OpenFile(dataAccessMode, tempDbDirectory);
            if (retval)
            {
                _projects.Open(_databaseFile.DbConnection);
            }
            return retval;
        }

        /// <summary>
        /// Closes any active db file manager connections.
        /// </summary>
        private void CloseDbConnection()
        {
            if (_databaseFile != null)
            {
                // The field is cleared after disposal so a second call does nothing, which makes
                // Close followed by Dispose harmless.
                _databaseFile.Dispose();
                _databaseFile = null;
                // The project manager is told about the closed connection only after the file
                // object is gone.
                _projects.OnDbConnectionClosed();
            }
        }
    }
}
