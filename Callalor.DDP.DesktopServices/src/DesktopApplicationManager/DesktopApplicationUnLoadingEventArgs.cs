
namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
	/// <summary>
	/// This is the event handler for the DesktopApplicationUnloading event.
	/// </summary>
	public delegate void DesktopApplicationUnLoadingEventHandler(object sender, DesktopApplicationUnLoadingEventArgs args);
}
