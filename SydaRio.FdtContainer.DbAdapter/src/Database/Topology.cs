using System;
using System.Data.Linq.Mapping;

namespace SydaRio.FdtContainer.DbAdapter.Database
{
    /// <summary>
    /// One row per topology node, keyed by NodeId.
    /// </summary>
    [Table(Name = "TopologyNode")]
    public class Topology
    {
        [Column(IsPrimaryKey = true, CanBeNull = false)]
        public Guid NodeId { get; set; }

        /// <summary>
        /// Links the node to its stored payload.
        /// </summary>
        [Column(CanBeNull = false)]
        public Guid DataIndex { get; set; }

        /// <summary>
        /// The Guid of the project the node belongs to.
        /// </summary>
        [Column(CanBeNull = false)]
        public Guid ProjectId { get; set; }
    }
}
