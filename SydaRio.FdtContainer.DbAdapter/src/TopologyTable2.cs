/*
 * Keeps a project's topology records in a SortedList keyed by node ID, so index access follows
 * sorted node ID order rather than insertion order. Add, Remove and both indexers lock on the
 * list's SyncRoot. Add creates the record itself and refuses a duplicate ID. Remove refuses a
 * missing or locked record.
 */
using System;
using MelmeNix.Runtime.Callbacks;
using SydaRio.FdtContainer.DbAdapter.Exceptions;

namespace SydaRio.FdtContainer.DbAdapter
{
    class TopologyTable2 : ITopologyTable2
    {
        /// <summary>
        /// Keys use the default string comparer, so adding "b" then "a" puts "a" at index 0.
        /// </summary>
        private readonly System.Collections.Generic.SortedList<string, ITopologyRecord2> _topologyRecords;

        public TopologyTable2()
        {
            _topologyRecords = new System.Collections.Generic.SortedList<string, ITopologyRecord2>();
        }


        #region ITopologyTable2 Members

        public ITopologyRecord2 this[string nodeId]
        {
            get
            {
                try
                {
                    // SyncRoot is reached through the non-generic ICollection interface; it is the
                    // same object every other locked member uses.
                    lock (((System.Collections.ICollection)this._topologyRecords).SyncRoot)
                    {
                        return this._topologyRecords[nodeId];
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, such as a missing or null ID, surfaces as this exception, with
                    // the original as the inner exception.
                    throw new KeyNotFoundException("Node ID", ex);
                }
            }
        }

        public ITopologyRecord2 this[int index]
        {
            get
            {
                try
                {
                    lock (((System.Collections.ICollection) this._topologyRecords).SyncRoot)
                    {
                        return this._topologyRecords.Values[index];
                    }
                }
                catch (Exception)
                {
                    // An index below zero, or not less than Count, ends up here, and the original
                    // exception is dropped.
                    throw new Exceptions.IndexOutOfRangeException(DbAdapterResource.IndexOutOfRangeExceptionTopologyRecordInTopologyTable);
                }
            }
        }

        public ITopologyRecord2 Add(string nodeId)
        {
            lock (((System.Collections.ICollection) this._topologyRecords).SyncRoot)
            {
                if (_topologyRecords.ContainsKey(nodeId))
                {
                    throw new AddTopologyRecordException(DbAdapterResource.AddTopologyRecordExceptionTopologyRecordWithGivenIdAlreadyExists);
                }

                // The record is made here from the ID alone and returned for the caller to fill.
                ITopologyRecord2 record = new TopologyRecord2(nodeId);

                _topologyRecords.Add(nodeId, record);

                return record;
            }
        }

        public void Remove(string nodeId)
        {
            lock (((System.Collections.ICollection)this._topologyRecords).SyncRoot)
            {
                if (!_topologyRecords.ContainsKey(nodeId))
                {
                    throw new RemoveTopologyRecordException(DbAdapterResource.RemoveTopologyRecordExceptionCouldNotRemoveANotExistingRecord);
                }
               
                IDBRecord2 record = _topologyRecords[nodeId];

                // A record still locked for writing is kept, and the list is left unchanged.
                if (record != null && record.IsLocked)
                {
                    throw new RemoveLockedRecordException(DbAdapterResource.RemoveLockedRecordExceptionLockedEntryCouldNotBeRemoved);
                }

                _topologyRecords.Remove(nodeId);
            }
        }

        public int Count()
        {
            return this._topologyRecords.Count;
        }

        public bool DoesNodeIdExist(string nodeId)
        {
            return this._topologyRecords.ContainsKey(nodeId);
        }

        #endregion
    }
}
