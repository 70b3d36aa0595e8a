/*
 * Maps the DTMTable rows for LINQ to SQL: each row is keyed by a non-null DTMId Guid and holds a
 * FormatId Guid and an int ProjectId.
 */
using System;
using System.Data.Linq.Mapping;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Database
{
    [Table(Name = "DTMTable")]
    public class DTM
    {
        [Column(IsPrimaryKey = true, CanBeNull = false)]
        public Guid DTMId { get; set; }

        [Column(CanBeNull = false)]
        public Guid FormatId { get; set; }

        [Column(CanBeNull = false)]
        public int ProjectId { get; set; }
    }
}
