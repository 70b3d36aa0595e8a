using DevComponents.DotNetBar;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	/// <summary>
	/// Represents the GUI appearance.
	/// </summary>
	internal struct ActionGUIStyle
	{
		/// <summary>
		/// Appearance settings applied together to a bar GUI.
		/// </summary>
		public eDotNetBarStyle BarStyle;
		public bool ThemeAware;
		public eGrabHandleStyle GrabHandleStyle;
	}
}
