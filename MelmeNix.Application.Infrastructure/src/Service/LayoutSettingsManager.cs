/*
 * Routes layout reads and writes to the per-mode layout setting that matches the active view mode.
 * At construction every imported ICustomizedLayoutSetting is loaded and indexed by its Mode. The
 * view-mode controller's change event is hooked, and the current setting is picked. All layout
 * properties and default getters then forward to that current setting, so the same call yields
 * different values once the mode switches. A mode change re-selects the current setting first and
 * then raises LayoutSettingsUpdated so listeners can reapply layouts.
 */
namespace MelmeNix.Application.Infrastructure.Service
{
    using System;
    using SensorStudio2.Interfaces.ViewMode;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using MelmeNix.Application.PersistencyControl;

    [Export(typeof(ILayoutSettingsManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LayoutSettingsManager : ILayoutSettingsManager
    {
        /// <summary>
        /// One layout setting per view mode, keyed by each setting's own Mode value; filled once in
        /// the constructor and not changed afterwards.
        /// </summary>
        private readonly IReadOnlyDictionary<ViewModes, ICustomizedLayoutSetting> _layoutSettings;
        private readonly IViewModeController _viewModeController;

        [ImportingConstructor]
        public LayoutSettingsManager([ImportMany]IEnumerable<ICustomizedLayoutSetting> layoutSettings, IViewModeController viewModeController)
        {
            // Copied into a list so the imported sequence is enumerated once and the loaded
            // objects are the very ones indexed below.
            var listLayoutSettings = layoutSettings.ToList();
            // Each setting loads its stored or default layouts up front, so its properties are
            // filled whichever mode becomes current.
            listLayoutSettings.ForEach(setting => setting.LoadLayoutSettings());
            // ToDictionary throws ArgumentException if two settings report the same Mode, so each
            // mode may have only one setting.
            _layoutSettings = listLayoutSettings.ToDictionary(p=>p.Mode);

            _viewModeController = viewModeController;
            _viewModeController.ViewModeChanged += ViewModeControllerOnModeChanged;

            // Picks the setting for the mode already active at construction, since no change event
            // fires for it.
            UpdateCurrentLayoutSettings();
        }

        private void ViewModeControllerOnModeChanged(object sender, EventArgs e)
        {
            // Re-selection comes before the event, so handlers that read the properties get the
            // new mode's layouts rather than the previous ones.
            UpdateCurrentLayoutSettings();
            LayoutSettingsUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reassigned only by UpdateCurrentLayoutSettings; every property and method below reads
        /// through it.
        /// </summary>
        private ICustomizedLayoutSetting CurrentLayoutSettings { get; set; }

        public string WindowsLayoutSetting
        {
            get
            {
                return CurrentLayoutSettings.WindowsLayoutSetting;
            }
            set
            {
                // Setters change only the in-memory value of the current mode's setting; nothing
                // reaches disk until SaveLayoutSettings.
                CurrentLayoutSettings.WindowsLayoutSetting = value;
            }
        }

        public string NetworkViewLayoutSetting
        {
            get
            {
                return CurrentLayoutSettings.NetworkViewLayoutSetting;
            }
            set
            {
                CurrentLayoutSettings.NetworkViewLayoutSetting = value;
            }
        }

        public string CatalogViewLayoutSetting
        {
            get
            {
                return CurrentLayoutSettings.CatalogViewLayoutSetting;
            }
            set
            {
                CurrentLayoutSettings.CatalogViewLayoutSetting = value;
            }
        }

        public string MonitorViewLayoutSetting
        {
            get
            {
                return CurrentLayoutSettings.MonitorViewLayoutSetting;
            }
            set
            {
                CurrentLayoutSettings.MonitorViewLayoutSetting = value;
            }
        }

        public string ErrorLogViewLayoutSetting
        {
            get
            {
                return CurrentLayoutSettings.ErrorLogViewLayoutSetting;
            }
            set
            {
                CurrentLayoutSettings.ErrorLogViewLayoutSetting = value;
            }
        }

        public string QuickAccessBarSetting
        {
            get
            {
                return CurrentLayoutSettings.QuickAccessBarSetting;
            }
            set
            {
                CurrentLayoutSettings.QuickAccessBarSetting = value;
            }
        }

        public string RibbonBarSetting
        {
            get
            {
                return CurrentLayoutSettings.RibbonBarSetting;
            }
            set
            {
                CurrentLayoutSettings.RibbonBarSetting = value;
            }
        }

        public string GetDefaultWindowsLayoutSetting()
        {
            return CurrentLayoutSettings.GetDefaultWindowsLayoutSetting();
        }

        public string GetDefaultNetworkViewLayoutSetting()
        {
            return CurrentLayoutSettings.GetDefaultNetworkViewLayoutSetting();
        }

        public string GetDefaultCatalogViewLayoutSetting()
        {
            return CurrentLayoutSettings.GetDefaultCatalogViewLayoutSetting();
        }

        public string GetDefaultMonitorViewLayoutSetting()
        {
            return CurrentLayoutSettings.GetDefaultMonitorViewLayoutSetting();
        }

        public string GetDefaultErrorLogViewLayoutSetting()
        {
            return CurrentLayoutSettings.GetDefaultErrorLogViewLayoutSetting();
        }

        public string GetDefaultQuickAccessBarSetting()
        {
            return CurrentLayoutSettings.GetDefaultQuickAccessBarSetting();
        }

        public string GetDefaultRibbonBarSetting()
        {
            return CurrentLayoutSettings.GetDefaultRibbonBarSetting();
        }

        public event EventHandler LayoutSettingsUpdated;

        private void UpdateCurrentLayoutSettings()
        {
            // The indexer throws KeyNotFoundException if the controller reports a mode for which
            // no setting was imported.
            CurrentLayoutSettings = _layoutSettings[_viewModeController.CurrentMode.Mode];
        }

        public void SaveLayoutSettings()
        {
            // Persists only the current mode's setting; edits made before a switch stay in the
            // other setting's memory and are written only once it is current again and this is
            // called.
            CurrentLayoutSettings.SaveLayoutSettings();
        }
    }
}
