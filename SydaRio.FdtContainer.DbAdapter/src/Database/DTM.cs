using System;
using System.Data.Linq.Mapping;

namespace SydaRio.FdtContainer.DbAdapter.Database
{
    /// <summary>
    /// Maps one device instance row; DTMId is the key, so a given instance is stored once across
    /// all projects.
    /// </summary>
    [Table(Name = "Dtm")]
    public class DTM
    {
        [Column(IsPrimaryKey = true, CanBeNull = false)]
        public Guid DTMId { get; set; }

        [Column(CanBeNull = false)]
        public Guid FormatId { get; set; }

        /// <summary>
        /// The Guid of the project the DTM belongs to.
        /// </summary>
        [Column(CanBeNull = false)]
        public Guid ProjectId { get; set; }
    }
}
