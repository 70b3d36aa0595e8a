/*
 * Stores FDT project records in a SQL Server Compact database file: a project row, DTM rows with
 * their instance-data descriptors, and topology node rows. Each item's binary engineering data and
 * XML custom-attribute string is split into ordered chunk rows keyed by a Guid. Callers create the
 * file from an embedded template with CreateNewProjectFile, call OpenConnection to build the
 * ProjectDatabase context that the project operations work through, and finish with
 * CloseConnection or Dispose. Saves and deletes stage their inserts, updates and deletes in that
 * context, and a single SubmitChanges writes them to the file. The load operations copy every
 * chunk row into two caches, read from them, and clear them in a finally block, so instance data
 * fetched later through its reader comes straight from the database. Database work runs under one
 * private lock object that the private helpers take again, which works because a C# lock is
 * reentrant on the same thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

using SydaRio.FdtContainer.Fdt2DbAdapter.Database.DataCache;
using SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions;

using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Database
{
    /// <summary>
    /// Implement <see cref="IDataManager"/> to define our database functionality.
    /// </summary>
    internal class DataManager : IDataManager, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Use sql server ce as the database.
        /// </summary>
        private SqlCeConnection _connection;

        /// <summary>
        /// DataBase context for this project.
        /// </summary>
        private ProjectDatabase _projectDatabase;

        /// <summary>
        /// Lock the database when perform any database action.
        /// </summary>
        private readonly object _dbLock;

        /// <summary>
        /// Store file data, this is a temporary storage for loading and saving a file data.
        /// </summary>
        private BinaryDataCache _binaryDataCache;

        /// <summary>
        /// Store XML Data, this is a temporary storage for loading and saving a file data.
        /// </summary>
        private XmlDataCache _xmlDataCache;

        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DataManager"/> class.
        /// </summary>
        /// <param name="projectFileName">
        /// Project file name, which include the path.
        /// </param>
        /// <param name="accessMode">
        /// <see cref="DataAccessModeEnum"/>, read access mode.
        /// </param>
        public DataManager(string projectFileName, DataAccessModeEnum accessMode)
        {
            // No file or database work happens here. The connection and context stay null until
            // OpenConnection succeeds, so Projects returns null and the project operations depend
            // on a successful OpenConnection.
            ProjectFileName = projectFileName;
            AccessMode = accessMode;
            // This one lock object guards the shared context and the two caches. Private helpers
            // lock it again while the calling method already holds it.
            _dbLock = new object();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="DataManager"/> class.
        /// </summary>
        ~DataManager()
        {
            // Runs only when Dispose was not called, because Dispose suppresses finalization. It
            // releases the context and the connection the same way Dispose does.
            DisposeResource();
        }

        #endregion

        #region IDataManager Members

        /// <summary>
        /// Gets Access Mode, it implements the <see cref="IDataManager.AccessMode"/>.
        /// </summary>
        public DataAccessModeEnum AccessMode { get; private set; }

        /// <summary>
        /// Gets Project File Name, it implements <see cref="IDataManager.ProjectFileName"/>.
        /// </summary>
        public string ProjectFileName { get; private set; }

        /// <summary>
        /// Gets Project List, it implements <see cref="IDataManager.Projects"/>.
        /// </summary>
        public IEnumerable<ProjectIdentity> Projects
        {
            get
            {
                // Before a successful OpenConnection, or after CloseConnection, there is no
                // context, so the property returns null rather than an empty sequence.
                if (_projectDatabase == null)
                {
                    return null;
                }

                lock(_dbLock)
                {
                    // The query is deferred: rows are read from the Projects table when the caller
                    // enumerates the result, and each row becomes a name and Guid pair.
                    return
                        from p in _projectDatabase.Projects
                        select new ProjectIdentity(p.ProjectName, p.ProjectId);
                }
            }
        }
        
        /// <summary>
        /// Create a new project file based on database.sdf empty database file.
        /// </summary>
        public void CreateNewProjectFile()
        {
            // The target folder is created first because File.Create fails when the directory is
            // missing. Creating a directory that already exists does nothing.
            var newFileInfo = new FileInfo(ProjectFileName);
            newFileInfo.Directory.Create();

            // The new project file is a byte copy of the empty database embedded in this assembly
            // under this resource name. A null stream means the resource was not found and is
            // reported as a CreateProjectRecordException.
            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "SydaRio.FdtContainer.Fdt2DbAdapter.Database.Database.sdf");

            if (stream == null)
            {
                throw new CreateProjectRecordException(DbAdapterResource.CreateProjectRecordExceptionCannotLoadDatabaseFileFromAssembly);
            }

            var fileBytes = new byte[stream.Length];
            // A single Stream.Read may return fewer bytes than requested. A short read is treated
            // as a failure, so no truncated database file is written.
            var readSize = stream.Read(fileBytes, 0, (int)stream.Length);

            if (readSize != stream.Length)
            {
                throw new CreateProjectRecordException(DbAdapterResource.CreateProjectRecordExceptionLoadedDataLengthDoesNotMatchActualValue);
            }

            try
            {
                // File.Create overwrites any existing file at this path. Any exception while
                // creating or writing it is rethrown as CreateProjectRecordException.
                using (var target = File.Create(ProjectFileName))
                {
                    target.Write(fileBytes, 0, readSize);
                }
            }
            catch (Exception)
            {
                throw new CreateProjectRecordException(DbAdapterResource.CreateProjectRecordExceptionCreateNewProjectFileFailed);
            }
        }

        /// <summary>
        /// Open the sqlce connection to the local project file.
        /// </summary>
        /// <param name="tempDbDirectory">
        /// Save temporary database files in the directory.
        /// </param>
        /// <returns>
        /// Return true if connect successfully.
        /// </returns>
        public bool OpenConnection(string tempDbDirectory = null)
        {
            try
            {
                // Returns false without trying to open anything when the file is missing, has zero
                // length, or checking it throws.
                if (!File.Exists(ProjectFileName) || new FileInfo(ProjectFileName).Length == 0)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            string fileMode;

            // Maps the access mode to a SQL Server Compact File Mode value: Read becomes "Read
            // Only", ExclusiveRead becomes "Shared Read", and every other value becomes "Read
            // Write".
            switch (AccessMode)
            {
                case DataAccessModeEnum.Read:
                    fileMode = "Read Only";
                    break;
                case DataAccessModeEnum.ExclusiveRead:
                    fileMode = "Shared Read";
                    break;
                default:
                    fileMode = "Read Write";
                    break;
            }

            // The path goes inside single quotes, and the string is formatted with the invariant
            // culture. Encryption is off, and LCID 1033 sets the database locale id.
            var sqlBuilder =
                new StringBuilder(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Data Source='{0}';File Mode='{1}';Encrypt=FALSE;LCID=1033",
                        ProjectFileName,
                        fileMode));

            // Only Read Access sets the temp database file directory.
            if (AccessMode == DataAccessModeEnum.Read)
            {
                // The given directory is used only when it is an absolute path, and it is created
                // if needed. Otherwise the Temp folder under the shared data store is used.
                var tempFileDirectory = GetTempFileDirectory(tempDbDirectory);
                sqlBuilder.Append(string.Format(
                    CultureInfo.InvariantCulture,
                    ";Temp File Directory='{0}'",
                    tempFileDirectory));
            }

            try
            {
                // A SqlCeException while only constructing the connection is reported as the
                // engine not being installed. Unlike a failed Open, this propagates instead of
                // returning false.
                _connection = new SqlCeConnection(sqlBuilder.ToString());
            }
            catch (SqlCeException e)
            {
                throw new SqlCeNotInstalledException(DbAdapterResource.EnsureSqlCeInstalled, e);
            }

            try
            {
                // If Open fails, the connection is disposed and cleared and the method returns
                // false, so the object is left as it was before the call.
                _connection.Open();
            }
            catch (SqlCeException)
            {
                _connection.Dispose();
                _connection = null;
                return false;
            }

            lock(_dbLock)
            {
                // The context is assigned under the lock. From here on, the project operations
                // work through this context on the open connection.
                _projectDatabase = new ProjectDatabase(_connection);
            }

            return true;
        }

        /// <summary>
        /// Create a empty project, it implements <see cref="IDataManager.CreateProject"/>.
        /// </summary>
        /// <param name="projectIdentity">
        /// <see cref="ProjectIdentity"/>
        /// </param>
        public void CreateProject(ProjectIdentity projectIdentity)
        {
            lock (_dbLock)
            {
                // A new project is rejected if its name or its Guid matches any existing project
                // row.
                var projectExist =
                _projectDatabase.Projects.Any(
                    p => p.ProjectName == projectIdentity.Name || p.ProjectId == projectIdentity.Id);

                if (projectExist)
                {
                    throw new ArgumentException(DbAdapterResource.ProjectIdNotExist, "projectIdentity");
                }

                // Id is not set here. The integer Id of the stored row is what the DTM and
                // topology rows later use as their ProjectId.
                var project = new Project
                {
                    ProjectId = projectIdentity.Id,
                    ProjectName = projectIdentity.Name
                };

                _projectDatabase.Projects.InsertOnSubmit(project);
                // Submitted at once, so the row is in the file before SaveProject runs;
                // SaveProject throws when the row is missing.
                _projectDatabase.SubmitChanges();
            }
        }
        
        /// <summary>
        /// Load Project, it implements <see cref="IDataManager.LoadProject"/>.
        /// </summary>
        /// <param name="projectRecord2">
        /// <see cref="IProjectRecord2"/>
        /// </param>
        /// <param name="loadForSaveAs">
        /// True indicate load dtm instance data to enable save as to new file.
        /// </param>
        public void LoadProject(IProjectRecord2 projectRecord2, bool loadForSaveAs)
        {
            try
            {
                lock (_dbLock)
                {
                    // Reads every binary and XML chunk row in the file, for all projects, into
                    // memory once. The per-item lookups during this load then avoid separate
                    // queries.
                    _binaryDataCache = new BinaryDataCache(_projectDatabase.BinaryData.ToArray());
                    _xmlDataCache = new XmlDataCache(_projectDatabase.XmlData.ToArray());

                    // Throws FormatException for a malformed id string, or
                    // InvalidOperationException from First when no project row has this Guid.
                    var project = GetProjectByProjectId(projectRecord2.ProjectID);

                    // Loads project-level data first, then DTMs with their instance-data
                    // descriptors, then topology nodes. Each step reads its chunks from the caches
                    // built above.
                    LoadProjectData(projectRecord2 as ProjectRecord2);
                    LoadDtms(project.Id, projectRecord2.DTMTable, loadForSaveAs);
                    LoadTopologyNodes(project.Id, projectRecord2.TopologyTable);
                }
            }
            finally
            {
                // Runs even when loading throws. With the caches cleared, later LoadBinaryData
                // calls, such as those from the instance-data readers set during the load, read
                // from the database.
                _binaryDataCache = null;
                _xmlDataCache = null;
            }
        }

        /// <summary>
        /// Load all format specific data in <see cref="IDTMTable2"/>.
        /// 
        /// Supports save as when FDT Container read the project.
        /// </summary>
        /// <param name="projectRecord2">
        /// <see cref="IProjectRecord2"/>
        /// </param>
        public void LoadAllProjectData(IProjectRecord2 projectRecord2)
        {
            try
            {
                lock (_dbLock)
                {
                    // Uses the same caching as LoadProject. Here, only the instance records of
                    // DTMs already stored for this project are filled with their bytes.
                    _binaryDataCache = new BinaryDataCache(_projectDatabase.BinaryData.ToArray());
                    _xmlDataCache = new XmlDataCache(_projectDatabase.XmlData.ToArray());

                    var project = GetProjectByProjectId(projectRecord2.ProjectID);
                    LoadAllDtmData(project.Id, projectRecord2.DTMTable);
                }
            }
            finally
            {
                _binaryDataCache = null;
                _xmlDataCache = null;
            }
        }

        /// <summary>
        /// Save project data to database file.
        /// </summary>
        /// <param name="projectRecord2">
        /// <see cref="IProjectRecord2"/>
        /// </param>
        /// <param name="saveAs">True if this is a Save As</param>
        public void SaveProject(IProjectRecord2 projectRecord2, bool saveAs)
        {
            lock (_dbLock)
            {
                // Resolves the Guid id to the stored row. Its integer Id keys the DTM and topology
                // rows written below.
                var project = GetProjectByProjectId(projectRecord2.ProjectID);

                // Project data, DTMs and topology nodes are staged in that order. Nothing reaches
                // the file until SubmitChanges below.
                SaveProjectData(project.Id, projectRecord2, saveAs);
                SaveDtms(project.Id, projectRecord2.DTMTable, saveAs);
                SaveTopologyNodes(project.Id, projectRecord2.TopologyTable, saveAs);

                _projectDatabase.SubmitChanges();
            }
        }

        /// <summary>
        /// Delete project record which equals project id in database file, it implements
        /// <see cref="IDataManager.DeleteProject"/>.
        /// </summary>
        /// <param name="projectIdentity">
        /// <see cref="ProjectIdentity"/>
        /// </param>
        public void DeleteProject(ProjectIdentity projectIdentity)
        {
            lock (_dbLock)
            {
                // The Guid is turned into a string here and parsed back inside
                // GetProjectByProjectId.
                var project = GetProjectByProjectId(projectIdentity.Id.ToString());

                // DTMs, topology nodes and their chunk rows are marked for deletion before the
                // project row. All of the deletions are committed together by SubmitChanges.
                RemoveDtms(project);
                RemoveTopologyNodes(project);
                RemoveProjectData(project);

                _projectDatabase.Projects.DeleteOnSubmit(project);
                _projectDatabase.SubmitChanges();
            }
        }

        /// <summary>
        /// It implements <see cref="IDataManager.CloseConnection"/>.
        /// </summary>
        public void CloseConnection()
        {
            lock (_dbLock)
            {
                // Closes and disposes the context but leaves _connection set for DisposeResource.
                // Because the context is nulled, a second call does nothing.
                if (_projectDatabase != null)
                {
                    _projectDatabase.Connection.Close();
                    _projectDatabase.Dispose();
                    _projectDatabase = null;
                }
            }
        }

        #endregion

        #region IDispose Members

        /// <summary>
        /// Dispose the database context and the connection.
        /// </summary>
        public void Dispose()
        {
            DisposeResource();
            // Finalization is suppressed because the resources have already been released.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protect Methods

        /// <summary>
        /// Shared by Dispose and the finalizer. Each field is nulled after disposal, so repeated
        /// calls release nothing twice.
        /// </summary>
        protected void DisposeResource()
        {
            if (_projectDatabase != null)
            {
                _projectDatabase.Dispose();
                _projectDatabase = null;
            }

            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Copies the next chunk of at most BinaryDataColumnMaxLength bytes, starting at
        /// indexInSourceArray, and returns the index just past it. When no bytes remain, newData is
        /// null and the index comes back unchanged. For example, with a 10-byte array, index 6 and
        /// a limit of at least 4, it copies bytes 6 to 9 and returns 10.
        /// </summary>
        private static int GetBinaryDataSegment(byte[] data, int indexInSourceArray, out byte[] newData)
        {
            int length = data.Length - indexInSourceArray;

            if (length <= 0)
            {
                newData = null;
                return indexInSourceArray;
            }

            length = length > DatabaseConstants.BinaryDataColumnMaxLength ? DatabaseConstants.BinaryDataColumnMaxLength : length;

            newData = new byte[length];
            Array.Copy(data, indexInSourceArray, newData, 0, length);

            indexInSourceArray += length;

            return indexInSourceArray;
        }

        /// <summary>
        /// The string counterpart, capped at XmlDataColumnMaxLength characters. For a 10-character
        /// string at index 6 with a limit of at least 4, newData is the last 4 characters and 10 is
        /// returned. At or past the end, newData is null.
        /// </summary>
        private static int GetStringDataSegment(string data, int indexInSource, out string newData)
        {
            int length = data.Length - indexInSource;

            if (length <= 0)
            {
                newData = null;
                return indexInSource;
            }

            length = length > DatabaseConstants.XmlDataColumnMaxLength ? DatabaseConstants.XmlDataColumnMaxLength : length;

            newData = data.Substring(indexInSource, length);

            indexInSource += length;

            return indexInSource;
        }

        /// <summary>
        /// A null, empty or relative path falls back to the Temp folder under the shared data store
        /// for "Fdt2TestFrame". An absolute path is created if missing and returned as given.
        /// </summary>
        private string GetTempFileDirectory(string tempDbDirectory)
        {
            if (string.IsNullOrEmpty(tempDbDirectory) || !Path.IsPathRooted(tempDbDirectory))
            {
                return GetAbsolutePath("Fdt2TestFrame", @"Temp");
            }

            if (!Directory.Exists(tempDbDirectory))
            {
                Directory.CreateDirectory(tempDbDirectory);
            }

            return tempDbDirectory;
        }

        /// <summary>
        /// Get the absolute path below the shared data store folder.
        /// </summary>
        private static string GetAbsolutePath(string applicationName, string path)
        {
            // Removes one leading ".\" or "./", or else one leading slash or backslash, so that
            // Path.Combine below appends the path rather than returning it alone as a rooted path.
            // For example, "\Temp" becomes "Temp".
            if (path.StartsWith(@".\", StringComparison.OrdinalIgnoreCase) || 
                path.StartsWith("./", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(2);
            }
            else if (path.StartsWith(@"\", StringComparison.OrdinalIgnoreCase) || 
                     path.StartsWith("/", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(1);
            }

            // get data store path
            string dataStorePath = Path.Combine("SydaRio", applicationName);
            // A relative store path is placed under a public base folder.
            if (!Path.IsPathRooted(dataStorePath))
            {
                string publicFolder = null;
                // On Vista, we cannot put data in %ProgramData%, since Vista does not allow a
                // non-administrator to write to this directory, we store the data to C:\Users\Public instead
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    // On Windows version 6 or later, the base is Users\Public on the drive that
                    // holds the local application data folder. For example, a root of "C:\" gives
                    // "C:\Users\Public\SydaRio\Fdt2TestFrame".
                    string localAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    string rootPath = Path.GetPathRoot(localAppDataFolder);

                    if (rootPath != null)
                    {
                        publicFolder = Path.Combine(rootPath, Path.Combine("Users", "Public"));
                    }
                }

                if (publicFolder == null)
                {
                    // Used on earlier versions, or when no root was found.
                    publicFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                }

                dataStorePath = Path.Combine(publicFolder, dataStorePath);
            }

            string result = Path.Combine(dataStorePath, path);
            // The full folder, such as one ending in SydaRio\Fdt2TestFrame\Temp, is created when
            // missing, so the returned directory exists.
            if (!Directory.Exists(result))
            {
                Directory.CreateDirectory(result);
            }

            return result;
        }

        private Project GetProjectByProjectId(string projectId)
        {
            lock (_dbLock)
            {
                // The string must parse as a Guid, or FormatException is thrown. First throws
                // InvalidOperationException when no project row matches.
                var projectGuid = new Guid(projectId);
                return _projectDatabase.Projects.First(p => p.ProjectId == projectGuid);
            }
        }

        private void SaveDtms(int projectId, IDTMTable2 dtmTable2, bool saveAs)
        {
            // First removes stored DTMs of this project that are no longer in the table, together
            // with their instance data and chunk rows. Then it saves every record in the table.
            var dtms = CloneDtmListInProject(projectId);

            foreach (var dtm in dtms)
            {
                if (!((DTMTable2)dtmTable2).DoesDtmIdExist(dtm.DTMId.ToString()))
                {
                    RemoveSingleDtm(dtm);
                }
            }

            // Every DTM in the table is saved, new or existing. An unchanged one only gets its
            // format id, descriptors and data readers refreshed.
            for (int i = 0; i < dtmTable2.Count(); i++)
            {
                IDTMRecord2 dtm = dtmTable2[i];
                SaveSingleDtm(projectId, dtm, saveAs);
            }
        }

        private void SaveSingleDtm(int projectId, IDTMRecord2 dtm, bool saveAs)
        {
            lock (_dbLock)
            {
                // The DTM's string id must parse as a Guid. That Guid keys both the DTM row and
                // the DTM's own engineering and attribute chunk rows.
                var dtmId = new Guid(dtm.DTMID);

                var dtms = _projectDatabase.DTMs;

                // With Save As, no existing row is looked up, so a new DTM row is staged.
                // Otherwise, the row matching both the DTM Guid and this project is updated in
                // place.
                var dtmRecords = saveAs ?
                    new List<DTM>(0) : dtms.Where(d => d.DTMId == dtmId).Where(d => d.ProjectId == projectId).ToList();

                if (dtmRecords.Count == 0)
                {
                    var newRecord = new DTM
                    {
                        DTMId = dtmId,
                        FormatId = dtm.InstanceData.FormatId,
                        ProjectId = projectId
                    };

                    dtms.InsertOnSubmit(newRecord);
                }
                else
                {
                    dtmRecords[0].FormatId = dtm.InstanceData.FormatId;
                }

                // This cast needs the concrete DTMRecord2 type; any other IDTMRecord2
                // implementation throws InvalidCastException here.
                var dtmRecord2 = (DTMRecord2)dtm;

                // Only save eng data and attributes when we want save as, or it is changed.
                if (saveAs || dtmRecord2.IsDirty())
                {
                    // Engineering bytes and the custom attribute string are chunked under the DTM
                    // Guid. A null value deletes the existing chunks instead.
                    var engData = dtmRecord2.GetEnigneeringDataForSave();
                    SaveBinaryData(dtmId, engData, saveAs);

                    string customAttributes = dtmRecord2.GetCustomAttributesForSave();
                    SaveXmlData(dtmId, customAttributes, saveAs);
                }
                
                // Remove useless DTM data first.
                foreach (var data in _projectDatabase.DTMInstanceData.Where(data => data.Id == dtmId))
                {
                    // Deletes instance-data rows whose key no longer exists on the record,
                    // together with the chunk rows stored under their DataIndex.
                    if (!((SydaRio.FdtContainer.Fdt2DbAdapter.DTMInstanceData)dtm.InstanceData).DoesInstanceDataExist(data.Key))
                    {
                        RemoveBinaryDataAndXmlData(data.DataIndex);
                        _projectDatabase.DTMInstanceData.DeleteOnSubmit(data);
                    }
                }

                // Then every key still on the record gets its descriptor row and, when needed, its
                // bytes.
                SaveDtmInstanceData(dtm, saveAs);
            }
        }

        private void SaveDtmInstanceData(IDTMRecord2 dtm, bool saveAs)
        {
            lock (_dbLock)
            {
                var dtmId = new Guid(dtm.DTMID);
                var dtmInstanceData = dtm.InstanceData;
                var dtmData = _projectDatabase.DTMInstanceData;

                // Save new added and changed data.
                for (int i = 0; i < dtmInstanceData.Count(); i++)
                {
                    // After saving, each record gets a reader that later reloads its bytes from
                    // the database by DTM Guid and key through LoadDtmInstanceData. Rows inserted
                    // here are visible to that query only after SubmitChanges.
                    IDTMInstanceDataRecord dataRecord = dtmInstanceData[i];

                    // With Save As, every key gets a new descriptor row. Otherwise, the stored row
                    // for this DTM and key is reused.
                    var userData = saveAs ? 
                        new List<DTMInstanceData>(0) :
                        dtmData.Where(r => r.Id == dtmId).Where(r => r.Key == dataRecord.Key).ToList();

                    // Save data descriptor
                    var dataRecordDataIndex = Guid.Empty;
                    if (userData.Count == 0)
                    {
                        // A fresh DataIndex Guid links the new descriptor row to its binary chunk
                        // rows. An existing row keeps its DataIndex, so its chunks are rewritten
                        // in place.
                        dataRecordDataIndex = Guid.NewGuid();
                        var dataByte = new DTMInstanceData
                        {
                            Id = dtmId,
                            Key = dataRecord.Key,
                            Descriptor = dataRecord.Descriptor,
                            DataIndex = dataRecordDataIndex
                        };

                        dtmData.InsertOnSubmit(dataByte);
                    }
                    else
                    {
                        userData[0].Descriptor = dataRecord.Descriptor;
                        dataRecordDataIndex = userData[0].DataIndex;
                    }

                    // Save data
                    if (saveAs || ((DTMInstanceDataRecord)dataRecord).IsDirty())
                    {
                        // Bytes are written only for Save As or a changed record. Unchanged data
                        // already sits in the chunk rows under this DataIndex.
                        var dataBytes = ((DTMInstanceDataRecord)dataRecord).InternalReadDataToSave();
                        SaveBinaryData(dataRecordDataIndex, dataBytes, saveAs);
                    }

                    ((DTMInstanceDataRecord)dataRecord).InternalSetDataReader(
                        new DtmInstanceDataReader(() => this.LoadDtmInstanceData(dtmId, dataRecord.Key)));
                }
            }
        }

        private void SaveProjectData(
            int projectId,
            IProjectRecord2 projectRecord2,
            bool saveAs)
        {
            lock (_dbLock)
            {
                // The project is found by its integer Id. The Guid stored in the row, formatted by
                // Guid.ToString as lowercase with hyphens, must equal the record's ProjectID
                // string, or ArgumentException is thrown.
                var projects = 
                    _projectDatabase.Projects.Where(p => p.Id == projectId).ToList();

                if (projects.Count == 0)
                {
                    throw new InvalidOperationException("Must create the project first.");
                }

                var project = projects[0];

                if (project.ProjectId.ToString() != projectRecord2.ProjectID)
                {
                    throw new ArgumentException("The project unique id changed.");
                }

                // The name is copied on every save. The engineering data and attributes are
                // rewritten only for Save As or when the record reports changes.
                project.ProjectName = projectRecord2.ProjectName;

                if (saveAs || ((ProjectRecord2)projectRecord2).IsDirty())
                {
                    // Project-level chunk rows are keyed by the project Guid itself, which is also
                    // the key RemoveProjectData deletes by.
                    var projectId1 = new Guid(projectRecord2.ProjectID);

                    SaveBinaryData(projectId1, projectRecord2.LoadEngineeringData(), saveAs);
                    SaveXmlData(projectId1, projectRecord2.LoadCustomAttributes(), saveAs);
                }
            }
        }

        private void SaveTopologyNodes(int projectId, ITopologyTable2 topologyTable2, bool saveAs)
        {
            lock (_dbLock)
            {
                var topologyNodes = _projectDatabase.TopologyNodes;

                // Outside Save As, stored nodes of this project that are missing from the table
                // are deleted with their chunk rows. With Save As, the list is empty and nothing
                // is deleted.
                var oldNodes =
                    saveAs ? new List<Topology>(0) : topologyNodes.Where(t => t.ProjectId == projectId).ToList();
                foreach (var node in oldNodes)
                {
                    if (!((TopologyTable2)topologyTable2).DoesNodeIdExist(node.NodeId.ToString()))
                    {
                        RemoveBinaryDataAndXmlData(node.DataIndex);
                        topologyNodes.DeleteOnSubmit(node);
                    }
                }

                for (int i = 0; i < topologyTable2.Count(); i++)
                {
                    ITopologyRecord2 record = topologyTable2[i];
                    var recordNodeId = new Guid(record.NodeID);
                    // A node row is matched by node Guid and project. When none is found, or with
                    // Save As, a new row with a fresh DataIndex Guid is staged.
                    var topology =
                        saveAs ? 
                        null :
                        topologyNodes.Where(t => t.NodeId == recordNodeId).Where(t => t.ProjectId == projectId).FirstOrDefault();

                    Topology smbRecord;
                    if (topology == null)
                    {
                        smbRecord = new Topology
                        {
                            NodeId = new Guid(record.NodeID),
                            DataIndex = Guid.NewGuid(),
                            ProjectId = projectId
                        };

                        topologyNodes.InsertOnSubmit(smbRecord);
                    }
                    else
                    {
                        smbRecord = topology;
                    }

                    // Only save eng data and attributes when we want save as, or it is changed.
                    if (saveAs || ((TopologyRecord2)record).IsDirty())
                    {
                        // Topology chunk rows are keyed by the node's DataIndex, not by its node
                        // Guid.
                        var engData = record.LoadEngineeringData();
                        SaveBinaryData(smbRecord.DataIndex, engData, saveAs);

                        var customAttributes = record.LoadCustomAttributes();
                        SaveXmlData(smbRecord.DataIndex, customAttributes, saveAs);
                    }
                }
            }
        }

        /// <summary>
        /// Save fdt project engineering data in database file.
        /// </summary>
        /// <param name="id">
        /// Project unique id.
        /// </param>
        /// <param name="data">
        /// Engineering data.
        /// </param>
        /// <param name="saveAs">
        /// True indicate it is a save as.
        /// </param>
        private void SaveBinaryData(Guid id, byte[] data, bool saveAs)
        {
            // All chunk rows of one item share its Guid in Id and are ordered by Index. Each row
            // holds at most BinaryDataColumnMaxLength bytes.
            var binaryTable = _projectDatabase.BinaryData;

            var binaryDatas =
                saveAs
                ? new List<BinaryData>(0)
                : binaryTable.Where(binData => binData.Id == id).OrderBy(binData => binData.Index).ToList();

            // Null deletes all stored chunks for the id. With Save As, the list is empty, so
            // nothing is deleted.
            if (data == null)
            {
                binaryTable.DeleteAllOnSubmit(binaryDatas);
                return;
            }

            var idDataIndex = 0;
            int dataIndex = 0;

            // Stored chunks are overwritten in Index order and surplus ones are deleted; new
            // chunks continue after the last reused Index. Data needing 2 chunks over stored rows
            // 0 to 3 rewrites rows 0 and 1 and deletes 2 and 3. Data needing 4 chunks over rows 0
            // and 1 rewrites both and inserts rows 2 and 3. An empty array deletes every stored
            // row.
            foreach (BinaryData binData in binaryDatas)
            {
                if ((data.Length - dataIndex) > 0)
                {
                    byte[] newData;
                    dataIndex = GetBinaryDataSegment(data, dataIndex, out newData);

                    binData.Data = newData;
                    idDataIndex = binData.Index + 1;
                }
                else
                {
                    binaryTable.DeleteOnSubmit(binData);
                }
            }

            // Bytes left after the reused rows go into new rows, each with its own random primary
            // key.
            while ((data.Length - dataIndex) > 0)
            {
                byte[] newData;
                dataIndex = GetBinaryDataSegment(data, dataIndex, out newData);

                var record = new BinaryData
                {
                    Id = id,
                    Index = idDataIndex,
                    Data = newData,
                    PrimaryKey = Guid.NewGuid()
                };

                binaryTable.InsertOnSubmit(record);
                idDataIndex++;
            }
        }

        /// <summary>
        /// Save fdt project attribute string in database file.
        /// </summary>
        /// <param name="id">
        /// Project unique id.
        /// </param>
        /// <param name="data">
        /// Custom attribute string.
        /// </param>
        /// <param name="saveAs">
        /// True indicate it is a save as.
        /// </param>
        private void SaveXmlData(Guid id, string data, bool saveAs)
        {
            // Uses the same chunking as SaveBinaryData, with characters instead of bytes and
            // XmlDataColumnMaxLength as the chunk size.
            var xmlTable = _projectDatabase.XmlData;
            var xmldatas =
                saveAs 
                ? new List<XmlData>(0) 
                : xmlTable.Where(d => d.Id == id).OrderBy(d => d.Index).ToList();

            // Null deletes the stored chunks. An empty string also leaves no rows, because each
            // stored row is deleted and none is added.
            if (data == null)
            {
                xmlTable.DeleteAllOnSubmit(xmldatas);
                return;
            }

            var dataIndex = 0;
            int position = 0;

            foreach (XmlData xmlData in xmldatas)
            {
                if ((data.Length - position) > 0)
                {
                    string newData;
                    position = GetStringDataSegment(data, position, out newData);

                    xmlData.Data = newData;
                    // The next inserted chunk follows the last reused Index.
                    dataIndex = xmlData.Index + 1;
                }
                else
                {
                    xmlTable.DeleteOnSubmit(xmlData);
                }
            }

            while ((data.Length - position) > 0)
            {
                string newData;
                position = GetStringDataSegment(data, position, out newData);

                var record = new XmlData
                {
                    Id = id,
                    Index = dataIndex,
                    Data = newData,
                    PrimaryKey = Guid.NewGuid()
                };

                xmlTable.InsertOnSubmit(record);
                dataIndex++;
            }
        }

        private void LoadProjectData(ProjectRecord2 projectRecord2)
        {
            lock (_dbLock)
            {
                // Project-level data is read by the project Guid, matching where SaveProjectData
                // stores it. During LoadProject, both reads are answered by the caches.
                var projectId1 = new Guid(projectRecord2.ProjectID);

                var binaryData = LoadBinaryData(projectId1);
                projectRecord2.InternalSetEnigneeringData(binaryData);

                string xmlData = LoadXmlData(projectId1);
                projectRecord2.InternalSetCustomAttributes(xmlData);
            }
        }

        private void LoadDtms(int projectId, IDTMTable2 dtmTable2, bool loadForSaveAs)
        {
            lock (_dbLock)
            {
                // Each stored DTM of the project is added to the table by its Guid string. It is
                // then given its engineering data and attributes, both keyed by the DTM Guid.
                foreach (var dtm in _projectDatabase.DTMs
                    .Where(dtm => dtm.ProjectId == projectId))
                {
                    var dtmId = dtm.DTMId;
                    var dtmRecord = dtmTable2.Add(dtmId.ToString());

                    var engData = LoadBinaryData(dtmId);
                    var dtmRecord2 = (DTMRecord2)dtmRecord;

                    dtmRecord2.SetEnigneeringDataOnLoad(engData);

                    var attribute = LoadXmlData(dtmId);

                    dtmRecord2.SetCustomAttributesOnLoad(attribute);

                    var instanceData = (SydaRio.FdtContainer.Fdt2DbAdapter.DTMInstanceData)dtmRecord.InstanceData;
                    // The stored format id is set on the instance data before its records are
                    // added.
                    instanceData.InternalSetFormatId(dtm.FormatId);

                    foreach (var data in _projectDatabase.DTMInstanceData.Where(data => data.Id == dtmId))
                    {
                        // Each descriptor row becomes a record with a reader that fetches its
                        // bytes on demand through LoadDtmInstanceData. After the load, that call
                        // reads the database because the caches are cleared.
                        var dataRecord = (DTMInstanceDataRecord)instanceData.InternalAddRecord(data.Key);
                        dataRecord.InternalSetDescriptor(data.Descriptor);
                        dataRecord.InternalSetDataReader(
                            new DtmInstanceDataReader(() => this.LoadDtmInstanceData(dtmId, dataRecord.Key)));

                        if (loadForSaveAs)
                        {
                            // For Save As, the bytes are read now, while the cache is still set,
                            // and written into the record.
                            byte[] dataBytes = LoadDtmInstanceData(dtmId, dataRecord.Key);
                            dataRecord.WriteData(dataBytes);
                        }
                    }
                }
            }
        }

        private void LoadAllDtmData(int projectId, IDTMTable2 dtmTable2)
        {
            lock (_dbLock)
            {
                // Only DTMs stored for this project are considered. Records that exist only in the
                // table are skipped.
                var dtmList = _projectDatabase.DTMs.Where(
                    dtm => dtm.ProjectId == projectId).Select(dtm => dtm.DTMId).ToList();

                for (int i = 0; i < dtmTable2.Count(); i++)
                {
                    var dtmRecord2 = dtmTable2[i];
                    var dtmId = new Guid(dtmRecord2.DTMID);
                    if (!dtmList.Contains(dtmId))
                    {
                        continue;
                    }

                    // Each instance record loads its data for Save As while the caches are in
                    // place.
                    for (int j = 0; j < dtmRecord2.InstanceData.Count(); j++)
                    {
                        ((DTMInstanceDataRecord)dtmRecord2.InstanceData[j]).InternalLoadDataForSaveAs();
                    }
                }
            }
        }

        private void LoadTopologyNodes(int projectId, ITopologyTable2 topologyTable2)
        {
            lock (_dbLock)
            {
                foreach (var node in _projectDatabase.TopologyNodes
                    .Where(t => t.ProjectId == projectId))
                {
                    // Each stored node is added to the table by its Guid string and filled from
                    // the chunk rows under its DataIndex.
                    var record = (TopologyRecord2)(topologyTable2.Add(node.NodeId.ToString()));
                    var engData = LoadBinaryData(node.DataIndex);

                    record.InternalSetEnigneeringData(engData);

                    var attribute = LoadXmlData(node.DataIndex);

                    record.InternalSetCustomAttributes(attribute);
                }
            }
        }

        /// <summary>
        /// Load binary data according to the specified identity.
        /// </summary>
        /// <param name="id">
        /// DataBase primary key id.
        /// </param>
        private byte[] LoadBinaryData(Guid id)
        {
            // Outside a load, the cache is null and chunks are read from the database. During a
            // load, the cache answers instead.
            if (_binaryDataCache == null)
            {
                return LoadBinaryDataFromDb(id);
            }

            return _binaryDataCache[id];
        }

        private byte[] LoadBinaryDataFromDb(Guid id)
        {
            // Joins the chunk rows in Index order into one array. For example, chunks of 3 and 2
            // bytes give a 5-byte buffer, with the second chunk copied at offset 3. No rows, or
            // only empty chunks, give null instead of an empty array.
            int dataLength = 0;
            var binaryDataList =
                _projectDatabase.BinaryData.Where(d => d.Id == id).OrderBy(d => d.Index).ToList();

            foreach (var data in binaryDataList)
            {
                dataLength += data.Data.Length;
            }

            if (dataLength == 0)
            {
                return null;
            }

            var buffer = new byte[dataLength];

            int currentDataIndex = 0;
            foreach (var data in binaryDataList)
            {
                data.Data.ToArray().CopyTo(buffer, currentDataIndex);
                currentDataIndex += data.Data.Length;
            }

            return buffer;
        }

        /// <summary>
        /// Load xml data according to the specified identity.
        /// </summary>
        private string LoadXmlData(Guid id)
        {
            // Unlike LoadBinaryData, this has no database path, so it relies on the cache that
            // LoadProject or LoadAllProjectData sets.
            return _xmlDataCache[id];
        }

        private byte[] LoadDtmInstanceData(Guid dtmId, string key)
        {
            lock (_dbLock)
            {
                // Finds the descriptor row for the DTM and key, then loads the chunk rows under
                // its DataIndex. With no matching row, a DbAdapter2Exception is thrown.
                var dataList =
                    _projectDatabase.DTMInstanceData
                    .Where(r => r.Id == dtmId)
                    .Where(r => r.Key == key)
                    .ToList();

                if (dataList.Count == 0)
                {
                    throw new DbAdapter2Exception("DTM instance data not found.");
                }

                var dataIndex = dataList[0].DataIndex;
                return LoadBinaryData(dataIndex);
            }
        }

        private void RemoveProjectData(Project project)
        {
            lock (_dbLock)
            {
                // Project-level chunk rows are keyed by the project Guid, not by the integer Id.
                RemoveBinaryDataAndXmlData(project.ProjectId);
            }
        }

        private void RemoveDtms(Project project)
        {
            // The DTM rows are read into a list before any deletion is staged.
            var dtms = CloneDtmListInProject(project.Id);

            foreach (var dtm in dtms)
            {
                RemoveSingleDtm(dtm);
            }
        }

        /// <summary>
        /// Sqlce update query output will overwrite current query cursor, so we must save the query info first.
        /// </summary>
        private List<DTM> CloneDtmListInProject(int projectId)
        {
            lock(_dbLock)
            {
                // ToList runs the query at once and returns the rows as a list.
                var dtms = _projectDatabase.DTMs.Where(dtm => dtm.ProjectId == projectId).ToList();
                return dtms;
            }
        }

        private void RemoveSingleDtm(DTM dtm)
        {
            lock (_dbLock)
            {
                var dtmId = dtm.DTMId;

                // Each instance-data row is deleted with the chunk rows under its DataIndex, then
                // the DTM's own chunk rows under its Guid, and last the DTM row. Nothing is
                // written until the caller's SubmitChanges.
                var dtmData = _projectDatabase.DTMInstanceData.Where(r => r.Id == dtmId);
                foreach (var data in dtmData)
                {
                    RemoveBinaryDataAndXmlData(data.DataIndex);
                    _projectDatabase.DTMInstanceData.DeleteOnSubmit(data);
                }

                RemoveBinaryDataAndXmlData(dtmId);

                _projectDatabase.DTMs.DeleteOnSubmit(dtm);
            }
        }

        private void RemoveTopologyNodes(Project project)
        {
            lock (_dbLock)
            {
                // Each node of the project is deleted together with the chunk rows under its
                // DataIndex.
                foreach (var node in _projectDatabase.TopologyNodes.Where(t => t.ProjectId == project.Id))
                {
                    RemoveBinaryDataAndXmlData(node.DataIndex);
                    _projectDatabase.TopologyNodes.DeleteOnSubmit(node);
                }
            }
        }

        private void RemoveBinaryDataAndXmlData(Guid id)
        {
            // Marks every binary and XML chunk row whose Id equals this Guid for deletion. The
            // Guid can be a project Guid, a DTM Guid or a DataIndex.
            var engData = _projectDatabase.BinaryData.Where(r => r.Id == id).ToList();
            _projectDatabase.BinaryData.DeleteAllOnSubmit(engData);

            var attribute = _projectDatabase.XmlData.Where(r => r.Id == id).ToList();
            _projectDatabase.XmlData.DeleteAllOnSubmit(attribute);
        }

        #endregion
    }
}
