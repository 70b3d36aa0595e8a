/*
 * Wraps an ActionViewItem as a menu-editor tree node. The wrapper exposes a few of the item's
 * properties for editing and marks itself dirty on each set, and the node mirrors the referenced
 * action's text, icon and visibility. Create subscribes to resource, visibility and reference
 * events and registers the node under a key taken from the action's GUID or its pool GUID plus
 * access path. Destroy undoes those subscriptions, unregisters the node and removes the context
 * menu's pooled objects. The reference handlers re-subscribe or unsubscribe as the target appears
 * or disappears, and the shared error text and icon replace the action's own while it has an
 * invalid override.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.FoundationObjects;
using DesktopObjectPools = Callalor.DDP.DesktopObjects.DesktopObjectPools;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPActionViewItemWrapper : DDPWrapper
	{
		/// <summary>
		/// Resolved target of the item's ActionReference, set in Create and in the ReferenceValid
		/// handler; null while unresolved. All event subscriptions on the action are made and
		/// released through this field.
		/// </summary>
		private Callalor.DDP.DesktopObjects.Actions.Action referencedAction = null;
		/// <summary>
		/// Set by every property setter, cleared only by ClearDirty and reported by IsDirty.
		/// </summary>
		private bool isDirty = false;
		
		/// <summary>
		/// Shared error resources fetched in Create and shown instead of the action's own text and
		/// icon whenever HasInvalidOverride is true.
		/// </summary>
		private Callalor.DDP.DesktopObjects.Resources.ResourceIcon errorIcon = null;
		private Callalor.DDP.DesktopObjects.Resources.ResourceString errorText = null;
		

		#region Properties
		
		[DDPMenuEditor.DDPMenuEditorDescription("The GUID of the DesktopObject.")]
		[DDPMenuEditor.DDPMenuEditorCategory("Identity")]
		public string GUID
		{
			get
			{
				return wrappedObject.GUID;
			}
		}

		[DDPMenuEditor.DDPMenuEditorCategory("Identity")]
		[DDPMenuEditor.DDPMenuEditorDescription("The Name of the DesktopObject.")]
		public string Name
		{
			get
			{
				return wrappedObject.Name;
			}
		}
		
		[DDPMenuEditor.DDPMenuEditorCategory("Appearance")]
		[DDPMenuEditor.DDPMenuEditorDescription("Controls the appearance of the ActionViewItem when added to a Parent.")]
		public ActionViewStyle ActionViewStyle
		{
			get
			{
				ActionViewItem item = wrappedObject as ActionViewItem;
				return item.ActionViewStyle;
			}
			set
			{
				ActionViewItem item = wrappedObject as ActionViewItem;
				item.ActionViewStyle = value;
				isDirty = true;
			}
		}
		
		[DDPMenuEditor.DDPMenuEditorCategory("Appearance")]
		[DDPMenuEditor.DDPMenuEditorDescription("Specifies whether a divider is drawn before this ActionViewItem when it is added to a Parent.")]
		public bool BeginGroup
		{
			get
			{
				ActionViewItem item = wrappedObject as ActionViewItem;
				return item.BeginGroup;
			}
			set
			{
				ActionViewItem item = wrappedObject as ActionViewItem;
				item.BeginGroup = value;
				isDirty = true;
			}
		}
		
		[DDPMenuEditor.DDPMenuEditorCategory("Behavior")]
		[DDPMenuEditor.DDPMenuEditorDescription("The GUID of the Action that is referenced by the ActionViewItem.")]
		[Editor(typeof(DDPGUIDEditor), typeof(UITypeEditor))]
		public string ReferencedActionGUID
		{
			get
			{
				if (referencedAction != null)
				{
					return referencedAction.GUID;
				}
				// An unresolved reference shows as a blank GUID rather than null.
				return string.Empty;
			}
			set
			{
				// An empty value is ignored, so clearing the field leaves the reference unchanged.
				// The setter does not update referencedAction; that happens in the ReferenceValid
				// handler.
				if (value == string.Empty)
				{
					return;
				}
				ActionViewItem item = wrappedObject as ActionViewItem;
				item.ActionReference.SetByGUID(value);
				isDirty = true;
			}
		}
		#endregion
		
		public DDPActionViewItemWrapper(ActionViewItem actionViewItem) : base(actionViewItem)
		{
		}
		
		public override void ClearDirty()
		{
			isDirty = false;
		}
		
		public override void CreateContextMenu()
		{
			DDPMenuEditorManager manager = DDPMenuEditorManager.GetInstance();
			DesktopObjectPools.DesktopObjectPool pool = manager.DesktopObjectPool;
			// The menu, both command actions and their view items are added to the shared pool, so
			// Destroy must remove them again by Name.
			contextMenu = pool.NewContextMenu();
			
			pool.ContextMenus.Add(contextMenu);
			
			//Delete CommandAction
			CommandAction deleteAction = pool.NewCommandAction();
			// The token is resolved against the editor assembly's resource description;
			// IsCustomizable false applies to both actions.
			deleteAction.Text.Token = "Delete";
			deleteAction.Text.ResourceDescription.SetByObject(manager.AssemblyResourceDescription);
			deleteAction.IsCustomizable = false;
			pool.Actions.Add(deleteAction);
			deleteAction.Click += new EventHandler(deleteMe_Click);
			
			//SelectPath CommandAction
			CommandAction selectPathAction = pool.NewCommandAction();
			selectPathAction.Text.Token = "SelectRelatedNodes";
			selectPathAction.Text.ResourceDescription.SetByObject(manager.AssemblyResourceDescription);
			selectPathAction.IsCustomizable = false;
			pool.Actions.Add(selectPathAction);
			selectPathAction.Click += new EventHandler(selectRelatedNodes_Click);
						
			ActionViewItem deleteActionViewItem = pool.NewActionViewItem();
			deleteActionViewItem.ActionReference.SetByObject(deleteAction);
			
			ActionViewItem selectPathActionViewItem = pool.NewActionViewItem();
			selectPathActionViewItem.ActionReference.SetByObject(selectPathAction);
			
			// Order matters: ShowContextMenu reads SubItems[1] as the select-related entry, so
			// Delete must be added first.
			contextMenu.SubItems.Add(deleteActionViewItem);
			contextMenu.SubItems.Add(selectPathActionViewItem);
		}
		
		public override void ShowContextMenu()
		{
			// The menu is built lazily on first show.
			if (contextMenu == null)
			{
				CreateContextMenu();
			}
			ActionViewItem avi = contextMenu.SubItems[1] as ActionViewItem;
			Callalor.DDP.DesktopObjects.Actions.Action refAction = avi.ActionReference.Reference;
			DDPMenuEditorTreeView treeView = DDPMenuEditorUIManager.GetInstance().MenuTreeView;
			// Select-related is hidden when several nodes are selected, because its handler works
			// from this wrapper's node only.
			if (treeView.SelectedNodes.Count > 1)
			{
				refAction.Visible = false;
			}
			else
			{
				refAction.Visible = true;
			}
			base.ShowContextMenu();
		}
		
		public override bool CanAccept(System.Collections.ArrayList nodes)
		{
			// Nothing can be dropped onto an action view item.
			return false;
		}
		
		public override void Create(System.Windows.Forms.TreeNode parentNode)
		{
			// The error resources are subscribed first, so their updates reach the node even when
			// the action shows its normal text.
			errorIcon = DDPActionErrorManager.GetInstance().ErrorIcon;
			errorText = DDPActionErrorManager.GetInstance().ErrorString;
			errorIcon.ResourceItemChanged += new ResourceItemChangedEventHandler(errorIcon_ResourceItemChanged);
			errorText.ResourceItemChanged += new ResourceItemChangedEventHandler(errorText_ResourceItemChanged);
			
			ActionViewItem item = wrappedObject as ActionViewItem;
			node = new DDPMenuEditorTreeNode();
			node.Tag = this;
			
			referencedAction = item.ActionReference.Reference;
			if (referencedAction != null)
			{
				// Enabled mirrors the action's Visible flag and is kept in sync by
				// referencedAction_VisibleChanged.
				node.Enabled = referencedAction.Visible;
				if (DDPActionErrorManager.GetInstance().HasInvalidOverride(referencedAction))
				{
					node.Text = errorText.Text;
					node.Icon = errorIcon.Icon;
				}
				else
				{
					node.Text = referencedAction.Text.Text;
					// A null icon leaves the node's default icon in place.
					if (referencedAction.Icon.Icon != null)
					{
						node.Icon = referencedAction.Icon.Icon;
					}
				}
				
				referencedAction.Text.ResourceItemChanged += new ResourceItemChangedEventHandler(Text_ResourceItemChanged);
				referencedAction.Icon.ResourceItemChanged += new ResourceItemChangedEventHandler(Icon_ResourceItemChanged);
				referencedAction.VisibleChanged += new EventHandler(referencedAction_VisibleChanged);
			}
			else
			{
				// Placeholder text while the reference is unresolved; the ReferenceValid handler
				// replaces it.
				node.Text = "_ActionViewItem";
			}
			// Reference events are subscribed whether or not the target exists, so the node
			// updates when it appears or disappears.
			item.ActionReference.ReferenceValid += new ReferenceValidEventHandler(ActionReference_ReferenceValid);
			item.ActionReference.ReferenceInvalid += new ReferenceInvalidEventHandler(ActionReference_ReferenceInvalid);
			
			parentNode.Nodes.Add(node);
			
			//Key for the nodeTable
			string stKey = string.Empty;
			if (referencedAction != null)
			{
				stKey = referencedAction.GUID;
			}
			if (stKey == string.Empty && referencedAction != null)
			{
				stKey = referencedAction.AttachedDesktopObjectPool.GUID + referencedAction.AccessPath;
			}
			if (stKey == string.Empty)
			{
				// If all else fails, take the key from the reference info of the actionviewitem
				IDesktopObjectReferenceInfo refInfo = item.ActionReference;
				IReferenceInfo refInfo2 = refInfo.ReferenceInfo;
				
				IReferenceByGUIDInfo refGuidInfo = refInfo2 as IReferenceByGUIDInfo;
				if(refGuidInfo != null)
				{
					stKey = refGuidInfo.GUID;
				}
				else
				{
					IGlobalReferenceByAccessPathInfo refAccessPathInfo = refInfo2 as IGlobalReferenceByAccessPathInfo;
					if(refAccessPathInfo != null)
					{
						stKey = refAccessPathInfo.GUID + refAccessPathInfo.AccessPath;
					}
				}
			}
			//Register node by key
			DDPMenuEditorNodeManager nm = DDPMenuEditorNodeManager.GetInstance();
			// The node manager groups nodes by this key; selectRelatedNodes looks them up with the
			// same key.
			nm.RegisterNode(node, stKey);
		}
		
		public override void Destroy()
		{
			//Release resource item events only if I acquired a Resource Item
			if (referencedAction != null)
			{
				referencedAction.Text.ResourceItemChanged -= new ResourceItemChangedEventHandler(Text_ResourceItemChanged);
				referencedAction.Icon.ResourceItemChanged -= new ResourceItemChangedEventHandler(Icon_ResourceItemChanged);
				referencedAction.VisibleChanged -= new EventHandler(referencedAction_VisibleChanged);
			}
	
			if (errorIcon != null)
			{
				errorIcon.ResourceItemChanged -= new ResourceItemChangedEventHandler(errorIcon_ResourceItemChanged);
			}
			
			if (errorText != null)
			{
				errorText.ResourceItemChanged -= new ResourceItemChangedEventHandler(errorText_ResourceItemChanged);
			}
			
			// The reference events were subscribed unconditionally in Create, so they are released
			// unconditionally here.
			ActionViewItem wrappedItem = wrappedObject as ActionViewItem;
			wrappedItem.ActionReference.ReferenceValid -= new ReferenceValidEventHandler(ActionReference_ReferenceValid);
			wrappedItem.ActionReference.ReferenceInvalid -= new ReferenceInvalidEventHandler(ActionReference_ReferenceInvalid);
			
			DDPMenuEditorNodeManager nm = DDPMenuEditorNodeManager.GetInstance();
			
			//unregister the node
			nm.UnRegisterNode(node);
			
			DDPMenuEditorManager manager = DDPMenuEditorManager.GetInstance();
			DesktopObjectPools.DesktopObjectPool pool = manager.DesktopObjectPool;
						
			if(contextMenu != null)
			{
				//For each actionViewItem delete its action and the action viewItem
				//This means deleting the two defined command actions in Create Context menu
				for(int i = contextMenu.SubItems.Count -1; i >= 0; --i)
				{
					ActionViewItem item = contextMenu.SubItems[i] as ActionViewItem;
					Callalor.DDP.DesktopObjects.Actions.Action itemRefAction = item.ActionReference.Reference;
					contextMenu.SubItems.Remove(item);
					pool.Actions.Remove(itemRefAction.Name);
				}
				pool.ContextMenus.Remove(contextMenu.Name);
			}
			
			// The base cleanup runs last, after this wrapper has released everything it added.
			base.Destroy();
		}
		
		public override bool IsDirty()
		{
			return isDirty;
		}
		
		#region Event Handlers
		void deleteMe_Click(object sender, EventArgs args)
		{
			DoMultipleDelete();
		}

		void Text_ResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			// Skipped while the error override is shown, so the error text is not overwritten.
			if (!DDPActionErrorManager.GetInstance().HasInvalidOverride(referencedAction))
			{
				node.Text = referencedAction.Text.Text;
			}
		}
		
		void Icon_ResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			// Same guard as for text; a null icon keeps the current one.
			if (!DDPActionErrorManager.GetInstance().HasInvalidOverride(referencedAction))
			{
				if (referencedAction.Icon.Icon != null)
					node.Icon = referencedAction.Icon.Icon;
			}
		}
		void referencedAction_VisibleChanged(object sender, EventArgs args)
		{
			node.Enabled = referencedAction.Visible;
		}
		void selectRelatedNodes_Click(object sender, EventArgs args)
		{
			//Key for the nodeTable
			string stKey = string.Empty;
			if(referencedAction != null)
			{
				stKey = referencedAction.GUID;
				if (stKey == string.Empty)
				{
					stKey = referencedAction.AttachedDesktopObjectPool.GUID + referencedAction.AccessPath;
				}
			}
			else
			{
				ActionViewItem item = wrappedObject as ActionViewItem;
				IDesktopObjectReferenceInfo refInfo = item.ActionReference;
				IReferenceInfo refInfo2 = refInfo.ReferenceInfo;
				
				IReferenceByGUIDInfo refGuidInfo = refInfo2 as IReferenceByGUIDInfo;
				if(refGuidInfo != null)
				{
					stKey = refGuidInfo.GUID;
				}
				else
				{
					IGlobalReferenceByAccessPathInfo refAccessPathInfo = refInfo2 as IGlobalReferenceByAccessPathInfo;
					if(refAccessPathInfo != null)
					{
						stKey = refAccessPathInfo.GUID + refAccessPathInfo.AccessPath;
					}
				}
			}
			if (stKey != string.Empty)
			{
				DDPMenuEditorNodeManager nodeMgr = DDPMenuEditorNodeManager.GetInstance();
				
				System.Collections.ArrayList arrayList = nodeMgr.GetRelatedNodes(node, stKey);
				// Selection in ApplicationsTreeView changes only when related nodes exist; an
				// empty key or an empty result leaves it as it was.
				if (arrayList.Count > 0)
				{
					DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.SelectedNodes = arrayList;
				}
			}
		}
		void errorIcon_ResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			// Error resource changes reach the node only while it is currently showing the error
			// state.
			if (referencedAction != null && DDPActionErrorManager.GetInstance().HasInvalidOverride(referencedAction))
			{
				node.Icon = errorIcon.Icon;
			}
		}
		void errorText_ResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			if (referencedAction != null && DDPActionErrorManager.GetInstance().HasInvalidOverride(referencedAction))
			{
				node.Text = errorText.Text;
			}
		}
		void ActionReference_ReferenceValid(object sender, ReferenceValidEventArgs args)
		{
			// Reads the newly resolved action and subscribes to it, mirroring the subscriptions
			// made in Create.
			referencedAction = (this.wrappedObject as ActionViewItem).ActionReference.Reference;
			referencedAction.Text.ResourceItemChanged += new ResourceItemChangedEventHandler(Text_ResourceItemChanged);
			referencedAction.Icon.ResourceItemChanged += new ResourceItemChangedEventHandler(Icon_ResourceItemChanged);
			referencedAction.VisibleChanged += new EventHandler(referencedAction_VisibleChanged);
			
			// The node is registered again under the key of the resolved action, which may differ
			// from the one taken from the reference info in Create.
			string stKey = referencedAction.GUID;
			if (stKey == string.Empty)
			{
				stKey = referencedAction.AttachedDesktopObjectPool.GUID + referencedAction.AccessPath;
			}
			DDPMenuEditorNodeManager.GetInstance().RegisterNode(node, stKey);
			if (DDPActionErrorManager.GetInstance().HasInvalidOverride(referencedAction))
			{
				node.Text = errorText.Text;
				node.Icon = errorIcon.Icon;
			}
			else
			{
				node.Text = referencedAction.Text.Text;
				if (referencedAction.Icon.Icon != null)
				{
					node.Icon = referencedAction.Icon.Icon;
				}
			}
			// Enabled is refreshed after text and icon, so the node reflects the new target's
			// visibility.
			node.Enabled = referencedAction.Visible;
		}
		
		void ActionReference_ReferenceInvalid(object sender, ReferenceInvalidEventArgs args)
		{
			// Releases the action's events only if a target was acquired; the node is disabled but
			// keeps its last text and icon.
			if(referencedAction != null)
			{
				referencedAction.Text.ResourceItemChanged -= new ResourceItemChangedEventHandler(Text_ResourceItemChanged);
				referencedAction.Icon.ResourceItemChanged -= new ResourceItemChangedEventHandler(Icon_ResourceItemChanged);
				referencedAction.VisibleChanged -= new EventHandler(referencedAction_VisibleChanged);
				node.Enabled = false;
			}
			// Unregistered so the node is no longer grouped under the old key.
			DDPMenuEditorNodeManager.GetInstance().UnRegisterNode(node);

		}
		#endregion
	}
}
