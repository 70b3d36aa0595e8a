/*
 * Holds one topology node's engineering data and custom attributes, keyed by NodeID, with a
 * separate lock for each value. The public Save methods require the DBRecord2 lock, mark the
 * record dirty and raise the data-changed event. The internal setters fill values loaded from the
 * store and clear the dirty flag without an event. A new record starts dirty until one of those
 * setters runs.
 */
using MelmeNix.Runtime.Callbacks;
using SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter
{
    /// <summary>
    /// Topology record data entity
    /// </summary>
    internal class TopologyRecord2 : DBRecord2, ITopologyRecord2
    {
        private readonly object _engineeringDataLock;
        private readonly object _customAttributesDataLock;
        private byte[] _engineeringData;
        private string _customAttributesData;
        private bool _isDirty;
        public TopologyRecord2(string nodeId)
        {
            NodeID = nodeId;
            _engineeringDataLock = new object();
            _customAttributesDataLock = new object();
            _isDirty = true;
        }

        public string NodeID
        {
            get;
            private set;
        }

        /// <summary>
        /// Throws DataRecordNotLockedException unless IsLocked; the event fires only after the
        /// field lock is released.
        /// </summary>
        public void SaveEngineeringData(byte[] engineeringData)
        {
            if (!IsLocked)
            {
                throw new DataRecordNotLockedException(DbAdapterResource.DataRecordNotLockedExceptionCouldNotSaveTopologyEngineeringData);
            }
            
            lock (_engineeringDataLock)
            {
                _engineeringData = engineeringData;
                _isDirty = true;
            }            
            RaiseDataChangedEvent();
        }

        public byte[] LoadEngineeringData()
        {            
            return _engineeringData;
        }

        public void SaveCustomAttributes(string customAttributesData)
        {
            if (!IsLocked)
            {
                throw new DataRecordNotLockedException(DbAdapterResource.DataRecordNotLockedExceptionCouldNotSaveTopologyCustomAttributes);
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


        /// <summary>
        /// Set by either public Save method and cleared by either internal setter.
        /// </summary>
        internal bool IsDirty()
        {
            return _isDirty;
        }

        /// <summary>
        /// Used when loading from the store; unlike SaveEngineeringData, it needs no record lock
        /// and raises no event.
        /// </summary>
        internal void InternalSetEnigneeringData(byte[] data)
        {
            lock (_engineeringDataLock)
            {
                _engineeringData = data;
                _isDirty = false;
            }            
        }

        internal void InternalSetCustomAttributes(string customAttributesData)
        {
            lock (_customAttributesDataLock)
            {
                _customAttributesData = customAttributesData;
                _isDirty = false;
            }             
        }


    }
}
