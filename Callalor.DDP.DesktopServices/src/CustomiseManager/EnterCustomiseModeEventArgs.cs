namespace Callalor.DDP.DesktopServices.CustomiseManager
{
	/// <summary>
	/// This is the event handler delegate for the CustomiseManager's  EnterCustomiseMode event.
	/// </summary>
	public delegate void EnterCustomiseModeEventHandler(object sender, CustomiseManagerEventArgs args);

	/// <summary>
	/// This is the event handler delegate for the CustomiseManager's  ExitCustomiseMode event.
	/// </summary>
	public delegate void ExitCustomiseModeEventHandler(object sender, CustomiseManagerEventArgs args);
}
