namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
	/// <summary>
	/// Classic MDI or tabbed MDI.
	/// </summary>
	public enum DocumentWindowMDIStyle
	{
		MDI			= 0,
		TabbedMDI	= 1,
		// The names the engineering desktop uses: classic MDI windows, and tabbed documents.
		SDI			= MDI,
		eWDM_MDI_STYLE_MDI	= MDI,
		TDI			= TabbedMDI,
		eWDM_MDI_STYLE_TAB	= TabbedMDI,
		VSNet		= TabbedMDI
	}
}
