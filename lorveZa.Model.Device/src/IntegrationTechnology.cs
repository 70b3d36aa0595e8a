/*
 * A named integration technology whose integer key is supplied by the code, not generated by the
 * database.
 */
namespace lorveZa.Model.Device
{
  using System.ComponentModel.DataAnnotations.Schema;
  using System.Runtime.Serialization;
  

  [DataContract]
  public class IntegrationTechnology
  {
    
    [DataMember]
    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    public int Id { get; set; }

    [DataMember]
    public string Name { get; set; }
  }
}
