using Callalor.DDP.DesktopObjects.DesktopObjectPools;

namespace Callalor.DDP.DesktopServices.DesktopObjectPoolManager
{
	/// <summary>
	/// The event handler delegate for the DesktopObjectPoolCreated event.
	/// </summary>
	public delegate void DesktopObjectPoolCreatedEventHandler(object sender, DesktopObjectPoolCreatedEventArgs args);
}
