/*
 * Contract for the layout settings of one view mode. It covers seven layout strings that can be
 * read and written, each with a matching getter for its default value. LoadLayoutSettings and
 * SaveLayoutSettings move the set as a whole.
 */
using SensorStudio2.Interfaces.ViewMode;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// The window layouts of one view mode, kept in a layout file with embedded defaults.
    /// </summary>
    public interface ICustomizedLayoutSetting
    {
        ViewModes Mode { get; }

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

        void LoadLayoutSettings();

        void SaveLayoutSettings();
    }
}
