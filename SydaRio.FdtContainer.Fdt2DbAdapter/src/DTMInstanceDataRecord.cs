using MelmeNix.Runtime.Callbacks;
using SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter
{
    /// <summary>
    /// One instance data block of a DTM. Its bytes are read from the database when first asked for,
    /// through the reader the database sets, and kept in memory once written.
    /// </summary>
    internal class DTMInstanceDataRecord : IDTMInstanceDataRecord
    {
        private readonly IDBRecord2 _owner;
        private readonly object _dataLock;
        private string _descriptor;
        private byte[] _data;
        private bool _isDirty;
        private DtmInstanceDataReader _dataReader;

        public DTMInstanceDataRecord(string key, IDBRecord2 owner)
        {
            Key = key;
            _owner = owner;
            _dataLock = new object();
            // Starts dirty so a new block is written on the next save.
            _isDirty = true;
        }

        public string Key
        {
            get;
            private set;
        }

        public string Descriptor
        {
            get { return _descriptor; }
            set
            {
                if (!_owner.IsLocked)
                {
                    throw new DataRecordNotLockedException(DbAdapterResource.DataRecordNotLockedExceptionCouldNotSetDtmInstanceData);
                }

                _descriptor = value;
            }
        }

        public byte[] ReadData()
        {
            lock (_dataLock)
            {
                if (_data == null && _dataReader != null)
                {
                    return _dataReader();
                }

                return _data;
            }
        }

        public void WriteData(byte[] data)
        {
            lock (_dataLock)
            {
                _data = data;
                _isDirty = true;
            }
        }

        internal bool IsDirty()
        {
            return _isDirty;
        }

        internal void InternalSetDescriptor(string descriptor)
        {
            _descriptor = descriptor;
        }

        /// <summary>
        /// Sets where the saved bytes are read from; the block is then clean and drops its copy in memory.
        /// </summary>
        internal void InternalSetDataReader(DtmInstanceDataReader dataReader)
        {
            lock (_dataLock)
            {
                _dataReader = dataReader;
                _data = null;
                _isDirty = false;
            }
        }

        internal byte[] InternalReadDataToSave()
        {
            return ReadData();
        }

        /// <summary>
        /// Reads the saved bytes into memory, so that they can be written to another file.
        /// </summary>
        internal void InternalLoadDataForSaveAs()
        {
            WriteData(ReadData());
        }
    }
}
