using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopServices.ToolWindowManager
{
	/// <summary>
	/// This interface defines the events fired by the tool window manager.
	/// </summary>
	public interface IToolWindowManagerEvents
	{
		/// <summary>
		/// This has no matching method for ToolWindowClosedFromMDITabstrip.
		/// </summary>
		void ToolWindowActivated(object sender, ToolWindowManagerEventArgs args);

		void ToolWindowHidden(object sender, ToolWindowManagerEventArgs args);

		void ToolWindowStateChanged(object sender, ToolWindowManagerEventArgs args);
		
		void ActiveToolWindowChanged(object sender, ToolWindowManagerEventArgs args);
	}
}
