// Stand-in for the Actipro WPF ribbon: the ids of its user interface strings and their custom texts.
using ActiproSoftware.Products;

namespace ActiproSoftware.Products.Ribbon
{
    /// <summary>
    /// Ids of the ribbon's user interface strings.
    /// </summary>
    public enum SRName
    {
        ApplicationButtonScreenTipHeaderText,
        CommandListControl_MiniRibbonButton,
        CustomizeMenuItemAddToQatText,
        CustomizeMenuItemCustomizeQatText,
        CustomizeMenuItemMinimizeRibbonText,
        CustomizeMenuItemMoreCommandsText,
        CustomizeMenuItemRemoveFromQatText,
        CustomizeMenuItemShowAboveRibbonText,
        CustomizeMenuItemShowBelowRibbonText,
        CustomizeMenuItemShowQatAboveRibbonText,
        CustomizeMenuItemShowQatBelowRibbonText,
        CustomizeQatApplicationMenuText,
        CustomizeQatMenuHeaderText,
        MenuItemConstants_ShowBelowRibbon,
        MenuItemConstants_ShowQatAboveRibbon,
        MenuItemConstants_ShowQatBelowRibbon,
        QuickAccessToolBarCustomizeButtonToolTip,
        QuickAccessToolBarOverflowButtonToolTip,
        RibbonPopupButtonShowBelowRibbon,
        RibbonPopupButtonShowMiniRibbonButton,
        RibbonPopupButtonShowQuickAccessToolBarAboveRibbon,
        RibbonPopupButtonShowQuickAccessToolBarBelowRibbon,
        RibbonWindowTitleBarButtonCloseToolTip,
        RibbonWindowTitleBarButtonMaximizeToolTip,
        RibbonWindowTitleBarButtonMinimizeToolTip,
        RibbonWindowTitleBarButtonRestoreToolTip,
        ScreenTipPressF1ForMoreHelpText,
        ScreenTipToggleMinimizationDownDescription,
        ScreenTipToggleMinimizationDownHeader,
        ScreenTipToggleMinimizationUpDescription,
        ScreenTipToggleMinimizationUpHeader
    }

    /// <summary>
    /// The ribbon's user interface strings; the application replaces them with SetCustomString.
    /// </summary>
    public static class SR
    {
        private static readonly StringResourceTable _strings = new StringResourceTable();

        public static string GetString(SRName name)
        {
            // With no custom string set, this stub returns the name of the id itself as the text,
            // unlike the Actipro library, which returns its own built-in default text for that id.
            return _strings.GetString(name.ToString());
        }

        public static void SetCustomString(string name, string value)
        {
            _strings.SetCustomString(name, value);
        }
    }
}
