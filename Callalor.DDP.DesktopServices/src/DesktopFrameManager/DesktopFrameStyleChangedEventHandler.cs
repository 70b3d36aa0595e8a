namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
	/// <summary>
	/// This class encapsulates the event handler for the desktops
	/// style changed event.
	/// </summary>
	public delegate void DesktopFrameStyleChangedEventHandler(object sender, DesktopFrameStyleChangedEventArgs args);
}
