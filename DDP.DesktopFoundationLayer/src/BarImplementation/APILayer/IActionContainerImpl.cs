using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.BarImplementation.APILayer
{
    /// <summary>
    /// An action container of the API layer.
    /// </summary>
    public interface IActionContainerImpl
    {
        /// <summary>
        /// Gets the items of the container with the groups resolved.
        /// </summary>
        ActionGroupItem[] GetFlatChildList();
    }
}
