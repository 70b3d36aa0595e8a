using Callalor.DDP.DesktopServices.ToolWindowManager;
namespace Callalor.DDP.DesktopServices.ToolWindowManager
{
	/// <summary>
	/// This class encapsulates all of the events that can be fired by the ToolWindowManager.
	/// </summary>
	public abstract class ToolWindowManagerEvents
	{
        /// <summary>
        /// All events of this class share one handler type, so every handler receives a
        /// ToolWindowManagerEventArgs.
        /// </summary>
        public abstract event ToolWindowManagerEventHandler ToolWindowActivated;

        public abstract event ToolWindowManagerEventHandler ToolWindowHidden;

        public abstract event ToolWindowManagerEventHandler ToolWindowStateChanged;

        /// <summary>
        /// This event has no matching method in IToolWindowManagerEvents.
        /// </summary>
        public abstract event ToolWindowManagerEventHandler ToolWindowClosedFromMDITabstrip;

        public abstract event ToolWindowManagerEventHandler ActiveToolWindowChanged;
	}
}
