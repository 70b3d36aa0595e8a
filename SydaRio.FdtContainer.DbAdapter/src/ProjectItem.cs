/*
 * Tracks one project's lifecycle as a small state machine and holds the ProjectRecord2 objects
 * currently opened on it. Create, Open and the save-as loading path all go through
 * CreateNewRecord. That method advances the state, adds the record to the list and hooks its
 * Disposing event, so disposal comes back through DisposeRecord. Save, SaveAs and Delete each
 * switch on the state to choose their IDataManager calls. Some of them then recompute the state
 * from how many records remain.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.DbAdapter
{
    internal class ProjectItem
    {
        /// <summary>
        /// Lifecycle states. WaitToCreate follows construction by name. MemoryOnly means created
        /// but not yet stored. DbOnly means stored with no loaded records. DbAndMemory means stored
        /// and loaded into records. Deleted follows Delete.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA2217:DoNotMarkEnumsWithFlags")]
        private enum States
        {
            WaitToCreate,
            MemoryOnly,
            DbOnly,
            DbAndMemory,
            Deleted
        }
        
        private readonly ProjectIdentity _projectIdentity;
        /// <summary>
        /// Records opened on this project, including temporary save-as records with a null user. A
        /// MemoryOnly record stays here after its user is detached.
        /// </summary>
        private readonly List<ProjectRecord2> _records;
        /// <summary>
        /// Lock object used around reads and edits of _records.
        /// </summary>
        private readonly object _recordsLock;
        /// <summary>
        /// Passed to each ProjectRecord2 this item constructs.
        /// </summary>
        private readonly string _bulkDataPath;
        private States _state;                            

        /// <summary>
        /// Wraps a project already listed by the data manager, so it starts as DbOnly with no
        /// records.
        /// </summary>
        public ProjectItem(ProjectIdentity projectIdentity, string bulkDataPath)
        {
            _projectIdentity = projectIdentity;
            _bulkDataPath = bulkDataPath;
            _state = States.DbOnly;
            _records = new List<ProjectRecord2>();
            _recordsLock = new object();
        }


        /// <summary>
        /// Starts a project known only by name; it reaches a database only after Create and a later
        /// Save or SaveAs.
        /// </summary>
        public ProjectItem(string name, string bulkDataPath)
        {
            _projectIdentity = new ProjectIdentity(name);
            _bulkDataPath = bulkDataPath;
            _state = States.WaitToCreate;
            _records = new List<ProjectRecord2>();
            _recordsLock = new object();
        }

        #region Public properties and methods

        public string Name
        {
            get { return _projectIdentity.Name; }
        }

        /// <summary>
        /// True when any record has a user attached. Temporary save-as records and MemoryOnly
        /// records whose user was detached do not count.
        /// </summary>
        public bool Opened
        {
            get
            {
                lock (_recordsLock)
                {
                    return _records.Any(r => r.User != null);
                }
            }
        }

        /// <summary>
        /// ProjectManager.DeleteProject uses this to decide whether the database deletion has to
        /// wait for the next save.
        /// </summary>
        public bool InDatabase
        {
            get { return _state == States.DbOnly || _state == States.DbAndMemory; }
        }

        /// <summary>
        /// Only valid straight after construction by name. CreateNewRecord moves the item to
        /// MemoryOnly, so a second call throws.
        /// </summary>
        public ProjectRecord2 Create(UserInformation userInformation)
        {
            if (_state != States.WaitToCreate)
            {
                throw new InvalidOperationException("Cannot perform Create on an exist project.");
            }

            return CreateNewRecord(userInformation, DataAccessModeEnum.Modify);
        }

        /// <summary>
        /// Returns null when OpenAccessValid refuses, with competitiveUser filled, or when loading
        /// fails. A MemoryOnly or Deleted item makes CreateNewRecord throw
        /// InvalidOperationException, which is not caught here.
        /// </summary>
        public ProjectRecord2 Open(IDataManager dataManager, UserInformation userInformation, DataAccessModeEnum dataAccessMode, out UserInformation[] competitiveUser)
        {
            if (!OpenAccessValid(userInformation, dataAccessMode, out competitiveUser))
            {
                return null;
            }

            var projectRecord = CreateNewRecord(userInformation, dataAccessMode);
            try
            {
                // Only DbAdapter2Exception and its subclasses are caught. Any other exception from
                // loading propagates and leaves the new record in _records.
                dataManager.LoadProject(projectRecord, false);

                return projectRecord;                
            }
            catch (DbAdapter2Exception)
            {
                // Failed to load the project record, remmove and dispose it
                lock (_recordsLock)
                {
                    _records.Remove(projectRecord);                    
                }
                
                projectRecord.Dispose();                

                return null;
            }
        }

        /// <summary>
        /// Ensures the project's data is in a record in memory before SaveAs, which throws for
        /// DbOnly items.
        /// </summary>
        public void LoadForSaveAs(IDataManager dataManager)
        {
            switch (_state)
            {
                case States.WaitToCreate:
                case States.DbOnly:
                    // CreateNewRecord here also moves WaitToCreate to MemoryOnly and DbOnly to
                    // DbAndMemory.
                    CreateTemporaryRecordForSaveAs(dataManager);
                    break;
                case States.DbAndMemory:
                    // An existing writable record gets the rest of the data loaded into it;
                    // without one, a temporary record is made instead.
                    var saveRecord = GetTheSaveRecord();
                    if (saveRecord == null)
                    {
                        CreateTemporaryRecordForSaveAs(dataManager);
                    }
                    else
                    {
                        dataManager.LoadAllProjectData(saveRecord);
                    }
                    break;
                case States.Deleted:
                    throw new InvalidOperationException("Cannot operate deleted project.");
                // MemoryOnly data already lives in memory, so nothing is loaded.
                case States.MemoryOnly:
                    break;
            }
        }

        /// <summary>
        /// DbOnly has no case, so nothing is written for a stored project that has not been loaded.
        /// </summary>
        public void Save(IDataManager dataManager)
        {
            switch (_state)
            {
                case States.WaitToCreate:
                    throw new InvalidOperationException("Please invoke Create first.");
                case States.MemoryOnly:
                    // A never-stored project is created first and then written as a save-as.
                    // Records without a user are then dropped, and the state follows from what
                    // remains. Example: a project is created, its user closes it (user detached)
                    // and it is saved; no records remain, so it becomes DbOnly.
                    dataManager.CreateProject(_projectIdentity);
                    SaveProject(dataManager, true);                    
                    CleanUpTemporaryRecords();
                    _state = _records.Count == 0 ? States.DbOnly : States.DbAndMemory;
                    break;
                case States.DbAndMemory:
                    // The writable record, if any, is written in place; with none, SaveProject
                    // does nothing.
                    SaveProject(dataManager, false);                    
                    break;
                case States.Deleted:
                    throw new InvalidOperationException("Cannot operate deleted project.");
            }
        }

        /// <summary>
        /// Writes the project into the current data manager as a new project. DbAndMemory is
        /// handled like MemoryOnly, with CreateProject before the save.
        /// </summary>
        public void SaveAs(IDataManager dataManager)
        {
            switch (_state)
            {
                case States.WaitToCreate:
                    throw new InvalidOperationException("Please invoke Create first.");
                case States.MemoryOnly:
                    dataManager.CreateProject(_projectIdentity);
                    SaveProject(dataManager, true);
                    CleanUpTemporaryRecords();
                    _state = _records.Count == 0 ? States.DbOnly : States.DbAndMemory;
                    break;
                case States.DbOnly:
                    // DbOnly items have no data in memory, so LoadForSaveAs must run first.
                    throw new InvalidOperationException("Please invoke Load For Save As first.");
                case States.DbAndMemory:
                    dataManager.CreateProject(_projectIdentity);
                    SaveProject(dataManager, true);
                    CleanUpTemporaryRecords();
                    _state = _records.Count == 0 ? States.DbOnly : States.DbAndMemory;
                    break;
                case States.Deleted:
                    throw new InvalidOperationException("Cannot operate deleted project.");
            }
        }

        public void Delete(IDataManager dataManager)
        {

            switch (_state)
            {
                case States.WaitToCreate:
                    throw new InvalidOperationException("Cannot delete a not created project.");
                case States.DbOnly:
                    // A stored, unloaded project is removed from the database immediately.
                    dataManager.DeleteProject(_projectIdentity);
                    _state = States.Deleted;
                    break;
                case States.MemoryOnly:
                    // Relies on the record that made the item MemoryOnly still being first in the
                    // list, because DisposeRecord only detaches its user. The unsaved project is
                    // discarded by clearing the list, without a database call.
                    if (_records[0].User != null)
                    {
                        throw new InvalidOperationException("Cannot delete a not closed project.");
                    }
                    
                    _records.Clear();
                    _state = States.Deleted;
                    break;
                case States.DbAndMemory:
                    throw new InvalidOperationException("Cannot delete a not closed project.");
                case States.Deleted:
                    throw new InvalidOperationException("Cannot operate deleted project."); 
            }
        }

        /// <summary>
        /// After the connection closes, loaded projects count as memory-only, so the next Save or
        /// SaveAs calls CreateProject before writing. DbOnly items are left as they are.
        /// </summary>
        public void OnDbConnectionClosed()
        {
            if (_state == States.DbAndMemory)
            {
                _state = States.MemoryOnly;
            }
        }
        
        #endregion

        #region Invoked back methods

        /// <summary>
        /// Unsubscribes first so the handler runs once per record, then applies the state-dependent
        /// disposal rules.
        /// </summary>
        private void HandleProjectRecord2Disposing(ProjectRecord2 record)
        {
            record.Disposing -= HandleProjectRecord2Disposing;
            DisposeRecord(record);
        }

        #endregion
        
        #region Private methods

        /// <summary>
        /// With no user attached, any request is allowed. Otherwise competitiveUsers lists every
        /// record's user, even when allowed. A Modify record owned by another user denies all
        /// requests, and a Modify request is denied whenever any record exists. Example: A holds
        /// Modify and B asks Read, denied; A asks Read, allowed.
        /// </summary>
        private bool OpenAccessValid(UserInformation userInformation, DataAccessModeEnum accessMode, out UserInformation[] competitiveUsers)
        {
            if (!Opened)
            {
                competitiveUsers = null;
                return true;
            }

            lock (_recordsLock)
            {
                competitiveUsers = _records.Select(r => r.User).ToArray();
                var saveRecords = _records.Where(r => r.AccessMode == DataAccessModeEnum.Modify).ToList();
                // Ownership compares object references, so an equal but separate UserInformation
                // counts as a different user.
                if (saveRecords.Count != 0 && !ReferenceEquals(saveRecords[0].User, userInformation))
                {
                    return false; // The other one is saving, open denied.
                }
                
                if (accessMode == DataAccessModeEnum.Modify && _records.Count != 0)
                {
                    return false; // We want to save this one, but someone else already here.
                }
                
                return true; // We need to read - allow with any one, or we want to save, but there is no one. Ok.
            }                        
        }
        
        /// <summary>
        /// Advances the state before the record is built. WaitToCreate becomes MemoryOnly, DbOnly
        /// becomes DbAndMemory and DbAndMemory stays. MemoryOnly and Deleted throw.
        /// </summary>
        private ProjectRecord2 CreateNewRecord(UserInformation userInformation, DataAccessModeEnum accessMode)
        {
            switch (_state)
            {
                case States.WaitToCreate:
                    _state = States.MemoryOnly;
                    break;
                case States.MemoryOnly:
                    throw new InvalidOperationException("The project has not saved yet.");
                case States.DbOnly:
                    _state = States.DbAndMemory;
                    break;
                case States.Deleted:
                    throw new InvalidOperationException("Cannot operate deleted project.");
            }

            var record = new ProjectRecord2(_projectIdentity, userInformation, accessMode, _bulkDataPath);
            try
            {                                                
                record.Disposing += HandleProjectRecord2Disposing;
                lock (_recordsLock)
                {
                    _records.Add(record);
                }
                // Clearing the local before returning means the finally block disposes the record
                // only when subscribing or adding it threw.
                var temp = record;            
                record = null;
                return temp;                
            }
            finally
            {
                if (record != null)
                {
                    record.Dispose();
                }
            }            
        }

        /// <summary>
        /// In MemoryOnly the record keeps its place and only loses its user, so the unsaved data
        /// remains for Save or Delete. In DbAndMemory it is removed, and removing the last one
        /// returns the item to DbOnly. Deleted has no case and does nothing.
        /// </summary>
        private void DisposeRecord(ProjectRecord2 record)
        {
            switch (_state)
            {
                case States.WaitToCreate:
                    throw new InvalidOperationException("Dispose a not created record");
                case States.DbOnly:
                    throw new InvalidOperationException("Dispose a not loaded record");
                case States.MemoryOnly:                    
                    record.DetachUser();
                    break;
                case States.DbAndMemory:
                    lock (_recordsLock)
                    {
                        _records.Remove(record);
                        if (_records.Count == 0)
                        {
                            _state = States.DbOnly;
                        }
                    }                    
                    break;                
            }
        }

        /// <summary>
        /// A save-as requires the writable record and throws without it; a plain save with none is
        /// skipped.
        /// </summary>
        private void SaveProject(IDataManager dataManager, bool saveAs)
        {
            var saveRecord = GetTheSaveRecord();
            if (saveAs && saveRecord == null)
            {
                throw new InvalidOperationException("Save as a not loaded project.");
            }

            if (saveRecord != null)
            {
                dataManager.SaveProject(saveRecord, saveAs);
            }
        }

        /// <summary>
        /// Selects records whose access mode is above Read by enum value: none gives null, one is
        /// returned, and more than one throws DbAdapter2Exception.
        /// </summary>
        private ProjectRecord2 GetTheSaveRecord()
        {
            lock (_recordsLock)
            {
                var saveRecords = _records.Where(r => r.AccessMode > DataAccessModeEnum.Read).ToList();
                switch (saveRecords.Count)
                {
                    case 0:
                        return null;                        
                    case 1:
                        return saveRecords[0];
                    default:
                        throw new DbAdapter2Exception("We do NOT support multi-read-record at current version, here should never reach.");
                }                
            }            
        }

        /// <summary>
        /// The record has no user and SaveAs mode, so CleanUpTemporaryRecords removes it after the
        /// next SaveAs or the Save of a MemoryOnly project.
        /// </summary>
        private void CreateTemporaryRecordForSaveAs(IDataManager dataManager)
        {
            ProjectRecord2 projectRecord = CreateNewRecord(null, DataAccessModeEnum.SaveAs);
            dataManager.LoadProject(projectRecord, true);
        }

        /// <summary>
        /// Removes every record with no user: temporary save-as records and MemoryOnly records
        /// whose user was detached.
        /// </summary>
        private void CleanUpTemporaryRecords()
        {
            lock (_recordsLock)
            {
                _records.RemoveAll(r => r.User == null);
            }            
        }

        #endregion
    }
}
