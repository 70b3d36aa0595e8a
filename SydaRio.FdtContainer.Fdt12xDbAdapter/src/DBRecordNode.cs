using System;
using System.Data;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Collections;
using System.Runtime.InteropServices;
using MelmeNix.Runtime.BackwardCompatible.DbAdapter2x;

namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	/// <summary>
	/// Represents strongly named DataRow class.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class DBRecordNode : DataRow
	{
		private SaveDelegate m_SaveFunction;
		private string m_projectID;
		private ResourceManager m_resourcemanager;
		private Hashtable m_cachedData;
		private ProjectRecordTable tableProjectRecordTable;
		private SemaphoreSlim m_lockSynchronisation;
		private Guid m_lockId;
		private MelmeNix.Runtime.UserInformation m_userInformation;
		private DBRecordEvents m_DBRecordEvents;
		private bool m_PassThroughMode = true;
		private bool m_externalMode;

		/// <summary>
		/// raised when write lock is acquired for this record.
		/// </summary>
		public event DBRecordEvents.LockEventHandler Locked
		{
			add
			{
				m_DBRecordEvents.Locked += value;
			}	
			remove
			{
				m_DBRecordEvents.Locked -= value;
			}
		}

		/// <summary>
		/// Raised when lock is release for this record.
		/// </summary>
		public event DBRecordEvents.LockEventHandler Unlocked
		{
			add
			{
				m_DBRecordEvents.Unlocked += value;
			}	
			remove
			{
				m_DBRecordEvents.Unlocked -= value;
			}
		}

		/// <summary>
		/// Raised when data is changed for this record. 
		/// </summary>
		public event DBRecordEvents.DataChangedEventHandler DataChanged
		{
			add
			{
				m_DBRecordEvents.DataChanged += value;
			}	
			remove
			{
				m_DBRecordEvents.DataChanged -= value;
			}
		}

		internal DBRecordNode(DataRowBuilder rb,SaveDelegate saveFunction,string projectID,bool passThrough,bool externalMode) : base (rb) 
		{
			m_PassThroughMode = passThrough;
			m_externalMode = externalMode;

			// Only a ProjectRecordTable gives the typed column accessors. In any other table this
			// field stays null and every typed property below throws.
			if(Table.GetType().ToString().Equals("SydaRio.FdtContainer.Fdt12xDbAdapter.ProjectRecordTable"))
				tableProjectRecordTable = (ProjectRecordTable)Table;

			// Each record owns its own semaphore. A write lock is therefore held per row and never
			// per table, and it belongs to the lock id rather than to the acquiring thread.
			m_lockSynchronisation = new SemaphoreSlim(1, 1);
			m_lockId = Guid.Empty;
			m_DBRecordEvents = new DBRecordEvents();
			m_SaveFunction = saveFunction;
			m_projectID = projectID;
			m_resourcemanager = new ResourceManager("SydaRio.FdtContainer.Fdt12xDbAdapter.Resource_Files.DBLanguageStrings",Assembly.GetExecutingAssembly());
			m_cachedData = new Hashtable();
		}

		/// <summary>
		/// gets Events object for this record.
		/// </summary>
		public DBRecordEvents Events
		{
			get
			{
				return m_DBRecordEvents;
			}
		}
		/// <summary>
		/// Raised when data is changed in the datasource, it raises the DataChanged event with appropriate parameters.
		/// </summary>
		/// <param name="sender"> The object that raises (relays) the Change event.</param>
		/// <param name="changedData"> The data that has been changed. Values could be any of "DTM", "CustomAttributes", or "EngineeringData"</param>
		/// <param name="changeInfo"> Additional Data Change Information, contains information like the destination node. </param>
		public void OnDataChanged(object sender,string changedData,string changeInfo)
		{
			if(m_DBRecordEvents != null)
				m_DBRecordEvents.OnDataChanged(sender,m_userInformation,changedData,changeInfo);
		}

		/// <summary>
		/// Acquires a write (writer) lock on this record. This call would return exception if this record is already write locked.
		/// </summary>
		/// <param name="recordHelper">The IDBRecord object for which lock is acquire</param>
		/// <param name="userInformation">The User Information that represents the user calling this method.</param>
		/// <param name="lockedByUser">The User Information for the user that currently holds the write lock on this record.</param>
		/// <param name="lockId">A unique identifier associated with the write lock that is successfully acquired by the user on this record..</param>
		public virtual void AcquireWriteLock(DBRecordHelper recordHelper, MelmeNix.Runtime.UserInformation userInformation,out MelmeNix.Runtime.UserInformation lockedByUser, out Guid lockId)
		{
			// Out parameters must be assigned before the try block, because any throw inside it is
			// rewrapped below.
			lockedByUser = null;
			try
			{
				lockId = Guid.Empty;
				// m_lockId is the logical lock state. A non-empty value means some caller already
				// owns the write lock, whichever thread that was.
				if(m_lockId != Guid.Empty)
				{
					// write lock already held
					String descriptionException = m_resourcemanager.GetString("WriteLockHeld");
					lockedByUser = this.m_userInformation;
					throw new WriteLocksHeldException(descriptionException);
				}

				if(m_lockSynchronisation != null)
				{
					// A timeout of zero means the call never waits. On contention Wait returns false
					// and the branch below reports the holder.
					if(m_lockSynchronisation.Wait(0))
					{
						// The order matters: the id and the user are set before OnLocked fires, so
						// handlers can read the current holder.
						m_lockId = Guid.NewGuid();
						m_userInformation = userInformation;
						m_DBRecordEvents.OnLocked(recordHelper,m_userInformation);
						lockId = m_lockId;
					}
					else
					{
						// An empty m_lockId when the writer lock was not granted means another
						// party holds the monitor-level lock, reported here as a read lock.
						if(m_lockId == Guid.Empty)
						{
							// read lock already held
							String descriptionException = m_resourcemanager.GetString("ReadLockHeld");
							lockedByUser = this.m_userInformation;
							throw new ReadLocksHeldException(descriptionException);
						}
						else
						{
							// write lock already held
							String descriptionException = m_resourcemanager.GetString("WriteLockHeld");
							lockedByUser = this.m_userInformation;		
							throw new WriteLocksHeldException(descriptionException);
						}
						
					}
				}
				
			}
			catch(Exception exception)
			{
				// Every failure, including the WriteLocksHeld and ReadLocksHeld cases above,
				// reaches callers only as the inner exception of AcquireWriteLocksException.
				throw new AcquireWriteLocksException(m_resourcemanager.GetString("AquireWriteLocksError"),exception);
			}
		}

		/// <summary>
		/// Acquires a write (writer) lock on this record. This call would return exception if this record is already write locked.
		/// </summary>
		/// <param name="recordHelper">The IDBRecord object for which lock is acquire</param>
		/// <param name="userInformation">The User Information that represents the user calling this method.</param>
		/// <param name="projectLock">A unique identifier for the write lock.</param>
		/// <param name="lockedByUser">The User Information for the user that currently holds the write lock or read lock on this record.</param>
		/// <param name="lockId">A unique identifier associated with the write lock that is successfully acquired by the user on this record..</param>
		public virtual void AcquireWriteLock(DBRecordHelper recordHelper, MelmeNix.Runtime.UserInformation userInformation,System.Guid projectLock,out MelmeNix.Runtime.UserInformation lockedByUser, out Guid lockId)
		{
			lockedByUser = null;
			try
			{
				lockId = Guid.Empty;
				// This overload is the same as the one above, except that the lock id is the
				// caller's project lock and no new Guid is made. Several records can then share
				// one id.
				if(m_lockId != Guid.Empty)
				{
					// write lock already held
					String descriptionException = m_resourcemanager.GetString("WriteLockHeld");
					lockedByUser = this.m_userInformation;
					throw new WriteLocksHeldException(descriptionException);
				}

				if(m_lockSynchronisation != null)
				{
					if(m_lockSynchronisation.Wait(0))
					{
						// If projectLock is Guid.Empty, the writer lock is held but m_lockId stays
						// empty. Later checks then treat the record as unlocked.
						m_lockId = projectLock;
						m_userInformation = userInformation;
						m_DBRecordEvents.OnLocked(recordHelper,m_userInformation);
						lockId = m_lockId;
					}
					else
					{
						if(m_lockId == Guid.Empty)
						{
							// read lock already held
							String descriptionException = m_resourcemanager.GetString("ReadLockHeld");
							lockedByUser = this.m_userInformation;
							throw new ReadLocksHeldException(descriptionException);
						}
						else
						{
							// write lock already held
							String  descriptionException = m_resourcemanager.GetString("WriteLockHeld");
							lockedByUser = this.m_userInformation;		
							throw new WriteLocksHeldException(descriptionException);
						}
						
					}
				}
				
			}
			catch(Exception exception)
			{
				throw new AcquireWriteLocksException(m_resourcemanager.GetString("AquireWriteLocksError"),exception);
			}
		}

		/// <summary>
		/// Releases the write lock held in this record.
		/// </summary>
		/// <param name="recordHelper">The IDBRecord object for which lock is release</param>
		/// <param name="lockId">The unique identifier for the write (writer) lock that is being released.</param>
		public virtual void ReleaseWriteLock(DBRecordHelper recordHelper, Guid lockId)
		{
			try
			{
				if(m_lockId == Guid.Empty)
				{
					throw new NodeNotLockedException(m_resourcemanager.GetString("NodeNotLocked"));
				}

				if(!CheckLockId(lockId))
				{
					throw new InvalidLockIdException(m_resourcemanager.GetString("InvalidLockID"));
				}
				
				// A matching lock id permits the release from any thread, not only the one that
				// acquired the lock.
				m_lockSynchronisation.Release();
				m_DBRecordEvents.OnUnlocked(recordHelper,m_userInformation);
				// The id and user are cleared only after OnUnlocked, so handlers still see who
				// held the lock.
				m_lockId = Guid.Empty;
				m_userInformation = null;
			}
			catch(Exception exception)
			{
				throw new ReleaseWriteLockException(m_resourcemanager.GetString("ReleaseWriteLocksError"),exception);
			}
		}

		/// <summary>
		/// Saves data of specified data type (DTM, CustomAttribute or EngineeringData) for this record.
		/// </summary>
		/// <param name="name">The type of data to be saved. Valid values are "DTM", "CustomAttributes" and "EngineeringData".</param>
		/// <param name="data">The binary data to be saved, if the data is string data, convert it to Unicode Enode format bytes before saving as binary data.</param>
		/// <param name="lockId">Identifier associated with successful acquire write lock. The value returned when AcquireWriteLock call was successful.</param>
		/// <param name="recordType">The type of the record, which determines the file name prefix in external mode.</param>
		public void SaveData(string name,byte[] data,Guid lockId,RecordType recordType)
		{
			try
			{
				// Saving requires both a held lock and the exact id returned by AcquireWriteLock,
				// or the project lock passed in.
				if(m_lockId == Guid.Empty)
				{
					throw new NodeNotLockedException(m_resourcemanager.GetString("NodeNotLocked"));
				}

				if(!CheckLockId(lockId))
				{
					throw new InvalidLockIdException(m_resourcemanager.GetString("InvalidLockID"));
				}
				
				if(m_externalMode)
					SaveDataInExternalMode(name,data,recordType);
				else
					SaveDataInInternalMode(name,data);

				// The owning save callback runs only after the record data or cache has been
				// updated. It also runs in cached mode, before anything reaches disk.
				m_SaveFunction();
			}
			catch(Exception exception)
			{
				throw new SaveDataException(m_resourcemanager.GetString("SaveDataError"),exception);
			}
		}

		/// <summary>
		/// Saves data of specified data type (DTM, CustomAttribute or EngineeringData) for this record.
		/// </summary>
		/// <param name="name"> The type of data to be saved, valid values are "DTM", "CustomAttributes" and "EngineeringData".</param>
		/// <param name="data">The string data represented as valid XML. Please note that this string should be valid XML.</param>
		/// <param name="lockId">Identifier associated with successful acquire write lock. The value returned when AcquireWriteLock call was successful.</param>
		/// <param name="recordType">The type of the record, which determines the file name prefix in external mode.</param>
		public void SaveData(string name,string data,Guid lockId,RecordType recordType)
		{
			try
			{
				if(m_lockId == Guid.Empty)
				{
					throw new NodeNotLockedException(m_resourcemanager.GetString("NodeNotLocked"));
				}

				if(!CheckLockId(lockId))
				{
					throw new InvalidLockIdException(m_resourcemanager.GetString("InvalidLockID"));
				}

				if(m_externalMode)
					SaveDataInExternalMode(name,data,recordType);
				else
					SaveDataInInternalMode(name,data);

				m_SaveFunction();
			}
			catch(Exception exception)
			{
				throw new SaveDataException(m_resourcemanager.GetString("SaveDataError"),exception);
			}
		}

		/// <summary>
		/// Loads data for the specified type(DTM,CustomAttributes or EngineeringData) from the datasource in the form of binary (byte array) data.
		/// </summary>
		/// <param name="name">The type of data to be loaded.Valid values are "DTM", "CustomAttributes" and "EngineeringData"</param>
		/// <param name="lockId">Identifier associated with successful acquire write lock. The value returned when AcquireWriteLock call was successful.</param>
		/// <returns>Returns the data in the form of an array bytes.</returns>
		public byte[] LoadData(string name,Guid lockId)
		{
			try
			{
				byte[] data;
				if(this.m_externalMode)
					data = this.LoadByteDataInExternalMode(name);
				else
					data = this.LoadByteDataInInternalMode(name);

				return data;
			}
			catch(Exception exception)
			{
				throw new LoadDataException(m_resourcemanager.GetString("LoadDataError"),exception);
			}
		}

		/// <summary>
		/// Loads data for the specified type(DTM,CustomAttributes or EngineeringData) from the datasource in the form of string.
		/// </summary>
		/// <param name="name">The type of data to be loaded.Valid values are "DTM", "CustomAttributes" and "EngineeringData".</param>
		/// <param name="lockId">Identifier associated with successful acquire write lock. The value returned when AcquireWriteLock call was successful.</param>
		/// <returns>Returns the data in the form of a string as valid XML.</returns>
		public string LoadStringData(string name,Guid lockId)
		{
			try
			{
				string data;
				if(this.m_externalMode)
					data = this.LoadStringDataInExternalMode(name);
				else
					data = this.LoadStringDataInInternalMode(name);

				return data;
			}
			catch(Exception exception)
			{
				throw new LoadDataException(m_resourcemanager.GetString("LoadDataError"),exception);
			}
		}

		/// <summary>
		/// Checks whether the given identifier matches the write lock currently held on this record.
		/// </summary>
		/// <param name="lockId">The unique identifier for write (writer) lock that is being checked.</param>
		/// <returns>boolean true or false</returns>
		public bool CheckLockId(Guid lockId)
		{
			// Guid.Empty matches when nothing is locked, but every caller checks for an empty
			// m_lockId first.
			return lockId.Equals(this.m_lockId);
		}

		/// <summary>
		/// Writes all cached data to its files and clears the cache.
		/// </summary>
		public void FlushData()
		{
			try
			{
				// Keys are full file paths and values are complete XML documents, as built in
				// SaveDataInExternalMode and LoadStringDataInExternalMode.
				IDictionaryEnumerator myEnumerator = this.m_cachedData.GetEnumerator();
			
				while ( myEnumerator.MoveNext())
				{
					string FileName = (string)myEnumerator.Key;
					string data = (string)myEnumerator.Value;
					
					System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(FileName,null);
					writer.Formatting = System.Xml.Formatting.Indented;
					// WriteRaw writes the cached text unchanged, so the Indented setting has no
					// effect here.
					writer.WriteRaw(data);
					writer.Flush();
					writer.Close();
				} 
				
				// The cache is cleared only after every file is written. A failure partway leaves
				// all entries in place, so the next flush rewrites them.
				this.m_cachedData.Clear();
			}
			catch(Exception exception)
			{
				throw new FlushDataException(this.m_resourcemanager.GetString("FlushDataError"),exception);
			}
		}

		#region Properties

		/// <summary>
		/// Gets or sets the value of the data for the current Record in the RowName column.
		/// </summary>
		public string RowName
		{
			get
			{
				object valueAsObject = this[this.tableProjectRecordTable.RowNameColumn];
				if((valueAsObject is DBNull))
					throw new StrongTypingException(DbAdapterResources.StrongTypingExceptingCannotGetValueBecauseItIsDbNull,null);
				else
					return((string)(valueAsObject));
			}
			set
			{
				this[this.tableProjectRecordTable.RowNameColumn] = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the data for the current Record in the DTM column.
		/// </summary>
		public string DTM
		{
			get
			{
				object valueAsObject = this[this.tableProjectRecordTable.DTMColumn];
				if((valueAsObject is DBNull))
					throw new StrongTypingException(DbAdapterResources.StrongTypingExceptingCannotGetValueBecauseItIsDbNull,null);
				else
					return((string)(valueAsObject));
			}
			set
			{
				this[this.tableProjectRecordTable.DTMColumn] = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the data for the current Record in the CustomAttributes column.
		/// </summary>
		public string CustomAttributes
		{
			get
			{
				object valueAsObject = this[this.tableProjectRecordTable.CustomAttributesColumn];
				if((valueAsObject is DBNull))
					throw new StrongTypingException(DbAdapterResources.StrongTypingExceptingCannotGetValueBecauseItIsDbNull,null);
				else
					return((string)(valueAsObject));
			}
			set
			{
				this[this.tableProjectRecordTable.CustomAttributesColumn] = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the data for the current Record in the EngineeringData column.
		/// </summary>
		public string EngineeringData
		{
			get
			{
				object valueAsObject = this[this.tableProjectRecordTable.EngineeringDataColumn];
				if((valueAsObject is DBNull))
					throw new StrongTypingException(DbAdapterResources.StrongTypingExceptingCannotGetValueBecauseItIsDbNull,null);
				else
					return((string)(valueAsObject));
			}
			set
			{
				this[this.tableProjectRecordTable.EngineeringDataColumn] = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the data for the current Record in the BinaryDTM column.
		/// </summary>
		public string BinaryDTM
		{
			get
			{
				object valueAsObject = this[this.tableProjectRecordTable.BinaryDTMColumn];
				// Unlike the other columns, a DBNull here returns String.Empty instead of
				// throwing, so loading an unsaved DTM yields an empty byte array.
				if((valueAsObject is DBNull))
					return String.Empty;
				else
					return((string)(valueAsObject));
			}
			set
			{
				this[this.tableProjectRecordTable.BinaryDTMColumn] = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the data for the current Record in the BinaryCustomAttributes column.
		/// </summary>
		public string BinaryCustomAttributes
		{
			get
			{
				object valueAsObject = this[this.tableProjectRecordTable.BinaryCustomAttributesColumn];
				// A DBNull here returns null, and hex conversion of null data then throws a
				// NullReferenceException.
				if((valueAsObject is DBNull))
					return null;
				else
					return((string)(valueAsObject));
			}
			set
			{
				this[this.tableProjectRecordTable.BinaryCustomAttributesColumn] = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the data for the current Record in the BinaryEngineeringData column.
		/// </summary>
		public string BinaryEngineeringData
		{
			get
			{
				object valueAsObject = this[this.tableProjectRecordTable.BinaryEngineeringDataColumn];
				if((valueAsObject is DBNull))
					throw new StrongTypingException(DbAdapterResources.StrongTypingExceptingCannotGetValueBecauseItIsDbNull,null);
				else
					return((string)(valueAsObject));
			}
			set
			{
				this[this.tableProjectRecordTable.BinaryEngineeringDataColumn] = value;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Checks if the value of the data for the current Record in the RowName column is null
		/// </summary>
		/// <returns>bool</returns>
		public bool IsRowNameNull() 
		{
			return this.IsNull(this.tableProjectRecordTable.RowNameColumn);
		}
		
		/// <summary>
		/// Sets the value of the data for the current Record in the RowName column to null.
		/// </summary>
		public void SetRowNameNull() 
		{
			this[this.tableProjectRecordTable.RowNameColumn] = System.Convert.DBNull;
		}
		
		/// <summary>
		/// Checks if the value of the data for the current Record in the DTM column is null
		/// </summary>
		/// <returns>bool</returns>
		public bool IsDTMNull() 
		{
			return this.IsNull(this.tableProjectRecordTable.DTMColumn);
		}
		
		/// <summary>
		/// Sets the value of the data for the current Record in the DTM column to null.
		/// </summary>
		public void SetDTMNull() 
		{
			this[this.tableProjectRecordTable.DTMColumn] = System.Convert.DBNull;
		}
		
		/// <summary>
		/// Checks if the value of the data for the current Record in the CustomAttributes column is null
		/// </summary>
		/// <returns>bool</returns>
		public bool IsCustomAttributesNull() 
		{
			return this.IsNull(this.tableProjectRecordTable.CustomAttributesColumn);
		}
		
		/// <summary>
		/// Sets the value of the data for the current Record in the CustomAttributes  column to null.
		/// </summary>
		public void SetCustomAttributesNull() 
		{
			this[this.tableProjectRecordTable.CustomAttributesColumn] = System.Convert.DBNull;
		}
		
		/// <summary>
		/// Checks if the value of the data for the current Record in the EngineeringData column is null
		/// </summary>
		/// <returns>bool</returns>
		public bool IsEngineeringDataNull() 
		{
			return this.IsNull(this.tableProjectRecordTable.EngineeringDataColumn);
		}
		
		/// <summary>
		/// Sets the value of the data for the current Record in the EngineeringData column to null.
		/// </summary>
		public void SetEngineeringDataNull() 
		{
			this[this.tableProjectRecordTable.EngineeringDataColumn] = System.Convert.DBNull;
		}
		
		/// <summary>
		/// Checks if the value of the data for the current Record in the BinaryDTM column is null
		/// </summary>
		/// <returns>bool</returns>
		public bool IsBinaryDTMNull() 
		{
			return this.IsNull(this.tableProjectRecordTable.BinaryDTMColumn);
		}
		
		/// <summary>
		/// Sets the value of the data for the current Record in the BinaryDTM column to null.
		/// </summary>
		public void SetBinaryDTMNull() 
		{
			this[this.tableProjectRecordTable.BinaryDTMColumn] = System.Convert.DBNull;
		}
		
		/// <summary>
		/// Checks if the value of the data for the current Record in the BinaryCustomAttributes column is null
		/// </summary>
		/// <returns>bool</returns>
		public bool IsBinaryCustomAttributesNull() 
		{
			return this.IsNull(this.tableProjectRecordTable.BinaryCustomAttributesColumn);
		}
		
		/// <summary>
		/// Sets the value of the data for the current Record in the BinaryCustomAttributes column to null.
		/// </summary>
		public void SetBinaryCustomAttributesNull() 
		{
			this[this.tableProjectRecordTable.BinaryCustomAttributesColumn] = System.Convert.DBNull;
		}
		
		/// <summary>
		/// Checks if the value of the data for the current Record in the BinaryEngineeringData column is null
		/// </summary>
		/// <returns>bool</returns>
		public bool IsBinaryEngineeringDataNull() 
		{
			return this.IsNull(this.tableProjectRecordTable.BinaryEngineeringDataColumn);
		}
		
		/// <summary>
		/// Sets the value of the data for the current Record in the BinaryEngineeringData column to null.
		/// </summary>
		public void SetBinaryEngineeringDataNull() 
		{
			this[this.tableProjectRecordTable.BinaryEngineeringDataColumn] = System.Convert.DBNull;
		}

		#endregion

		#region Internal Members

		internal Hashtable CachedData
		{
			get
			{
				return this.m_cachedData ;
			}
		}

		internal DBRecordEvents DBRecordEvents
		{
			get
			{
				return this.m_DBRecordEvents;
			}
		}

		internal Guid LockId
		{
			get
			{
				return m_lockId;
			}
			set
			{
				m_lockId = value;
			}
		}

		internal SemaphoreSlim Lock
		{
			get
			{
				return m_lockSynchronisation;
			}
		}

		internal MelmeNix.Runtime.UserInformation CurrentUserInformation
		{
			get
			{
				return m_userInformation;
			}

			set
			{
				m_userInformation = value;
			}
		}

		internal ResourceManager DBRecordNodeResourceManager
		{
			get
			{
				return m_resourcemanager;
			}
			set
			{
				m_resourcemanager = value;
			}
		}

		#endregion
		
		#region Private Members

		/// <summary>
		/// Reads pairs of hex digits: "0AFF" gives {0x0A, 0xFF}. An odd trailing character is
		/// dropped, so "ABC" gives {0xAB}.
		/// </summary>
		private byte[] ConvertStringToByteArray(string dataString)
		{
			// A shift right by one halves the length, giving one byte per two characters.
			int numBytes = dataString.Length >> 1; 
			byte[] dataInBytes = new byte[numBytes];
			for (int index = 0; index < numBytes; index++)
			{
				byte B = Byte.Parse(dataString.Substring(index << 1, 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture);
				dataInBytes[index] = B;
			}
			return dataInBytes;
		}

		private byte[] LoadByteDataInExternalMode(string name)
		{
			string dataString = this.LoadStringDataInExternalMode(name);
			return this.ConvertStringToByteArray(dataString);
		}
	
		private byte[] LoadByteDataInInternalMode(string name)
		{
			string dataString = this.LoadStringDataInInternalMode(name);
			return this.ConvertStringToByteArray(dataString);
		}
	
		private string LoadStringDataInExternalMode(string name)
		{
			string data;

			string dataLocation;
			switch(name)
			{ 
				case "DTM":
					// In external mode the DTM, CustomAttributes and EngineeringData columns hold
					// file paths, not data.
					dataLocation = this.DTM;
					break;
				case "CustomAttributes":
					dataLocation = this.CustomAttributes;
					break;
				case "EngineeringData":
					dataLocation = this.EngineeringData;
					break;
				default:
					// An unknown name gives an empty path, and the reader then fails to open it.
					dataLocation = string.Empty;
					break;
			}

			// Pass-through mode reads the file every time and never touches the cache.
			if(this.m_PassThroughMode)			//the data is not being cached
			{
				System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(dataLocation);
				// DTD processing is prohibited and no resolver is set, so the file cannot pull in
				// external entities.
				reader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
				reader.XmlResolver = null;
				data = reader.ReadElementString("Data");
				reader.Close();
			}
			else								//the data is being cached
			{
				if(this.m_cachedData.ContainsKey(dataLocation))
				{
					string cachedString = (string)m_cachedData[dataLocation];
					System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();								
					xmlDocument.LoadXml(cachedString);
					// SelectSingleNode("Data") works relative to the document node, so it finds
					// the root Data element.
					data = xmlDocument.SelectSingleNode("Data").InnerXml;
				}
				else
				{
					System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(dataLocation);
					reader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
					reader.XmlResolver = null;
					// This branch keeps the inner markup of Data as XML text, as the cached
					// branch above does with InnerXml. The two paths therefore return the same
					// string for the same file.
					reader.MoveToContent();
					data = reader.ReadInnerXml();
					reader.Close();
					StringBuilder sb = new StringBuilder(@"<?xml version=""1.0""?><Data>");
					sb.Append(data);
					sb.Append(@"</Data>");
					string cachedString = sb.ToString();
					// The first read of a file fills the cache, so later reads and saves of that
					// path use the cached copy until FlushData runs.
					this.m_cachedData.Add(dataLocation,cachedString);
				}
			}
			return data;
		}
	
		private string LoadStringDataInInternalMode(string name)
		{
			string data = null;
			switch(name)
			{ 
				case "DTM":
					data = this.BinaryDTM;
					break;
				case "CustomAttributes":
					data = this.BinaryCustomAttributes;
					break;
				case "EngineeringData":
					data = this.BinaryEngineeringData;
					break;
			}

			return data;
		}
	
		private void SaveDataInExternalMode(string name,byte[] data,RecordType recordType)
		{
			// Each byte becomes two uppercase hex digits: {0x0A, 0xFF} gives "0AFF".
			// ConvertStringToByteArray reverses this.
			StringBuilder value = new StringBuilder(data.Length);
			for (int index = 0; index < data.Length; index++)
			{
				value.AppendFormat("{0:X2}", data[index]);
			}
			string dataInString = value.ToString();

			this.SaveDataInExternalMode(name,dataInString,recordType); 
		}

		private void SaveDataInExternalMode(string name,string stringData,RecordType recordType)
		{
			System.IO.FileInfo fileInfo = new System.IO.FileInfo(this.m_projectID);
			string filePath = string.Empty;
			switch(recordType)
			{
				case RecordType.DTM:
					filePath = "DTM";
					// The record type sets the file name prefix. For a DTM record with RowName "X"
					// and name "DTM", the file is "<project folder>\DTMX_DTM.xml".
					break;
				case RecordType.Topology:
					filePath = "Node";
					break;
				case RecordType.Project:
					filePath = string.Empty;
					break;
			}

			StringBuilder newFilePath = new StringBuilder(fileInfo.DirectoryName);
			// RowName becomes part of the file name, so it cannot be null. A DBNull RowName throws
			// StrongTypingException.
			newFilePath.Append(@"\").Append(filePath).Append(this.RowName).Append("_").Append(name).Append(".xml");
			string fileLocation = newFilePath.ToString();

			// RowName comes from the caller, so the resolved path must stay inside the project
			// folder. Names containing ".." or a rooted path are rejected here.
			if(!IsInsideFolder(fileInfo.DirectoryName,fileLocation))
			{
				throw new System.ArgumentException(m_resourcemanager.GetString("InvalidDTMId"));
			}

			if(this.m_PassThroughMode == true)
			{
				System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(fileLocation,null);
				writer.Formatting = System.Xml.Formatting.Indented;
				writer.WriteStartDocument();
				// WriteElementString escapes the data as text, while the cached branch below
				// inserts stringData unescaped as raw XML.
				writer.WriteElementString("Data",stringData);
				writer.Flush();
				writer.Close();
			}
			else
			{
				StringBuilder sb = new StringBuilder(@"<?xml version=""1.0""?><Data>");
				sb.Append(stringData);
				sb.Append(@"</Data>");
				string cachedString = sb.ToString();

				// The latest save replaces any cached or previously loaded content for the same
				// file.
				if(this.m_cachedData.ContainsKey(fileLocation))
					this.m_cachedData.Remove(fileLocation);

				this.m_cachedData.Add(fileLocation,cachedString);
			}

			// The column receives the file path whether or not the file has been written yet, in
			// both pass-through and cached modes.
			switch(name)
			{
				case "DTM":
					this.DTM = fileLocation;
					break;
				case "CustomAttributes":
					this.CustomAttributes = fileLocation;
					break;
				case "EngineeringData":
					this.EngineeringData = fileLocation;
					break;
				// "DTMCatalogue" is stored in the DTM column. Internal mode ignores this name.
				case "DTMCatalogue":
					this.DTM = fileLocation;
					break;
				default:
					break;
			}
		}

		private static bool IsInsideFolder(string folder,string path)
		{
			string baseFolder = System.IO.Path.GetFullPath(folder);
			// A trailing separator stops a sibling folder with the same prefix from matching, for
			// example "C:\Proj2" against "C:\Proj".
			if(!baseFolder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
				baseFolder += System.IO.Path.DirectorySeparatorChar;
			string fullPath = System.IO.Path.GetFullPath(path);
			// The comparison ignores case, matching Windows paths.
			return fullPath.StartsWith(baseFolder,StringComparison.OrdinalIgnoreCase);
		}

		private void SaveDataInInternalMode(string name, byte[] data)
		{
			StringBuilder value = new StringBuilder(data.Length);
			for (int index = 0; index < data.Length; index++)
			{
				value.AppendFormat("{0:X2}", data[index]);
			}
			string dataInString = value.ToString();

			this.SaveDataInInternalMode(name,dataInString); 
		}

		private void SaveDataInInternalMode(string name,string stringData)
		{
			switch(name)
			{ 
				case "DTM":
					this.BinaryDTM = stringData;
					break;
				case "CustomAttributes":
					this.BinaryCustomAttributes = stringData;
					break;
				case "EngineeringData":
					this.BinaryEngineeringData = stringData;
					break;
				// Unknown names are silently ignored, yet SaveData still calls the save callback.
				default:
					break;
			}	
		}
		#endregion
	}

	/// <summary>
	/// Provides data for the row events. 
	/// </summary>
	[ComVisibleAttribute(false)]
	public class DBRecordNodeRowChangeEvent : EventArgs 
	{
		private DBRecordNode eventRow;
		private DataRowAction eventAction;

		/// <summary>
		/// Creates the event data for a change of a row in the DTM Record.
		/// </summary>
		/// <param name="row"> The DBRecordNode object which contains the DataRow that was changed. </param>
		/// <param name="action"> One of the DataRowAction values, indicating whether the row change occurred by the user or by the adapter.</param>
		public DBRecordNodeRowChangeEvent(DBRecordNode row, DataRowAction action) 
		{
			this.eventRow = row;
			this.eventAction = action;
		}
		
		/// <summary>
		/// The DBRecordNode object associated with the row change event.
		/// </summary>
		public DBRecordNode Row 
		{
			get
			{
				return this.eventRow;
			}
		}
		
		/// <summary>
		/// One of the DataRowAction values, indicating whether the row change occurred by the user or by the adapter.
		/// </summary>
		public DataRowAction Action 
		{
			get
			{
				return this.eventAction;
			}
		}
	}
}
