/*
 * View modes; Default, declared first, is the enum's zero value.
 */
namespace SensorStudio2.Interfaces.ViewMode
{
   public enum ViewModes
   { 
      Default,
      Standard, 
      Expert 
   }
}
