/*
 * Maps the TopologyTable rows: each NodeId Guid key has a non-null DataIndex Guid and an int
 * ProjectId.
 */
using System;
using System.Data.Linq.Mapping;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Database
{
    [Table(Name = "TopologyTable")]
    public class Topology
    {
        [Column(IsPrimaryKey = true, CanBeNull = false)]
        public Guid NodeId { get; set; }

        [Column(CanBeNull = false)]
        public Guid DataIndex { get; set; }

        [Column(CanBeNull = false)]
        public int ProjectId { get; set; }
    }
}
