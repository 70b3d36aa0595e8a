using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.ToolWindowMenuService
{
    public interface IToolWindowMenuService
    {
        //  use the provided ID to register this tool window
        void RegisterToolWindow(ToolWindow toolWindow, string id);

        // register a tool window with a specific menuSlot and category
        void RegisterToolWindow( ToolWindow toolWindow, string id, string slotGUID, string category );

        /// <summary>
        /// Removes a window by its instance, for callers that no longer hold its ID.
        /// </summary>
        void UnRegisterToolWindow(ToolWindow toolWindow);
        /// <summary>
        /// Removes a window by the ID it was registered under.
        /// </summary>
        void UnRegisterToolWindow(string id);
    }
}
