using System;
using System.Resources;
using System.Reflection;

using MelmeNix.Runtime.BackwardCompatible.DbAdapter2x;

namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	[ System.Runtime.InteropServices.ComVisible(false)]
	internal class TopologyTableHelper : MelmeNix.Runtime.BackwardCompatible.DbAdapter2x.ITopologyTable
    {
		/// <summary>
		/// Every add and remove goes through this table's lock checks using the lock id held here.
		/// </summary>
		private ProjectRecordTable m_projectRecordTable;
		private System.Guid m_lockId;
		protected ResourceManager resourcemanager;
		
		public TopologyTableHelper(ProjectRecordTable projectRecordTable, System.Guid lockId)
		{
			this.m_projectRecordTable = projectRecordTable;
			this.m_lockId = lockId;
			this.resourcemanager = new ResourceManager("SydaRio.FdtContainer.Fdt12xDbAdapter.Resource_Files.DBLanguageStrings", 
				Assembly.GetExecutingAssembly());
		}
		
		
		/// <summary>
		/// It is recommended that a RecordType Topology Node Name follow a 
		/// Device Type Manager Identification Method. Any type of string can
		/// be used for the custom scheme, but every node name must be Unique
		/// in scope
		/// </summary>
		/// <param name="nodeID"></param>
		/// <returns></returns>
		/// <exception cref="AddTopologyRowException"></exception>
		ITopologyRecord ITopologyTable.Add(string nodeID) 
		{
			try
			{
			        // The returned record is built without the lock id, so saves through it run
			        // with the helper's default lock value.
			        ITopologyRecord itr = 
			            new TopologyRecordHelper(this.m_projectRecordTable.AddRow(this.m_lockId,nodeID));
                    
                    return itr;
			}
			catch(System.Exception ex)
			{
				throw new AddTopologyRowException(this.resourcemanager.GetString(
					"AddTopologyRowException"), ex);
			}
		}

		/// <summary>
		/// Removes the topology row with the given node ID.
		/// </summary>
		/// <param name="nodeID"></param>
		/// <exception cref="RemoveTopologyRowException"></exception>
		void ITopologyTable.Remove(string nodeID)
		{
			try
			{
				// In external mode removing a row also deletes its files, and failures arrive
				// double-wrapped (RemoveRowException inside this one).
				this.m_projectRecordTable.RemoveRow(this.m_lockId, nodeID);
			}
			catch(Exception ex)
			{
				throw new RemoveTopologyRowException(
					this.resourcemanager.GetString("RemoveTopologyRowException"), 
					ex);
			}
		}

		/// <summary>
		/// Indexer
		/// </summary>
		/// <param name="nodeID"></param>
		/// <returns></returns>
		/// <exception cref="KeyNotFoundException"></exception>
		ITopologyRecord ITopologyTable.this[string nodeID]
		{
			get
			{
				try
				{
					// Any lookup failure, including a null nodeID, is reported as
					// KeyNotFoundException.
					DBRecordNode dbNode = (DBRecordNode)this.m_projectRecordTable.Rows.Find(nodeID); 
					if(dbNode != null)
					{
					    ITopologyRecord itr = 
					        new TopologyRecordHelper(dbNode);

                        return itr;
					}
					else
					{
						throw new KeyNotFoundException(
							this.resourcemanager.GetString("KeyNotFound"));
					}
				}
				catch
				{
					throw new KeyNotFoundException(
						this.resourcemanager.GetString("KeyNotFound"));
				}
			}
		}

		/// <summary>
		/// Indexer
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentOutOfRangeException"></exception>
		ITopologyRecord ITopologyTable.this[int index]
		{
			get
			{
				try
				{
					// An out-of-range index makes Rows throw, and the catch turns that into
					// ArgumentOutOfRangeException.
					DBRecordNode dbNode = (DBRecordNode)this.m_projectRecordTable.Rows[index];
					if(dbNode != null)
					{
						ITopologyRecord itr = 
						    new TopologyRecordHelper(dbNode);

					    return itr;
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

		int ITopologyTable.Count()
		{
		    return this.m_projectRecordTable.Rows.Count;
		}

	}
}
