using System;
using System.Runtime.InteropServices;

namespace MelmeNix.Runtime.BackwardCompatible.DbAdapter2x
{
	#region Interface IDBAdapter

	/// <summary>
	/// This interface provides methods for getting and storing information in the FDT 2.x Database.
	/// </summary>
	public interface IDBAdapter
	{
		/// <summary>
		/// Provides access to the DTM catalog.
		/// </summary>
		/// <returns>The DTM Catalog Record. This is where all DTM catalogue data is stored.</returns>
		IDTMCatalogRecord GetDTMCatalogRecord();

		/// <summary>
		/// Creates a new empty project in the database with the given user rights.
		/// </summary>
		/// <param name="projectName">Name of the project.</param>
		/// <param name="userInformation">User information.</param>
		/// <returns>Project record without data inside except project name.</returns>
		IProjectRecord CreateNewProjectRecord(
			string projectName,
			UserInformation userInformation);

		/// <summary>
		/// Get the project record for a specified project with the given user information.
		/// </summary>
		/// <param name="projectName">Name of the project to open.</param>
		/// <param name="userInformation">User information with rights to evaluate record access.</param>
		/// <param name="dataAccessMode">Data access mode; G1 or G2.</param>
		/// <param name="competitiveUser">Other user information considered as competitive to get required project access.</param>
		/// <returns>Project record for given project with defined access rights.</returns>
		IProjectRecord GetProjectRecord(
			string projectName,
			UserInformation userInformation,
			DataAccessModeEnum dataAccessMode,
			out UserInformation[] competitiveUser);
	}

	#endregion Interface IDBAdapter

	#region Interface IDBRecord

	/// <summary>
	/// Generic information for locked resource (record).
	/// </summary>
	[GuidAttribute("85217943-4272-4bbb-9F2D-82448D9DA945")]
	public interface IDBRecord
	{
		/// <summary>
		/// Gets the event object. To access events in read record.
		/// </summary>
		DBRecordEvents Events { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is locked..
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is locked; otherwise, <c>false</c>.
		/// </value>
		bool IsLocked { get; }

		/// <summary>
		/// Locks this instance, and sets the user information accordingly.
		/// </summary>
		/// <returns>True, if the operation succeeded - false if not. Provides information about the lock-holder.</returns>
		bool Lock(UserInformation userInformation, out UserInformation lockedByUser);

		/// <summary>
		/// Unlocks this instance.
		/// </summary>
		void Unlock();

		/// <summary>
		/// Signals the event: "DBRecord.DataChanged" - The data for a record was changed.
		/// </summary>
		/// <param name="changedData">xml document that is a collection of nodes each node contain information sufficent for the adapter to raise a event (string)</param>
		/// <param name="changeInfo">optional information for about the contet of the change(string)</param>
		void TriggerDataChangedEvent(string changedData, string changeInfo);
	}

	#endregion Interface IDBRecord

	#region Interface IDTMCatalogRecord

	/// <summary>
	/// This interface encapsulates the data and operations related to the FDT catalog.
	/// </summary>
	[GuidAttribute("916CD69C-1392-405b-969C-83B152EB0896")]
	public interface IDTMCatalogRecord : IDBRecord, IDisposable
	{
		/// <summary>
		/// Loads the content of a DTM catalog.
		/// </summary>
		/// <returns>string The content of the DTM catalog.</returns>
		string Load();

		/// <summary>
		/// Save the catalog contents to the DTM catalog.
		/// </summary>
		/// <param name="content">A string containing the complete catalog.</param>
		void Save(string content);
	}

	#endregion Interface IDTMCatalogRecord

	#region Interface IDTMRecord

	/// <summary>
	/// This interface encapsulates the data and operations related to a single DTM.
	/// </summary>
	[GuidAttribute("F534E7B2-0292-4df7-86B3-A451D117FA5A")]
	public interface IDTMRecord : IDBRecord
	{
		/// <summary>
		/// Gets the id of this DTM document.
		/// </summary>
		string DTMID { get; }

		/// <summary>
		/// Saves the engineering data of a specified DTM in a file.
		/// </summary>
		/// <param name="dtmId">The identifier (dtmID) of the DTM to save data from.</param>
		/// <param name="engineeringData">Byte array containing the data to be saved.</param>
		void SaveEngineeringData(string dtmId, byte[] engineeringData);

		/// <summary>
		/// Loads the engineering data from a specified DTM.
		/// </summary>
		/// <param name="dtmId">The identifier (dtmID) of the DTM, to load engineering data from.</param>
		/// <returns>The engineering data from a specified DTM.</returns>
		byte[] LoadEngineeringData(string dtmId);

