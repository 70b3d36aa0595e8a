namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
	/// <summary>
    /// This is the event handler for the DesktopApplicationInitializing event.
    /// </summary>
	public delegate void DesktopApplicationInitializingEventHandler(object sender, DesktopApplicationInitializingEventArgs args);
}
