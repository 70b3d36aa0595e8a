using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects;

namespace Callalor.DDP.CoreServices.ContextMenuControllerInternal
{
    /// <summary>
    /// This interface defines some operation that can be done on the context menu.
    /// </summary>
    public interface IContextMenuControllerInternal
    {
        /// <summary>
        /// Method that returns the string that represents the context menu.
        /// </summary>
        /// <returns></returns>
        string GetDefinition();

        /// <summary>
        /// Method that executes command on click event on context menu item.
        /// </summary>
        /// <param name="command"></param>
        void PerformContextMenuClick(string command, bool isDotNetBar);
    }//interface IContextMenuControllerInternal

    /// <summary>
    /// Holds only the service id used to look up the context menu controller.
    /// </summary>
    public class ContextMenuControllerInternal : IServiceInfo
    {
        /// <summary>
        /// Identifies this service in the service registry; changing it breaks every lookup by the
        /// old id.
        /// </summary>
        public static readonly string GUID = "{04831FD9-BE45-4089-8225-287323B96C60}";
    }
}
