namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Decision returned from a desktop query-close: cancel, ask the user, or close.
    /// </summary>
    public enum CloseDesktop
    {
        CancelClose = 0,
        Ask = 1,
        Close = 2,
        // The names the desktop frame manager and its handlers use.
        Ok = Close,
        Cancel = CancelClose,
        No = CancelClose
    }

    public delegate void DesktopQueryCloseEventHandler(object sender, DesktopQueryCloseEventArgs args);

    /// <summary>
    /// Why the desktop is shutting down.
    /// </summary>
    public enum DesktopShutdownReasons
    {
        Normal = 0,
        Logoff = 1,
        SystemShutdown = 2,
        // The names the desktop frame manager and the shell use.
        Close = Normal,
        UserNormal = Normal
    }
}
