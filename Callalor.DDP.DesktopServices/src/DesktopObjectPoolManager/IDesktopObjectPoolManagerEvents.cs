using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Microsoft.Win32;

namespace Callalor.DDP.DesktopServices.DesktopObjectPoolManager
{
	/// <summary>
	/// This interface defines the events fired by the desktop object pool manager.
	/// </summary>
	public interface IDesktopObjectPoolManagerEvents
	{
		/// <summary>
		/// Fire after a desktop object pool has been created.
		/// </summary>
		void DesktopObjectPoolCreated(object sender, DesktopObjectPoolCreatedEventArgs args);

		/// <summary>
		/// Fire after a desktop object pool has been destroyed.
		/// </summary>
		void DesktopObjectPoolDestroyed(object sender, DesktopObjectPoolDestroyedEventArgs args);

	}
}
