/*
 * Copies the active node's topology to the clipboard service. A node without children is copied
 * directly through the export manager. For a node with children, PrepareExecute mirrors the
 * topology in a WinForms TreeView with every node checked. InvolveClipboard then walks that tree
 * depth first, turning checked nodes into CopyNode objects whose DtmNodes are linked through the
 * matching communication channel of their parent, and reports progress for each tree node. The
 * resulting root DtmNode becomes the clipboard data.
 */
using System.ComponentModel.Composition;
using System.Linq;

using Fdt.Frame.ImportExport;

using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Application.CopyPaste;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Resources;
using MelmeNix.Runtime;
using System.Windows.Forms;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExtendedCopyAction : ClipboardProgressAction
    {
        private ImageList _dtmImageList = null;
        private IClipboardUtility _clipboardUtility;

        /// <summary>
        /// Built in PrepareExecute and cleared once InvolveClipboard has processed it, so each copy
        /// starts from a fresh tree.
        /// </summary>
        private TreeView _copyTopologyTreeView = null;

        [ImportingConstructor]
        public ExtendedCopyAction(IClipboardUtility clipboardUtility)
            : base(TokenBundle.CopyTopology_Text_Title, string.Empty)
        {
            _clipboardUtility = clipboardUtility;
        }

        #region Overrides

        /// <summary>
        /// Allows the copy only in a project node context, on a writable project, with an active
        /// node that is not busy, while the project service is not busy either.
        /// </summary>
        protected override bool Validate()
        {
            var projects = ProjectService;

            if (!projects.IsValidOperationContext(OperationContextEnum.ProjectNode))
            {
                return false;
            }

            if (projects.IsReadonly)
            {
                return false;
            }

            var node = projects.ActiveNode;
            return (node != null) && !IsBusy(node) && !projects.Busy;
        }

        protected override void InvolveClipboard()
        {
            var projects = ProjectService;
            var node = projects.ActiveNode;

            var children = node.TopologyNode.ChildNodes;
            var nChildren = children.Count();

            // A childless node is copied directly; any other node needs the tree built in
            // PrepareExecute.
            if (nChildren == 0)
            {
                ClipboardService.Data = ProjectService.ExportManager.CopyToClipboard(node);
                return;
            }

            DtmNode dtmNode = this.ProcessSelectedNodes(_copyTopologyTreeView);
            _copyTopologyTreeView = null;

            this.ClipboardService.Data = dtmNode;
        }

        protected override void NotifyUser()
        {
            string failString = TokenBundle.Copy_Error_CantCopyToClipboard;
            _messageBoxService.Show(failString);
        }

        /// <summary>
        /// Runs the base validation first. A childless node is copied here already and false is
        /// returned, so the tree is not built. Otherwise the tree view holds one root tree node for
        /// the active node with its whole subtree below it.
        /// </summary>
        protected override bool PrepareExecute()
        {
            if (!base.PrepareExecute())
            {
                return false;
            }

            var projects = ProjectService;
            var node = projects.ActiveNode;

            var children = node.TopologyNode.ChildNodes;
            var nChildren = children.Count();

            if (nChildren == 0)
            {
                ClipboardService.Data = projects.ExportManager.CopyToClipboard(node);
                return false;
            }

            _copyTopologyTreeView = new TreeView();
            _copyTopologyTreeView.Nodes.Clear();

            _dtmImageList = new ImageList();
            _dtmImageList.Images.Clear();

            ITopologyNode topology = node.TopologyNode;
            TreeNode treenode = this.CreateTreeNodeForTopologyNode(topology);
            this.BuildSubTopology(topology, treenode);

            _copyTopologyTreeView.Nodes.Add(treenode);

            return true;
        }

        #endregion

        /// <summary>
        /// Expects the tree from PrepareExecute with the active node at Nodes[0]. numberNodes
        /// counts every tree node, including the root. Progress starts at 0 and nodeIndex at 1
        /// because the root is handled here. Returns null, without the final progress event, when
        /// no frame project or DTM list exists.
        /// </summary>
        protected DtmNode ProcessSelectedNodes(TreeView treeview)
        {
            int numberNodes = treeview.GetNodeCount(true);
            TreeNode arootTreeNode = treeview.Nodes[0];

            this.FireProgressEvent(0, numberNodes, arootTreeNode.Text);

            IDTMTopologyNode rootTopNode = (IDTMTopologyNode)arootTreeNode.Tag;

            if (ProjectService.FrameProject != null && ProjectService.FrameProject.DTMs != null)
            {
                CopyNode arootCopyNode = new CopyNode(false, ProjectService.FrameProject.DTMs, rootTopNode);
                int nodeIndex = 1;
                this.BuildCopyNodeTopology(arootCopyNode, numberNodes, arootTreeNode, ref nodeIndex);
                this.FireFinalProgressEvent();
                return arootCopyNode.DtmNode;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up the DTM list item by the topology node ID to get the project node label. The
        /// tree node keeps the topology node in Tag and starts checked. Returns null when no frame
        /// project or DTM list exists.
        /// </summary>
        private TreeNode CreateTreeNodeForTopologyNode(ITopologyNode topologyNode)
        {
            string dtmId = topologyNode.NodeID;
            if (ProjectService.FrameProject != null && ProjectService.FrameProject.DTMs != null)
            {
                IDTMListItem listItem = ProjectService.FrameProject.DTMs[dtmId];

                IProjectNode projectNode = ProjectService.GetProjectNode(listItem.DTMID);
                string nodeLabel = LabelFormatter.GetLabel(projectNode);

                // now create the tree node for the topology node
                TreeNode treenode = new TreeNode(nodeLabel, -1, -1);
                treenode.Tag = topologyNode;
                treenode.Checked = true;
                return treenode;
            }
            else
            {
                return null;
            }
        }


        // This method has an incompatible assumption! It assumes that one childnode corresponds one communicationchannelnode
        // which should be avoided by all means as this assumption isn't covered at all in the FDT specification.
        private void BuildSubTopology(ITopologyNode topologyNode, TreeNode treeNode)
        {
            // Depth first: each child's tree node is attached before that child's own children are
            // added.
            var childNodes = topologyNode.ChildNodes;

            foreach (ITopologyNode childTopologyNode in childNodes)
            {
                TreeNode childTreeNode = this.CreateTreeNodeForTopologyNode(childTopologyNode);
                treeNode.Nodes.Add(childTreeNode);
                BuildSubTopology(childTopologyNode, childTreeNode);
            }
        }

        /// <summary>
        /// Rounds up: element 1 of 3 nodes gives 33.33 and reports 34 percent. A null label sends a
        /// null message.
        /// </summary>
        private void FireProgressEvent(int element, int numberElements, string nodeLabel)
        {
            double current = element;
            double numberOfElements = numberElements;

            double progress = (current / numberOfElements) * 100.0;

            int percent = (int)System.Math.Ceiling(progress);

            string msg = null;
            if (nodeLabel != null)
            {
                msg = string.Format(TokenBundle.CopyTopology_Text_ProgressMessage, nodeLabel);
            }

            Progress(TokenBundle.CopyTopology_Text_Title, percent, msg);
        }

        private void FireFinalProgressEvent()
        {
            Progress(TokenBundle.CopyTopology_Text_Title, 100, TokenBundle.CopyTopology_Text_FinalProgressMessage);
        }

        /// <summary>
        /// nodeIndex is shared by reference across the recursion, so progress keeps counting over
        /// the whole tree. It is incremented for every visited tree node, checked or not, but the
        /// children of an unchecked node are never visited.
        /// </summary>
        private void BuildCopyNodeTopology(CopyNode rootCopyNode, int numberNodes, TreeNode rootTreeNode, ref int nodeIndex)
        {
            var treeNodeCollection = rootTreeNode.Nodes;

            foreach (TreeNode treenode in treeNodeCollection)
            {
                this.FireProgressEvent(nodeIndex, numberNodes, treenode.Text);

                if (treenode.Checked)
                {
                    IDTMTopologyNode topologyNode = (IDTMTopologyNode)treenode.Tag;
                    if ((ProjectService.FrameProject != null) && (ProjectService.FrameProject.DTMs != null))
                    {
                        CopyNode copyNode = new CopyNode(true, ProjectService.FrameProject.DTMs, topologyNode);

                        
                        // Workaround: 
                        // This code fragment is needed to link a layered CommunicationChannelNode-DtmNode chain.
                        // Shouldn't be, though required by FDT3 Clipboard Serialization.

                        // take the first node, which is the dtm node we just created
                        DtmNode dtmNode = copyNode.DtmNode;

                        // the new dtm node is attached to the channel node of the parent copy node whose id
                        // matches the channel id of the new copy node.
                        string channelId = copyNode.ChannelId;
                        // First throws InvalidOperationException when no channel node of the
                        // parent has the matching channel id.
                        CommunicationChannelNode channelNode =
                           rootCopyNode.DtmNode.ChannelNodes.First(
                              channelNode1 => (channelNode1.Id == channelId)
                              );

                        // The child list is created on first use.
                        if (channelNode.ChildDtmNodes == null)
                        {
                            channelNode.ChildDtmNodes = new Fdt.FdtList<Fdt.Frame.ImportExport.DtmNode>();
                        }
                        
                        channelNode.ChildDtmNodes.Add(dtmNode);

                        // Recursing with copyNode as the new parent links the grandchildren to
                        // copyNode's own channels.
                        this.BuildCopyNodeTopology(copyNode, numberNodes, treenode, ref nodeIndex);

                        rootCopyNode.Children.Add(copyNode);
                    }
                }
                nodeIndex ++;
            }
        }
    }
}
