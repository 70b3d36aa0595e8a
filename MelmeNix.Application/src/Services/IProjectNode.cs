using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// A node in the project tree, with links to its relations, driver item and open windows.
    /// </summary>
    public interface IProjectNode
    {
        /// <summary>
        /// Returns the list of parent nodes
        /// </summary>
        IProjectNode[] Parents { get; }


        /// <summary>
        /// Returns the list of children nodes
        /// </summary>
        IProjectNode[] Children { get; }


        /// <summary>
        /// Returns the list of sibling nodes.
        /// </summary>
        IProjectNode[] Siblings { get; }


        /// <summary>
        /// Returns the topology node of the node.
        /// </summary>
        ITopologyNode TopologyNode { get; }


        /// <summary>
        /// Returns the DTM list item of the node.
        /// </summary>
        IDTMListItem ListItem { get; }


        /// <summary>
        /// Returns all opened environment windows of the node.
        /// </summary>
        IEnvironmentWindow[] OpenedWindows { get; }


        /// <summary>
        /// Returns the IsAlive indicator of the node.
        /// </summary>
        bool IsAlive { get; }

        /// <summary>
        /// Brings the desired window to foreground
        /// </summary>
        /// <param name="window">
        /// The window to be brought to foreground.
        /// </param>
        /// <returns>
        /// A boolean indicating the result of the operation.
        /// </returns>
        bool BringToFront(IEnvironmentWindow window);

        /// <summary>
        /// Replaces the driver list item of the node.
        /// </summary>
        void UpdateListItem(IDTMListItem listItem);
    }
}
