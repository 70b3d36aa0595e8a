/*
 * Exposes a ProjectRecordTable as an IDTMTable. Add and RemoveDTM forward to the table's AddRow
 * and RemoveRow with the lock id given at construction. Both indexers wrap the row they find in a
 * new DTMRecordHelper. Each failure is rethrown as a table-specific exception, and the lookup
 * indexers discard the original cause.
 */
using System;
using System.Resources;
using System.Reflection;
using MelmeNix.Runtime.BackwardCompatible.DbAdapter2x;

namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	/// <summary>
	/// Concrete implementation for IDTMTable interface.
	/// </summary>
	class DTMTableHelper : IDTMTable
	{
		private ProjectRecordTable m_projectRecordTable;
		private System.Guid m_lockId;
		protected ResourceManager resourcemanager;

		public DTMTableHelper(ProjectRecordTable projectRecordTable,System.Guid lockId)
		{
			m_projectRecordTable = projectRecordTable;
			m_lockId = lockId;
			resourcemanager = new ResourceManager("SydaRio.FdtContainer.Fdt12xDbAdapter.Resource_Files.DBLanguageStrings",Assembly.GetExecutingAssembly());
		}

		#region IDTMTable Members
		IDTMRecord IDTMTable.Add(string dtmID)
		{
			try
			{
				// The record helper is created through the one-argument constructor, so the
				// table's lock id is not handed on to it; both indexers do the same.
				return new DTMRecordHelper(m_projectRecordTable.AddRow(m_lockId,dtmID));
 			}
			catch(Exception exception)
			{
				throw new AddDTMRowException(resourcemanager.GetString("AddDTMRowException"),exception);
			}
		}

		void IDTMTable.RemoveDTM(string dtmID)
		{
			try
			{
				m_projectRecordTable.RemoveRow(m_lockId,dtmID);
			}
			catch(Exception exception)
			{
				throw new RemoveDTMRowException(resourcemanager.GetString("RemoveDTMRowException"),exception);
			}
		}

		IDTMRecord IDTMTable.this[string dtmID]
		{
			get
			{
				try
				{
					// Rows.Find searches by the table's primary key and throws when the table has
					// none. That throw, a missing row, or a row that is not a DBRecordNode all end
					// up as KeyNotFoundException.
					DBRecordNode rowRecordNode = (DBRecordNode)m_projectRecordTable.Rows.Find(dtmID);
					if(rowRecordNode != null)
					{
						return new DTMRecordHelper(rowRecordNode);
					}
					else
					{
						throw new KeyNotFoundException(resourcemanager.GetString("KeyNotFound"));
					}
				}
				catch
				{
					throw new KeyNotFoundException(resourcemanager.GetString("KeyNotFound"));
				}
			}
		}

		IDTMRecord IDTMTable.this[int index]
		{
			get
			{
				///Check if the rowindex is valid
				///if true then return the IDTMRecord object
				///else throw exception
				try
				{
					// An index outside 0 to Count-1 makes Rows[index] throw. The catch turns this
					// into a bare ArgumentOutOfRangeException with no message and no inner
					// exception.
					DBRecordNode rowRecordNode = (DBRecordNode)m_projectRecordTable.Rows[index];
					if(rowRecordNode != null)
					{
						return new DTMRecordHelper(rowRecordNode);
					}
					else
					{
						throw new System.ArgumentOutOfRangeException();
					}
				}
				catch
				{
					throw new System.ArgumentOutOfRangeException();
				}
			}
		}

		int IDTMTable.Count()
		{
			return m_projectRecordTable.Rows.Count;
		}
		#endregion
	}
}
