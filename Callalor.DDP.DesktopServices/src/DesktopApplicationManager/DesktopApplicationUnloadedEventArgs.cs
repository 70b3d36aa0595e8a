namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
	/// <summary>
	/// This is the event handler for the DesktopApplicationUnloaded event.
	/// </summary>
	public delegate void DesktopApplicationUnLoadedEventHandler(object sender, DesktopApplicationUnLoadedEventArgs args);
}
