/*
 * Option data for DataContract serialization, which writes only members marked DataMember.
 */
namespace SensorStudio2.Interfaces.OemOptions
{
   using System.Runtime.Serialization;

   [DataContract]
   public class OEMOptions
   {
      [DataMember]
      public bool IsStartWizardAfterStartUp { get; set; }
   }
}
