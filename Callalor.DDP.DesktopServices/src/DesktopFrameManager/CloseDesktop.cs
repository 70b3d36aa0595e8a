namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
	/// <summary>
	/// Indicates the behavior of the desktop while trying to close
	/// the current desktop started with a client.
	/// </summary>
	public enum CloseDesktop
	{
		/// <summary>
		/// Do nothing.
		/// </summary>
		Cancel = 0,

		/// <summary>
		/// Ask the User.
		/// </summary>
		MustConfirm = 1,

		/// <summary>
		/// Do not ask the user for confirmation silently closing down the desktop.
		/// </summary>
		Close = 2
	}
}
