using System;

namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// The window layouts of the current view mode: read, changed, saved, and their defaults.
    /// </summary>
    public interface ILayoutSettingsManager
    {
        event EventHandler LayoutSettingsUpdated;

        string WindowsLayoutSetting { get; set; }

        string NetworkViewLayoutSetting { get; set; }

        string CatalogViewLayoutSetting { get; set; }

        string MonitorViewLayoutSetting { get; set; }

        string ErrorLogViewLayoutSetting { get; set; }

        string QuickAccessBarSetting { get; set; }

        string RibbonBarSetting { get; set; }

        string GetDefaultWindowsLayoutSetting();

        string GetDefaultNetworkViewLayoutSetting();

        string GetDefaultCatalogViewLayoutSetting();

        string GetDefaultMonitorViewLayoutSetting();

        string GetDefaultErrorLogViewLayoutSetting();

        string GetDefaultQuickAccessBarSetting();

        string GetDefaultRibbonBarSetting();

        void SaveLayoutSettings();
    }
}
