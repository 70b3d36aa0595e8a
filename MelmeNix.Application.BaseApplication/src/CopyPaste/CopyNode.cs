/*
 * Holds a serializable snapshot of one DTM node (its exported DtmNode, its tag and, if requested,
 * its communication channel to its single parent) together with child snapshots. PasteNode counts
 * the tree, imports and adds the root, then adds descendants depth first. One nodeIndex is shared
 * by ref through the whole tree, so each added node reports its overall percentage through
 * Progress. A child's Progress events are re-raised by its parent while that child is pasted. If
 * adding descendants throws, the pasted subtree is removed child-first and the exception is
 * rethrown.
 */
using System;
using System.Linq;

using Fdt.Frame.ImportExport;

using MelmeNix.Application.Resources;
using MelmeNix.Runtime;

namespace MelmeNix.Application.CopyPaste
{
	/// <summary>
	/// Class to be used by CutCopy and PasteCopy and and NOT to be used by other Devices
	/// </summary>
	[Serializable]
	public class CopyNode
	{
        /// <summary>
        /// Child snapshots that AddAllDescendants pastes below this node; the constructor creates
        /// it empty.
        /// </summary>
        protected CopyNodeCollection m_children;
        protected string m_tagName;
		#region Constructors 

		/// <summary>
		/// Initializes a new instance of the <see cref="CopyNode"/> class by exporting the given node.
		/// </summary>
		/// <param name="saveChannelId">Whether the communication channel to the parent is stored.</param>
		/// <param name="dtmList">The DTM list containing the node.</param>
		/// <param name="topologyNode">The topology node to copy.</param>
		public CopyNode(bool saveChannelId, IDTMList dtmList, IDTMTopologyNode topologyNode)
		{
			ChannelId = null;
            m_children = new CopyNodeCollection();
            m_tagName = null;

			string nodeID = topologyNode.NodeID;
			IDTMListItem dtmItem = dtmList[nodeID];

			m_tagName = dtmItem.TAG;

			// Export The DTM
			this.DtmNode = dtmList.ExportDTM(nodeID);

			// Add the CommChannel
			if(saveChannelId)
			{
				// No parent leaves ChannelId null; more than one parent throws, because only one
				// channel can be stored.
				ITopologyNodeCollection parentNodes = topologyNode.ParentNodes;
				int count = parentNodes.Count();
				if(count>0)
				{
					if(count>1)
					{
                        throw new ApplicationException(TokenBundle.ResourceManager.GetString("MultipleParent_Text_Error"));
					}
					else
					{
						ITopologyNode parent = parentNodes[0];
						string parentId = parent.NodeID;
						// The channel id of the connection between the parent and this node.
						ChannelId = topologyNode.GetCommChannelID(parentId);
					}
				}
			}
		}

		#endregion Constructors 

		#region Public Properties

		public DtmNode DtmNode
		{
			get;
			set;
		}

		public string ChannelId
		{
			get;
			set;
		}

		public CopyNodeCollection Children
		{
			get
			{
				return m_children;
			}
		}

		#endregion Public Properties

		#region Public Methods
	
		/// <summary>
		/// Recurses into the children before removing the node itself, so each subtree is removed
		/// from the leaves upward.
		/// </summary>
		internal void RemovePastedNode(IFrameProject frameProject, 
															  ITopologyNode node, 
															  ITopologyNode parentNode)
		{
			ITopologyNodeCollection childNodes = node.ChildNodes;
			foreach(ITopologyNode childNode in childNodes)
			{
				RemovePastedNode(frameProject, childNode, node);
			}

			RemoveSingleNode(frameProject, node, parentNode);
		}

		public ITopologyNode PasteNode(IFrameProject frameProject,
									   ITopologyNode destinationNode,
									   string channelId)
		{
			// The stored channel is replaced by the caller's channel, and this change stays on the
			// snapshot after the paste.
			this.ChannelId = channelId;

			// Example: a root with two children, one of which has one child, gives 4, so the four
			// add steps report 25, 50, 75 and 100.
			int totalNodes = GetTotalNodes();
			int nodeIndex = 0;

			FireInitialPasteProgressEvent();

			ITopologyNode pastedNode = AddNodeToListAndTopology(frameProject,
																totalNodes,
																destinationNode,
																ref nodeIndex);
			// When the root cannot be added, AddNodeToListAndTopology has already removed its
			// imported DTM, so nothing is left to roll back.
			if (pastedNode == null)
			{
				return null;
			}
			try
			{
				AddAllDescendants(frameProject,
								  totalNodes,
								  pastedNode,
								  ref nodeIndex);
			}
			catch (Exception)
			{
				// Rollback removes the root and everything pasted below it before the exception
				// continues to the caller.
				RemovePastedNode(frameProject, pastedNode, destinationNode);
				throw;
			}

			return pastedNode;
		}

		/// <summary>
		/// Returns false when the project has no topology; otherwise the topology decides whether
		/// this DTM type fits under the destination, with a null destination passed as a null id.
		/// </summary>
		public bool ValidatePaste(IFrameProject frameProject, ITopologyNode destinationNode)
		{
			bool isValid = false;

			ITopology topology = frameProject.Topology;
			if(topology != null)
			{
				string destinationId = null;
				if(destinationNode != null)
				{
					destinationId = destinationNode.NodeID;
				}
				ITypeInfoProvider typeInfoProvider = frameProject.DTMs.GetTypeInfoProvider(this.DtmNode);
				isValid = topology.ValidateFitDTM(typeInfoProvider, destinationId);
			}

			return isValid;
		}

