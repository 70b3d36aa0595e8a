/*
 * Maps the ProjectTable rows: the database generates the int key Id, while ProjectId is a separate
 * non-null Guid and ProjectName is required.
 */
using System;
using System.Data.Linq.Mapping;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Database
{
    [Table(Name = "ProjectTable")]
    public class Project
    {
        [Column(CanBeNull = false)]
        public string ProjectName { get; set; }

        [Column(CanBeNull = false)]
        public Guid ProjectId { get; set; }

        [Column(CanBeNull = false, IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }
    }
}
