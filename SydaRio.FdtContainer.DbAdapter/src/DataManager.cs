/*
 * Stores FDT project records in a SQLite file through a LINQ to SQL context, and creates a new
 * project file by copying a template database embedded in the assembly. OpenConnection must
 * succeed before create, load, save and delete, which all run under one lock object and go through
 * the private load, save and remove helpers. Engineering data and custom attributes are kept as
 * rows in a binary table and an XML table, split into segments ordered by Index and keyed by a
 * Guid: the project id, the DTM id, or a DataIndex Guid stored on instance-data and topology rows.
 * LoadProject and LoadAllProjectData read both tables into in-memory caches that are cleared when
 * they finish, and instance data is handed to records as lazy readers that query the database when
 * invoked. Saves and deletes only queue inserts, updates and deletes, and one SubmitChanges at the
 * end sends them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Data.SQLite;
using System.Globalization;
using System.Data.Linq;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Callbacks.Exceptions;
using SydaRio.FdtContainer.DbAdapter.Exceptions;
using SydaRio.FdtContainer.DbAdapter.Database.DataCache;

namespace SydaRio.FdtContainer.DbAdapter.Database
{
    /// <summary>
    /// Create, load, save and delete use _projectDatabase without a null check, so they need a
    /// successful OpenConnection first; Projects returns null and CloseConnection does nothing
    /// while it is missing.
    /// </summary>
    internal class DataManager : IDataManager, IDisposable
    {
        /// <summary>
        /// _connection is created by OpenConnection and disposed by DisposeResource;
        /// _projectDatabase is the context built on top of it.
        /// </summary>
        private SQLiteConnection _connection;
        private ProjectDatabase _projectDatabase;
        /// <summary>
        /// Guards the context and the caches; Monitor locks are reentrant, so the nested locks
        /// taken by the private helpers on the same thread do not block.
        /// </summary>
        private readonly object _dbLock;
        /// <summary>
        /// The caches are set only during LoadProject and LoadAllProjectData; LoadBinaryData falls
        /// back to the database when _binaryDataCache is null, while LoadXmlData reads only the
        /// cache.
        /// </summary>
        private BinaryDataCache _binaryDataCache;
        private XmlDataCache _xmlDataCache;

        public DataManager(string projectFileName, DataAccessModeEnum accessMode)
        {
            ProjectFileName = projectFileName;
            AccessMode = accessMode;
            _dbLock = new object();
        }

        /// <summary>
        /// Runs only when Dispose was not called, because Dispose suppresses finalization.
        /// </summary>
        ~DataManager()
        {
            DisposeResource();
        }

        #region Properties
        public DataAccessModeEnum AccessMode
        {
            get;
            private set;
        }

        public string ProjectFileName
        {
            get;
            private set;
        }

        public IEnumerable<ProjectIdentity> Projects
        {
            get
            {
                // Null, not an empty list, is returned before OpenConnection succeeds and after
                // CloseConnection.
                if (_projectDatabase == null)
                {
                    return null;
                }

                lock( _dbLock)
                {
                    // ToList materializes the query inside the lock, so callers enumerate a
                    // detached list and run no queries against the context later.
                    return _projectDatabase.Projects.Select(p => new ProjectIdentity(p.ProjectName, p.ProjectId)).ToList();
                }
            }
        }
        #endregion

        #region Functions
        public void CreateNewProjectFile()
        {
            var fileInfo = new FileInfo(ProjectFileName);
            // Ensures the target folder exists before File.Create; an existing folder is left as
            // it is.
            fileInfo.Directory.Create();

            // The new project file is a byte-for-byte copy of this embedded template database.
            Stream databaseStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("SydaRio.FdtContainer.DbAdapter.Database.Database.sqlite3");;
            if (databaseStream == null)
            {
                throw new CreateProjectRecordException(DbAdapterResource.CreateProjectRecordExceptionCannotLoadDatabaseFileFromAssembly);
            }

            int byteCount;
            // The whole resource is read with one Read call; a short read is reported as
            // CreateProjectRecordException and is not retried.
            byte[] buffer = new byte[databaseStream.Length];
            byteCount = databaseStream.Read(buffer, 0, (int)databaseStream.Length);
            if (byteCount != (int)databaseStream.Length)
            {
                throw new CreateProjectRecordException(DbAdapterResource.CreateProjectRecordExceptionLoadedDataLengthDoesNotMatchActualValue);
            }
            try
            {
                // File.Create overwrites any existing file at ProjectFileName; any failure while
                // writing is rethrown as CreateProjectRecordException.
                using (FileStream outputStream = File.Create(ProjectFileName))
                {
                    outputStream.Write(buffer, 0, byteCount);
                }
            }
            catch (Exception)
            {
                throw new CreateProjectRecordException(DbAdapterResource.CreateProjectRecordExceptionCreateNewProjectFileFailed);
            }
        }

        public bool OpenConnection()
        {
            try
            {
                // A missing or zero-length file counts as not openable, and an exception from the
                // file checks, such as for an invalid path, also gives false instead of
                // propagating.
                if (!File.Exists(ProjectFileName) || (new FileInfo(ProjectFileName).Length) == 0)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            // The invariant culture keeps the formatted connection string independent of the
            // current culture; BinaryGUID=True makes System.Data.SQLite store Guid columns as
            // 16-byte blobs.
            var sqliteConnectionString = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "Data Source={0};Version=3;UseUTF16Encoding=True;BinaryGUID=True", ProjectFileName));
            if (AccessMode == DataAccessModeEnum.ReadOnly)
            {
                // Read-only mode adds the flag to the connection string, so writes through this
                // connection are refused by SQLite.
                sqliteConnectionString.Append(";Read Only=True");
            }

            _connection = new SQLiteConnection(sqliteConnectionString.ToString());

            try
            {
                // Opening alone need not read the file, so querying the schema version forces
                // SQLite to read it; a file that is not a SQLite database throws SQLiteException
                // here rather than on a later query.
                _connection.Open();

                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "PRAGMA schema_version;";
                    cmd.ExecuteNonQuery();
                }
            }
            catch (SQLiteException)
            {
                // The failed connection is disposed and cleared, so no context is built on it and
                // the caller only sees false.
                _connection.Dispose();
                _connection = null;
                return false;
            }

            lock (_dbLock)
            {
                // The context is built on the connection already opened above and is set under the
                // lock.
                _projectDatabase = new ProjectDatabase(_connection);
            }

            return true;
        }

        public void CreateProject(ProjectIdentity projectIdentity)
        {
            lock (_dbLock)
            {
                // A new project is rejected when either its name or its id is already used, so
                // both must be unique; the check throws before anything is queued.
                var existingProjects = _projectDatabase.Projects.Any(p => p.ProjectName == projectIdentity.Name || p.ProjectId == projectIdentity.Id);
                if (existingProjects)
                {
                    throw new ArgumentException(DbAdapterResource.ProjectIdNotExist, "projectIdentity");
                }

                var existingProject = new Project()
                {
                    ProjectId = projectIdentity.Id,
                    ProjectName = projectIdentity.Name,
                };
                _projectDatabase.Projects.InsertOnSubmit(existingProject);
                // Commits at once, unlike the save helpers, which only queue changes for
                // SaveProject.
                _projectDatabase.SubmitChanges();
            }
        }

        public void LoadProject(IProjectRecord2 projectRecord2, bool loadForSaveAs)
        {
            try
            {
                lock(_dbLock)
                {
                    // Both tables are read whole into memory, so the per-item loads below look
                    // segments up by Guid instead of running one query per item.
                    _binaryDataCache = new BinaryDataCache(_projectDatabase.BinaryData.ToArray());
                    _xmlDataCache = new XmlDataCache(_projectDatabase.XmlData.ToArray());

                    // Throws before any record is filled when ProjectID is not a Guid string or
                    // has no stored project row.
                    var project = GetProjectByProjectId(projectRecord2.ProjectID);
                    // Only a ProjectRecord2 can be loaded; any other IProjectRecord2
                    // implementation becomes null through the as cast.
                    LoadProjectData(projectRecord2 as ProjectRecord2);
                    LoadDtms(project.ProjectId, projectRecord2.DTMTable, loadForSaveAs);
                    LoadTopologyNodes(project.ProjectId, projectRecord2.TopologyTable);
                }
            }
            finally
            {
                // The caches are dropped even when loading throws, so later lazy instance-data
                // reads go to the database through LoadBinaryData instead of an old snapshot.
                lock (_dbLock)
                {
                    _binaryDataCache = null;
                    _xmlDataCache = null;
                }
            }
        }

        public void LoadAllProjectData(IProjectRecord2 projectRecord2)
        {
            try
            {
                lock (_dbLock)
                {
                    _binaryDataCache = new BinaryDataCache(_projectDatabase.BinaryData.ToArray());
                    _xmlDataCache = new XmlDataCache(_projectDatabase.XmlData.ToArray());

                    var project = GetProjectByProjectId(projectRecord2.ProjectID);
                    // Works only on DTM records already in the table; unlike LoadProject it adds
                    // no records.
                    LoadAllDtmData(project.ProjectId, projectRecord2.DTMTable);
                }
            }
            finally
            {
                lock (_dbLock)
                {
                    _binaryDataCache = null;
                    _xmlDataCache = null;
                }
            }
        }

        public void SaveProject(IProjectRecord2 projectRecord2, bool saveAs)
        {
            lock (_dbLock)
            {
                var project = GetProjectByProjectId(projectRecord2.ProjectID);
                // Project data is saved first, so a missing or mismatched project row throws
                // before any DTM or topology change is queued.
                SaveProjectData(project.ProjectId, projectRecord2, saveAs);
                SaveDtms(project.ProjectId, projectRecord2.DTMTable, saveAs);
                SaveTopologyNodes(project.ProjectId, projectRecord2.TopologyTable, saveAs);

                // All inserts, updates and deletes queued by the three helpers are sent by this
                // one call; nothing reaches the file before it.
                _projectDatabase.SubmitChanges();
            }
        }

        public void DeleteProject(ProjectIdentity projectIdentity)
        {
            lock(_dbLock)
            {
                // Id is a Guid and is turned into a string here only because GetProjectByProjectId
                // parses strings.
                var project = GetProjectByProjectId(projectIdentity.Id.ToString());
                // Child rows and their segments are queued for deletion before the project row;
                // all of it is sent by the one SubmitChanges below.
                RemoveDtms(project);
                RemoveTopologyNodes(project);
                RemoveProjectData(project);
                _projectDatabase.Projects.DeleteOnSubmit(project);
                _projectDatabase.SubmitChanges();
            }
        }

        public void CloseConnection()
        {
            lock (_dbLock)
            {
                if (_projectDatabase != null)
                {
                    // Closes the connection and disposes the context; _connection stays assigned
                    // and is disposed later by DisposeResource.
                    _projectDatabase.Connection.Close();
                    _projectDatabase.Dispose();
                    _projectDatabase = null;
                }
            }
        }
        #endregion


        #region IDispose
        public void Dispose()
        {
            DisposeResource();
            GC.SuppressFinalize(this);    // Finalize will not be called.
        }

        /// <summary>
        /// Disposes the context before the connection it wraps and nulls both, so a second call
        /// does nothing.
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
        /// Copies at most 1,000,000,000 bytes starting at indexInSourceArray and returns the index
        /// after them; a 1,200,000,000-byte array gives segments of 1,000,000,000 and 200,000,000
        /// bytes, returning 1,000,000,000 and then 1,200,000,000, and a third call sets null and
        /// returns the index unchanged.
        /// </summary>
        private static int GetBinaryDataSegment(byte[] data, int indexInSourceArray, out byte[] newData)
        {
            int newDataLength = data.Length - indexInSourceArray;
            if (newDataLength <= 0)
            {
                newData = null;
                return indexInSourceArray;
            }

            newDataLength = (newDataLength > 1000000000 ? 1000000000 : newDataLength);
            newData = new byte[newDataLength];
            Array.Copy(data, indexInSourceArray, newData, 0, newDataLength);
            indexInSourceArray += newDataLength;
            return indexInSourceArray;
        }

        private static int GetStringDataSegment(string data, int indexInSource, out string newData)
        {
            int newDataLength = data.Length - indexInSource;
            if (newDataLength <= 0)
            {
                newData = null;
                return indexInSource;
            }

            // Same scheme for strings with a cap of 500,000,000 characters, so a
            // 700,000,000-character string is stored as two segments of 500,000,000 and
            // 200,000,000.
            newDataLength = (newDataLength > 500000000 ? 500000000 : newDataLength);
            newData = data.Substring(indexInSource, newDataLength);
            indexInSource += newDataLength;
            return indexInSource;
        }

        private Project GetProjectByProjectId(string projectId)
        {
            lock(_dbLock)
            {
                var projectGuidId = new Guid(projectId);
                // ToList loads every project row and the Guid match runs in memory; First throws
                // InvalidOperationException when none matches, and new Guid throws FormatException
                // for a malformed id.
                return _projectDatabase.Projects.ToList().First(p => p.ProjectId == projectGuidId);
            }
        }

        private void SaveDtms(Guid projectId, IDTMTable2 dtmTable2, bool saveAs)
        {
            // The stored DTM list is materialized first, so queuing deletes does not change the
            // sequence being walked.
            var originalDtms = CloneDtmListInProject(projectId);
            foreach (var originalDtm in originalDtms)
            {
                // DTMs stored for the project but no longer in the table are removed with their
                // instance data and all segments.
                if (!((DTMTable2)dtmTable2).DoesDtmIdExist(originalDtm.DTMId.ToString()))
                {
                    RemoveSingleDtm(originalDtm);
                }
            }

            // Every DTM in the table is then inserted or updated, including unchanged ones.
            for (int i = 0; i < dtmTable2.Count(); ++i)
            {
                var dtmRecord2 = dtmTable2[i];
                SaveSingleDtm(projectId, dtmRecord2, saveAs);
            }
        }

        private void SaveSingleDtm(Guid projectId, IDTMRecord2 dtm, bool saveAs)
        {
            lock (_dbLock)
            {
                var dtmId = new Guid(dtm.DTMID);
                var dtms = _projectDatabase.DTMs;
                // With saveAs the lookup is skipped and the empty list forces an insert, so every
                // DTM gets a new row.
                var dtmRecords = saveAs ? new List<DTM>(0) : dtms.Where(d => d.DTMId == dtmId).Where(d => d.ProjectId == projectId).ToList();
                if (dtmRecords.Count == 0)
                {
                    //Insert
                    var newDtm = new DTM()
                        {
                            DTMId = dtmId,
                            FormatId = dtm.InstanceData.FormatId,
                            ProjectId = projectId,
                        };
                    dtms.InsertOnSubmit(newDtm);
                }
                else
                {   //Update
                    // An update changes only FormatId, and only on the first matching row.
                    dtmRecords[0].FormatId = dtm.InstanceData.FormatId;
                }

                var dtmRecord2 = (DTMRecord2)dtm;
                // The DTM's engineering data and custom attributes are stored under the DTM id and
                // are rewritten only when saving as or when the record reports changes.
                if (saveAs || dtmRecord2.IsDirty())
                {
                    var newEngineeringData = dtmRecord2.GetEngineeringDataForSave();
                    SaveBinaryData(dtmId, newEngineeringData, saveAs);

                    var newCustomAttributes = dtmRecord2.GetCustomAttributesForSave();
                    SaveXmlData(dtmId, newCustomAttributes, saveAs);
                }

                // Stored entries whose key is no longer in the record's instance data are deleted
                // together with the segments under their DataIndex.
                var originalDataRecords = _projectDatabase.DTMInstanceData.Where(data => data.Id == dtmId).ToList();
                foreach (var originalData in originalDataRecords)
                {
                    if (!((SydaRio.FdtContainer.DbAdapter.DTMInstanceData)dtm.InstanceData).DoesInstanceDataExist(originalData.Key))
                    {
                        RemoveBinaryDataAndXmlData(originalData.DataIndex);
                        _projectDatabase.DTMInstanceData.DeleteOnSubmit(originalData);
                    }
                }

                // Inserts or updates the entries that remain, after the deletions above are
                // queued.
                SaveDtmInstanceData(dtm, saveAs);
            }
        }

        private void SaveDtmInstanceData(IDTMRecord2 dtm, bool saveAs)
        {
            lock (_dbLock)
            {
                var dtmId = new Guid(dtm.DTMID);
                var dtmInstanceDataTable = dtm.InstanceData;
                var dtmInstanceData = _projectDatabase.DTMInstanceData;
                for (int i = 0; i < dtmInstanceDataTable.Count(); ++i)
                {
                    var dataRecord = dtmInstanceDataTable[i];

                    // An entry is matched by DTM id plus key; with saveAs the lookup is skipped,
                    // so every entry is inserted.
                    var dtmInstanceDatas = saveAs ? new List<DTMInstanceData>(0) : dtmInstanceData.Where(r => r.Id == dtmId).Where(r => r.Key == dataRecord.Key).ToList();
                    Guid dataIndex;
                    // A new entry gets a fresh DataIndex Guid, the Id its segments are stored
                    // under; an existing entry keeps its DataIndex, so its segments are
                    // overwritten in place.
                    if (dtmInstanceDatas.Count == 0)
                    {
                        //Insert
                        dataIndex = Guid.NewGuid();
                        var newInstanceData = new DTMInstanceData()
                        {
                            Id = dtmId,
                            Key = dataRecord.Key,
                            Descriptor = dataRecord.Descriptor,
                            DataIndex = dataIndex,
                        };
                        dtmInstanceData.InsertOnSubmit(newInstanceData);
                    }
                    else
                    {   //Update
                        var existingInstanceData = dtmInstanceDatas[0];
                        existingInstanceData.Descriptor = dataRecord.Descriptor;
                        dataIndex = existingInstanceData.DataIndex;
                    }

                    // Segments are rewritten only when saving as or when the entry is dirty;
                    // otherwise the stored bytes are left untouched.
                    if (saveAs || ((DTMInstanceDataRecord)dataRecord).IsDirty())
                    {
                        var newData = ((DTMInstanceDataRecord)dataRecord).InternalReadDataToSave();
                        SaveBinaryData(dataIndex, newData, saveAs);
                    }

                    ((DTMInstanceDataRecord)dataRecord).InternalSetDataReader(new DtmInstanceDataReader(() =>
                    {
                        // Runs only when the reader is invoked, taking the lock and reading the
                        // entry's segments by DTM id and key; the loop variable dataRecord is
                        // declared per iteration, so each reader uses its own key.
                        return LoadDtmInstanceData(dtmId, dataRecord.Key);
                    }));
                }
            }
        }

        private void SaveProjectData(Guid projectId, IProjectRecord2 projectRecord2, bool saveAs)
        {
            lock(_dbLock)
            {
                // Throws InvalidOperationException when the project row does not exist and
                // ArgumentException when the stored id text differs from ProjectID.
                var projects = _projectDatabase.Projects.Where(p => p.ProjectId == projectId).ToList();
                if (projects.Count == 0)
                {
                    throw new InvalidOperationException("Must create the project first.");
                }
                var project = projects[0];
                if (project.ProjectId.ToString() != projectRecord2.ProjectID)
                {
                    throw new ArgumentException("The project unique id changed.");
                }
                // The name is copied on every save, even when the record is not dirty.
                project.ProjectName = projectRecord2.ProjectName;

                if (saveAs || ((ProjectRecord2)projectRecord2).IsDirty())
                {
                    var projectGuidId = new Guid(projectRecord2.ProjectID);
                    // Project engineering data and custom attributes are stored under the project
                    // Guid.
                    SaveBinaryData(projectGuidId, projectRecord2.LoadEngineeringData(), saveAs);
                    SaveXmlData(projectGuidId, projectRecord2.LoadCustomAttributes(), saveAs);
                }
            }
        }

        private void SaveTopologyNodes(Guid projectId, ITopologyTable2 topologyTable2, bool saveAs)
        {
            lock (_dbLock)
            {
                var nodes = _projectDatabase.TopologyNodes;
                // With saveAs no stored nodes are read, so nothing is deleted and every node below
                // is inserted.
                var originalNodeRecords = saveAs ? new List<Topology>(0) : nodes.Where(t => t.ProjectId == projectId).ToList();
                foreach (var originalNodeRecord in originalNodeRecords)
                {
                    // Stored nodes of this project that are no longer in the table are deleted
                    // with the segments under their DataIndex.
                    if (!((TopologyTable2)topologyTable2).DoesNodeIdExist(originalNodeRecord.NodeId.ToString()))
                    {
                        RemoveBinaryDataAndXmlData(originalNodeRecord.DataIndex);
                        nodes.DeleteOnSubmit(originalNodeRecord);
                    }
                }

                for (int i = 0; i < topologyTable2.Count(); ++i)
                {
                    var topologyRecord2 = topologyTable2[i];
                    var nodeId = new Guid(topologyRecord2.NodeID);
                    // Matches on NodeId and ProjectId; FirstOrDefault gives null for a new node.
                    var nodeRecord = saveAs ? null : nodes.Where(t => t.NodeId == nodeId).Where(t => t.ProjectId == projectId).ToList().FirstOrDefault();
                    Topology node;
                    // A new node gets a fresh DataIndex Guid, and its engineering data and custom
                    // attributes are stored under it rather than under NodeId.
                    if (nodeRecord == null)
                    {
                        //Insert
                        node = new Topology()
                        {
                            NodeId = new Guid(topologyRecord2.NodeID),
                            DataIndex = Guid.NewGuid(),
                            ProjectId = projectId,
                        };
                        nodes.InsertOnSubmit(node);
                    }
                    else
                    {
                        node = nodeRecord;
                    }

                    // Segments are rewritten only when saving as or when the node is dirty.
                    if (saveAs || ((TopologyRecord2)topologyRecord2).IsDirty())
                    {
                        var engineeringData = topologyRecord2.LoadEngineeringData();
                        SaveBinaryData(node.DataIndex, engineeringData, saveAs);

                        var customAttributes = topologyRecord2.LoadCustomAttributes();
                        SaveXmlData(node.DataIndex, customAttributes, saveAs);
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites the segments stored under id, in Index order, and deletes or appends rows as
        /// needed; with three stored rows (Index 0 to 2) and 300 bytes of data, row 0 gets all 300
        /// bytes, rows 1 and 2 are deleted and nothing is inserted. A null array deletes every row,
        /// and an empty array also leaves none. With saveAs no rows are read, so every segment is
        /// inserted with a new primary key.
        /// </summary>
        private void SaveBinaryData(Guid id, byte[] data, bool saveAs)
        {
            var binaryDataTable = _projectDatabase.BinaryData;
            var binaryDataRecords = saveAs ? new List<BinaryData>(0) : binaryDataTable.Where(binData => binData.Id == id).OrderBy(binData => binData.Index).ToList();

            if (data == null)
            {
                binaryDataTable.DeleteAllOnSubmit(binaryDataRecords);
            }
            else
            {
                int i = 0;
                int indexInSourceData = 0;
                foreach (var originalData in binaryDataRecords)
                {
                    if (data.Length - indexInSourceData > 0)
                    {
                        byte[] newData;
                        indexInSourceData = GetBinaryDataSegment(data, indexInSourceData, out newData);
                        originalData.Data = newData;
                        // i becomes the Index after the last reused row, so appended rows continue
                        // the sequence; with no reused rows it stays 0.
                        i = originalData.Index + 1;
                    }
                    else
                    {
                        binaryDataTable.DeleteOnSubmit(originalData);
                    }
                }

                // Data left after all existing rows are filled goes into new rows with consecutive
                // Index values.
                while (data.Length - indexInSourceData > 0)
                {
                    byte[] newData;
                    indexInSourceData = GetBinaryDataSegment(data, indexInSourceData, out newData);

                    var newBinaryData = new BinaryData()
                    {
                        Id = id,
                        Index = i,
                        Data = newData,
                        PrimaryKey = Guid.NewGuid(),
                    };
                    binaryDataTable.InsertOnSubmit(newBinaryData);
                    ++i;
                }
            }
        }

        /// <summary>
        /// Same overwrite-then-append scheme as SaveBinaryData, for a string split into segments of
        /// at most 500,000,000 characters; a null string deletes every row under id.
        /// </summary>
        private void SaveXmlData(Guid id, string data, bool saveAs)
        {
            var xmlDataTable = _projectDatabase.XmlData;
            var xmlRecords = saveAs ? new List<XmlData>(0) : xmlDataTable.Where(d => d.Id == id).OrderBy(d => d.Index).ToList();

            if (data == null)
            {
                xmlDataTable.DeleteAllOnSubmit(xmlRecords);
            }
            else
            {
                int i = 0;
                int indexInSource = 0;
                foreach (var originalData in xmlRecords)
                {
                    if (data.Length - indexInSource > 0)
                    {
                        string newData;
                        indexInSource = GetStringDataSegment(data, indexInSource, out newData);
                        originalData.Data = newData;
                        i = originalData.Index + 1;
                    }
                    else
                    {
                        xmlDataTable.DeleteOnSubmit(originalData);
                    }
                }

                while (data.Length - indexInSource > 0)
                {
                    string newData;
                    indexInSource = GetStringDataSegment(data, indexInSource, out newData);

                    var xmlDataRecord = new XmlData()
                    {
                        Id = id,
                        Index = i,
                        Data = newData,
                        PrimaryKey = Guid.NewGuid(),
                    };
                    xmlDataTable.InsertOnSubmit(xmlDataRecord);
                    ++i;
                }
            }
        }

        private void LoadProjectData(ProjectRecord2 projectRecord2)
        {
            lock(_dbLock)
            {
                // The project Guid is the key SaveProjectData writes the project's segments under.
                Guid projectId = new Guid(projectRecord2.ProjectID);

                // Load engineering data.
                byte[] engineeringData = LoadBinaryData(projectId);
                projectRecord2.InternalSetEnigneeringData(engineeringData);

                // Load custom attribute.
                string customAttribute = LoadXmlData(projectId);
                projectRecord2.InternalSetCustomAttributes(customAttribute);
            }
        }

        private void LoadDtms(Guid projectId, IDTMTable2 dtmTable2, bool loadForSaveAs)
        {
            lock (_dbLock)
            {
                // Adds one record per stored DTM of the project and fills it through
                // LoadBinaryData and LoadXmlData, which here use the caches set by LoadProject.
                IEnumerable<DTM> dtms = _projectDatabase.DTMs.Where(dtm => dtm.ProjectId == projectId).ToList();
                foreach (DTM dtm in dtms)
                {
                    var id = dtm.DTMId;
                    //Add dtm.
                    IDTMRecord2 dtmRecord2 = dtmTable2.Add(id.ToString());

                    // Load engineering data.
                    byte[] engineeringData = LoadBinaryData(id);
                    DTMRecord2 dr2 = (DTMRecord2)dtmRecord2;
                    dr2.SetEngineeringDataOnLoad(engineeringData);

                    // Load custom attribute.
                    string customAttribute = LoadXmlData(id);
                    dr2.SetCustomAttributesOnLoad(customAttribute);

                    //Load instance data
                    SydaRio.FdtContainer.DbAdapter.DTMInstanceData instanceData = (SydaRio.FdtContainer.DbAdapter.DTMInstanceData)dtmRecord2.InstanceData;
                    // FormatId comes from the DTM row, not from the instance-data rows.
                    instanceData.InternalSetFormatId(dtm.FormatId);

                    var instanceDataRecords = _projectDatabase.DTMInstanceData.Where(data => data.Id == id).ToList();
                    foreach (var instanceDataRecord in instanceDataRecords)
                    {
                        var tempInstanceDataRecord = (DTMInstanceDataRecord)instanceData.InternalAddRecord(instanceDataRecord.Key);
                        tempInstanceDataRecord.InternalSetDescriptor(instanceDataRecord.Descriptor);
                        // The closure captures this iteration's id and record, so each entry reads
                        // its own data; when invoked after LoadProject has cleared the caches,
                        // LoadBinaryData queries the database.
                        tempInstanceDataRecord.InternalSetDataReader(new DtmInstanceDataReader(() =>
                        {
                            return LoadDtmInstanceData(id, tempInstanceDataRecord.Key);
                        }));
                        // For a save-as load the bytes are read now and written into the record,
                        // so the record holds the data itself and not only a reader.
                        if (loadForSaveAs)
                        {
                            var data = LoadDtmInstanceData(id, tempInstanceDataRecord.Key);
                            tempInstanceDataRecord.WriteData(data);
                        }
                    }
                }
            }
        }

        private void LoadAllDtmData(Guid projectId, IDTMTable2 dtmTable2)
        {
            lock (_dbLock)
            {
                // Stored DTM ids are fetched once; table entries not yet stored for this project
                // are skipped.
                var availableDtmGuid = _projectDatabase.DTMs.Where(dtm => dtm.ProjectId == projectId).Select(dtm => dtm.DTMId).ToList();
                for (int i = 0; i < dtmTable2.Count(); ++i)
                {
                    var dtm = dtmTable2[i];
                    var id = new Guid(dtm.DTMID);

                    if (availableDtmGuid.Contains(id))
                    {
                        for (int j = 0; j < dtm.InstanceData.Count(); ++j)
                        {
                            ((SydaRio.FdtContainer.DbAdapter.DTMInstanceDataRecord)dtm.InstanceData[j]).InternalLoadDataForSaveAs();
                        }
                    }
                }
            }
        }

        private void LoadTopologyNodes(Guid projectId, ITopologyTable2 topologyTable2)
        {
            lock (_dbLock)
            {
                // Each node's segments are looked up by its DataIndex, the key SaveTopologyNodes
                // stores them under.
                var nodeRecords = _projectDatabase.TopologyNodes.Where(t => t.ProjectId == projectId).ToList();
                foreach (var nodeRecord in nodeRecords)
                {
                    var topologyNode = topologyTable2.Add(nodeRecord.NodeId.ToString());
                    // Load engineering data.
                    byte[] engineeringData = LoadBinaryData(nodeRecord.DataIndex);
                    ((SydaRio.FdtContainer.DbAdapter.TopologyRecord2)topologyNode).InternalSetEnigneeringData(engineeringData);

                    // Load custom attribute.
                    string customAttribute = LoadXmlData(nodeRecord.DataIndex);
                    ((SydaRio.FdtContainer.DbAdapter.TopologyRecord2)topologyNode).InternalSetCustomAttributes(customAttribute);
                }
            }
        }

        /// <summary>
        /// Uses the cache snapshot when one is set, otherwise reads and joins the segments from the
        /// database.
        /// </summary>
        private byte[] LoadBinaryData(Guid id)
        {
            if (_binaryDataCache == null)
            {
                return LoadBinaryDataFromDb(id);
            }
            else
            {
                return _binaryDataCache[id];
            }
        }

        private byte[] LoadBinaryDataFromDb(Guid id)
        {
            //Get the length of the complete buffer
            var binaryDataRecords = _projectDatabase.BinaryData.Where(d => d.Id == id).OrderBy(d => d.Index).ToList();
            // Rows are ordered by Index, so concatenation restores the original byte order; this
            // first pass only sums lengths to size the buffer.
            int length = 0;
            foreach (var binaryData in binaryDataRecords)
            {
                length += binaryData.Data.Length;
            }

            // No rows, or only empty ones, give null rather than an empty array.
            if (length == 0)
            {
                return null;
            }

            byte[] buffer = new byte[length];
            int i = 0;
            foreach (var binaryData in binaryDataRecords)
            {
                binaryData.Data.ToArray().CopyTo(buffer, i);
                i += binaryData.Data.Length;
            }

            return buffer;
        }

        private string LoadXmlData(Guid id)
        {
            // Reads only from the cache, so it works only while _xmlDataCache is set; every caller
            // in this class runs inside LoadProject.
            return _xmlDataCache[id];
        }

        private byte[] LoadDtmInstanceData(Guid dtmId, string key)
        {
            lock(_dbLock)
            {
                // Finds the entry by DTM id and key and loads the segments stored under the first
                // match's DataIndex; no match throws DbAdapter2Exception.
                var dataItems = _projectDatabase.DTMInstanceData.Where(r => r.Id == dtmId).Where(r => r.Key == key).ToList();
                if (dataItems.Count == 0)
                {
                    throw new DbAdapter2Exception("DTM instance data not found.");
                }
                var index = dataItems[0].DataIndex;
                return LoadBinaryData(index);
            }
        }
        #endregion

        #region Private Remove from DB methods
        private void RemoveProjectData(Project project)
        {
            lock(_dbLock)
            {
                // Queues deletion of all segments stored under the project Guid.
                RemoveBinaryDataAndXmlData(project.ProjectId);
            }
        }

        private void RemoveDtms(Project project)
        {
            // Materialized first, so queuing deletions does not change the list being walked.
            var dtms = CloneDtmListInProject(project.ProjectId);
            foreach (var dtm in dtms)
            {
                RemoveSingleDtm(dtm);
            }
        }

        private List<DTM> CloneDtmListInProject(Guid projectId)
        {
            lock (_dbLock)
            {
                return _projectDatabase.DTMs.Where(dtm => dtm.ProjectId == projectId).ToList();
            }
        }

        private void RemoveSingleDtm(DTM dtm)
        {
            lock (_dbLock)
            {
                // Both the instance-data rows and the DTM's own segments are found through
                // dtm.DTMId.
                var projectId = dtm.DTMId;
                var instanceDatdRecords = _projectDatabase.DTMInstanceData.Where(r => r.Id == projectId).ToList();
                foreach (var instanceDatdRecord in instanceDatdRecords)
                {
                    // Each entry's segments are keyed by its DataIndex, so they are deleted
                    // separately from the entry row.
                    RemoveBinaryDataAndXmlData(instanceDatdRecord.DataIndex);
                    _projectDatabase.DTMInstanceData.DeleteOnSubmit(instanceDatdRecord);
                }
                RemoveBinaryDataAndXmlData(projectId);
                _projectDatabase.DTMs.DeleteOnSubmit(dtm);
            }
        }

        private void RemoveTopologyNodes(Project project)
        {
            lock (_dbLock)
            {
                // Each node's segments live under its DataIndex and are deleted before the node
                // row is queued for deletion.
                var nodeRecords = _projectDatabase.TopologyNodes.Where(t => t.ProjectId == project.ProjectId).ToList();
                foreach (var nodeRecord in nodeRecords)
                {
                    RemoveBinaryDataAndXmlData(nodeRecord.DataIndex);
                    _projectDatabase.TopologyNodes.DeleteOnSubmit(nodeRecord);
                }
            }
        }

        private void RemoveBinaryDataAndXmlData(Guid id)
        {
            // Only queues deletions of every binary and XML segment under id; they take effect at
            // the caller's SubmitChanges.
            var binaryDataRecords = _projectDatabase.BinaryData.Where(r => r.Id == id).ToList();
            _projectDatabase.BinaryData.DeleteAllOnSubmit(binaryDataRecords);
            var xmlRecords = _projectDatabase.XmlData.Where(r => r.Id == id).ToList();
            _projectDatabase.XmlData.DeleteAllOnSubmit(xmlRecords);
        }
        #endregion
    }
}
