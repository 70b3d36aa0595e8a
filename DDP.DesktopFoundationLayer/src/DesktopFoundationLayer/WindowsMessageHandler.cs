namespace Callalor.DDP.DesktopFoundationLayer
{
    /// <summary>The delegate signature of handlers for windows messages</summary>
    /// <param name="id">the identifier of the windows message</param>
    /// <param name="args">The arguments attached to the message</param>
    public delegate void WindowsMessageHandler(int id, System.IntPtr args);
}
