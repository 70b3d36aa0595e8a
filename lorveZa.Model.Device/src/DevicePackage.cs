/*
 * Groups device types under one package, together with its archive and the integration technology
 * it targets. The KnownType attributes let the serializer resolve the DeviceType and ArchiveInfo
 * members.
 */
namespace lorveZa.Model.Device
{
	using System.Collections.Generic;
    using System.Data.Entity;
	using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    
	[DataContract]
    [KnownType(typeof(DeviceType))]
    [KnownType(typeof(ArchiveInfo))]    
	public class DevicePackage
	{
        public int ManifestRevision
        {
            get { return GetManifestRevision(); }
        }

        /// <summary>
        /// Always 0 here, but a subclass can override it to change ManifestRevision, which has no
        /// setter and is not a data member.
        /// </summary>
        protected virtual int GetManifestRevision() { return 0; }

        public System.Guid Id { get; set; }

        [DataMember]
		public string Name { get; set; }

        [DataMember]
        public virtual List<DeviceType> DeviceTypes { get; set; }

        [DataMember]
        public virtual ArchiveInfo ArchiveInfo { get; set; }

        [DataMember]
        public virtual IntegrationTechnology Technology { get; set; }

        /// <summary>
        /// Ties this column to the Technology navigation, so the two map to one foreign key.
        /// </summary>
        [ForeignKey("Technology")]
        public int TechnologyId { get; set; }
	}
}
