namespace Callalor.DDP.DesktopServices.CustomiseManager
{
	/// <summary>
	/// This interface defines the methods and events the CustomiseManager makes
	/// available.
	/// </summary>
	public interface ICustomiseManager
	{
		/// <summary>
		/// Gets a bool value indicating whether the customise manager is currently in
		/// customise mode or not.
		/// </summary>
		bool IsInCustomiseMode{get;}

		/// <summary>
		/// This event fires when the desktop has entered customise mode.
		/// </summary>
		event EnterCustomiseModeEventHandler EnterCustomiseMode;

		/// <summary>
		/// This event fires when the desktop has exited customise mode.
		/// </summary>
		event ExitCustomiseModeEventHandler ExitCustomiseMode;

		/// <summary>
		/// This method opens the customise dialog for the current desktop.
		/// </summary>
		void OpenCustomiseDialog();
	}
}
