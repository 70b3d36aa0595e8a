namespace MelmeNix.Application.Services.Exceptions
{
    /// <summary>
    /// Kind of host window: a floating tool window or a docked window.
    /// </summary>
    public enum WindowTypeEnum {
        ToolWindow,
        DockingWindow,
        // The names the shell uses.
        Document = 2,
        Dockings = ToolWindow
    }
}
