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
		FrameStyleThemed = 5,

		/// <summary>
		/// The bar implementation's names for the same styles.
		/// </summary>
		BfcWindowsXP = FrameStyleXP,
		HmiWindowsXP = FrameStyle2000,
		HmiWindowsVista = FrameStyle2003,
		HmiSepIX5 = FrameStyleVS2005,
		Bfc2008 = FrameStyleThemed,
		MetalStyle = FrameStyleXP,
		Office2007Black = FrameStyle2000,
		Office2007Blue = FrameStyle2003,
		Office2007Silver = FrameStyleVS2005,
		WindowsTheme = FrameStyleThemed,

		/// <summary>
		/// The styles stored as XPStyle codes "0" to "4" in the configuration; each code is
		/// read under the second name and written under the first.
		/// </summary>
		XpAppLike = 6,
		DDPLight = XpAppLike,
		VsNETLike = 7,
		DDPBlue = VsNETLike,
		OffDesignerLike = 8,
		DDPGray = OffDesignerLike,
		PresshopLike = 9,
		DDPGlow = PresshopLike,
		CallalorLike = 10,
		DDPLighter = CallalorLike
	}
}
