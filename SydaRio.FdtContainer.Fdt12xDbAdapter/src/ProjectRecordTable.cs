using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using System.Resources;
using System.Runtime.Serialization;

namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	/// <summary>
	/// This class is a helper class for the ProjectRecordData DataColumn
	/// </summary>
	[Serializable()]
	[ System.Runtime.InteropServices.ComVisible(false)]
	public class ProjectRecordTable : System.Data.DataTable, System.Collections.IEnumerable
    {
		/// <summary>
		/// This event triggers after a DBRecordNode has changed.
		/// </summary>
		public event DBRecordNodeRowChangeEventHandler DBRecordNodeRowChanged;

		/// <summary>
		/// This event triggers while a DBRecordNode is changing.
		/// </summary>
		public event DBRecordNodeRowChangeEventHandler DBRecordNodeRowChanging;

		/// <summary>
		/// This event triggers when the DBRecordNode is deleted and the State of the row is Deleted.
		/// </summary>
		public event DBRecordNodeRowChangeEventHandler DBRecordNodeRowDeleted;

		/// <summary>
		/// This event triggers when the DBRecordNode is in the process of Deleting.
		/// </summary>
		public event DBRecordNodeRowChangeEventHandler DBRecordNodeRowDeleting;

	    /// <summary>
	    /// Column references are cached here so row classes and helpers can reach columns without
	    /// name lookups; InitVars refreshes them after Clone.
	    /// </summary>
	    private System.Data.DataColumn columnName;
		private System.Data.DataColumn columnDTM;
		private System.Data.DataColumn columnCustomAttributes;
		private System.Data.DataColumn columnEngineeringData;
		private System.Data.DataColumn columnBinaryDTM;
		private System.Data.DataColumn columnBinaryCustomAttributes;
		private System.Data.DataColumn columnBinaryEngineeringData;

		/// <summary>
		/// Holds the lock for AddRow and RemoveRow; both dereference it, so it must be set through
		/// ProjectNode before either is called.
		/// </summary>
		private DBRecordNode m_projectNode;


		/// <summary>
		/// This is used in conjuction with the indexer, by automating
		/// the gettor to set these properties.
		/// </summary>
		private bool m_PassThrough = true;
		
		private SaveDelegate  m_SaveFunction;

		private string m_projectID;

		private ResourceManager m_resourcemanager;

        /// <summary>
        /// true if in External mode
        /// </summary>
        private bool m_externalMode;

		/// <summary>
		/// Constructor.
		/// </summary>
		protected ProjectRecordTable (SerializationInfo info, StreamingContext context) : base(info, context) 
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="externalMode">true if external mode, false otherwise.</param> 
		internal ProjectRecordTable (string name, 
                         SaveDelegate saveFunction,
                         string projectID, 
                         bool passThrough,
                         bool externalMode) : base(name) 
		{
			// These values are handed to every row built in NewRowFromBuilder, so they must be set
			// before any row is created.
			this.m_SaveFunction = saveFunction;
			this.m_projectID = projectID;
			this.m_PassThrough = passThrough;
			this.m_externalMode = externalMode;
			this.m_resourcemanager = new ResourceManager("SydaRio.FdtContainer.Fdt12xDbAdapter.Resource_Files.DBLanguageStrings", 
				Assembly.GetExecutingAssembly());
			// Only this constructor builds the columns and primary key; the other constructors
			// leave the schema empty.
			InitClass();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="externalMode">true if external mode, false otherwise.</param> 
		internal ProjectRecordTable (DataTable table, 
                         SaveDelegate saveFunction,
                         string projectID, 
                         bool passThrough,
                         bool externalMode) : base (table.TableName)
		{
			this.m_SaveFunction = saveFunction;
			this.m_PassThrough = passThrough;
			this.m_externalMode = externalMode;
			// Case sensitivity, locale and namespace are copied only when the source table differs
			// from its DataSet. The source table must belong to a DataSet, or these reads throw.
			if (table.CaseSensitive != table.DataSet.CaseSensitive)
			{
				this.CaseSensitive = table.CaseSensitive;
			}

			if (table.Locale.ToString() != table.DataSet.Locale.ToString())
			{
				this.Locale = table.Locale;
			}

			if (table.Namespace != table.DataSet.Namespace)
			{
				this.Namespace = table.Namespace;
			}

			this.Prefix = table.Prefix;
			this.MinimumCapacity = table.MinimumCapacity;
			this.DisplayExpression = table.DisplayExpression;
			// This constructor never calls InitClass or InitVars, so the cached column fields stay
			// null until InitVars runs.
			this.m_projectID = projectID;
			this.m_resourcemanager = new ResourceManager("SydaRio.FdtContainer.Fdt12xDbAdapter.Resource_Files.DBLanguageStrings", 
				Assembly.GetExecutingAssembly());
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="externalMode">true if external mode, false otherwise.</param> 
		public ProjectRecordTable(SaveDelegate saveFunction,
                               string projectID, 
                               bool passThrough,
                               bool externalMode)
		{
			this.m_SaveFunction = saveFunction;
            this.m_externalMode = externalMode;
			this.m_projectID = projectID;
			this.m_PassThrough = passThrough;
			this.m_resourcemanager = new ResourceManager("SydaRio.FdtContainer.Fdt12xDbAdapter.Resource_Files.DBLanguageStrings", 
				Assembly.GetExecutingAssembly());
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		[Browsable(false)]
		public int Count 
		{
			get 
			{
                return this.Rows.Count;
			}
		}
				
		public DBRecordNode this[int index]
		{
			get 
			{
				return (DBRecordNode) this.Rows[index];
			}
		}

		public IEnumerator GetEnumerator()
		{
			return this.Rows.GetEnumerator();
		}
		
		public override DataTable Clone()
		{
			// base.Clone copies the schema but not the cached column fields, so InitVars rebinds
			// them to the clone's own columns.
			ProjectRecordTable cln = (ProjectRecordTable)base.Clone();
			cln.InitVars();
			return cln;
		}

		protected override DataTable CreateInstance()
		{
			return new ProjectRecordTable(this.m_SaveFunction,
				this.m_projectID,
				this.m_PassThrough,
				this.m_externalMode);
		}
		#region Row Methods

		/// <summary>
        /// Adds a row with the given name to the table
        /// </summary>
        /// <param name="lockId"></param>
        /// <param name="row"></param>
        public DBRecordNode AddRow(System.Guid lockId, string row)
        {
            try
            {
                // Both lock checks run before any change: an unlocked project (empty lock id) and
                // a mismatched lock id are each rejected.
                Guid projectLock = this.m_projectNode.LockId;
                if (projectLock.Equals(Guid.Empty))
                {
                    throw new NodeNotLockedException(
                        this.m_resourcemanager.GetString("NodeNotLocked"));
                }
                if (!m_projectNode.CheckLockId(lockId))
                {
                    throw new InvalidLockIdException(
                        this.m_resourcemanager.GetString("InvalidLockID"));
                }

                // NewProjectRecordTableRow goes through NewRowFromBuilder, so the row carries this
                // table's save delegate, project id and mode flags.
                DBRecordNode newRow = this.NewProjectRecordTableRow();
                newRow.RowName = row;
                // RowName is the primary key, so adding a duplicate name throws from Rows.Add and
                // is wrapped as AddRowException.
                AddProjectRecordTableRow(newRow);

                return newRow;

            }
            catch (Exception ex)
            {
                // Every failure, including the lock exceptions above, reaches the caller wrapped
                // in AddRowException with the original as inner exception.
                throw new AddRowException(
                    this.m_resourcemanager.GetString("AddRowError"), ex);
            }
        }

        /// <summary>
        /// Removes the row with the given name from the table
        /// </summary>
        /// <param name="lockId"></param>
        /// <param name="row"></param>
        public void RemoveRow(Guid lockId, string row)
        {
            try
            {
                if (this.m_projectNode.LockId.Equals(Guid.Empty))
                {
                    throw new NodeNotLockedException(
                        this.m_resourcemanager.GetString("NodeNotLocked"));
                }
                if (!m_projectNode.CheckLockId(lockId))
                {
                    throw new InvalidLockIdException(
                        this.m_resourcemanager.GetString("InvalidLockID"));
                }

                // Find searches the primary key (RowName). An unknown name leaves the table
                // unchanged and throws nothing.
                DBRecordNode foundRow = (DBRecordNode)this.Rows.Find(row);
                if (foundRow != null)
                {
                    // find and remove all related external mode dtm/udt files
                    // must be done here, not in DBRecordNodeRowDeleting.
                    if (this.m_externalMode)
                        RemoveXmlFileInExternalMode(foundRow);

                    // In external mode the files are deleted before the row is removed, so a
                    // failing delete leaves the row in the table.
                    this.Rows.Remove(foundRow);
                }
            }
            catch (Exception ex)
            {
                // Lock and file-deletion failures alike are wrapped in RemoveRowException.
                throw new RemoveRowException(
                    this.m_resourcemanager.GetString("RemoveRowError"), ex);
            }
        }
        
		#endregion

		#region DataColumn Methods

		public DBRecordNode ProjectNode
		{
			get
			{
				return this.m_projectNode;
			}
			set
			{
				this.m_projectNode = value;
			}
		}

		public ResourceManager ProjectRecordTableResourceManager
		{
			get
			{
				return this.m_resourcemanager;
			}
		}

		internal DataColumn RowNameColumn
		{
			get
			{
				return this.columnName;
			}
		}

		internal DataColumn DTMColumn
		{
			get
			{
				return this.columnDTM;
			}
		}

		internal DataColumn CustomAttributesColumn
		{
			get
			{
				return this.columnCustomAttributes;
			}
		}

		internal DataColumn EngineeringDataColumn
		{
			get
			{
				return this.columnEngineeringData;
			}
		}

		internal DataColumn BinaryDTMColumn
		{
			get
			{
				return this.columnBinaryDTM;
			}
		}

		internal DataColumn BinaryCustomAttributesColumn
		{
			get
			{
				return this.columnBinaryCustomAttributes;
			}
		}

		internal DataColumn BinaryEngineeringDataColumn
		{
			get
			{
				return this.columnBinaryEngineeringData;
			}
		}

		#endregion

		#region Variable Setter

		/// <summary>
		/// Looks columns up by name; a missing column leaves its field null rather than throwing.
		/// </summary>
		internal void InitVars()
		{
			this.columnName = base.Columns["RowName"];
			this.columnDTM = base.Columns["DTM"];
			this.columnCustomAttributes = base.Columns["CustomAttributes"];
			this.columnEngineeringData = base.Columns["EngineeringData"];
			this.columnBinaryDTM = base.Columns["BinaryDTM"];
			this.columnBinaryCustomAttributes = base.Columns["BinaryCustomAttributes"];
			this.columnBinaryEngineeringData = base.Columns["BinaryEngineeringData"];
		}
		#endregion

		#region NewRow Methods
		// DataRows must be made in factories like this
		internal DBRecordNode NewProjectRecordTableRow()
		{
			return (DBRecordNode)NewRow();
		}

		protected override DataRow NewRowFromBuilder(DataRowBuilder builder) 
		{
			// A table named exactly "ProjectRecordData" produces DBProjectNode rows; every other
			// table name produces plain DBRecordNode rows.
			if (base.TableName=="ProjectRecordData") 
			{
				return new DBProjectNode(builder, 
					this.m_SaveFunction, 
					this.m_projectID, 
					this.m_PassThrough,
					this.m_externalMode);
			}
			else
			{
				return new DBRecordNode(builder, 
					this.m_SaveFunction, 
					this.m_projectID, 
					this.m_PassThrough, 
					this.m_externalMode);
			}
		}

		/// <summary>
		/// Declares the row type DataTable creates; DBProjectNode rows fit this because
		/// NewRowFromBuilder casts both kinds to DBRecordNode.
		/// </summary>
		protected override Type GetRowType() 
		{
			return typeof(DBRecordNode);
		}
		#endregion

		// Events - OnChanged
		#region Events

		/// <summary>
		/// Raises the RowChanged event.
		/// </summary>
		/// <param name="e">The argument passed with the event.</param>
		protected override void OnRowChanged(DataRowChangeEventArgs e) 
		{
			if (e == null)
			{
				throw new System.ArgumentNullException("e");
			}

			// The base event runs first, then the typed event gets the same row and action cast to
			// DBRecordNode.
			base.OnRowChanged(e);
			if (this.DBRecordNodeRowChanged != null) 
			{
				this.DBRecordNodeRowChanged(this, 
					new DBRecordNodeRowChangeEvent(
					(DBRecordNode) e.Row, 
					e.Action));
			}
		}

		/// <summary>
		/// Raises the RowChanging event.
		/// </summary>
		/// <param name="e">The argument passed with the event.</param>
		protected override void OnRowChanging(DataRowChangeEventArgs e) 
		{
			if (e == null)
			{
				throw new System.ArgumentNullException("e");
			}
			
			base.OnRowChanging(e);
			if (this.DBRecordNodeRowChanging != null) 
			{
				this.DBRecordNodeRowChanging(this, 
					new DBRecordNodeRowChangeEvent(
					(DBRecordNode) e.Row, 
					e.Action));
			}
		}

		/// <summary>
		/// Raises the RowDeleted event.
		/// </summary>
		/// <param name="e">The argument passed with the event.</param>
		protected override void OnRowDeleted(DataRowChangeEventArgs e) 
		{
			if (e == null)
			{
				throw new System.ArgumentNullException("e");
			}

			base.OnRowDeleted(e);
			if (this.DBRecordNodeRowDeleted != null) 
			{
				this.DBRecordNodeRowDeleted(this, 
					new DBRecordNodeRowChangeEvent(
					(DBRecordNode) e.Row, 
					e.Action));
			}
		}

		/// <summary>
		/// Raises the RowDeleting event.
		/// </summary>
		/// <param name="e">The argument passed with the event.</param>
		protected override void OnRowDeleting(DataRowChangeEventArgs e) 
		{
			if (e == null)
			{
				throw new System.ArgumentNullException("e");
			}

			base.OnRowDeleting(e);
			if (this.DBRecordNodeRowDeleting != null) 
			{
				this.DBRecordNodeRowDeleting(this, 
					new DBRecordNodeRowChangeEvent(
					(DBRecordNode) e.Row, 
					e.Action));
			}
		}
		#endregion

		/// <summary>
		/// Columns are mapped as XML attributes with an empty namespace, and RowName becomes the
		/// sole primary key, so row names must be unique and non-null.
		/// </summary>
		private void InitClass() 
		{
			columnName = new DataColumn("RowName", typeof(string), null, System.Data.MappingType.Attribute);
			base.Columns.Add(columnName);
			columnDTM = new DataColumn("DTM", typeof(string), null, System.Data.MappingType.Attribute);
			base.Columns.Add(columnDTM);
			columnCustomAttributes = new DataColumn("CustomAttributes", typeof(string), null, System.Data.MappingType.Attribute);
			base.Columns.Add(columnCustomAttributes);
			columnEngineeringData = new DataColumn("EngineeringData", typeof(string), null, System.Data.MappingType.Attribute);
			base.Columns.Add(columnEngineeringData);
			columnBinaryDTM = new DataColumn("BinaryDTM", typeof(string), null, System.Data.MappingType.Attribute);
			base.Columns.Add(columnBinaryDTM);
			columnBinaryCustomAttributes = new DataColumn("BinaryCustomAttributes", typeof(string), null, System.Data.MappingType.Attribute);
			base.Columns.Add(columnBinaryCustomAttributes);
			columnBinaryEngineeringData = new DataColumn("BinaryEngineeringData", typeof(string), null, System.Data.MappingType.Attribute);
			base.Columns.Add(columnBinaryEngineeringData);
			this.columnName.Namespace = string.Empty;
			this.columnDTM.Namespace = string.Empty;
			this.columnCustomAttributes.Namespace = string.Empty;
			this.columnEngineeringData.Namespace = string.Empty;
			this.columnBinaryDTM.Namespace = string.Empty;
			this.columnBinaryCustomAttributes.Namespace = string.Empty;
			this.columnBinaryEngineeringData.Namespace = string.Empty;

			System.Data.DataColumn[] pkColumn = new DataColumn[1];
			pkColumn[0] = this.columnName;
			this.PrimaryKey = pkColumn;
		}

		/// <summary>
		/// Removes a DBRecordNode from the table.
		/// </summary>
		/// <param name="row"></param>
		private void RemoveProjectRecordTableRow(DBRecordNode row)
		{
			this.Rows.Remove(row);
		}
		/// <summary>
		/// Adds a DBRecordNode to the table.
		/// </summary>
		/// <param name="row"></param>
		private void AddProjectRecordTableRow(DBRecordNode row)
		{
			this.Rows.Add(row);
		}

		/// <summary>
		/// Adds a DBRecordNode to the table.
		/// </summary>
		/// <param name="RowName">The TopologyRowName.</param>
		/// <param name="DTM">The DBRecordNode's DTM.</param>
		/// <param name="CustomAttributes">The DBRecordNode's CustomAttributes.</param>
		/// <param name="EngineeringData">The DBRecordNode's EngineeringData.</param>
		/// <returns></returns>
		private DBRecordNode AddProjectRecordTableRow(string RowName, string DTM, string CustomAttributes, string EngineeringData)
		{
			DBRecordNode rowProjectRecordTableRow;
			rowProjectRecordTableRow = (DBRecordNode) this.NewRow();
			// ItemArray sets only the first four columns in order (RowName, DTM, CustomAttributes,
			// EngineeringData); the binary columns keep their defaults.
			rowProjectRecordTableRow.ItemArray = new object[] {RowName, DTM, CustomAttributes, EngineeringData};
			this.Rows.Add(rowProjectRecordTableRow);
			return rowProjectRecordTableRow;
		}

        /// <summary>
        /// Removes dtm/udt subordinate files found when in external mode.
        /// 
        /// Assumed external mode since there are currently no other uses for
        /// this method.
        /// </summary>
        /// <param name="foundRow">found row</param>
        private void RemoveXmlFileInExternalMode(DBRecordNode foundRow)
        {
            // Each column is read separately and read errors are ignored, so one unreadable value
            // does not stop deletion of the other files.
            FileInfo fi = null;

            string dtmFile = string.Empty;
            try
            {
                // not all protocols have dtm type subordinates. if none then
                // value is empty
                dtmFile = foundRow.DTM;
            }
            catch
            {
            }

            // An empty value means the row has no file of that kind; files that are already gone
            // are skipped, but delete errors propagate to RemoveRow.
            if(dtmFile != string.Empty)
            {
                fi = new FileInfo(dtmFile);
                if (fi.Exists)
                    fi.Delete();
            }

            string enggDataFile = string.Empty;
            try
            {
                // not all protocols have udt type subordinates. if none then
                // value is empty
                enggDataFile = foundRow.EngineeringData;
            }
            catch
            {
            }

            if (enggDataFile != string.Empty)
            {
                fi = new FileInfo(enggDataFile);
                if (fi.Exists)
                    fi.Delete();
            }

            string customAttributesFile = string.Empty;
            try
            {
                // not all protocols have udt type subordinates. if none then
                // value is empty
                customAttributesFile = foundRow.CustomAttributes;
            }
            catch
            {
            }

            if (customAttributesFile != string.Empty)
            {
                fi = new FileInfo(customAttributesFile);
                if (fi.Exists)
                    fi.Delete();
            }
        }
    }
}
