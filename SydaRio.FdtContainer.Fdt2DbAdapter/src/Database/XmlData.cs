/*
 * Maps the XmlData table rows, each one clip of a longer string: Id groups the clips, Index orders
 * them, and PrimaryKey alone identifies the row.
 */
using System.Data.Linq.Mapping;
using System;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Database
{
    [Table(Name = "XmlData")]
    public class XmlData
    {
        [Column(CanBeNull = false)]
        public Guid Id { get; set; }

        [Column(CanBeNull = false)]
        public int Index { get; set; }

        [Column(CanBeNull = false)]
        public string Data { get; set; }

        [Column(CanBeNull = false, IsPrimaryKey = true)]
        public Guid PrimaryKey { get; set; }
    }
}