		/// <summary>
		/// Saves the DTM data section in a file.
		/// </summary>
		/// <param name="dtmId">The identifier (dtmID) of the DTM to save data from.</param>
		/// <param name="configurationData">Byte array containing the DTM data to be saved.</param>
		void SaveDTMData(string dtmId, byte[] configurationData);

		/// <summary>
		/// Loads the DTM data section from a specified DTM.
		/// </summary>
		/// <param name="dtmId">The identifier (dtmID) of the DTM data should be loaded from.</param>
		/// <returns>The data saved to a specified DTM.</returns>
		byte[] LoadDTMData(string dtmId);

		/// <summary>
		/// Saves the custom attributes of a specified DTM in a file.
		/// </summary>
		/// <param name="dtmId">The identifier (dtmID) of the DTM to save data from.</param>
		/// <param name="customAttributesData">String containing the custom attributes to be saved.</param>
		void SaveCustomAttributes(string dtmId, string customAttributesData);

		/// <summary>
		/// Loads the custom attributes data from a specified DTM.
		/// </summary>
		/// <param name="dtmId">The identifier (dtmID) of the DTM, to load custom attributes from.</param>
		/// <returns>The custom attributes from a specified DTM.</returns>
		string LoadCustomAttributes(string dtmId);
	}

	#endregion Interface IDTMRecord

	#region Interface IDTMTable

	/// <summary>
	/// This interface encapsulates the data and operations related to DTM documents.
	/// </summary>
	[GuidAttribute("5625AF6D-D526-432c-BD2B-85DA000D2BAA")]
	public interface IDTMTable
	{
		/// <summary>
		/// Gets the FDT DTM record with a specified identifier (COM specific).
		/// </summary>
		IDTMRecord this[string dtmId]
		{
			// Lookup by the DTM identifier string.
			get;
		}

		/// <summary>
		/// Gets the DTM record in this project as a property with an index as parameter (COM spec).
		/// </summary>
		/// <value>The DTM record.</value>
		IDTMRecord this[int index]
		{
			// Positional lookup; together with Count it allows the records to be enumerated by
			// index.
			get;
		}

		/// <summary>
		/// Adds the specified DTM to this project.
		/// </summary>
		/// <param name="dtmId">The dtm id.</param>
		/// <returns>The newly created DTM.</returns>
		IDTMRecord Add(string dtmId);

		/// <summary>
		/// Removes the DTM with a specific identifier from the project.
		/// </summary>
		/// <param name="dtmId">The identifier (COM spec: dtmID) of the DTM to remove.</param>
		void RemoveDTM(string dtmId);

		/// <summary>
		/// Gets the number of DTM's in the project.
		/// </summary>
		/// <returns>int - Number of DTM's.</returns>
		int Count();
	}

	#endregion Interface IDTMTable

	#region IProjectBackUp

	/// <summary>
	/// This interface encapsulates the data and operations related to project backup.
	/// </summary>
	[GuidAttribute("58F8BF0D-DDE4-4f91-859C-98CA1FC5622F")]
	public interface IProjectBackUp : IProjectRecord
	{
		/// <summary>
		/// Gets the backup data.
		/// </summary>
		/// <value>The backup data.</value>
		byte[] BackUp
		{
			// Raw backup bytes of the project; this interface is still a full project record as
			// well.
			get;
		}
	}

	#endregion IProjectBackUp

	#region Interface IProjectRecord

	/// <summary>
	/// This interface encapsulates the data and operations related to a single FDT project.
	/// </summary>
	[GuidAttribute("A21D3D46-48E3-4f6c-8905-64B1FABE1DB2")]
	public interface IProjectRecord : IDBRecord, IDisposable
	{
		/// <summary>
		/// Gets the FDT project name.
		/// </summary>
		string ProjectName
		{
			// Name of the project, while ProjectID is the key that the Load and Save methods
			// expect.
			get;
		}

		/// <summary>
		/// Gets the id of the project.
		/// </summary>
		string ProjectID
		{
			// Pass this value as the projectId argument to the Load, Save and Delete methods of
			// this record.
			get;
		}

		/// <summary>
		/// Gets the DTM table.
		/// </summary>
		IDTMTable DTMTable
		{
			// DTM records are reached only through this table.
			get;
		}

		/// <summary>
		/// Gets the ITopologyTable.
		/// </summary>
		ITopologyTable TopologyTable
		{
			// Topology node records are reached only through this table, in parallel with the DTM
			// table.
			get;
		}

		/// <summary>
		/// Saves the engineering data for the project to the project file.
		/// </summary>
		/// <param name="projectId">The id used to identify the project information. Used by the database.</param>
		/// <param name="projectData">The engineering data for the project file.</param>
		void SaveEngineeringData(string projectId, byte[] projectData);

