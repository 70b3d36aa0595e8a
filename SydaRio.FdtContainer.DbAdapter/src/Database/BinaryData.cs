/*
 * Maps one row of the BinaryData table: a chunk of bytes for the item named by Id, placed at
 * position Index among that item's chunks.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace SydaRio.FdtContainer.DbAdapter.Database
{
    [Table(Name = "BinaryData")]
    public class BinaryData
    {
        [Column(CanBeNull = false)]
        public Guid Id { get; set; }

        [Column(CanBeNull = false)]
        public int Index { get; set; }

        [Column(CanBeNull = false)]
        public Binary Data { get; set; }

        [Column(CanBeNull = false, IsPrimaryKey = true)]
        public Guid PrimaryKey { get; set; }
    }
}
