using Callalor.DDP.DesktopObjects.DesktopObjectPools;

namespace Callalor.DDP.DesktopServices.DesktopObjectPoolManager
{
	/// <summary>
	/// The event handler delegate for the DesktopObjectPoolDestroyed events.
	/// </summary>
	public delegate void DesktopObjectPoolDestroyedEventHandler(object sender, DesktopObjectPoolDestroyedEventArgs args);

}
