using System.Windows.Forms;

namespace Callalor.DDP.WindowListControlLibrary
{
	/// <summary>
	/// The button that shows one window of the <see cref="WindowListControl"/>.
	/// </summary>
	public class WindowListCtrlButton : Button
	{
	}
}
