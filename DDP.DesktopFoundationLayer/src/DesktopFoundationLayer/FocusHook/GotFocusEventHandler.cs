using System.Windows.Forms;

namespace Callalor.DDP.DesktopFoundationLayer.FocusHook
{
	/// <summary>
	/// Implements a delegate that is used by the focus hooking mechanism of the Desktop Foundation Layer 
	/// in order to send the window got focus event.
	/// </summary>
	/// <param name="sender">The object which raisesthe event</param>
	/// <param name="args">Specific arguments for the GotFocus event</param>
	public delegate void GotFocusEventHandler(object sender, GotFocusEventArgs args);
}