		#endregion Public Methods

		#region Events

		public event ProgressEventHandler Progress;

		#endregion Events

		#region Private Methods
		private void AddAllDescendants(IFrameProject frameProject, 
											  int totalNodes,
											  ITopologyNode parentNode,
											  ref int nodeIndex)
		{
            // Each child's Progress is forwarded through this node while the child and its subtree
            // are pasted, so subscribers of the root see every step.
            foreach (CopyNode child in m_children)
			{
				child.Progress +=new ProgressEventHandler (child_Progress);
				ITopologyNode childNode = child.AddNodeToListAndTopology(frameProject,
																							totalNodes,
																							parentNode,
																							ref nodeIndex);
				// A child that could not be added has its descendants skipped.
				if (childNode != null)
				{
					child.AddAllDescendants(frameProject, 
													totalNodes,
													childNode,
													ref nodeIndex);
				}
				child.Progress -=new ProgressEventHandler (child_Progress);
			}
		}

		private ITopologyNode AddNodeToListAndTopology(IFrameProject frameProject, 
																	  int totalNodes,
																	  ITopologyNode parentNode,
																	  ref int nodeIndex)
		{
			ITopologyNode retVal = null;
			// Incremented before the import, so the first node reports index 1.
			nodeIndex ++;

			IDTMList dtmList = frameProject.DTMs;
			IDTMListItem dtmListItem = dtmList.ImportDTM(this.DtmNode);

			try
			{
				ITopology topology = frameProject.Topology;

				string parentId = null;
				if(parentNode != null)
				{
					parentId = parentNode.NodeID;
				}
				string dtmId = dtmListItem.DTMID;
				retVal = topology.AddDTM(dtmId,
										 parentId,
										 this.ChannelId,
										 DTMAddActionEnum.Paste);
			}
			finally
			{
				// When AddDTM returns null or throws, the imported DTM is taken out of the DTM
				// list again so the list and topology stay in step; the null item then gives an
				// empty progress message.
				if (retVal == null)
				{
					dtmList.RemoveDTM(dtmListItem.DTMID, true);
					dtmListItem = null;
				}
			}

			// Only reached when AddDTM did not throw; a thrown exception propagates with no
			// progress event.
			FireProgressEvent(dtmListItem, 
							  nodeIndex,
							  totalNodes);

			return retVal;
		}

		private void FireInitialPasteProgressEvent()
		{
            // The first event reports 0 percent with the localized start message.
            string strProgress = TokenBundle.ResourceManager.GetString("Copy_Text_InitialProgressMessage");
			ProgressEventArgs progressEventArgs = new ProgressEventArgs(ProgressEventArgs.ProgressType.Text,
																		0,
																		strProgress,
																		true);
			if (Progress != null) 
			{
				Progress(this,progressEventArgs);
			}
		}

	
		private void FireProgressEvent(IDTMListItem dtmItem,
										int element, 
										int numberElements)
		{
			// Percent is rounded up: node 1 of 3 gives 33.33, reported as 34.
			double up = element;
			double down = numberElements;
			double result = (up/down) * 100;
			int progress = (int)Math.Ceiling(result);

            string progressMessage = TokenBundle.ResourceManager.GetString("Copy_Text_PasteProgressMessage"); 

			string strProgress = string.Empty;
			if(dtmItem != null)
			{
				// The tag is placed into the localized message template.
				strProgress = string.Format(progressMessage, dtmItem.TAG);
			}

			ProgressEventArgs progressEventArgs = new ProgressEventArgs(ProgressEventArgs.ProgressType.Text,
				progress,
				strProgress,
				true);

			if (this.Progress != null) 
			{
				this.Progress(this,progressEventArgs);
			}
		}

		/// <summary>
		/// Counts this node plus all descendants recursively; a snapshot with no children counts 1.
		/// </summary>
		protected int GetTotalNodes()
		{
			int total = 1;

			foreach (CopyNode child in m_children)
			{
				int totalChild = child.GetTotalNodes();
				total = total + totalChild;
			}

			return total;
		}

		/// <summary>
		/// Removes the node from the topology, then from the DTM list; each step has its own try,
		/// so the second is still attempted when the first fails, and both failures are ignored.
		/// </summary>
		protected void RemoveSingleNode(IFrameProject frameProject, 
												ITopologyNode node, 
												ITopologyNode parentNode)
		{
			ITopology topology = frameProject.Topology;

			string parentId = null;
			if(parentNode != null)
			{
				parentId = parentNode.NodeID;
			}
			string nodeId = node.NodeID;

			try
			{
                // Remove the Dtm of the Topology
                topology.RemoveDTM(nodeId, parentId, true, true);
			}
			catch 
			{
			}

			IDTMList dtmList = frameProject.DTMs;
			try
			{
                // Remove the Dtm of the DTM-List
                dtmList.RemoveDTM(nodeId, true);
            }
			catch 
			{
			}

		}

		/// <summary>
		/// Re-raises with the original sender, which is the child whose paste step raised the
		/// event.
		/// </summary>
		private void child_Progress(object sender, ProgressEventArgs args)
		{
			if (this.Progress != null)
			{
				this.Progress(sender, args);
			}
		}
		#endregion Private Methods

	}
}
