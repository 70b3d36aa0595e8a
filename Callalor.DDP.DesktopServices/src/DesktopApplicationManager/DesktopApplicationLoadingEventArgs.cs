
namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
	/// <summary>
	/// This is the event handler for the DesktopApplicationLoading event.
	/// </summary>
	public delegate void DesktopApplicationLoadingEventHandler(object sender, DesktopApplicationLoadingEventArgs args);
}
