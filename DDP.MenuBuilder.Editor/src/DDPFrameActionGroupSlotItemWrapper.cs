/*
 * Shows one XML element, an action group slot item, as a node in a tree view; the wrapper passes
 * null to its base and reads all its data from that element. Create builds the tree node under a
 * given parent, takes its text from the "description" attribute and registers the node under the
 * "guid" attribute with two singleton managers. Destroy drops both registrations before the base
 * teardown. The context menu has one command that selects the nodes registered under the same guid
 * in the other tree view. Create must run before Destroy or the menu command, since both use the
 * node it sets.
 */
using System;
using System.Collections;
using System.Xml;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPFrameActionGroupSlotItemWrapper : DDPWrapper
	{
		#region fields

		/// <summary>
		/// The "guid" attribute of this element is read with no null check by GUID, Create, Destroy
		/// and the click handler, so without it each of them throws a NullReferenceException.
		/// </summary>
		private readonly XmlNode infoNode;

		#endregion fields


		#region properties

		/// <summary>
		/// Gets the GUID of the action group slot item.
		/// </summary>
		[DDPMenuEditorDescription("The GUID of the DesktopObject.")]
		[DDPMenuEditorCategory("Identity")]
		public string GUID
		{
			get
			{
				return this.infoNode.Attributes["guid"].Value;
			}
		}

		#endregion properties


		#region construction/destruction

		public DDPFrameActionGroupSlotItemWrapper(XmlNode node)
			: base(null)
		{
			this.infoNode = node;
		}

		#endregion construction/destruction
	
		#region methodes

		public override void Create(TreeNode parentNode)
		{
			this.node = new DDPMenuEditorTreeNode();

			// Without a "description" attribute the node keeps its default text.
			if (this.infoNode.Attributes["description"] != null)
			{
				this.node.Text = this.infoNode.Attributes["description"].Value;
			}

			// Tag points back to the wrapper, so code that holds only the tree node, such as the
			// manager's selection loops, can reach it.
			this.node.Tag = this;
			// After the node is attached, the guid is registered twice: with the slot item GUID
			// manager, and with the node manager that the click handler later searches.
			parentNode.Nodes.Add(this.node);

			// register
			DDPActionGroupSlotItemGUIDManager.GetInstance().RegisterAvailableGUID(this.infoNode.Attributes["guid"].Value, this.node);

			// register for other related nodes
			DDPMenuEditorNodeManager.GetInstance().RegisterNode(this.node, this.infoNode.Attributes["guid"].Value);
		}

		/// <summary>
		/// Shows the context menu if not more than one node is selected.
		/// </summary>
		public override void ShowContextMenu()
		{
			// only one node should be selected
			if (DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.SelectedNodes.Count > 1)
			{
				return;
			}

			base.ShowContextMenu ();
		}

		/// <summary>
		/// The menu and its single action come from the shared desktop object pool and are also
		/// added to the pool's collections; the action is not customizable, takes its text from the
		/// "SelectRelatedNodes" resource token and is bound to selectRelatedNodes_Click.
		/// </summary>
		public override void CreateContextMenu()
		{
			DesktopObjectPool desktopObjectPool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;

			// add a top menu
			this.contextMenu = desktopObjectPool.NewContextMenu();
			desktopObjectPool.ContextMenus.Add(this.contextMenu);
		
			// select related nodes
			CommandAction action = desktopObjectPool.NewCommandAction();
			action.Text.Token = "SelectRelatedNodes";
			action.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);
			action.IsCustomizable = false;
			desktopObjectPool.Actions.Add(action);
			action.Click += new EventHandler(this.selectRelatedNodes_Click);

			ActionViewItem item = desktopObjectPool.NewActionViewItem();
			item.ActionReference.SetByObject(action);
			this.contextMenu.SubItems.Add(item);
		}

		public override void Destroy()
		{
			// unregister
			DDPActionGroupSlotItemGUIDManager.GetInstance().UnRegisterAvailableGUID(this.infoNode.Attributes["guid"].Value);

			// unregister related nodes
			DDPMenuEditorNodeManager.GetInstance().UnRegisterNode(this.node);

			// Both registrations made in Create are dropped before the base teardown runs.
			base.Destroy();
		}
	

		#endregion methodes


		#region Event Routines


		#region Context menu

		private void selectRelatedNodes_Click(object sender, EventArgs args)
		{
			ArrayList relatedNodes = DDPMenuEditorNodeManager.GetInstance().GetRelatedNodes(this.node, this.infoNode.Attributes["guid"].Value);
			// The menu tree view's selection is replaced only when a match is found, so an empty
			// result leaves the current selection as it is.
			if (relatedNodes.Count > 0)
			{
				DDPMenuEditorUIManager.GetInstance().MenuTreeView.SelectedNodes = relatedNodes;
			}
		}

		#endregion Context menu


		#endregion Event Routines
	}
}
