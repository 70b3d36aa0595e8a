/*
 * Exposes one DBRecordNode as an IDTMRecord. Each member first checks that the caller's dtmID
 * equals the node's RowName. It then forwards to the node's SaveData, LoadData or LoadStringData
 * under the name "EngineeringData", "DTM" or "CustomAttributes", passing the helper's LockId, and
 * RecordType.DTM for saves. Any failure, including an id mismatch, is wrapped in an
 * operation-specific exception with the original as inner exception.
 */
using System;
using System.Resources;
using MelmeNix.Runtime.BackwardCompatible.DbAdapter2x;

namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	/// <summary>
	/// Concrete implementation for IDTMRecord interface.
	/// </summary>
	class DTMRecordHelper : DBRecordHelper, IDTMRecord
	{
		public DTMRecordHelper(DBRecordNode recordNode) : base(recordNode)
		{
		}

		/// <summary>
		/// The given project lock id becomes the id passed to the node's SaveData and LoadData. A
		/// save is accepted only when this id equals the node's current write lock id.
		/// </summary>
		public DTMRecordHelper(DBRecordNode recordNode,System.Guid projectLock) : base(recordNode)
		{
			this.LockId = projectLock;
		}

		public DTMRecordHelper(DBRecordNode recordNode,System.Guid projectLock,MelmeNix.Runtime.UserInformation userInfo) : base(recordNode)
		{
			this.LockId = projectLock;
			// This overload also writes the user into the node's CurrentUserInformation. That
			// value is the user handed to DataChanged handlers, and it is reported as lockedByUser
			// when another caller fails to lock the node.
			recordNode.CurrentUserInformation = userInfo;
		}

		#region IDTMRecord Members
		void IDTMRecord.SaveEngineeringData(string dtmID, byte[] engineeringData)
		{
			try
			{
				// This is an ordinal string comparison. RowName throws a StrongTypingException
				// when the row's name is DBNull, and that exception is wrapped below like any
				// other.
				if(dtmID != this.RecordNode.RowName)
				{
					throw new System.ArgumentException(this.DBRecordResourceManager.GetString("InvalidDTMId"));
				}
				this.RecordNode.SaveData("EngineeringData",engineeringData,this.LockId,RecordType.DTM);
			}
			catch(Exception exception)
			{
				throw new SaveEngineeringDataException(this.DBRecordResourceManager.GetString("SaveRecordEngineeringDataError"),exception);
			}
		}

		byte[] IDTMRecord.LoadEngineeringData(string dtmID)
		{
			try
			{
				if(dtmID != this.RecordNode.RowName)
				{
					throw new System.ArgumentException(this.DBRecordResourceManager.GetString("InvalidDTMId"));
				}
				// LoadData does not compare the lock id with the node's lock, so reading works
				// without holding the write lock.
				return this.RecordNode.LoadData("EngineeringData",this.LockId);
			}
			catch(Exception exception)
			{
				throw new LoadEngineeringDataException(this.DBRecordResourceManager.GetString("LoadRecordEngineeringDataError"),exception);
			}
		}

		void IDTMRecord.SaveDTMData(string dtmID, byte[] configData)
		{
			try
			{
				if(dtmID != this.RecordNode.RowName)
				{
					throw new System.ArgumentException(this.DBRecordResourceManager.GetString("InvalidDTMId"));
				}
				this.RecordNode.SaveData("DTM",configData,this.LockId,RecordType.DTM);
			}
			catch(Exception exception)
			{
				throw new SaveDTMDataException(this.DBRecordResourceManager.GetString("SaveRecordDTMDataError"),exception);
			}
		}

		byte[] IDTMRecord.LoadDTMData(string dtmID)
		{
			try
			{
				if(dtmID != this.RecordNode.RowName)
				{
					throw new System.ArgumentException(this.DBRecordResourceManager.GetString("InvalidDTMId"));
				}
				return this.RecordNode.LoadData("DTM",this.LockId);
			}
			catch(Exception exception)
			{
				throw new LoadDTMDataException(this.DBRecordResourceManager.GetString("LoadRecordDTMDataError"),exception);
			}
		}

		void IDTMRecord.SaveCustomAttributes(string dtmID, string customAttributesData)
		{
			try
			{
				if(dtmID != this.RecordNode.RowName)
				{
					throw new System.ArgumentException(this.DBRecordResourceManager.GetString("InvalidDTMId"));
				}
				this.RecordNode.SaveData("CustomAttributes",customAttributesData,this.LockId,RecordType.DTM);
			}
			catch(Exception exception)
			{
				throw new SaveCustomAttributesDataException(this.DBRecordResourceManager.GetString("SaveRecordCustomAttributesDataError"),exception);
			}
		}

		string IDTMRecord.LoadCustomAttributes(string dtmID)
		{
			try
			{
				if(dtmID != this.RecordNode.RowName)
				{
					throw new System.ArgumentException(this.DBRecordResourceManager.GetString("InvalidDTMId"));
				}
				// Custom attributes are stored and returned as text. They are not hex-encoded
				// bytes like DTM and engineering data.
				return this.RecordNode.LoadStringData("CustomAttributes",this.LockId);
			}
			catch(Exception exception)
			{
				throw new LoadCustomAttributesDataException(this.DBRecordResourceManager.GetString("LoadRecordCustomAttributesDataError"),exception);
			}
		}

		string IDTMRecord.DTMID
		{
			get
			{
				return this.RecordNode.RowName;
			}
		}
		#endregion
	}
}
