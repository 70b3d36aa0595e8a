namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
	/// <summary>
	/// The reasons for which the desktop is shut down.
	/// </summary>
	public enum DesktopShutdownReasons
	{
		/// <summary>
		/// The reason the desktop was shut down.
		/// </summary>
		Normal = 0,
		Logoff = 1,
		SystemShutdown = 2
	}
}
