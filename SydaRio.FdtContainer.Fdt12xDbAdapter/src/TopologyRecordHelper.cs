using System;

using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible.DbAdapter2x;

namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	/// <summary>
	/// This class is simply a wrapper for TopologyRecord, but allows custom loading, saving or other
	/// modifications to TopologyRecords to be done in seperate location
	/// </summary>
	[ System.Runtime.InteropServices.ComVisible(false)]
	internal class TopologyRecordHelper : DBRecordHelper, MelmeNix.Runtime.BackwardCompatible.DbAdapter2x.ITopologyRecord
	{

		/// <summary>
		/// The default constructor which takes in one parameter, the node that 
		/// this class is connected to
		/// </summary>
		/// <param name="recordNode">The node to attach the helper to</param>
		public TopologyRecordHelper(DBRecordNode recordNode) : base(recordNode)
		{
		}

		/// <summary>
		/// The overriden constructor which allows to specify a project lock
		/// and the node that this class is connected to.
		/// </summary>
		/// <param name="recordNode">The node to attach the helper to</param>
		/// <param name="projectLock">Lock ID of the header node.</param>
		public TopologyRecordHelper(DBRecordNode recordNode, System.Guid projectLock) : base(recordNode)
		{
			// Later saves and loads run with this lock id; the single-argument constructor leaves
			// it unset.
			this.LockId = projectLock;
		}

		/// <summary>
		/// The overriden constructor which allows to specify a project lock, UserInformation
		/// and the node that this class is connected to.
		/// </summary>
		/// <param name="recordNode">The node to attach the helper to</param>
		/// <param name="projectLock">Lock ID of the header node.</param>
        /// <param name="userInfo">LMV client related data.</param> 
        public TopologyRecordHelper(DBRecordNode recordNode, System.Guid projectLock, UserInformation userInfo)
            : base(recordNode)
		{
			this.LockId = projectLock;
			// The user information is written onto the shared node, so it also applies to other
			// helpers on the same row.
			recordNode.CurrentUserInformation = userInfo;
		}
		
		/// <summary>
		/// nodeID must equal this record's RowName; any other id throws and is wrapped as
		/// SaveEngineeringDataException.
		/// </summary>
		void ITopologyRecord.SaveEngineeringData(string nodeID, byte[] engineeringData)
		{			
			try
			{
				//Ther is only one topology record in a project
				if( nodeID != this.RecordNode.RowName)
				{
					throw new ArgumentException(DBRecordResourceManager.GetString("InvalidToplogyId"));
				}

				// Saves are tagged RecordType.Topology and checked against the lock id given at
				// construction.
				this.RecordNode.SaveData("EngineeringData", engineeringData, this.LockId, RecordType.Topology);
			}
			catch(Exception ex)
			{
				throw new SaveEngineeringDataException(DBRecordResourceManager.GetString("SaveRecordEngineeringDataError"), ex);
			}
		}

		/// <summary>
		/// Any failure, including an id mismatch, is wrapped as LoadEngineeringDataException.
		/// </summary>
		byte[] ITopologyRecord.LoadEngineeringData(string nodeID)
		{
			try
			{
				//Ther is only one topology record in a project
				if( nodeID != this.RecordNode.RowName)
				{
					throw new ArgumentException(DBRecordResourceManager.GetString("InvalidToplogyId"));
				}

				return this.RecordNode.LoadData("EngineeringData", this.LockId);
			}
			catch(Exception ex)
			{
				throw new LoadEngineeringDataException(DBRecordResourceManager.GetString("LoadRecordEngineeringDataError"), ex);
			}
		}

		/// <summary>
		/// Follows the same id rule as SaveEngineeringData, but stores a string in the
		/// CustomAttributes column.
		/// </summary>
		void ITopologyRecord.SaveCustomAttributes(string nodeID, string customAttributesData)
		{			
			try
			{
				//Ther is only one topology record in a project
				if( nodeID != this.RecordNode.RowName)
				{
					throw new ArgumentException(DBRecordResourceManager.GetString("InvalidToplogyId"));
				}

				this.RecordNode.SaveData("CustomAttributes", customAttributesData, this.LockId, RecordType.Topology);
			}
			catch(Exception ex)
			{
				throw new SaveCustomAttributesDataException(DBRecordResourceManager.GetString("SaveRecordCustomAttributesDataError"), ex);
			}
		}

		/// <summary>
		/// Uses LoadStringData, the string counterpart of LoadData, for the CustomAttributes
		/// column.
		/// </summary>
		string ITopologyRecord.LoadCustomAttributes(string nodeID)
		{
			try
			{
				//Ther is only one topology record in a project
				if( nodeID != this.RecordNode.RowName)
				{
					throw new ArgumentException(DBRecordResourceManager.GetString("InvalidToplogyId"));
				}

				return this.RecordNode.LoadStringData("CustomAttributes", this.LockId);
			}
			catch(Exception ex)
			{
				throw new LoadCustomAttributesDataException(DBRecordResourceManager.GetString("LoadRecordCustomAttributesDataError"), ex);
			}
		}

		string ITopologyRecord.NodeID
		{
			get
			{
				return this.RecordNode.RowName;
			}
		}
	}
}
