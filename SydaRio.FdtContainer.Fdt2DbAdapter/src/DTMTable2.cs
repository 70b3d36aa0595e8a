/*
 * Keeps the DTM records of a project in a list sorted by DTM id and hands them out by id or by
 * position. Add creates a new DTMRecord2, which starts dirty, and refuses an id that is already
 * present. Remove refuses an id that is absent or whose record is locked. Lookups and changes take
 * the list's SyncRoot, while Count and DoesDtmIdExist read without it.
 */
using System;
using System.Collections.Generic;
using MelmeNix.Runtime.Callbacks;
using SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter
{
    /// <summary>
    /// The DTMs of a project record, kept in memory and sorted by DTM id.
    /// </summary>
    internal class DTMTable2 : IDTMTable2
    {
        private readonly SortedList<string, IDTMRecord2> _dtmRecords;

        public DTMTable2()
        {
            _dtmRecords = new SortedList<string, IDTMRecord2>();
        }

        #region IDTMTable2 Members

        public IDTMRecord2 this[string dtmId]
        {
            get
            {
                try
                {
                    lock (((System.Collections.ICollection)_dtmRecords).SyncRoot)
                    {
                        return _dtmRecords[dtmId];
                    }
                }
                catch (Exception ex)
                {
                    // A missing or null id ends here, wrapped with the original exception kept as
                    // the inner one.
                    throw new Exceptions.KeyNotFoundException("DTM ID", ex);
                }
            }
        }

        public IDTMRecord2 this[int index]
        {
            get
            {
                try
                {
                    lock (((System.Collections.ICollection)_dtmRecords).SyncRoot)
                    {
                        return _dtmRecords.Values[index];
                    }
                }
                catch (Exception)
                {
                    // Any index outside 0 to Count-1 is reported with the adapter's own exception,
                    // and the original exception is dropped.
                    throw new Exceptions.IndexOutOfRangeException(DbAdapterResource.IndexOutOfRangeExceptionIndexOfDtmRecordInDtmTable);
                }
            }
        }

        public IDTMRecord2 Add(string dtmId)
        {
            lock (((System.Collections.ICollection)_dtmRecords).SyncRoot)
            {
                // The check and the insert share one lock, so two concurrent Adds of one id leave
                // one record and raise one exception.
                if (_dtmRecords.ContainsKey(dtmId))
                {
                    throw new AddDTMRecordException(DbAdapterResource.AddDtmRecordExceptionDtmRecordWithGivenIdAlreadyExists);
                }

                IDTMRecord2 record = new DTMRecord2(dtmId);
                _dtmRecords.Add(dtmId, record);
                return record;
            }
        }

        public void Remove(string dtmId)
        {
            lock (((System.Collections.ICollection)_dtmRecords).SyncRoot)
            {
                // Checked before the record is read below, because the list indexer would
                // otherwise throw its own KeyNotFoundException for a missing id.
                if (!_dtmRecords.ContainsKey(dtmId))
                {
                    throw new RemoveDTMRecordException(DbAdapterResource.RemoveDtmRecordExceptionCouldNotRemoveANotExistingRecord);
                }

                // A locked record stays in the table and has to be unlocked before it can be
                // removed.
                if (_dtmRecords[dtmId].IsLocked)
                {
                    throw new RemoveLockedRecordException(DbAdapterResource.RemoveLockedRecordExceptionLockedEntryCouldNotBeRemoved);
                }

                _dtmRecords.Remove(dtmId);
            }
        }

        public int Count()
        {
            return _dtmRecords.Count;
        }

        #endregion

        /// <summary>
        /// Tells whether a DTM with the given id is in the table.
        /// </summary>
        public bool DoesDtmIdExist(string dtmId)
        {
            return _dtmRecords.ContainsKey(dtmId);
        }
    }
}
