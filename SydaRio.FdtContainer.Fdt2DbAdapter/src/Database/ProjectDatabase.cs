using System.Data;
using System.Data.Linq;
using System.Data.SqlServerCe;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Database
{
    // The DataContext isn't the DB, it mainly just defines the tables.
    // You can create subclasses of the table object to control what
    // objects get returned for a query. In the case of this example, no
    // subclassing is needed.

    // This object is equivalent to the db connection. In other words, the
    // project db interface.
    class ProjectDatabase : DataContext
    {
        /// <summary>
        /// The caller owns the connection, which stays open or closed as the caller left it.
        /// </summary>
        public ProjectDatabase(IDbConnection connection) :
            base(connection)
        {
        }

        /// <summary>
        /// GetTable returns a fresh query root each time, so nothing is loaded until a query runs.
        /// </summary>
        public Table<BinaryData> BinaryData
        {
            get
            {
                return GetTable<BinaryData>();
            }
        }

        public Table<DTM> DTMs
        {
            get
            {
                return GetTable<DTM>();
            }
        }

        public Table<DTMInstanceData> DTMInstanceData
        {
            get
            {
                return GetTable<DTMInstanceData>();
            }
        }

        public Table<Project> Projects
        {
            get
            {
                return GetTable<Project>();
            }
        }

        public Table<Topology> TopologyNodes
        {
            get
            {
                return GetTable<Topology>();
            }
        }

        public Table<XmlData> XmlData
        {
            get
            {
                return GetTable<XmlData>();
            }
        }
    }
}
