/*
 * One DTM of a project record, holding its engineering data bytes, a custom attributes string and
 * its instance data. The public save methods need the record locked, set the dirty flag and raise
 * the data-changed event. The internal OnLoad setters fill data from storage and clear the flag,
 * and the ForSave getters read under the same locks.
 */
using MelmeNix.Runtime.Callbacks;
using SydaRio.FdtContainer.DbAdapter.Exceptions;

namespace SydaRio.FdtContainer.DbAdapter
{
    /// <summary>
    /// One DTM of a project: its engineering data, custom attributes and instance data.
    /// </summary>
    internal class DTMRecord2 : DBRecord2, IDTMRecord2
    {
        /// <summary>
        /// Separate locks let writes of engineering data and of custom attributes run without
        /// blocking each other.
        /// </summary>
        private readonly object _engineeringDataLock;
        private readonly object _customAttributesDataLock;
        private byte[] _engineeringData;
        private string _customAttributesData;
        /// <summary>
        /// One flag for both kinds of data: a change to either marks the whole record dirty.
        /// </summary>
        private bool _isDirty;

        public DTMRecord2(string dtmId)
        {
            DTMID = dtmId;
            // The instance data checks this record's IsLocked before its own adds and removes.
            InstanceData = new DTMInstanceData(this);
            _engineeringDataLock = new object();
            _customAttributesDataLock = new object();
            // Starts dirty so a new DTM is written on the next save.
            _isDirty = true;
        }

        public string DTMID
        {
            get;
            private set;
        }

        public IDTMInstanceData InstanceData
        {
            get;
            private set;
        }

        public void SaveEngineeringData(byte[] engineeringData)
        {
            if (!IsLocked)
            {
                throw new DataRecordNotLockedException(DbAdapterResource.DataRecordNotLockedExceptionCouldNotWriteEngineeringData);
            }

            lock (_engineeringDataLock)
            {
                // The array is kept by reference, so later changes the caller makes to it show up
                // here.
                _engineeringData = engineeringData;
                _isDirty = true;
            }
            // Raised after the lock is released, so event handlers do not run while the data lock
            // is held.
            RaiseDataChangedEvent();
        }

        public byte[] LoadEngineeringData()
        {
            // Reads without the lock, unlike GetEngineeringDataForSave.
            return _engineeringData;
        }

        public void SaveCustomAttributes(string customAttributesData)
        {
            if (!IsLocked)
            {
                throw new DataRecordNotLockedException(DbAdapterResource.DataRecordNotLockedExceptionCouldNotWriteCustomAttributes);
            }

            lock (_customAttributesDataLock)
            {
                _customAttributesData = customAttributesData;
                _isDirty = true;
            }
            RaiseDataChangedEvent();
        }

        public string LoadCustomAttributes()
        {
            return _customAttributesData;
        }

        internal bool IsDirty()
        {
            return _isDirty;
        }

        internal byte[] GetEngineeringDataForSave()
        {
            lock (_engineeringDataLock)
            {
                return _engineeringData;
            }
        }

        internal string GetCustomAttributesForSave()
        {
            lock (_customAttributesDataLock)
            {
                return _customAttributesData;
            }
        }

        internal void SetEngineeringDataOnLoad(byte[] data)
        {
            lock (_engineeringDataLock)
            {
                _engineeringData = data;
                // Clears the shared flag. Loading either kind of data therefore marks the whole
                // record clean. A new record is dirty, and after SetEngineeringDataOnLoad it is
                // not.
                _isDirty = false;
            }
        }

        internal void SetCustomAttributesOnLoad(string customAttributesData)
        {
            lock (_customAttributesDataLock)
            {
                _customAttributesData = customAttributesData;
                _isDirty = false;
            }
        }
    }
}
