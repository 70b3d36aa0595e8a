// Stand-in for the Actipro WPF themes: the resource keys of the theme assets the application overrides.
using System.Windows;

namespace ActiproSoftware.Windows.Themes
{
    /// <summary>
    /// Keys under which the themed controls look up their brushes; the application puts its own brushes
    /// in resource dictionaries under these keys.
    /// </summary>
    public static class AssetResourceKeys
    {
        public static readonly ComponentResourceKey ApplicationButtonForegroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ApplicationButtonForegroundNormalBrush");

        public static readonly ComponentResourceKey ApplicationMenuBackgroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ApplicationMenuBackgroundNormalBrush");

        public static readonly ComponentResourceKey BackstageButtonBackgroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "BackstageButtonBackgroundNormalBrush");

        public static readonly ComponentResourceKey BackstageTabControlBackgroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "BackstageTabControlBackgroundNormalBrush");

        public static readonly ComponentResourceKey BackstageTabControlForegroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "BackstageTabControlForegroundNormalBrush");

        public static readonly ComponentResourceKey BackstageTabControlHeaderBackgroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "BackstageTabControlHeaderBackgroundNormalBrush");

        public static readonly ComponentResourceKey BackstageTabControlHeaderBorderNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "BackstageTabControlHeaderBorderNormalBrush");

        public static readonly ComponentResourceKey BackstageTabItemBackgroundHoverBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "BackstageTabItemBackgroundHoverBrush");

        public static readonly ComponentResourceKey BackstageTabItemBackgroundSelectedBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "BackstageTabItemBackgroundSelectedBrush");

        public static readonly ComponentResourceKey BackstageTabItemForegroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "BackstageTabItemForegroundNormalBrush");

        public static readonly ComponentResourceKey ButtonBackgroundDefaultedBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ButtonBackgroundDefaultedBrush");

        public static readonly ComponentResourceKey ButtonBackgroundDisabledBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ButtonBackgroundDisabledBrush");

        public static readonly ComponentResourceKey ButtonBackgroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ButtonBackgroundNormalBrush");

        public static readonly ComponentResourceKey ButtonBorderDisabledBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ButtonBorderDisabledBrush");

        public static readonly ComponentResourceKey ButtonBorderNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ButtonBorderNormalBrush");

        public static readonly ComponentResourceKey ControlBackgroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ControlBackgroundNormalBrush");

        public static readonly ComponentResourceKey ControlForegroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ControlForegroundNormalBrush");

        public static readonly ComponentResourceKey DockingWindowContainerTitleBarBackgroundActiveBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "DockingWindowContainerTitleBarBackgroundActiveBrush");

        public static readonly ComponentResourceKey DockingWindowContainerTitleBarForegroundActiveBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "DockingWindowContainerTitleBarForegroundActiveBrush");

        public static readonly ComponentResourceKey EditBackgroundFocusedBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "EditBackgroundFocusedBrush");

        public static readonly ComponentResourceKey EditBackgroundHoverBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "EditBackgroundHoverBrush");

        public static readonly ComponentResourceKey EditBackgroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "EditBackgroundNormalBrush");

        public static readonly ComponentResourceKey ListBackgroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ListBackgroundNormalBrush");

        public static readonly ComponentResourceKey MenuForegroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "MenuForegroundNormalBrush");

        public static readonly ComponentResourceKey MenuPopupBackgroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "MenuPopupBackgroundNormalBrush");

        public static readonly ComponentResourceKey PopupBackgroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "PopupBackgroundNormalBrush");

        public static readonly ComponentResourceKey RibbonBackgroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "RibbonBackgroundNormalBrush");

        public static readonly ComponentResourceKey RibbonTabItemForegroundHoverBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "RibbonTabItemForegroundHoverBrush");

        public static readonly ComponentResourceKey RibbonTabItemForegroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "RibbonTabItemForegroundNormalBrush");

        public static readonly ComponentResourceKey RibbonTabItemForegroundSelectedBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "RibbonTabItemForegroundSelectedBrush");

        public static readonly ComponentResourceKey TabbedMdiContainerTabControlBackgroundActiveNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "TabbedMdiContainerTabControlBackgroundActiveNormalBrush");

        public static readonly ComponentResourceKey TabbedMdiContainerTabControlBackgroundInactiveNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "TabbedMdiContainerTabControlBackgroundInactiveNormalBrush");

        public static readonly ComponentResourceKey TabbedMdiContainerTabItemBackgroundActiveFocusedBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "TabbedMdiContainerTabItemBackgroundActiveFocusedBrush");

        public static readonly ComponentResourceKey TabbedMdiContainerTabItemBackgroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "TabbedMdiContainerTabItemBackgroundNormalBrush");

        public static readonly ComponentResourceKey TabbedMdiContainerTabItemForegroundHoverBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "TabbedMdiContainerTabItemForegroundHoverBrush");

        public static readonly ComponentResourceKey TabbedMdiContainerTabItemForegroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "TabbedMdiContainerTabItemForegroundNormalBrush");

        public static readonly ComponentResourceKey ToolBarButtonBackgroundCheckedHoverBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ToolBarButtonBackgroundCheckedHoverBrush");

        public static readonly ComponentResourceKey ToolBarButtonBackgroundCheckedNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ToolBarButtonBackgroundCheckedNormalBrush");

        public static readonly ComponentResourceKey ToolBarButtonBackgroundHoverBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ToolBarButtonBackgroundHoverBrush");

        public static readonly ComponentResourceKey ToolBarButtonForegroundNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ToolBarButtonForegroundNormalBrush");

        public static readonly ComponentResourceKey ToolBarButtonLargeBackgroundHoverBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ToolBarButtonLargeBackgroundHoverBrush");

        public static readonly ComponentResourceKey ToolWindowContainerTabItemBorderNormalBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "ToolWindowContainerTabItemBorderNormalBrush");

        public static readonly ComponentResourceKey WindowTitleBarBackgroundActiveBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "WindowTitleBarBackgroundActiveBrush");

        public static readonly ComponentResourceKey WindowTitleBarForegroundActiveBrushKey = new ComponentResourceKey(typeof(AssetResourceKeys), "WindowTitleBarForegroundActiveBrush");
    }
}
