using System;
using System.Resources;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible.DbAdapter2x;

namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	/// <summary>
	/// Base of the record helpers: the IDBRecord part of a DTM, topology or project record, handed on to its row.
	/// </summary>
	[ System.Runtime.InteropServices.ComVisible(false)]
	public class DBRecordHelper : IDBRecord
	{
		private DBRecordNode m_recordNode;
		private Guid m_lockId;

		public DBRecordHelper(DBRecordNode recordNode)
		{
			if (recordNode == null)
			{
				throw new ArgumentNullException("recordNode");
			}
			m_recordNode = recordNode;
		}

		/// <summary>
		/// The row that holds the record's data and lock.
		/// </summary>
		internal DBRecordNode RecordNode
		{
			get { return m_recordNode; }
		}

		/// <summary>
		/// The id of the write lock this helper acquired, or the project lock it was made with.
		/// </summary>
		internal Guid LockId
		{
			get { return m_lockId; }
			set { m_lockId = value; }
		}

		/// <summary>
		/// The strings of the row's error messages.
		/// </summary>
		internal ResourceManager DBRecordResourceManager
		{
			get { return m_recordNode.DBRecordNodeResourceManager; }
		}

		#region IDBRecord Members

		public DBRecordEvents Events
		{
			get { return m_recordNode.Events; }
		}

		public bool IsLocked
		{
			get { return m_recordNode.LockId != Guid.Empty; }
		}

		/// <summary>
		/// Acquires the row's write lock; false (with the holder) when another one holds it.
		/// </summary>
		public bool Lock(UserInformation userInformation, out UserInformation lockedByUser)
		{
			try
			{
				m_recordNode.AcquireWriteLock(this, userInformation, out lockedByUser, out m_lockId);
				return true;
			}
			catch (AcquireWriteLocksException)
			{
				lockedByUser = m_recordNode.CurrentUserInformation;
				return false;
			}
		}

		public void Unlock()
		{
			m_recordNode.ReleaseWriteLock(this, m_lockId);
			m_lockId = Guid.Empty;
		}

		public void TriggerDataChangedEvent(string changedData, string changeInfo)
		{
			m_recordNode.OnDataChanged(this, changedData, changeInfo);
		}

		#endregion
	}
}
