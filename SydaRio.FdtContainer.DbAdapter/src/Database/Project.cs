using System;
using System.Data.Linq.Mapping;

namespace SydaRio.FdtContainer.DbAdapter.Database
{
    /// <summary>
    /// One row per project in the file, keyed by the project's Guid.
    /// </summary>
    [Table(Name = "Project")]
    public class Project
    {
        [Column(CanBeNull = false)]
        public string ProjectName { get; set; }

        [Column(CanBeNull = false, IsPrimaryKey = true)]
        public Guid ProjectId { get; set; }
    }
}
