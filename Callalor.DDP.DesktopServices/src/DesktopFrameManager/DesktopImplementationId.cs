namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
	/// <summary>
	/// This enum defines all the possible desktop implementations.
	/// </summary>
	public enum DesktopImplementationId
	{
		/// <summary>
		/// Indicates that no desktop is yet running and none should
		/// be started.
		/// </summary>
		NotSelected = 0,

		/// <summary>
		/// Indicates that the desktops will be the DDPFrameWindow.
		/// </summary>
		MAE = 1,

		/// <summary>
		/// Indicates that the Desktops will be other implementations.
		/// </summary>
		Other = 3
	}
}
