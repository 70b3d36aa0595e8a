using System;

namespace Callalor.DDP.DesktopServices.DesktopLayoutManager
{
	/// <summary>
	/// This enum defines the possible values of the menu animation.
	/// </summary>
	public enum MenuAnimation
	{
		/// <summary>
		/// Values are fixed numbers; do not renumber them.
		/// </summary>
		None			= 0,
		Random			= 1,
		Slide			= 2,
		SystemDefault	= 3,
		Unfold			= 4,
		Fade			= 5
	}
}
