/*
 * Holds the project's DTM tree as a flat list of nodes. Each node keeps its parent links (a parent
 * id and a channel id) and an ordered list of child ids, so one DTM can hang below several
 * parents. AddDTM, RemoveDTM and MoveDTM edit both sides of each link, then raise the matching
 * event and call the project's OnDataChanged. Channel validation opens the parent DTM and compares
 * its channel's protocols with those the child requires. Export walks from the roots into the
 * framework's node format, and Import replays such a tree through AddDTM; both report to a
 * progress object whose answers can stop them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fdt;
using Fdt.Frame.ImportExport;
using MelmeNix.Runtime.Catalog;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Runtime.Project
{
    /// <summary>
    /// The DTM tree of a project: each node is a DTM of the project, hung below the channels of
    /// its parents (a node with no parent is a root).
    /// </summary>
    internal sealed class Topology : ITopology, ITopologyEvents
    {
        /// <summary>
        /// The owner of the DTM list. Every node wraps one of its items, and every change is
        /// reported back to it.
        /// </summary>
        private readonly FrameProject m_project;
        /// <summary>
        /// The lock on this list guards the list itself; the Links and Children lists of each node
        /// are changed outside it.
        /// </summary>
        private readonly List<DtmTopologyNode> m_nodes = new List<DtmTopologyNode> ();

        public event TopologyNodeAddedEventHandler NodeAdded;

        public event TopologyNodeMovedEventHandler NodeMoved;

        public event TopologyNodeRemovedEventHandler NodeRemoved;

        public event ProgressEventHandler Progress;

        public Topology (FrameProject project)
        {
            this.m_project = project;
        }

        public ITopologyEvents Events
        {
            get { return this; }
        }

        public ITopologyNodeCollection RootNodes
        {
            // A root is any node with no parent links. The collection is built from a snapshot and
            // does not follow later changes.
            get { return new TopologyNodeCollection (this.Nodes.Where (node => node.Links.Count == 0)); }
        }

        public ITopologyNodeCollection AllNodes
        {
            get { return new TopologyNodeCollection (this.Nodes); }
        }

        public ITopologyNode this [ string nodeId ]
        {
            get { return this.Find (nodeId); }
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while nodes are added
        /// or removed.
        /// </summary>
        internal IEnumerable<DtmTopologyNode> Nodes
        {
            get
            {
                lock (this.m_nodes)
                {
                    return this.m_nodes.ToList ();
                }
            }
        }

        /// <summary>
        /// With no sibling given, the node goes first among its parent's children, and the channel
        /// is validated.
        /// </summary>
        public ITopologyNode AddDTM (string dtmId, string parentNodeId, string channelId)
        {
            return this.AddDTM (dtmId, parentNodeId, channelId, null, true);
        }

        public ITopologyNode AddDTM (string dtmId, string parentNodeId, string channelId, bool validate)
        {
            return this.AddDTM (dtmId, parentNodeId, channelId, null, validate);
        }

        /// <summary>
        /// A pasted DTM is checked against its parent as an added one is.
        /// </summary>
        public ITopologyNode AddDTM (string dtmId, string parentNodeId, string channelId, DTMAddActionEnum addAction)
        {
            return this.AddDTM (dtmId, parentNodeId, channelId, null, true);
        }

        /// <summary>
        /// Hangs the project's DTM below a channel of its parent, after the sibling
        /// <paramref name="preSiblingId"/> (first when null), or makes it a root. A DTM already in
        /// the tree gets one more parent.
        /// </summary>
        public ITopologyNode AddDTM (string dtmId, string parentNodeId, string channelId, string preSiblingId, bool validate)
        {
            // Node ids equal DTM ids, so the DTM must already be in the project's list before it
            // can enter the tree.
            DtmListItem item = this.m_project.DtmListImpl.Get (dtmId);
            if (item == null)
            {
                throw new TopologyValidateException ("The project holds no DTM " + dtmId + ".");
            }

            DtmTopologyNode parent = null;
            if (parentNodeId != null)
            {
                parent = this.Find (parentNodeId);
                if (parent == null)
                {
                    throw new TopologyValidateException ("The topology holds no node " + parentNodeId + ".");
                }

                // Validation runs before any change, so a refused channel leaves the tree
                // untouched.
                if (validate)
                {
                    this.ValidateChannel (item, parent, channelId);
                }
            }

            // A DTM already in the tree may only gain a new parent. Adding it again as a root, or
            // again below a parent it already has, throws.
            DtmTopologyNode node = this.Find (dtmId);
            if (node == null)
            {
                node = new DtmTopologyNode (this, item);
                lock (this.m_nodes)
                {
                    this.m_nodes.Add (node);
                }
            }
            else if (parent == null || node.Links.Any (link => link.Item1 == parentNodeId))
            {
                throw new TopologyValidateException ("The DTM '" + item.TAG + "' is there already.");
            }

            if (parent != null)
            {
                node.Links.Add (Tuple.Create (parentNodeId, channelId));
                // Example: children [A, B, C] and preSibling B give IndexOf 1 + 1 = 2, so the DTM
                // goes between B and C. An unknown preSibling gives -1 + 1 = 0, the first place.
                // The clamp keeps the index within 0..Count.
                int index = preSiblingId == null ? 0 : parent.Children.IndexOf (preSiblingId) + 1;
                parent.Children.Insert (Math.Max (0, Math.Min (index, parent.Children.Count)), dtmId);
            }

            // The handler is read into a local before it is checked, so an unsubscribe between the
            // check and the call does not leave a null delegate.
            TopologyNodeAddedEventHandler handler = this.NodeAdded;
            if (handler != null)
            {
                handler (this, dtmId, parentNodeId);
            }

            this.m_project.OnDataChanged ();
            return node;
        }

        public void RemoveDTM (string dtmId, string parentNodeId)
        {
            this.RemoveDTM (dtmId, parentNodeId, true, true);
        }

        /// <summary>
        /// Takes the node from below its parent (from the roots when null). A node left with no
        /// parent leaves the tree, and with it, when <paramref name="removeChildren"/> is set, the
        /// children it alone holds.
        /// </summary>
        public void RemoveDTM (string dtmId, string parentNodeId, bool removeChildren, bool validate)
        {
            // With validate set, an online DTM or a parent the node does not hang below is refused
            // before any change.
            if (validate && !this.ValidateRemoveDTM (dtmId, parentNodeId))
            {
                throw new TopologyValidateException ("The DTM " + dtmId + " can not be removed from below " + (parentNodeId ?? "the root") + ".");
            }

            DtmTopologyNode node = this.Find (dtmId);
            // Without validation, an unknown id returns quietly and raises no event.
            if (node == null)
            {
                return;
            }

            if (parentNodeId != null)
            {
                // Removes every link to that parent, together with the parent's child entry.
                node.Links.RemoveAll (link => link.Item1 == parentNodeId);
                DtmTopologyNode parent = this.Find (parentNodeId);
                if (parent != null)
                {
                    parent.Children.Remove (dtmId);
                }
            }

            // A null parent removes the node completely: it is detached from every remaining
            // parent as well. Example: a node below P and Q, removed below P, stays below Q;
            // removed with null, it leaves both and the list.
            if (parentNodeId == null || node.Links.Count == 0)
            {
                foreach (Tuple<string, string> link in node.Links.ToList ())
                {
                    DtmTopologyNode parent = this.Find (link.Item1);
                    if (parent != null)
                    {
                        parent.Children.Remove (dtmId);
                    }
                }

                lock (this.m_nodes)
                {
                    this.m_nodes.Remove (node);
                }

                // Each child loses its link to this node. Because this node has already left the
                // list, that child's parent lookup finds nothing, and the child leaves the tree
                // only when it has no other parent; each such removal raises its own event.
                if (removeChildren)
                {
                    foreach (string childId in node.Children.ToList ())
                    {
                        this.RemoveDTM (childId, dtmId, true, false);
                    }
                }
            }

            // The event fires whenever the node was found, even when it only lost one of several
            // parents.
            TopologyNodeRemovedEventHandler handler = this.NodeRemoved;
            if (handler != null)
            {
                handler (this, dtmId, parentNodeId);
            }

            this.m_project.OnDataChanged ();
        }

        /// <summary>
        /// Hangs the node below another parent (or makes it a root when null).
        /// </summary>
        public void MoveDTM (string dtmId, string oldParentNodeId, string newParentNodeId, string channelId, bool validate)
        {
            DtmTopologyNode node = this.Find (dtmId);
            if (node == null)
            {
                throw new TopologyValidateException ("The topology holds no node " + dtmId + ".");
            }

            DtmTopologyNode newParent = null;
            if (newParentNodeId != null)
            {
                newParent = this.Find (newParentNodeId);
                // The new parent may not be the node itself or lie anywhere below it; otherwise
                // the move would form a cycle.
                if (newParent == null || newParentNodeId == dtmId || this.IsBelow (newParentNodeId, dtmId))
                {
                    throw new TopologyValidateException ("The DTM " + dtmId + " can not be moved below " + newParentNodeId + ".");
                }

                if (validate)
                {
                    this.ValidateChannel (node.Item, newParent, channelId);
                }
            }

            // Only the link to the old parent is replaced. For a root moved with a null old parent
            // no link matches, so nothing is detached and the node gains a parent.
            Tuple<string, string> oldLink = node.Links.FirstOrDefault (link => link.Item1 == oldParentNodeId);
            if (oldLink != null)
            {
                node.Links.Remove (oldLink);
                DtmTopologyNode oldParent = this.Find (oldParentNodeId);
                if (oldParent != null)
                {
                    oldParent.Children.Remove (dtmId);
                }
            }

            if (newParent != null)
            {
                node.Links.Add (Tuple.Create (newParentNodeId, channelId));
                // A moved node is appended after the new parent's existing children.
                newParent.Children.Add (dtmId);
            }

            TopologyNodeMovedEventHandler handler = this.NodeMoved;
            if (handler != null)
            {
                // Listeners get the channel of the removed link, or null when none was found.
                handler (this, dtmId, oldParentNodeId, oldLink == null ? null : oldLink.Item2, newParentNodeId, channelId);
            }

            this.m_project.OnDataChanged ();
        }

        /// <summary>
        /// A device type fits below a parent whose device type offers a protocol it requires; a
        /// host only at the root.
        /// </summary>
        public bool ValidateFitDTM (ITypeInfoProvider typeInfo, string parentNodeId)
        {
            // Only a host device type fits at the root.
            if (parentNodeId == null)
            {
                return typeInfo.DTMType == Fdt.Dtm.DtmCategory.Host;
            }

            DtmTopologyNode parent = this.Find (parentNodeId);
            // A parent with no device type information accepts no child.
            if (parent == null || parent.Item.DTMTypeInfo == null)
            {
                return false;
            }

            // One shared protocol is enough.
            return typeInfo.RequiredProtocols.Any (required => parent.Item.DTMTypeInfo.SupportedProtocols.Contains (required));
        }

        public bool ValidateRemoveDTM (string dtmId, string parentNodeId)
        {
            DtmTopologyNode node = this.Find (dtmId);
            // An unknown node or an online DTM can not be removed.
            if (node == null || node.Item.IsOnline)
            {
                return false;
            }

            // Removal from the root is allowed for any known node; below a parent, the node must
            // hang there.
            return parentNodeId == null || node.Links.Any (link => link.Item1 == parentNodeId);
        }

        /// <summary>
        /// The new device type must fit below every parent of the node.
        /// </summary>
        public bool ValidateReplaceDtm (string dtmId, ITypeInfoProvider newType)
        {
            DtmTopologyNode node = this.Find (dtmId);
            // Only an FDT2 type provider is accepted, and never for an online DTM.
            if (node == null || !(newType is Fdt2TypeInfoProvider) || node.Item.IsOnline)
            {
                return false;
            }

            // Every parent must accept the new type; a node with no parents passes this check.
            return node.Links.All (link => this.ValidateFitDTM (newType, link.Item1));
        }

        public void ReplaceDtm (string dtmId, ITypeInfoProvider newType)
        {
            if (!this.ValidateReplaceDtm (dtmId, newType))
            {
                throw new TopologyValidateException ("The DTM " + dtmId + " can not take this device type.");
            }

            // The cast holds because ValidateReplaceDtm accepted only an Fdt2TypeInfoProvider.
            this.Find (dtmId).Item.ReplaceType ((Fdt2TypeInfoProvider)newType);
            this.m_project.OnDataChanged ();
        }

        /// <summary>
        /// Exports the node with all below it (every root when <paramref name="nodeId"/> is null):
        /// each DTM as its node, with its children in the channels they hang on; with
        /// <paramref name="onlyTopology"/> the nodes carry no data sets. The progress may stop it;
        /// a stopped export ends with no data.
        /// </summary>
        public TopologyImportExport Export (ITopologyExportProgress progress, string nodeId, bool onlyTopology)
        {
            // An unknown node id throws before the progress object is told anything.
            List<DtmTopologyNode> roots = nodeId == null
                ? this.Nodes.Where (node => node.Links.Count == 0).ToList ()
                : new List<DtmTopologyNode> { this.Find (nodeId) ?? throw new TopologyValidateException ("The topology holds no node " + nodeId + ".") };
            var exportData = new TopologyImportExport
            {
                SourceInfo = new SourceInfo { Id = this.m_project.ProjectID, Label = this.m_project.ProjectName },
                DtmNodes = new FdtList<DtmNode> ()
            };
            // ExportStart gets the total node count and can refuse. All stops at the first root
            // whose export returns false, so a stop leaves the rest unexported and makes the
            // result null.
            bool completed = progress.ExportStart (roots.Sum (this.CountBelow)) && roots.All (root => this.ExportNode (progress, root, onlyTopology, exportData.DtmNodes));
            progress.ExportEnd (completed ? exportData : null);
            return completed ? exportData : null;
        }

        /// <summary>
        /// Adds the exported DTMs below the channel of the parent (as roots when
        /// <paramref name="parentNodeId"/> is null), the children of each below it in their
        /// channels; with <paramref name="topologyOnly"/> they start as new instances. A node that
        /// can not be added is reported and left out with its children; the progress may stop it.
        /// </summary>
        public void Import (ITopologyImportProgress2 progress, TopologyImportExport importData, string parentNodeId, string channelId, bool topologyOnly)
        {
            // Null node data is treated as an empty tree.
            List<DtmNode> roots = importData.DtmNodes ?? new FdtList<DtmNode> ();
            // The array is shared through the recursion: index 0 counts nodes done and index 1
            // holds the total to import.
            var count = new [ ] { 0, roots.Sum (CountImported) };
            if (progress.ImportStart (count [ 1 ]))
            {
                // All stops at the first root whose import returns false.
                roots.All (root => this.ImportNode (progress, root, parentNodeId, channelId, topologyOnly, count));
            }

            progress.ImportEnd ();
        }

        internal bool Contains (string nodeId)
        {
            return this.Find (nodeId) != null;
        }

        internal DtmTopologyNode Find (string nodeId)
        {
            lock (this.m_nodes)
            {
                // A linear search that returns null for an unknown id.
                return this.m_nodes.FirstOrDefault (node => node.NodeID == nodeId);
            }
        }

        /// <summary>
        /// The first parent of the node and the channel it hangs on; null for a root.
        /// </summary>
        internal Tuple<string, string> GetParentLink (string nodeId)
        {
            DtmTopologyNode node = this.Find (nodeId);
            // Only the first link is returned, even for a node with several parents.
            return node == null ? null : node.Links.FirstOrDefault ();
        }

        internal IEnumerable<string> GetChildIds (string nodeId)
        {
            DtmTopologyNode node = this.Find (nodeId);
            // Returns a copy, so callers can change the tree while they enumerate the result.
            return node == null ? new string [ 0 ] : node.Children.ToList ();
        }

        /// <summary>
        /// Puts a stored node back, with its links and children as stored.
        /// </summary>
        internal void Restore (DtmListItem item, IEnumerable<Tuple<string, string>> links, IEnumerable<string> children)
        {
            // Stored data is trusted as it stands: no validation, no event and no OnDataChanged
            // call.
            var node = new DtmTopologyNode (this, item);
            node.Links.AddRange (links);
            node.Children.AddRange (children);
            lock (this.m_nodes)
            {
                this.m_nodes.Add (node);
            }
        }

        private int CountBelow (DtmTopologyNode node)
        {
            // Counts the node and everything below it. Example: root R with children A and B, and
            // C below A, gives C = 1, A = 2, B = 1, R = 1 + 2 + 1 = 4. A node reached through two
            // parents is counted once for each path.
            return 1 + node.ChildNodes.Cast<DtmTopologyNode> ().Sum (this.CountBelow);
        }

        private static int CountImported (DtmNode node)
        {
            // Null channel or child lists count as empty, so a leaf counts 1.
            return 1 + (node.ChannelNodes ?? new FdtList<CommunicationChannelNode> ()).Sum (channel => (channel.ChildDtmNodes ?? new FdtList<DtmNode> ()).Sum (CountImported));
        }

        /// <summary>
        /// Adds the node's export to its siblings, each child in its channel's node; a DTM that
        /// can not be started is reported and left out with the nodes below it.
        /// </summary>
        private bool ExportNode (ITopologyExportProgress progress, DtmTopologyNode node, bool onlyTopology, FdtList<DtmNode> siblings)
        {
            Fdt2DtmNode exported;
            try
            {
                // The data set is included unless only the topology is wanted; only
                // RuntimeFrameException is caught here.
                exported = DtmList.Export (node.Item, !onlyTopology);
            }
            catch (RuntimeFrameException exception)
            {
                // The progress object's answer decides whether the export goes on; the failed node
                // and everything below it are left out either way.
                return progress.ExportNodeError (node, node.Item, exception);
            }

            siblings.Add (exported);
            if (!progress.ExportedNode (node, node.Item, exported))
            {
                return false;
            }

            // Each child is written into the exported channel node whose Id equals the channel the
            // child hangs on below this node. A child whose channel is not among the exported
            // channels is not placed.
            return node.ChildNodes.Cast<DtmTopologyNode> ().All (child => exported.ChannelNodes
                .Where (channel => channel.Id == child.GetCommChannelID (node.NodeID))
                .All (channel => this.ExportNode (progress, child, onlyTopology, channel.ChildDtmNodes)));
        }

        /// <summary>
        /// Adds the node after the parent's last child, then its children; <paramref name="count"/>
        /// holds the nodes done and the nodes to import.
        /// </summary>
        private bool ImportNode (ITopologyImportProgress2 progress, DtmNode dtmNode, string parentNodeId, string channelId, bool topologyOnly, int [ ] count)
        {
            IDTMListItem item = null;
            ITopologyNode node;
            try
            {
                item = this.m_project.DtmListImpl.Import (dtmNode, !topologyOnly);
                // Passing the parent's current last child as preSibling appends the node, so
                // imported siblings keep their order.
                node = this.AddDTM (item.DTMID, parentNodeId, channelId, this.GetChildIds (parentNodeId).LastOrDefault (), true);
            }
            catch (RuntimeFrameException exception)
            {
                // A list item that was created but could not enter the tree is removed again, so
                // no item is left without a node.
                if (item != null)
                {
                    this.m_project.DtmListImpl.RemoveDTM (item.DTMID, true);
                }

                // The whole skipped subtree counts as done, so the percentage still reaches 100.
                // Example: a failed node with two descendants adds 3.
                count [ 0 ] += CountImported (dtmNode);
                return progress.ImportNodeError (dtmNode, dtmNode.DtmSystemGuiLabel, this.m_project.DtmListImpl.ReportedType (dtmNode), exception);
            }

            count [ 0 ]++;
            // Integer percentage. Example: 3 done of 8 gives 300 / 8 = 37.
            if (!progress.ImportProgress (count [ 0 ] * 100 / count [ 1 ], dtmNode, item) || !progress.ImportedNode (dtmNode, node, item))
            {
                return false;
            }

            // Children are imported below the new item's id, each in the channel it was exported
            // under.
            return (dtmNode.ChannelNodes ?? new FdtList<CommunicationChannelNode> ()).All (channel =>
                (channel.ChildDtmNodes ?? new FdtList<DtmNode> ()).All (child => this.ImportNode (progress, child, item.DTMID, channel.Id, topologyOnly, count)));
        }

        private bool IsBelow (string nodeId, string ancestorId)
        {
            DtmTopologyNode node = this.Find (nodeId);
            // Follows every parent link upward, so a node below the ancestor through any of its
            // parents counts as below it.
            return node != null && node.Links.Any (link => link.Item1 == ancestorId || this.IsBelow (link.Item1, ancestorId));
        }

        /// <summary>
        /// The parent must have the channel, and the channel must offer a protocol the DTM requires.
        /// </summary>
        private void ValidateChannel (DtmListItem item, DtmTopologyNode parent, string channelId)
        {
            // The parent DTM is opened only to read its channels and is disposed when the check
            // ends.
            using (IDTMProxy parentProxy = parent.Item.OpenDTM ())
            {
                CommChannelInfo channel = parentProxy.CommChannelInfos.FirstOrDefault (info => info.Id == channelId);
                if (channel == null)
                {
                    throw new TopologyValidateException ("The DTM '" + parent.Item.TAG + "' has no channel '" + channelId + "'.");
                }

                // A DTM without type information has no required protocols, so Any finds none and
                // the check throws.
                BusProtocol [ ] required = item.DTMTypeInfo == null ? new BusProtocol [ 0 ] : item.DTMTypeInfo.RequiredProtocols;
                if (!required.Any (protocol => channel.SupportedProtocols.Contains (protocol)))
                {
                    throw new TopologyValidateException ("The channel '" + channel + "' offers no protocol the DTM '" + item.TAG + "' requires.");
                }
            }
        }
    }

    /// <summary>
    /// A node of the topology.
    /// </summary>
    internal sealed class DtmTopologyNode : IDTMTopologyNode
    {
        /// <summary>
        /// Used to resolve the stored parent and child ids into nodes.
        /// </summary>
        private readonly Topology m_topology;

        public DtmTopologyNode (Topology topology, DtmListItem item)
        {
            this.m_topology = topology;
            this.Item = item;
            this.Links = new List<Tuple<string, string>> ();
            this.Children = new List<string> ();
        }

        public string NodeID
        {
            // A node's id is its DTM's id, so each DTM appears at most once in the tree.
            get { return this.Item.DTMID; }
        }

        public IDTMListItem ListItem
        {
            get { return this.Item; }
        }

        public ITopologyNode TopologyNode
        {
            get { return this; }
        }

        public ITopologyNodeCollection ChildNodes
        {
            // Child ids are resolved on every call; ids no longer in the topology are dropped.
            get { return new TopologyNodeCollection (this.Children.Select (this.m_topology.Find).Where (node => node != null)); }
        }

        public ITopologyNodeCollection ParentNodes
        {
            get { return new TopologyNodeCollection (this.Links.Select (link => this.m_topology.Find (link.Item1)).Where (node => node != null)); }
        }

        public ITopologyNodeCollection Parents
        {
            get { return this.ParentNodes; }
        }

        internal DtmListItem Item { get; private set; }

        /// <summary>
        /// Parent node and channel, one pair for each parent.
        /// </summary>
        internal List<Tuple<string, string>> Links { get; private set; }

        /// <summary>
        /// Child node ids in their order.
        /// </summary>
        internal List<string> Children { get; private set; }

        public string GetCommChannelID (string parentNodeId)
        {
            // Uses the first link to that parent; null when the node does not hang below it.
            Tuple<string, string> link = this.Links.FirstOrDefault (candidate => candidate.Item1 == parentNodeId);
            return link == null ? null : link.Item2;
        }

        public string GetCommChannelLabel (string parentNodeId)
        {
            string channelId = this.GetCommChannelID (parentNodeId);
            DtmTopologyNode parent = this.m_topology.Find (parentNodeId);
            if (channelId == null || parent == null)
            {
                return null;
            }

            // Opens the parent DTM to read the channel label and falls back to the channel id when
            // the parent has no such channel.
            using (IDTMProxy parentProxy = parent.Item.OpenDTM ())
            {
                CommChannelInfo channel = parentProxy.CommChannelInfos.FirstOrDefault (info => info.Id == channelId);
                return channel == null ? channelId : channel.Label;
            }
        }

        public ITopologyNodeCollection GetChildrenInChannel (string channelId)
        {
            // Keeps the parent's child order and selects the children whose link to this node uses
            // the given channel.
            return new TopologyNodeCollection (this.Children
                .Select (this.m_topology.Find)
                .Where (child => child != null && child.GetCommChannelID (this.NodeID) == channelId));
        }

        public ITopologyNodeCollection GetSiblingNodes (bool includeSelf, bool sameChannelOnly)
        {
            // A root's siblings are all roots. Otherwise they are the nodes sharing any of this
            // node's parents, optionally on the same channel. Distinct drops nodes that share
            // several of those parents.
            IEnumerable<DtmTopologyNode> siblings = this.Links.Count == 0
                ? this.m_topology.Nodes.Where (node => node.Links.Count == 0)
                : this.Links.SelectMany (link => this.m_topology.Nodes.Where (node => node.Links.Any (other => other.Item1 == link.Item1 && (!sameChannelOnly || other.Item2 == link.Item2))));
            return new TopologyNodeCollection (siblings.Distinct ().Where (node => includeSelf || node != this));
        }

        public int CompareTo (IDTMTopologyNode other)
        {
            // Orders nodes by TAG with the current culture; a null other compares as a null tag.
            return string.Compare (this.ListItem.TAG, other == null ? null : other.ListItem.TAG, StringComparison.CurrentCulture);
        }
    }

    /// <summary>
    /// A snapshot taken when it is built; later changes to the tree do not show in it.
    /// </summary>
    internal sealed class TopologyNodeCollection : ITopologyNodeCollection
    {
        private readonly List<ITopologyNode> m_nodes;

        public TopologyNodeCollection (IEnumerable<DtmTopologyNode> nodes)
        {
            this.m_nodes = nodes.Cast<ITopologyNode> ().ToList ();
        }

        /// <summary>
        /// Returns null when no node has that id.
        /// </summary>
        public ITopologyNode this [ string nodeId ]
        {
            get { return this.m_nodes.FirstOrDefault (node => node.NodeID == nodeId); }
        }

        /// <summary>
        /// Plain list indexing, which throws for an index outside the snapshot.
        /// </summary>
        public ITopologyNode this [ int index ]
        {
            get { return this.m_nodes [ index ]; }
        }

        public bool Contains (string nodeId)
        {
            return this.m_nodes.Any (node => node.NodeID == nodeId);
        }

        public IEnumerator<ITopologyNode> GetEnumerator ()
        {
            return this.m_nodes.GetEnumerator ();
        }

        IEnumerator IEnumerable.GetEnumerator ()
        {
            return this.GetEnumerator ();
        }
    }
}
