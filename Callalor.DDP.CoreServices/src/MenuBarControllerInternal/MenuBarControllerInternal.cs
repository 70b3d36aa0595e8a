using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.CoreServices.MenuBarControllerInternal
{
    /// <summary>
    /// This interface defines some operation that can be done on the menu bar.
    /// </summary>
    public interface IMenuBarControllerInternal
    {
        /// <summary>
        /// Performs a click on a command.
        /// </summary>
        /// <param name="command">The command id.</param>
        /// <param name="menuName">The name of the menu in which the command can be indifinde by the id.</param>
        void PerformClick(string command, string menuName);
        /// <summary>
        /// Performs a click on a command.
        /// </summary>
        /// <param name="command">The command id</param>
        void PerformClickByName(string command);
        /// <summary>
        /// Returns the definition of the specified menu.
        /// </summary>
        /// <param name="menuName">The name of the menu in which the command can be indifinde by the id</param>
        string GetDefinition(string menuName);
    }//interface IMenuBarControllerInternal

    /// <summary>
    /// Holds only the service id used to look up the menu bar controller.
    /// </summary>
    public class MenuBarControllerInternal : IServiceInfo
    {
        /// <summary>
        /// Registry key for the menu bar controller; it must stay stable.
        /// </summary>
        public static readonly string GUID = "{B0602F33-B461-4820-A244-DD0533257238}";
    }
}
