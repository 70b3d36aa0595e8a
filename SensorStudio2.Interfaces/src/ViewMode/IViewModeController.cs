/*
 * Exposes the current view mode, set by Initialize and changed by switching to standard or expert.
 */
namespace SensorStudio2.Interfaces.ViewMode
{
   public interface IViewModeController
   {
      ViewModes CurrentMode { get; }

      void Initialize(ViewModes viewMode);
      void SwitchToExpertMode();
      void SwitchToStandardMode();
   }
}
