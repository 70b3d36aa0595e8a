/*
 * Initializes the view-mode controller, resolved from the global service locator, with a requested
 * mode, and does nothing when the caller says switching isn't allowed.
 */
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using SensorStudio2.Interfaces.ViewMode;

namespace MelmeNix.Application.FoundationObjects.Service
{
    public static class ViewModeHelper
    {
        public static void TrySwitchToViewMode(ViewModes mode,bool canSwitch)
        {
            if(!canSwitch)
            {
                return;
            }
            // The controller is looked up again on every call, so the service locator must be
            // configured before this runs.
            IViewModeController viewModeController =
                ServiceLocator.Current.GetInstance<IViewModeController>();
            viewModeController.Initialize(mode);

        }
    }
}
