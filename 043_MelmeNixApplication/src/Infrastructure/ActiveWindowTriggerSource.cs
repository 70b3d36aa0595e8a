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
        ToolWindowActivated = 3
    }
}