		/// <summary>
		/// Loads the engineering data from the project file.
		/// </summary>
		/// <param name="projectId">The id used to identify the project information. Used by the database.</param>
		/// <returns>The engineering data for the project file.</returns>
		byte[] LoadEngineeringData(string projectId);

		/// <summary>
		/// Saves the custom attributes in the project file.
		/// </summary>
		/// <param name="projectId">The id used to identify the project information. Used by the database.</param>
		/// <param name="xmlCustomAttributes">The custom attributes as a string to be saved in the project file.</param>
		void SaveCustomAttributes(string projectId, string xmlCustomAttributes);

		/// <summary>
		/// Loads the custom attributes from the project file.
		/// </summary>
		/// <param name="projectId">The id used to identify the project information. Used by the database.</param>
		/// <returns>The custom attributes for the project.</returns>
		string LoadCustomAttributes(string projectId);

		/// <summary>
		/// Removes this instance from the project file.
		/// </summary>
		void DeleteProjectRecord(string projectId);
	}

	#endregion Interface IProjectRecord

	#region Interface ITopologyRecord

	/// <summary>
	/// This interface encapsulates the data and operations related to a single Topology Node.
	/// </summary>
	[GuidAttribute("443931CD-29E5-4af4-9154-55DCDCC85552")]
	public interface ITopologyRecord : IDBRecord
	{
		/// <summary>
		/// Gets the node ID for the Topology Node.
		/// </summary>
		string NodeID
		{
			// Pass this value as the nodeId argument to the Load and Save methods of this record.
			get;
		}

		/// <summary>
		/// Saves the engineering data for the Topology Node to the project file.
		/// </summary>
		/// <param name="nodeId">The id used to identify the Topology Node information. Used by the database.</param>
		/// <param name="engineeringData">The engineering data for the Topology Node in the project file.</param>
		void SaveEngineeringData(string nodeId, byte[] engineeringData);

		/// <summary>
		/// Loads the engineering data from the Topology Node in the project file.
		/// </summary>
		/// <param name="nodeId">The id used to identify the Topology Node information. Used by the database.</param>
		/// <returns>The engineering data for the Topology Node.</returns>
		byte[] LoadEngineeringData(string nodeId);

		/// <summary>
		/// Saves the custom attributes in the Topology Node in the project file.
		/// </summary>
		/// <param name="nodeId">The id used to identify the Topology Node information. Used by the database.</param>
		/// <param name="customAttributesData">The custom attributes as a string to be saved in the Topology Node in the project file.</param>
		void SaveCustomAttributes(string nodeId, string customAttributesData);

		/// <summary>
		/// Loads the custom attributes from the Topology Node in the project file.
		/// </summary>
		/// <param name="nodeId">The id used to identify the Topology Node information. Used by the database.</param>
		/// <returns>The custom attributes for the Topology Node.</returns>
		string LoadCustomAttributes(string nodeId);
	}

	#endregion Interface ITopologyRecord

	#region Interface ITopologyTable

	/// <summary>
	/// This interface encapsulates the data and operations related to a single Topology Node.
	/// </summary>
	[GuidAttribute("DDBAAADB-A5C0-4c48-BFD0-1BEE81D19DEC")]
	public interface ITopologyTable
	{
		/// <summary>
		/// Gets the FDT TopologyNode with a specified nodeId.
		/// </summary>
		ITopologyRecord this[string nodeId]
		{
			// Lookup by the node identifier string.
			get;
		}

		/// <summary>
		/// Gets the ITopologyRecord in this project as a property with an index as a parameter (COM spec).
		/// </summary>
		/// <value>The ITopologyRecord record.</value>

		ITopologyRecord this[int index]
		{
			// Positional lookup; together with Count it allows the nodes to be enumerated by
			// index.
			get;
		}

		/// <summary>
		/// Adds the specified TopologyRecord(node) to this DTM.
		/// </summary>
		/// <param name="nodeId">The node id (COM).</param>
		/// <returns>The newly created TopologyRecord.</returns>
		ITopologyRecord Add(string nodeId);

		/// <summary>
		/// Removes the TopologyRecord with a specific identifier from the DTM.
		/// </summary>
		/// <param name="nodeId">The identifier (nodeId) of the TopologyRecord to remove.</param>
		void Remove(string nodeId);

		/// <summary>
		/// Gets the number of TopologyRecords(nodes).
		/// </summary>
		/// <returns>int - Number of TopologyRecords(nodes).</returns>
		int Count();
	}

	#endregion Interface ITopologyTable
}
