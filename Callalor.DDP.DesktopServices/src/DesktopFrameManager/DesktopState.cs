using System;

namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
	/// <summary>
	/// The states the desktop can be in.
	/// </summary>
	[Flags]
	public enum DesktopState
	{
		/// <summary>
		/// Flags: the values are powers of two so that several states can be combined, for example
		/// 2 | 8 = 10 means started and active.
		/// </summary>
		Unknown = 0,
		IsStarting = 1,
		IsStarted = 2,
		IsShuttingDown = 4,
		IsActivated = 8,
		IsClosing = 16,
		SystemStarting = 32,
		CloseRequested = 64,
		ExitingApplication = 128,
		ClosingLayout = 256,
		ShowInSystemTray = 512,
		MainFrameNonClientArea = 1024
	}
}
