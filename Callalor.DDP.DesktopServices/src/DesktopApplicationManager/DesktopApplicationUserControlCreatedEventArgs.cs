namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
	/// <summary>
    /// The desktop application manager event handler delegate for application user control created.
	/// </summary>
	public delegate void DesktopApplicationUserControlCreatedEventHandler(object sender);
}
