namespace Callalor.DDP.DesktopServices.DesktopLayoutManager
{
	/// <summary>
	/// Custom event delegate for when the layout is saving.
	/// </summary>
	public delegate void LayoutSavingEventHandler(object sender, string layoutID);
}
