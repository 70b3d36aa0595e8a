namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
	/// <summary>
	/// The desktop application manager event handler delegate for DesktopApplicationActionsCreated events.
	/// </summary>
	public delegate void DesktopApplicationActionsCreatedEventHandler(object sender, DesktopApplicationActionsCreatedEventArgs args);
}
