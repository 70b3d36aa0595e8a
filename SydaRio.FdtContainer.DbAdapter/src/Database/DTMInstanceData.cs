/*
 * Maps one row of the DtmInstanceData table, pairing an instance data block's Key and Descriptor
 * with an Id; DataIndex, not Id, is the primary key.
 */
using System.Data.Linq.Mapping;
using System;

namespace SydaRio.FdtContainer.DbAdapter.Database
{
    [Table(Name = "DtmInstanceData")]
    public class DTMInstanceData
    {
        [Column(CanBeNull = false)]
        public Guid Id { get; set; }

        [Column(CanBeNull = false)]
        public string Key { get; set; }

        [Column]
        public string Descriptor { get; set; }

        [Column(IsPrimaryKey = true, CanBeNull = false)]
        public Guid DataIndex { get; set; }
    }
}
