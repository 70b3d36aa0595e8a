/*
 * Keeps one DTM's instance data records in a list sorted by key and hands them out by position or
 * by key. Public Add and Remove run only while the owning record reports IsLocked.
 * InternalAddRecord skips that check but keeps the duplicate check that Add also goes through.
 * Every read or change of the list takes the list's SyncRoot, except Count and
 * DoesInstanceDataExist. The owner given to the constructor is passed on to every record created
 * here.
 */
using System;
using System.Collections.Generic;
using MelmeNix.Runtime.Callbacks;
using SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter
{
    /// <summary>
    /// The instance data blocks of one DTM, by key; adding or removing one needs the DTM locked.
    /// </summary>
    internal class DTMInstanceData : IDTMInstanceData
    {
        /// <summary>
        /// Record whose IsLocked gates Add and Remove; the same object is handed to every
        /// DTMInstanceDataRecord created here.
        /// </summary>
        private readonly IDBRecord2 _owner;
        /// <summary>
        /// Sorted with the default string comparer, so the int indexer follows key order, not
        /// insertion order: adding "b" and then "a" puts "a" at index 0.
        /// </summary>
        private readonly SortedList<string, IDTMInstanceDataRecord> _records;

        public DTMInstanceData(IDBRecord2 owner)
        {
            _owner = owner;
            _records = new SortedList<string, IDTMInstanceDataRecord>();
        }

        public Guid FormatId { get; set; }

        public IDTMInstanceDataRecord this[int index]
        {
            get
            {
                try
                {
                    lock (((System.Collections.ICollection)_records).SyncRoot)
                    {
                        return _records.Values[index];
                    }
                }
                catch (Exception)
                {
                    // Any failure, such as an index below zero or not below Count, becomes the
                    // adapter's own exception, and the original exception is not passed on.
                    throw new Exceptions.IndexOutOfRangeException(DbAdapterResource.IndexOutOfRangeExceptionIndexOfDtmInstanceDataRecord);
                }
            }
        }

        public IDTMInstanceDataRecord this[string key]
        {
            get
            {
                try
                {
                    lock (((System.Collections.ICollection)_records).SyncRoot)
                    {
                        return _records[key];
                    }
                }
                catch (Exception ex)
                {
                    // A missing key or a null key ends here, with the original exception kept as
                    // the inner one.
                    throw new Exceptions.KeyNotFoundException("Instance data key", ex);
                }
            }
        }

        public IDTMInstanceDataRecord Add(string key)
        {
            if (!_owner.IsLocked)
            {
                throw new DataRecordNotLockedException(DbAdapterResource.DataRecordNotLockedExceptionCouldNotAddDtmInstanceData);
            }

            return InternalAddRecord(key);
        }

        public void Remove(string key)
        {
            if (!_owner.IsLocked)
            {
                throw new DataRecordNotLockedException(DbAdapterResource.DataRecordNotLockedExceptionCouldNotRemoveDtmInstanceData);
            }

            lock (((System.Collections.ICollection)_records).SyncRoot)
            {
                // Remove returns false for an absent key, and that is turned into an exception
                // rather than ignored.
                if (!_records.Remove(key))
                {
                    throw new RemoveDTMInstanceDataRecordException(DbAdapterResource.RemoveDtmInstanceDataRecordExceptionDtmInstanceRecordDoesNotExist);
                }
            }
        }

        public int Count()
        {
            return _records.Count;
        }

        internal bool DoesInstanceDataExist(string key)
        {
            return _records.ContainsKey(key);
        }

        internal void InternalSetFormatId(Guid formatId)
        {
            FormatId = formatId;
        }

        /// <summary>
        /// Adds a record without the lock check, as the database does while loading.
        /// </summary>
        internal IDTMInstanceDataRecord InternalAddRecord(string key)
        {
            lock (((System.Collections.ICollection)_records).SyncRoot)
            {
                // The duplicate check and the Add share one lock, so two callers cannot both pass
                // the check for the same key.
                if (_records.ContainsKey(key))
                {
                    throw new AddDTMInstanceDataRecordException(DbAdapterResource.AddDtmInstanceDataRecordExceptionDtmInstanceRecordExistsAlready);
                }

                var record = new DTMInstanceDataRecord(key, _owner);
                _records.Add(key, record);
                return record;
            }
        }
    }
}
