/*
 * Holds one project as an in-memory record: identity strings, the user and access mode it was
 * opened with, a bulk-data folder, DTM and topology tables, and the engineering data and custom
 * attributes. The public Save methods require the record to be locked through DBRecord2, mark it
 * dirty and raise the data-changed event. The Internal setters fill data without the event and
 * clear the dirty flag. Dispose releases nothing itself; it only raises Disposing, which
 * ProjectItem handles.
 */
using SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using System;
using System.IO;

namespace SydaRio.FdtContainer.Fdt2DbAdapter
{
    internal delegate void ProjectRecord2Disposing(ProjectRecord2 record);

    /// <summary>
    /// Project record data entity
    /// </summary>
    internal class ProjectRecord2 : DBRecord2, IProjectRecord2, IDisposable
    {                                
        public event ProjectRecord2Disposing Disposing;

        /// <summary>
        /// Engineering data and custom attributes each have their own lock, so they can be written
        /// independently; both writers share _isDirty.
        /// </summary>
        private readonly object _projectDataLock;
        private readonly object _customAttributesLock;
        private byte[] _projectData;
        private string _customAttributes;
        /// <summary>
        /// Starts true, so a new record counts as unsaved until an Internal setter loads data into
        /// it.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// ProjectID must be assigned before BuildBulkDataRootPath runs, because that method
        /// appends it to the path.
        /// </summary>
        public ProjectRecord2(ProjectIdentity projectIdentity, UserInformation userInformation, DataAccessModeEnum dataAccessMode, string bulkDataPath)
        {            
            ProjectName = projectIdentity.Name;
            ProjectID = projectIdentity.Id.ToString();
            AccessMode = dataAccessMode;
            User = userInformation;
            BulkDataRootPath = BuildBulkDataRootPath(bulkDataPath);                        
                        
            DTMTable = new DTMTable2();
            TopologyTable = new TopologyTable2();                                    
            _projectDataLock = new object();
            _customAttributesLock = new object();
            _isDirty = true;
        }

        public UserInformation User
        {
            get;
            private set;
        }

        public DataAccessModeEnum AccessMode
        {
            get;
            private set;
        }

        public string ProjectName
        {
            get;
            private set;
        }

        public string ProjectID
        {
            get;
            private set;
        }

        public string BulkDataRootPath
        {
            get;
            private set;
        }

        public IDTMTable2 DTMTable
        {
            get; 
            private set;
        }
        public ITopologyTable2 TopologyTable
        {
            get; 
            private set;
        }

        /// <summary>
        /// Throws DataRecordNotLockedException unless IsLocked. The event is raised after the lock
        /// is released, so handlers never run while holding _projectDataLock.
        /// </summary>
        public void SaveEngineeringData(byte[] projectData)
        {
            if (!IsLocked)
            {
                throw new DataRecordNotLockedException(DbAdapterResource.DataRecordNotLockedExceptionCouldNotSaveProjectEngineeringData);
            }            
            lock (_projectDataLock)
            {
                _projectData = projectData;
                _isDirty = true;
            }
            RaiseDataChangedEvent();
        }

        public byte[] LoadEngineeringData()
        {            
            return _projectData;
        }

        public void SaveCustomAttributes(string xmlCustomAttributes)
        {
            if (!IsLocked)
            {
                throw new DataRecordNotLockedException(DbAdapterResource.DataRecordNotLockedExceptionCouldNotSaveProjectCustomAttributes);
            }            
            lock (_customAttributesLock)
            {
                _customAttributes = xmlCustomAttributes;
                _isDirty = true;
            }
            RaiseDataChangedEvent();
        }

        public string LoadCustomAttributes()
        {            
            return _customAttributes;
        }

        public void Dispose()
        {
            InvokeDisposing();
        }

        #region Inner use methods

        public bool IsDirty()
        {
            return _isDirty;
        }

        /// <summary>
        /// Keeps the record's data but removes its owner, which makes Opened and
        /// CleanUpTemporaryRecords treat it as temporary; detaching twice throws.
        /// </summary>
        public void DetachUser()
        {
            if (User == null)
            {
                throw new InvalidOperationException("The record has no user at the moment.");
            }
            User = null;
        }
        
        /// <summary>
        /// Used when data comes from the store: it replaces the data and clears the dirty flag,
        /// without needing the record lock and without raising the data-changed event.
        /// </summary>
        public void InternalSetEnigneeringData(byte[] data)
        {
            lock (_projectDataLock)
            {
                _projectData = data;
                _isDirty = false;
            }                        
        }

        public void InternalSetCustomAttributes(string customAttributesData)
        {
            lock (_customAttributesLock)
            {
                _customAttributes = customAttributesData;
                _isDirty = false;
            }             
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Copying the delegate to a local first means a handler removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        private void InvokeDisposing()
        {
            var handler = Disposing;
            if (handler != null)
            {
                handler(this);
            }
        }

        /// <summary>
        /// Gives null for a null, empty or relative path; otherwise it appends the project id as a
        /// subfolder, so an absolute root D:\Bulk and id X give D:\Bulk\X.
        /// </summary>
        private string BuildBulkDataRootPath(string bulkDataPath)
        {
            if (string.IsNullOrEmpty(bulkDataPath))
            {
                return null;
            }

            if (!Path.IsPathRooted(bulkDataPath))
            {
                return null;
            }

            return Path.Combine(bulkDataPath, ProjectID);
        }
        #endregion
    }
}
