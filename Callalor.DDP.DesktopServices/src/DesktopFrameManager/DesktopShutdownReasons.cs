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
		Exit = 0,
		Logoff = 1,
		SystemShutdown = 2,

		/// <summary>
		/// The frame window's names for the same reasons: the user closes the desktop, the
		/// session ends with a logoff, or it ends otherwise.
		/// </summary>
		DESKTOP_SHUTDOWN_REASON_USER = Exit,
		DESKTOP_SHUTDOWN_REASON_OS = Logoff,
		DESKTOP_SHUTDOWN_REASON_APPLICATION = SystemShutdown
	}
}
