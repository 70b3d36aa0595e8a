namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
	/// <summary>
	/// This is the event handler for the DesktopApplicationLoaded event.
	/// </summary>
	public delegate void DesktopApplicationLoadedEventHandler(object sender, DesktopApplicationLoadedEventArgs args);
}
