namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// What caused the active window to change; None means no known source.
    /// </summary>
    public enum ActiveWindowTriggerSource
    {
        None = 0,
        DocumentActived = 1,
        WindowActivated = 2,
        ToolWindowActivated = 3,
        // The names the dock site helper, the windows manager and the shell's layout give these
        // sources: a window the user activates (any tool or document window) is WindowActivated,
        // which the windows manager takes as its active window and the layout as the user's.
        LastActiveDocumentChanged = DocumentActived,
        DockSiteWindowActivated = WindowActivated,
        LastActiveToolWindowChanged = ToolWindowActivated,
        Event = 7,
        User = WindowActivated,
        ActiveWindowIsNull = WindowActivated,
        ActiveWindowIsNotNull = WindowActivated,
        DocumentWindowIsActive = DocumentActived
    }
}
