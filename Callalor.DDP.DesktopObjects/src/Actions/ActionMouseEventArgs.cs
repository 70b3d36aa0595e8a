using System.Windows.Forms;

namespace Callalor.DDP.DesktopObjects.Actions
{
	/// <summary>
	/// Mouse data of an action event, as raised through the action's mouse events.
	/// </summary>
	public class ActionMouseEventArgs : MouseEventArgs
	{
		public ActionMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta)
			: base(button, clicks, x, y, delta)
		{
		}
	}
}
