using System.Windows.Forms;

namespace Callalor.DDP.DesktopFoundationLayer.FocusHook
{
	/// <summary>
	/// A delegate that is used by the focus hooking mechanism of the Desktop Foundation Layer 
	/// in order to send the window lost focus event.
	/// </summary>
	/// <param name="sender">The object which raises the event</param>
	/// <param name="args">Specific arguments for the LostFocused event</param>
	public delegate void LostFocusEventHandler(object sender, LostFocusEventArgs args);
}
