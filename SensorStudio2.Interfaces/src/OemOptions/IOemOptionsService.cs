/*
 * Contract for persisting OEM options: Save stores an instance, Load returns one.
 */
namespace SensorStudio2.Interfaces.OemOptions
{
   public interface IOemOptionsService
   {
      void Save(OEMOptions options);
      OEMOptions Load();
   }
}
