/*
 * Describes one kind of device, with its vendor, name, version, category, icon and supported
 * protocols, and links it back to the package that holds it. ProtocolsString turns the protocol
 * list into display text. Because it is marked NotMapped, it is computed on each read and never
 * stored.
 */
namespace lorveZa.Model.Device
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    using System.Text;

  
	[DataContract]
	public class DeviceType
	{
        [DataMember]
        public TechnologySpecificExtension TechnologySpecificExtension { get; set; }
        
        /// <summary>
        /// The database assigns this key on insert.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public System.Guid Id { get; set; }

        [DataMember]
        public string Icon { get; set; }

        [DataMember]
        public IconType IconType { get; set; }
        
        [DataMember]
        public string Vendor { get; set; }
        
        [DataMember]
        public string Name { get; set; }
        
        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public DeviceCategory Category { get; set; }

        [DataMember]
        public virtual string ExtendedInfo { get; set; }
        
        /// <summary>
        /// By Entity Framework naming convention, this is the foreign key for the DevicePackage
        /// navigation below. Neither has a DataMember, so the back-link stays out of the contract.
        /// </summary>
        public System.Guid DevicePackageId { get; set; }
        
        public virtual DevicePackage DevicePackage { get; set; }

        [DataMember] 
        public virtual List<Protocol> Protocols { get; set; }
        
        [NotMapped]
        public string ProtocolsString
        {
            get { return ProtocolsToString(); }
        }        

        /// <summary>
        /// Joins protocol names with ", " and no trailing separator, using the first flag to skip
        /// the separator before the first entry. For protocols named A, B and C the result is "A,
        /// B, C". A null or empty list gives an empty string.
        /// </summary>
        private string ProtocolsToString()
        {
            if (Protocols == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            bool first = true;
            
            foreach (Protocol protocol in Protocols)
            {
                if (!first)
                {
                    sb.Append(", ");
                }
                first = false;
                sb.Append(protocol.Name);
            }
            return sb.ToString();
         }

    }
}
