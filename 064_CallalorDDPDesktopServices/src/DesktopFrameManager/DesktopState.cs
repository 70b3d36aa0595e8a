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
		DesktopStarting = 1,
		DesktopStarted = 2,
		DesktopShutdown = 4,
		DesktopActive = 8,
		DesktopClosing = 16
	}
}
