/*
 * Wraps an action category for the menu editor tree. It builds the category's node, labelled with
 * the category's description text, and nests under it a wrapper for every action in the same pool
 * whose category reference is this category. The node label follows later changes to the
 * description through a resource-change event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Resources;

using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPActionCategoryWrapper :  DDPWrapper
	{
		[DDPMenuEditorCategory("Identity")]
		[DDPMenuEditorDescription("The GUID of the DesktopObject.")]
		public string GUID
		{
			get 
			{
				return wrappedObject.GUID;
			}
		}

		[DDPMenuEditorCategory("Identity")]
		[DDPMenuEditorDescription("The Name of the DesktopObject")]
		public string Name
		{
			get 
			{
				return wrappedObject.Name;
			}
		}

		public DDPActionCategoryWrapper(ActionCategory wrappedActionCategory) : base(wrappedActionCategory)
		{

		}
		
		public override void Create(TreeNode parentNode)
		{
			ActionCategory category = wrappedObject as ActionCategory;
			node = new DDPMenuEditorTreeNode(category.Description.Text);
			// Subscribed so that renaming the description relabels the node without rebuilding the
			// tree.
			category.Description.ResourceItemChanged += new ResourceItemChangedEventHandler(Description_ResourceItemChanged);

			node.Tag = this;

			DesktopObjectPool pool = category.AttachedDesktopObjectPool;

			for(int i = 0 ; i < pool.Actions.Count ; i++)
			{
				Action action = pool.Actions[i];
								
				// Actions with no category reference are skipped; matching is by object identity,
				// not by GUID.
				if(action.ActionCategory.Reference != null && action.ActionCategory.Reference == wrappedObject)
				{
					DDPWrapper actionWrapper = DDPWrapperManager.GetInstance().CreateWrapperForType(action, false);
					actionWrapper.Parent = this;
					actionWrapper.Create(node);
					childWrappers.Add(actionWrapper);
				}
			}
			
			// The node is attached only after all its child nodes are created.
			parentNode.Nodes.Add(node);
		}

		private void Description_ResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			this.node.Text = ((ResourceString)sender).Text;
		}
	}
}
