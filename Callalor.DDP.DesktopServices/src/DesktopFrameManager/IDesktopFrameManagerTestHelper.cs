using Microsoft.Win32;
namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
	/// <summary>
	/// Helper interface to simulate desktop events in test harnesses.
	/// </summary>
	public interface IDesktopFrameManagerTestHelper
	{
		/// <summary>
		/// Test hook that raises the UPS activation path without a real power event.
		/// </summary>
		void SimulateUPSActivation();
		
		/// <summary>
		/// Test hook that raises the session-ending path with the given logoff or shutdown reason.
		/// </summary>
		void SimulateSessionEnding(SessionEndReasons reason);
	}
}
