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
        // The triggers the dock site helper, the contextual grids and the shell name.
        LastActiveDocumentChanged = 4,
        DockSiteWindowActivated = 5,
        LastActiveToolWindowChanged = 6,
        Event = 7,
        User = 8,
        ActiveWindowIsNull = 9,
        ActiveWindowIsNotNull = 10,
        DocumentWindowIsActive = 11
    }
}
