/*
 * A protocol whose name is limited to 100 characters and backed by a unique database index.
 */
namespace lorveZa.Model.Device
{
	
  using System.ComponentModel.DataAnnotations;
  using System.ComponentModel.DataAnnotations.Schema;
	using System.Runtime.Serialization;

	[DataContract]
	public class Protocol
  {
    [DataMember]
		public System.Guid Id { get; set; }
    
    [Index(IsUnique = true)]
    [MaxLength(100)]
    [DataMember]
    public string Name { get; set; }
  }
}
