namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
	/// <summary>
	/// This class encapsulates the event handler for the desktops
	/// query close event.
	/// </summary>
	public delegate void DesktopQueryCloseEventHandler(object sender, DesktopQueryCloseEventArgs args);
}
