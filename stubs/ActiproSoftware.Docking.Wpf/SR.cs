// Stand-in for the Actipro WPF docking: the ids of its user interface strings and their custom texts.
using ActiproSoftware.Products;

namespace ActiproSoftware.Products.Docking
{
    /// <summary>
    /// Ids of the docking controls' user interface strings.
    /// </summary>
    public enum SRName
    {
        CommandActivateNextDocumentText,
        CommandActivatePreviousDocumentText,
        CommandActivatePrimaryDocumentText,
        CommandClosePrimaryDocumentText,
        CommandCloseWindowText,
        CommandMakeDockedWindowText,
        CommandMakeDocumentWindowText,
        CommandMakeFloatingWindowText,
        CommandMaximizeWindowText,
        CommandMinimizeWindowText,
        CommandMoveToNewHorizontalContainerText,
        CommandMoveToNewVerticalContainerText,
        CommandMoveToNextContainerText,
        CommandMoveToPreviousContainerText,
        CommandOpenDocumentsMenuText,
        CommandOpenOptionsMenuText,
        CommandOpenToolsMenuText,
        CommandOpenWindowText,
        CommandRestoreWindowText,
        StandardSwitcherDocumentsText,
        StandardSwitcherToolWindowsText,
        TabbedMdiContainerCloseButtonToolTip,
        TabbedMdiContainerDocumentsButtonToolTip,
        ToolWindowContainerAutoHideButtonToolTip,
        ToolWindowContainerCloseButtonToolTip,
        ToolWindowContainerOptionsButtonToolTip,
        ToolWindowContainerToolsButtonToolTip,
        WindowControlCloseButtonToolTip,
        WindowControlMaximizeButtonToolTip,
        WindowControlMinimizeButtonToolTip,
        WindowControlRestoreButtonToolTip
    }

    /// <summary>
    /// The docking controls' user interface strings; the application replaces them with SetCustomString.
    /// </summary>
    public static class SR
    {
        private static readonly StringResourceTable _strings = new StringResourceTable();

        public static string GetString(SRName name)
        {
            return _strings.GetString(name.ToString());
        }

        public static void SetCustomString(string name, string value)
        {
            _strings.SetCustomString(name, value);
        }
    }
}
