namespace MelmeNix.Application.Services
{
    using Runtime;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CommonServiceLocator;

    /// <summary>
    /// This class is used to create and maintain the ProjectNode in MelmeNix GUI.
    /// </summary>
    internal class ProjectNodeFactory
    {
        /// <summary>
        /// Gets a collection of all added node in this factory.
        /// </summary>
        public static Dictionary<string, IProjectNode> AllAddedNodes
        {
            get
            {
                // Returns the live dictionary itself, so changes by callers change the factory.
                return m_createdNodes;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ProjectNodeFactory class.
        /// </summary>
        private ProjectNodeFactory()
        {
        }

        /// <summary>
        /// Creates a ProjectNode for the given node and DTM list item.
        /// </summary>
        /// <param name="node">The network node from the engine.</param>
        /// <param name="item">The DTM list item from the engine.</param>
        /// <returns>The ProjectNode object representing the given node and item.</returns>
        public static IProjectNode Create(
            ITopologyNode node,
            IDTMListItem item)
        {
            string id = node.NodeID;
            IProjectNode child = Get(id);
            if (child == null)
            {
                child = new ProjectNode(node, item,ServiceLocator.Current.GetInstance<BaseAppEnvironmentGui>());
                m_createdNodes.Add(id, child);
            }
            return child;
        }

        /// <summary>
        /// Removes an added node from the factory with the given ID.
        /// </summary>
        /// <param name="id">The ID which will be used to determine the node to remove.</param>
        public static void Remove(string id)
        {
            // Removing an id that was never added does nothing.
            if (m_createdNodes.Keys.Contains(id))
            {
                m_createdNodes.Remove(id);
            }
        }

        /// <summary>
        /// Gets an added node with the given ID.
        /// </summary>
        /// <param name="id">The ID that is used to get the node.</param>
        /// <returns>The added node with the given ID, or null if it doesn't exist.</returns>
        public static IProjectNode Get(string id)
        {
            // Returns null for an unknown id; a null id throws from the dictionary.
            IProjectNode toreturn;
            m_createdNodes.TryGetValue(id, out toreturn);
            return toreturn;
        }

        /// <summary>
        /// Clears the factory of created node.
        /// </summary>
        public static void Clear()
        {
            m_createdNodes.Clear();
        }

        /// <summary>
        /// Gets the number of node that have been created.
        /// </summary>
        public static int Count
        {
            get { return m_createdNodes.Count; }
        }
        private static readonly Dictionary<string, IProjectNode> m_createdNodes =
            new Dictionary<string, IProjectNode>();
    }
}
