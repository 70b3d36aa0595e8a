/*
 * One settable string for each of seven layout areas, matching LayoutAccessorNames member for
 * member; saving and reloading come from IUserSettingBase.
 */
namespace MelmeNix.Application.PersistencyControl
{
    using MelmeNix.Application.Infrastructure;

    public interface ILayoutSettings : IUserSettingBase
    {
        string WindowsLayoutSetting { get; set; }
        string NetworkViewLayoutSetting { get; set; }
        string CatalogViewLayoutSetting { get; set; }
        string MonitorViewLayoutSetting { get; set; }
        string ErrorLogViewLayoutSetting { get; set; }
        string QuickAccessBarSetting { get; set; }
        string RibbonBarSetting { get; set; }
    }
}
