using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopServices.ToolWindowManager
{
	/// <summary>
	/// This interface defines the methods and properties available from the
	/// toolWindow list.
	/// </summary>
	public interface IToolWindowList
	{
		/// <summary>
		/// Valid indices run from 0 to Count minus 1; GetByGUID looks a tool window up by its guid.
		/// </summary>
		int Count{get;}
		ToolWindow GetAt(int index);
		ToolWindow GetByGUID(string guid);
	}
}
