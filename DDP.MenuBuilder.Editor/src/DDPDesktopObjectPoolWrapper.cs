using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopServices.ModalFormManager;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// Wraps one DesktopObjectPool as a tree node with Actions and ActionGroupSlotItems subtrees;
	/// the four node fields below are only set once Create has run.
	/// </summary>
	public class DDPDesktopObjectPoolWrapper : DDPWrapper
	{
		private DDPMenuEditorTreeNode actionsNode;
		private DDPMenuEditorTreeNode slotItemsNode;
		private DDPMenuEditorTreeNode referencedSlotsNode;
		private DDPMenuEditorTreeNode createdSlotsNode;
		
		/// <summary>
		/// Last definition passed to SetDesktopObjectPoolDefinition; null until that is called.
		/// </summary>
		private string currentDefinition;
		#region Properties
		//The GUID for the pool.
		[DDPMenuEditorCategory("Identity")]
		[DDPMenuEditorDescription("The GUID of the DesktopObjectPool.")]
		public string GUID
		{
			get
			{
				return wrappedObject.GUID;
			}
		}
		
		//The name for the relevant pool.
		[DDPMenuEditorDescription("The Name of the DesktopObjectPool.")]
		[DDPMenuEditorCategory("Identity")]
		public string Name
		{   
			get
			{
				return wrappedObject.Name;
			}
		}
		
		[Browsable(false)]
		public string CurrentDefinition
		{
			get
			{
				return currentDefinition;
			}
		}
		
		#endregion
		public DDPDesktopObjectPoolWrapper(DesktopObjectPool wrappedPool)
			: base(wrappedPool)
		{
		}
		
		//All drag/drop operations on DesktopObjectPools are currenlty disabled.
		public override bool CanAccept(ArrayList nodes)
		{
			
			return false;
		}
		
		//Creates the wrapper.
		public override void Create(TreeNode parentNode)
		{
			// The pool's GUID is the node text, and the same GUID is the key the node is
			// registered under further down.
			node = new DDPMenuEditorTreeNode(wrappedObject.GUID);
			node.Tag = this;
			parentNode.Nodes.Add(node);
			
			actionsNode = new DDPMenuEditorTreeNode("Actions");
			actionsNode.SelfLocalizing = true;
			node.Nodes.Add(actionsNode);
			
			slotItemsNode = new DDPMenuEditorTreeNode("ActionGroupSlotItems");
			slotItemsNode.SelfLocalizing = true;
			node.Nodes.Add(slotItemsNode);
			
			// Referenced and Created slot nodes hang under slotItemsNode, so they must be built
			// after it is added and before CreateChildWrappers fills them.
			referencedSlotsNode = new DDPMenuEditorTreeNode("Referenced SlotItems");
			referencedSlotsNode.SelfLocalizing = true;
			slotItemsNode.Nodes.Add(referencedSlotsNode);
			
			createdSlotsNode = new DDPMenuEditorTreeNode("Created SlotItems");
			createdSlotsNode.SelfLocalizing = true;
			slotItemsNode.Nodes.Add(createdSlotsNode);
			
			//Create wrappers for ActionGroups, and make them children of this pool wrapper.
			//Create wrappers for Actions, and make them children of this pool wrapper.
			CreateChildWrappers();
			
			// Registration and highlighting come last, after every child wrapper and node exists.
			DDPMenuEditorNodeManager.GetInstance().RegisterNode(node,wrappedObject.GUID);
			
			DDPDesktopObjectPoolVersionManager.GetInstance().HighlightDifferences(wrappedObject as DesktopObjectPool);
		}
		
		//Destroys the wrapper.
		public override void Destroy()
		{
			IDesktopObjectPoolManager poolMgr = ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
			if(poolMgr != null)
			{
				// The pool is destroyed before the node is unregistered and the base teardown
				// runs.
				poolMgr.DestroyDesktopObjectPool(wrappedObject as DesktopObjectPool);
			}
			
			DDPMenuEditorNodeManager.GetInstance().UnRegisterNode(node);
			base.Destroy();
		}
		
		//This function allows Wrapper objects to be able to tell if they are different from the version loaded by the version manager. If they are different, this function returns a string containing an overrides section.
		public override string GetOverrideInfo()
		{
			StringBuilder overridesInfo = new StringBuilder();
			
			overridesInfo.Append("<DesktopObjectPool guid='"+GUID+"'>");
			
			StringBuilder actionsInfo = new StringBuilder();
			StringBuilder actionGroupsInfo = new StringBuilder();
			
			actionsInfo.Append("<Actions>");
			actionGroupsInfo.Append("<ActionGroups>");
			// Children are split by type: Action wrapper subclasses go under Actions, all other
			// children (group, category and slot wrappers) under ActionGroups. With no children
			// both sections are written empty.
			for(int i=0; i<childWrappers.Count;++i)
			{
				// IsSubclassOf is false for DDPActionWrapper itself, so a child of exactly that
				// type would go under ActionGroups.
				if(childWrappers[i].GetType().IsSubclassOf(typeof(DDPActionWrapper)))
					actionsInfo.Append(childWrappers[i].GetOverrideInfo());
				else actionGroupsInfo.Append(childWrappers[i].GetOverrideInfo());
			}
			actionsInfo.Append("</Actions>");
			actionGroupsInfo.Append("</ActionGroups>");
			
			overridesInfo.Append(actionsInfo.ToString());
			overridesInfo.Append(actionGroupsInfo.ToString());
			
			overridesInfo.Append("</DesktopObjectPool>");
			
			return overridesInfo.ToString();
		}
		
		//This function is like GetInnerXmlString, but returns a properly formatted <Overrides> section with <Invalid> tags. This method needs to be overridden properly in child wrappers before it will work. Invalid overrides are overrides that do not currently exist in the DesktopObjectPool, but were marked as dirty when they were deleted.
		public override string GetInvalidOverrideInfo()
		{
			StringBuilder overridesInfo = new StringBuilder();
			
			overridesInfo.Append("<DesktopObjectPool guid='"+GUID+"'>");
			
			StringBuilder actionsInfo = new StringBuilder();
			StringBuilder actionGroupsInfo = new StringBuilder();
			
			actionsInfo.Append("<Actions>");
			actionGroupsInfo.Append("<ActionGroups>");
			// Same split as GetOverrideInfo, so both outputs share the pool, Actions, ActionGroups
			// layout.
			for(int i=0; i<childWrappers.Count;++i)
			{
				if(childWrappers[i].GetType().IsSubclassOf(typeof(DDPActionWrapper)))
					actionsInfo.Append(childWrappers[i].GetInvalidOverrideInfo());
				else actionGroupsInfo.Append(childWrappers[i].GetInvalidOverrideInfo());
			}
			actionsInfo.Append("</Actions>");
			actionGroupsInfo.Append("</ActionGroups>");
			
			overridesInfo.Append(actionsInfo.ToString());
			overridesInfo.Append(actionGroupsInfo.ToString());
			
			overridesInfo.Append("</DesktopObjectPool>");
			
			return overridesInfo.ToString();
		}
		
		//Recursively activates all child wrappers.
		public override void Activate()
		{
			for(int i=0;i<childWrappers.Count;++i)
				childWrappers[i].Activate();
		}
		
		//Recursively deactivates all child wrappers.
		public override void Deactivate()
		{
			for(int i=0;i<childWrappers.Count;++i)
				childWrappers[i].Deactivate();
		}
		
		//Returns true if any child wrapper is dirty.
		public override bool IsDirty()
		{
			// Stops at the first dirty child; with no children the pool is never dirty.
			for(int i=0;i<childWrappers.Count;++i)
			{
				if(childWrappers[i].IsDirty())
					return true;
			}
			return false;
		}
		
		//Recursively undirties all child wrappers.
		public override void ClearDirty()
		{
			for(int i=0;i<childWrappers.Count;++i)
			{
				childWrappers[i].ClearDirty();
			}
		}
		//Sets the desktopobjectpool definition to the definition supplied in the argument. This value will be serialized.
		public void SetDesktopObjectPoolDefinition(string definition)
		{
			// Stored before loading, so CurrentDefinition holds the new text even if LoadXml
			// throws.
			currentDefinition = definition;
			
			// Runs with an empty body if the wrapped object is not a DesktopObjectPool, and pool
			// would be null for the calls below.
			DesktopObjectPool pool = wrappedObject as DesktopObjectPool;
			
			//Load the new xml into the pool.
			pool.LoadXml(definition);
			
			//Clear the majority of the pool object before recreating it with the new configuration.
			pool.BoundProperties.Clear();
			// Everything except actions, action groups and categories is cleared before the pool
			// is re-registered, so the manager builds those parts again from the new
			// configuration.
			pool.ContextMenus.Clear();
			pool.Contexts.Clear();
			pool.DocumentWindows.Clear();
			pool.HostedControlDescriptions.Clear();
			pool.Menubars.Clear();
			pool.ModalFormCollection.Clear();
			pool.StatusbarPanels.Clear();
			pool.Statusbars.Clear();
			pool.Toolbars.Clear();
			pool.ToolWindows.Clear();
			pool.UserFriendlyNames.Clear();
			// Removed back to front so each RemoveAt leaves the indices still to visit unchanged.
			for(int i=pool.UserObjects.Count-1; i>=0; --i)
				pool.UserObjects.RemoveAt(i);
			
			IDesktopObjectPoolManager poolMgr = ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
			if(poolMgr != null)
			{
				// Without the pool manager service the pool stays cleared and is not rebuilt.
				poolMgr.CreateDesktopObjectPool(pool);
			}
		}
		
		private void CreateChildWrappers()
		{
			DesktopObjectPool pool = wrappedObject as DesktopObjectPool;
			
			//Make wrappers for actiongroups
			for(int i = 0; i< pool.ActionGroups.Count; ++i)
			{
				ActionGroup ag = pool.ActionGroups[i];
				// Groups are wrapped first so their nested slot items land under createdSlotsNode
				// before any action is wrapped.
				DDPWrapper newWrapper = DDPWrapperManager.GetInstance().CreateWrapperForType(ag,false);
				newWrapper.Parent = this;
				newWrapper.Create(referencedSlotsNode);
				childWrappers.Add(newWrapper);
				CreateDescendantWrappers(ag);
			}
			
			//Make wrappers for action categories, and update the ActionBrowserGUI with these categories.
			for(int i = 0; i < pool.ActionCategories.Count; ++i)
			{
				ActionCategory ac = pool.ActionCategories[i];
				DDPWrapper newWrapper = DDPWrapperManager.GetInstance().CreateWrapperForType(ac,false);
				newWrapper.Parent = this;
				// Categories attach to the first root of the shared actions tree view, not to this
				// pool's node, so that tree must already have a root.
				newWrapper.Create(DDPMenuEditorUIManager.GetInstance().ActionsTreeView.Nodes[0]);
				childWrappers.Add(newWrapper);
			}
			
			//Make wrappers for Actions under this DesktopObjectPool.
			for(int i = 0; i< pool.Actions.Count; ++i)
			{
				Action action = pool.Actions[i];
				DDPWrapper newWrapper = DDPWrapperManager.GetInstance().CreateWrapperForType(action,false);
				newWrapper.Parent = this;
				newWrapper.Create(actionsNode);
				childWrappers.Add(newWrapper);
			}
			//If we actually added any action categories, enable the root node of the actions tree.
			if(pool.ActionCategories.Count > 0)
				((DDPMenuEditorTreeNode)DDPMenuEditorUIManager.GetInstance().ActionsTreeView.Nodes[0]).Enabled = true;
		}
		
		/// <summary>
		/// This function recursively applies wrappers to ActionGroupSlotItems and ActionSubListItems.
		/// </summary>
		/// <param name="parent">The ActionGroup or ActionSubListItem whose sub items are wrapped.</param>
		private void CreateDescendantWrappers(DesktopObject parent)
		{
			ActionGroupItemList subItems;
			// Any parent that is not an ActionGroup subclass is cast to ActionSubListItem; other
			// types throw here.
			if(parent.GetType().IsSubclassOf(typeof(ActionGroup)))
			{
				subItems = ((ActionGroup)parent).SubItems;
			}	
			else
			{
				subItems = ((ActionSubListItem)parent).SubItems;	
			}
			
			for(int i=0;i<subItems.Count;++i)
			{
				DesktopObject dObject = subItems[i];
				if(dObject.GetType().IsSubclassOf(typeof(ActionGroupSlotItem)))
				{
					DDPWrapper newWrapper = DDPWrapperManager.GetInstance().CreateWrapperForType(dObject,false);
					// Nested slot items are parented to the pool wrapper, not to their group, so
					// the override output sees them as direct children.
					newWrapper.Parent = this;
					newWrapper.Create(createdSlotsNode);
					childWrappers.Add(newWrapper);
				}
				//When we hit a sublist item we have more ActionGroupItems to unpack, so
				//recurse.
				if(dObject.GetType().IsSubclassOf(typeof(ActionSubListItem)))
				{
					CreateDescendantWrappers(dObject);
				}
			}
		}
	}
}
