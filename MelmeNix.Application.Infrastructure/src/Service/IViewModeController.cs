using System;
using SensorStudio2.Interfaces.ViewMode;

namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// Switches the view mode whose layouts the layout settings manager serves.
    /// </summary>
    public interface IViewModeController
    {
        event EventHandler ViewModeChanged;

        IViewMode CurrentMode { get; }

        void Initialize(ViewModes mode);

        void SwitchToExpertMode();

        void SwitchToStandardMode();
    }
}
