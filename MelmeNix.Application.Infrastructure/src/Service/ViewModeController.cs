namespace MelmeNix.Application.Infrastructure.Service
{
    using System;
    using SensorStudio2.Interfaces.ViewMode;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Holds the shared view mode; the composition's IViewModeController is SensorStudio2.Services'
    /// ViewModeController, which switches the ribbon too and keeps this mode up to date.
    /// </summary>
    public class ViewModeController : IViewModeController
    {
        public event EventHandler ViewModeChanged;

        /// <summary>
        /// Static, so every controller instance and ViewModeController.ViewMode share one mode.
        /// </summary>
        private static readonly IViewMode _viewMode = new ViewMode();

        public static IViewMode ViewMode { get { return _viewMode; } }

        public IViewMode CurrentMode
        {
            get { return ViewMode; }
        }

        /// <summary>
        /// None is ignored and leaves the mode and subscribers untouched.
        /// </summary>
        public void Initialize(ViewModes mode)
        {
            if (mode != ViewModes.Default)
            {
                Switch(mode);
            }
        }

        public void SwitchToExpertMode()
        {
            Switch(ViewModes.Expert);
        }

        public void SwitchToStandardMode()
        {
            Switch(ViewModes.Standard);
        }        

        /// <summary>
        /// ViewModeChanged is raised even when the mode does not change, so listeners reload
        /// anyway.
        /// </summary>
        private void Switch(ViewModes viewMode)
        {
            _viewMode.Mode = viewMode;
            ViewModeChanged?.Invoke(this, EventArgs.Empty);            
        }
    }
}
