namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
	/// <summary>
	/// Values are fixed numbers, so renumbering them changes any stored style.
	/// </summary>
	public enum DesktopFrameStyle
	{
		None		= 0,
		FrameStyle2000 = 1,
		FrameStyleXP = 2,
		FrameStyle2003 = 3,
		FrameStyleVS2005 = 4,
		FrameStyleThemed = 5
	}
}
