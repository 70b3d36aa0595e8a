namespace MelmeNix.Application.Services
{
    using System;
    using System.Collections;
    using Cinch;
    using Runtime;
    using Runtime.Callbacks;

    /// <summary>
    /// Wraps an engine topology node and its DTM list item; related nodes are looked up in
    /// ProjectNodeFactory, so only nodes already created there are returned.
    /// </summary>
    internal class ProjectNode : ViewModelBase, IProjectNode
    {
        #region Private Fields

        private ITopologyNode m_node;
        private IDTMListItem m_item;
        private BaseAppEnvironmentGui _baseAppEnvironmentGui;

        #endregion

        /// <summary>
        /// Initializes a new instance of the ProjectNode class.
        /// </summary>
        /// <param name="node">The network node from the engine.</param>
        /// <param name="item">The DTM list item from the engine.</param>
        internal ProjectNode(ITopologyNode node, IDTMListItem item, BaseAppEnvironmentGui baseAppEnvironmentGui)
        {
            m_node = node;
            m_item = item;
            _baseAppEnvironmentGui = baseAppEnvironmentGui;
        }

        #region IProjectNode Members

        /// <summary>
        /// Gets an array of parent IProjectNodes of this IProjectNode in the
        /// topology.
        /// </summary>
        public IProjectNode[] Parents
        {
            get { return GetNodes(m_node.ParentNodes); }
        }

        /// <summary>
        /// Gets an array of child IProjectNodes of this IProjectNode in the
        /// topology.
        /// </summary>
        public IProjectNode[] Children
        {
            get { return GetNodes(m_node.ChildNodes); }
        }

        /// <summary>
        /// Gets an array of sibling IProjectNodes of this IProjectNode in the
        /// topology.
        /// </summary>
        public IProjectNode[] Siblings
        {
            get
            {
                // Only DTM topology nodes can report siblings; other nodes give an empty array.
                IDTMTopologyNode dtmNode = m_node as IDTMTopologyNode;
                if (dtmNode != null)
                {
                    ITopologyNodeCollection collection =
                    dtmNode.GetSiblingNodes(true, true);
                    return GetNodes(collection);
                }
                else
                {
                    return new IProjectNode[0];
                }

            }
        }

        /// <summary>
        /// Gets the topology node of this IProjectNode in the topology.
        /// </summary>
        public ITopologyNode TopologyNode
        {
            get { return m_node; }
        }

        /// <summary>
        /// Gets the DTM list item of this IProjectNode in the topology.
        /// </summary>
        public IDTMListItem ListItem
        {
            get { return m_item; }
        }

        /// <summary>
        /// Gets the open windows of this node.
        /// </summary>
        public IEnvironmentWindow[] OpenedWindows
        {
            // Uses the DTM id of the current list item, so it throws if the item is null.
            get { return _baseAppEnvironmentGui.GetOpenedWindows(m_item.DTMID); }
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether the DTM item of the IProjectNode is available.
        /// </summary>
        public bool IsAlive
        {
            // A node with no list item, or with an item not instantiated, counts as not alive.
            get { return (m_item != null) && (m_item.DTMState != DTMStateEnum.NotRunning); }
        }

        public bool BringToFront(IEnvironmentWindow window)
        {
            return this._baseAppEnvironmentGui.BringWindowToFront(this.m_item.DTMID, window);
        }

        /// <summary>
        /// Updates the DTM list item object of the IProjectNode.
        /// </summary>
        /// <param name="listItem">The DTM list item object to set to the IProjectNode.</param>
        public void UpdateListItem(IDTMListItem listItem)
        {
            if (listItem == null)
            {
                throw new ArgumentNullException("listItem");
            }
            if (listItem.DTMID != m_item.DTMID)
            {
                throw new InvalidOperationException("The DTMID of the two list item should be same.");
            }
            m_item = listItem;
        }

        /// <summary>
        /// Gets an array of IProjectNodes corresponding to the objects in
        /// the specified collection.
        /// </summary>
        /// <param name="collection">Collection of ITopologyNodes</param>
        /// <returns>Array of IProjectNodes.</returns>
        private IProjectNode[] GetNodes(ITopologyNodeCollection collection)
        {
            IList arrayList = new ArrayList();

            foreach (ITopologyNode topologyNode in collection)
            {
                // Nodes missing from the factory are skipped silently, so the result may be
                // shorter than the collection.
                IProjectNode projectNode = ProjectNodeFactory.Get(topologyNode.NodeID);
                if (projectNode != null)
                {
                    arrayList.Add(projectNode);
                }
            }

            IProjectNode[] toreturn = new IProjectNode[arrayList.Count];
            arrayList.CopyTo(toreturn, 0);
            return toreturn;
        }
    }
}
