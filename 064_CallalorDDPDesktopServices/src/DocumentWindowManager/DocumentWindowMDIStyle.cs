namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
	/// <summary>
	/// Classic MDI or tabbed MDI.
	/// </summary>
	public enum DocumentWindowMDIStyle
	{
		MDI			= 0,
		TabbedMDI	= 1
	}
}
