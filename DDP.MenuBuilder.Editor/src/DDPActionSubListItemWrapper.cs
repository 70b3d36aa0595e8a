/*
 * Wraps an ActionSubListItem as a node in the menu editor tree, so its settings can be edited and
 * its sub-items managed. Create must run first: it builds the tree node, the five
 * ResourceItemWrapper fields and the event subscriptions, and Destroy undoes them. The model's
 * change events keep the node's text and icon current, and model or resource edits set the isDirty
 * flag, which IsDirty and ClearDirty combine with every child wrapper. A context menu of
 * editor-only actions is built lazily in the shared DesktopObjectPool; its click handlers add new
 * items to the selected parents, and Destroy removes it from the pool again.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Events;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// Pass-through properties cast wrappedObject to ActionSubListItem; the constructor only
	/// accepts that type, so the cast holds for any instance built through it.
	/// </summary>
	public class DDPActionSubListItemWrapper : DDPWrapper
	{
		/// <summary>
		/// Placeholder caption given to an item that has neither constant text nor a resource
		/// reference; the reference event handlers below add or clear it.
		/// </summary>
		private const string defaultText = "_ActionSubListItem";
		
		/// <summary>
		/// These five wrappers stay null until Create builds them over the matching resource items
		/// of the model, so their properties return null before then.
		/// </summary>
		protected ResourceItemWrapper description;
		protected ResourceItemWrapper disabledIcon;
		protected ResourceItemWrapper icon;
		protected ResourceItemWrapper text;
		protected ResourceItemWrapper toolTipText;
		/// <summary>
		/// Set by model sub-item changes and resource overrides, and reset only by Create and
		/// ClearDirty; children keep their own flags.
		/// </summary>
		protected bool isDirty;

		/// <summary>
		/// Reads and writes go straight to the model object, so a change here does not set isDirty.
		/// </summary>
		[DDPMenuEditorDescription("Controls the appearance of the ActionSubListItem when added to a Parent.")]
		[DDPMenuEditorCategory("Appearance")]
		public ActionViewStyle ActionViewStyle
		{
			get{return ((ActionSubListItem)wrappedObject).ActionViewStyle;}
			set{((ActionSubListItem)wrappedObject).ActionViewStyle = value;}
		}
		[DDPMenuEditorCategory("Appearance")]
		[DDPMenuEditorDescription("Specifies whether a divider is drawn before this ActionSubListItem when it is added to a Parent.")]
		public bool BeginGroup
		{
			get{return ((ActionSubListItem)wrappedObject).BeginGroup;}
			set{((ActionSubListItem)wrappedObject).BeginGroup = value;}
		}
		/// <summary>
		/// A plain field accessor; assigning a new wrapper here does not attach the
		/// PropertyOverridden handler that Create attaches.
		/// </summary>
		[DDPMenuEditorCategory("Misc")]
		[DDPMenuEditorDescription("The Description of the ActionSubListItem.")]
		public ResourceItemWrapper Description
		{
			get{return description;}
			set{description = value;}
		}
		[DDPMenuEditorDescription("The Icon used to represent the ActionSubListItem when it is disabled.")]
		[DDPMenuEditorCategory("Appearance")]
		public ResourceItemWrapper DisabledIcon
		{
			get{return disabledIcon;}
			set{disabledIcon = value;}
		}
		[DDPMenuEditorDescription("Specifies if the ActionSubListItem is enabled or disabled.")]
		[DDPMenuEditorCategory("Behavior")]
		public bool Enabled
		{
			get{return ((ActionSubListItem)wrappedObject).Enabled;}
			set{((ActionSubListItem)wrappedObject).Enabled = value;}
		}
		/// <summary>
		/// Read-only, taken from the wrapped desktop object.
		/// </summary>
		[DDPMenuEditorDescription("The GUID of the DesktopObject.")]
		[DDPMenuEditorCategory("Identity")]
		public string GUID
		{
			get{return this.wrappedObject.GUID;}
		}
		[DDPMenuEditorDescription("The Icon used to represent the ActionSubListItem.")]
		[DDPMenuEditorCategory("Appearance")]
		public ResourceItemWrapper Icon
		{
			get{return icon;}
			set{icon = value;}
		}
		[DDPMenuEditorDescription("The Name of the DesktopObject.")]
		[DDPMenuEditorCategory("Identity")]
		public string Name
		{
			get{return this.wrappedObject.Name;}
		}
		[DDPMenuEditorDescription("The Text that is displayed when the ActionSubListItem is added to a Parent.")]
		[DDPMenuEditorCategory("Appearance")]
		public ResourceItemWrapper Text
		{
			get{return text;}
			set{text = value;}
		}
		[DDPMenuEditorDescription("The ToolTipText that is displayed when the mouse pointer hovers over an ActionSubListItem representation.")]
		[DDPMenuEditorCategory("Appearance")]
		public ResourceItemWrapper ToolTipText
		{
			get{return toolTipText;}
			set{toolTipText = value;}
		}
		[DDPMenuEditorCategory("Behavior")]
		[DDPMenuEditorDescription("The ToolTipText of the ActionSubListItem.")]
		public bool Visible
		{
			get{return ((ActionSubListItem)wrappedObject).Visible;}
			set{((ActionSubListItem)wrappedObject).Visible = value;}
		}

		/// <summary>
		/// Only stores the model via the base class; nothing is usable in the tree until Create is
		/// called.
		/// </summary>
		public DDPActionSubListItemWrapper(ActionSubListItem wrappedActionSubListItem) : base(wrappedActionSubListItem)
		{
		}

		/// <summary>
		/// Builds this item's tree node under parentNode and links the model to the editor.
		/// Placeholder text is set before the node caption is read, so an unnamed item shows
		/// "_ActionSubListItem" rather than an empty node. Tag points back to this wrapper so tree
		/// code can find it from a selected node. The ResourceItemWrappers are created after the
		/// node is added, and each gets the same override handler that marks the item dirty.
		/// </summary>
		public override void Create(TreeNode parentNode)
		{
			ActionSubListItem actionSubListItem = this.wrappedObject as ActionSubListItem;

			node = new DDPMenuEditorTreeNode();
			// The placeholder is applied only when both the shown text is empty and no resource is
			// referenced, so text coming from a resource is never overwritten.
			if(actionSubListItem.Text.Text == string.Empty && actionSubListItem.Text.ResourceDescription.Reference == null)
			{
				actionSubListItem.Text.ConstantText = DDPActionSubListItemWrapper.defaultText;
			}
			// These two handlers remove the placeholder when a resource reference becomes valid
			// and restore it when it becomes invalid and the constant text is empty.
			actionSubListItem.Text.ResourceDescription.ReferenceValid += new ReferenceValidEventHandler(ResourceDescription_ReferenceValid);
			actionSubListItem.Text.ResourceDescription.ReferenceInvalid += new ReferenceInvalidEventHandler(ResourceDescription_ReferenceInvalid);

			node.Text = actionSubListItem.Text.Text;
			// A null icon leaves the node's icon unchanged.
			if(actionSubListItem.Icon.Icon != null)
			{
				node.Icon = actionSubListItem.Icon.Icon;
			}
			actionSubListItem.Icon.ResourceItemChanged += new ResourceItemChangedEventHandler(Icon_ResourceItemChanged);
			actionSubListItem.Text.ResourceItemChanged += new ResourceItemChangedEventHandler(Text_ResourceItemChanged);
			node.Tag = this;
			parentNode.Nodes.Add(node);
			icon = new ResourceItemWrapper(actionSubListItem.Icon, this);
			disabledIcon= new ResourceItemWrapper(actionSubListItem.DisabledIcon, this);
			toolTipText= new ResourceItemWrapper(actionSubListItem.ToolTipText, this);
			description= new ResourceItemWrapper(actionSubListItem.Description, this);
			text = new ResourceItemWrapper(actionSubListItem.Text, this);

			icon.PropertyOverridden += new EventHandler(this.ResourceItemOverriddenEventHandler);
			disabledIcon.PropertyOverridden += new EventHandler(this.ResourceItemOverriddenEventHandler);
			toolTipText.PropertyOverridden += new EventHandler(this.ResourceItemOverriddenEventHandler);
			description.PropertyOverridden += new EventHandler(this.ResourceItemOverriddenEventHandler);
			text.PropertyOverridden += new EventHandler(this.ResourceItemOverriddenEventHandler);
			// Adding or removing sub-items in the model marks this wrapper dirty.
			actionSubListItem.SubItems.ObjectAdded += new ObjectAddedEventHandler(SubItems_ObjectAdded);
			actionSubListItem.SubItems.ObjectRemoved += new ObjectRemovedEventHandler(SubItems_ObjectRemoved);

			// Reset last, so the item starts clean no matter what the setup steps above triggered.
			isDirty = false;	
		}
		/// <summary>
		/// Tears down what Create and CreateContextMenu set up, then defers to the base class. Each
		/// -= builds a new delegate with the same target and method, which the delegate equality
		/// rules treat as equal to the one added, so the removal succeeds.
		/// </summary>
		public override void Destroy()
		{
			DesktopObjectPool pool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;
			if (contextMenu != null)
			{
				// Walks backwards because each pass removes the current entry from SubItems;
				// counting up would skip the entry that shifts into the freed index.
				for(int i = contextMenu.SubItems.Count - 1; i >= 0; i--)
				{
					ActionViewItem actionViewItem = contextMenu.SubItems[i] as ActionViewItem;
					Callalor.DDP.DesktopObjects.Actions.Action action = actionViewItem.ActionReference.Reference;
					// The click handler saved under this key in CreateContextMenu is used to
					// unhook the action, so the pooled action no longer holds a reference to this
					// wrapper.
					if(action.UserObjects["{ClickEventHandler}"] != null)
					{
						action.Click -= (EventHandler)action.UserObjects["{ClickEventHandler}"];
					}
					contextMenu.SubItems.Remove(actionViewItem);
					// Actions and the menu are removed from the pool by name, the same pool they
					// were added to.
					pool.Actions.Remove(action.Name);
				}
				pool.ContextMenus.Remove(contextMenu.Name);
			}

			ActionSubListItem actionSubListItem = this.wrappedObject as ActionSubListItem;
			// The as-cast yields null if the wrapped object is not an ActionSubListItem, in which
			// case the model events are left alone.
			if(actionSubListItem != null)
			{
				actionSubListItem.Text.ResourceItemChanged -= new ResourceItemChangedEventHandler(Text_ResourceItemChanged);
				actionSubListItem.Icon.ResourceItemChanged -= new ResourceItemChangedEventHandler(Icon_ResourceItemChanged);
				actionSubListItem.SubItems.ObjectAdded -= new ObjectAddedEventHandler(SubItems_ObjectAdded);
				actionSubListItem.SubItems.ObjectRemoved -= new ObjectRemovedEventHandler(SubItems_ObjectRemoved);
				actionSubListItem.Text.ResourceDescription.ReferenceValid -= new ReferenceValidEventHandler(ResourceDescription_ReferenceValid);
				actionSubListItem.Text.ResourceDescription.ReferenceInvalid -= new ReferenceInvalidEventHandler(ResourceDescription_ReferenceInvalid);
			}
			// Each resource wrapper is checked because they are null when Create never ran.
			if(icon != null)
			{
				icon.PropertyOverridden -= new EventHandler(this.ResourceItemOverriddenEventHandler);
			}
			if(DisabledIcon != null)
			{
				disabledIcon.PropertyOverridden -= new EventHandler(this.ResourceItemOverriddenEventHandler);
			}
			if(toolTipText != null)
			{
				toolTipText.PropertyOverridden -= new EventHandler(this.ResourceItemOverriddenEventHandler);
			}
			if(description != null)
			{
				description.PropertyOverridden -= new EventHandler(this.ResourceItemOverriddenEventHandler);
			}
			if(text != null)
			{
				text.PropertyOverridden -= new EventHandler(this.ResourceItemOverriddenEventHandler);
			}
			base.Destroy ();
		}
		/// <summary>
		/// Builds four editor actions (add slot item, add view item, add sub-list item, delete) in
		/// the shared pool and puts a view item for each on a new context menu. The texts are
		/// resource tokens looked up through the editor assembly's resource description. Each click
		/// handler is also saved in UserObjects under "{ClickEventHandler}", which Destroy needs in
		/// order to unhook it. The order of the SubItems.Add calls matters: ShowContextMenu treats
		/// the last entry as the delete command.
		/// </summary>
		public override void CreateContextMenu()
		{
			DesktopObjectPool desktopObjectPool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;

			this.contextMenu = desktopObjectPool.NewContextMenu();
			desktopObjectPool.ContextMenus.Add(contextMenu);

			CommandAction addActionGroupSlotItemAction = desktopObjectPool.NewCommandAction();
			addActionGroupSlotItemAction.Text.Token = "AddActionGroupSlotItem";
			addActionGroupSlotItemAction.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);

			CommandAction addActionViewItemAction = desktopObjectPool.NewCommandAction();
			addActionViewItemAction.Text.Token = "AddActionViewItem";
			addActionViewItemAction.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);

			CommandAction addActionSubListItemAction = desktopObjectPool.NewCommandAction();
			addActionSubListItemAction.Text.Token = "AddActionSubListItem";
			addActionSubListItemAction.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);

			CommandAction deleteActionSubListItemAction = desktopObjectPool.NewCommandAction();
			deleteActionSubListItemAction.Text.Token = "Delete";
			deleteActionSubListItemAction.Text.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);

			// Marked not customizable, which sets these editor commands apart from the actions
			// being edited.
			addActionGroupSlotItemAction.IsCustomizable = false;
			addActionViewItemAction.IsCustomizable = false;
			addActionSubListItemAction.IsCustomizable = false;
			deleteActionSubListItemAction.IsCustomizable = false;

			desktopObjectPool.Actions.Add(addActionGroupSlotItemAction);
			desktopObjectPool.Actions.Add(addActionViewItemAction);
			desktopObjectPool.Actions.Add(addActionSubListItemAction);
			desktopObjectPool.Actions.Add(deleteActionSubListItemAction);

			addActionGroupSlotItemAction.Click += new EventHandler(this.addSlotItemAction_Click);
			addActionGroupSlotItemAction.UserObjects.Add("{ClickEventHandler}", new EventHandler(this.addSlotItemAction_Click));
			addActionViewItemAction.Click += new EventHandler(this.addActionViewItemAction_Click);
			addActionViewItemAction.UserObjects.Add("{ClickEventHandler}", new EventHandler(this.addActionViewItemAction_Click));
			addActionSubListItemAction.Click += new EventHandler(this.addActionSubListItemAction_Click);
			addActionSubListItemAction.UserObjects.Add("{ClickEventHandler}", new EventHandler(this.addActionSubListItemAction_Click));
			deleteActionSubListItemAction.Click += new EventHandler(this.deleteMe_Click);
			deleteActionSubListItemAction.UserObjects.Add("{ClickEventHandler}", new EventHandler(this.deleteMe_Click));

			ActionViewItem addActionGroupSlotItemActionViewItem = desktopObjectPool.NewActionViewItem();
			addActionGroupSlotItemActionViewItem.ActionReference.SetByObject(addActionGroupSlotItemAction);
			ActionViewItem addActionViewItemActionViewItem = desktopObjectPool.NewActionViewItem();
			addActionViewItemActionViewItem.ActionReference.SetByObject(addActionViewItemAction);

			ActionViewItem addActionSubListItemActionViewItem = desktopObjectPool.NewActionViewItem();
			addActionSubListItemActionViewItem.ActionReference.SetByObject(addActionSubListItemAction);

			ActionViewItem deleteActionSubListItemActionViewItem = desktopObjectPool.NewActionViewItem();
			// Draws a divider above Delete to set it apart from the add commands.
			deleteActionSubListItemActionViewItem.BeginGroup = true;
			deleteActionSubListItemActionViewItem.ActionReference.SetByObject(deleteActionSubListItemAction);

			contextMenu.SubItems.Add(addActionGroupSlotItemActionViewItem);
			contextMenu.SubItems.Add(addActionViewItemActionViewItem);
			contextMenu.SubItems.Add(addActionSubListItemActionViewItem);
			contextMenu.SubItems.Add(deleteActionSubListItemActionViewItem);
		}
		/// <summary>
		/// Creates the menu on first use, then decides whether the add commands may be offered.
		/// They are hidden when more than one node is selected or when any selected node's wrapper
		/// is not exactly a sub-list item or menubar wrapper. Example: selecting one sub-list item
		/// shows all four entries; selecting it plus an action view item hides the three add
		/// entries.
		/// </summary>
		public override void ShowContextMenu()
		{
			if (this.contextMenu == null)
			{
				CreateContextMenu();
			}
			
			// Checked again because CreateContextMenu is the only thing that assigns contextMenu
			// here.
			if(this.contextMenu != null)
			{
				bool disableAll = false;
				if(((DDPMenuEditorTreeView)node.TreeView).SelectedNodes.Count > 1)
				{
					disableAll = true;
				}
				for(int i = 0; i < ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes.Count; i++)
				{
					TreeNode selectedNode = ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes[i] as TreeNode;
					DDPWrapper ddpWrapper = selectedNode.Tag as DDPWrapper;
					// Selected nodes whose Tag is not a DDPWrapper are skipped and do not hide the
					// commands.
					if(ddpWrapper != null)
					{
						if(ddpWrapper.GetType() != typeof(DDPActionSubListItemWrapper) 
							&& ddpWrapper.GetType() != typeof(DDPMenubarWrapper)
							)
						{
							disableAll = true;
							break;
						}
					}
				}
				// Stops before the last entry, the Delete item, so Delete keeps its visibility.
				// Visibility is set on the shared action itself, so it applies wherever that
				// action appears.
				for(int i = 0; i < this.contextMenu.SubItems.Count - 1; i++)
				{
					ActionViewItem actionViewItem = this.contextMenu.SubItems[i] as ActionViewItem;
					actionViewItem.ActionReference.Reference.Visible = !disableAll;
				}
			}
			base.ShowContextMenu();
		}
		/// <summary>
		/// Decides whether the dragged nodes may be dropped here and rejects the whole set if any
		/// one node fails. Accepted kinds are subclasses of the slot item or action wrappers, view
		/// items, sub-list items, action groups and frame slot items. An empty list is accepted.
		/// guidList gathers slot item GUIDs seen so far in this drop, so the same slot cannot be
		/// accepted twice in one operation.
		/// </summary>
		public override bool CanAccept(ArrayList nodes)
		{
			ArrayList guidList = new ArrayList();
			for(int i = 0; i < nodes.Count; i++)
			{
				DDPWrapper ddpWrapper = (nodes[i] as TreeNode).Tag as DDPWrapper; 
				if(ddpWrapper == null)
				{
					return false;
				}
				if(!ddpWrapper.GetType().IsSubclassOf(typeof(DDPActionGroupSlotItemWrapper))
				   && ddpWrapper.GetType() != typeof(DDPActionViewItemWrapper) 
				   && ddpWrapper.GetType() != typeof(DDPActionSubListItemWrapper)
				   && ddpWrapper.GetType() != typeof(DDPActionGroupWrapper)
				   && ddpWrapper.GetType() != typeof(DDPFrameActionGroupSlotItemWrapper)
				   && !ddpWrapper.GetType().IsSubclassOf(typeof(DDPActionWrapper))
					)
				{
					return false;
				}
				// Among slot item subclasses, external ones are always refused, and custom ones
				// are refused when their GUID is already registered as created and the node comes
				// from the applications tree.
				if(ddpWrapper.GetType().IsSubclassOf(typeof(DDPActionGroupSlotItemWrapper)))
				{
					if(ddpWrapper.GetType() == typeof(DDPCustomActionGroupSlotItemWrapper)
						&& ((DDPCustomActionGroupSlotItemWrapper)ddpWrapper).GetType() == typeof(DDPCustomActionGroupSlotItemWrapper)
						&& DDPActionGroupSlotItemGUIDManager.GetInstance().IsCreatedGUID(((DDPCustomActionGroupSlotItemWrapper)ddpWrapper).GUID)
						&& ddpWrapper.Node.TreeView == DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView
						)
					{
						return false;
					}
					if(ddpWrapper.GetType() == typeof(DDPExternalActionGroupSlotItemWrapper))
					{
						return false;
					}
				}
				// A frame slot item is refused if its GUID already appeared earlier in this drop
				// or is already registered as created. Example: two nodes carrying GUID g give
				// accepted, then refused on the second.
				if(ddpWrapper.GetType() == typeof(DDPFrameActionGroupSlotItemWrapper))
				{
					if(guidList.Contains(((DDPFrameActionGroupSlotItemWrapper)ddpWrapper).GUID)
						||DDPActionGroupSlotItemGUIDManager.GetInstance().IsCreatedGUID(((DDPFrameActionGroupSlotItemWrapper)ddpWrapper).GUID))
					{
						return false;
					}
					guidList.Add(((DDPFrameActionGroupSlotItemWrapper)ddpWrapper).GUID);
				}
				// Action groups are checked by the GUID of the slot item they refer to, sharing
				// guidList with frame slot items, so a group and a frame item that point to the
				// same slot also clash.
				if(ddpWrapper.GetType()==typeof(DDPActionGroupWrapper))
				{
					if(guidList.Contains(((DDPActionGroupWrapper)ddpWrapper).ActionGroupSlotItemReferenceGUID)
						||DDPActionGroupSlotItemGUIDManager.GetInstance().IsCreatedGUID(((DDPActionGroupWrapper)ddpWrapper).ActionGroupSlotItemReferenceGUID))
					{
						return false;
					}
					guidList.Add(((DDPActionGroupWrapper)ddpWrapper).ActionGroupSlotItemReferenceGUID);
				}
			}
			return true;
		}
		/// <summary>
		/// True if this item or any descendant has unsaved changes; each child's IsDirty recurses
		/// in turn, and the first dirty one ends the search.
		/// </summary>
		public override bool IsDirty()
		{
			if(this.isDirty)
			{
				return true;
			}
			for(int i = 0; i < this.childWrappers.Count; i++)
			{
				if(this.childWrappers[i].IsDirty())
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Clears the flag on this item and, recursively, on every descendant.
		/// </summary>
		public override void ClearDirty()
		{
			this.isDirty = false;
			for(int i = 0; i < this.childWrappers.Count; i++)
			{
				this.childWrappers[i].ClearDirty();
			}
		}
		/// <summary>
		/// Builds wrappers and tree nodes for the model's existing sub-items, in model order.
		/// Create must have run first, because node is the parent for the children's nodes. Only
		/// wrappers of exactly this type recurse, so nested sub-lists are filled in depth-first.
		/// </summary>
		public void CreateChildWrappers()
		{
			for(int i = 0; i < ((ActionSubListItem)this.wrappedObject).SubItems.Count; i++)
			{
				ActionGroupItem subItem = ((ActionSubListItem)this.wrappedObject).SubItems[i];
				// The wrapper manager chooses the wrapper class from the model object's type.
				DDPWrapper subItemWrapper = DDPWrapperManager.GetInstance().CreateWrapperForType(subItem, true);
				subItemWrapper.Parent = this;
				subItemWrapper.Create(node);
				this.childWrappers.Add(subItemWrapper);
				if(subItemWrapper.GetType() == typeof(DDPActionSubListItemWrapper))
				{
					((DDPActionSubListItemWrapper)subItemWrapper).CreateChildWrappers();
				}
			}
		}
		/// <summary>
		/// Attached to all five resource wrappers by Create.
		/// </summary>
		protected void ResourceItemOverriddenEventHandler(object sender, EventArgs args)
		{
			this.isDirty = true;
		}
		/// <summary>
		/// A null new icon keeps the node's previous icon.
		/// </summary>
		private void Icon_ResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			ActionSubListItem actionSubListItem = this.wrappedObject as ActionSubListItem;
			if(actionSubListItem.Icon.Icon != null)
			{
				node.Icon = actionSubListItem.Icon.Icon;
			}
		}
		/// <summary>
		/// Keeps the node caption in step with the model text, including the placeholder the
		/// reference handlers set or clear.
		/// </summary>
		private void Text_ResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			node.Text = ((ActionSubListItem)this.wrappedObject).Text.Text;
		}
		/// <summary>
		/// Adds a new slot item under each selected node's model object and wraps it.
		/// ShowContextMenu offers this command only when a single node is selected, so the loop
		/// normally runs once; the new tree node is attached under this wrapper's node.
		/// </summary>
		private void addSlotItemAction_Click(object sender, EventArgs args)
		{
			DesktopObjectPool desktopObjectPool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;
			for(int i = 0; i < ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes.Count; i++)
			{
				TreeNode selectedNode = ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes[i] as TreeNode;
				DDPWrapper ddpWrapper = selectedNode.Tag as DDPWrapper;
				ActionGroupSlotItem newActionGroupSlotItem = desktopObjectPool.NewActionGroupSlotItem();
				DDPWrapper subItemWrapper = DDPMenuEditorManager.GetInstance()
					.AddItemToParent(newActionGroupSlotItem, ddpWrapper.WrappedObject, string.Empty, null);
				subItemWrapper.Parent = ddpWrapper;
				subItemWrapper.Create(node);
				// Registered with the selected parent's children, so that parent's IsDirty and
				// ClearDirty reach it.
				ddpWrapper.ChildWrappers.Add(subItemWrapper);
			}
		}
		/// <summary>
		/// Delete is handled by the base class's multiple-delete logic, which works on the current
		/// selection.
		/// </summary>
		private void deleteMe_Click(object sender, EventArgs args)
		{
			this.DoMultipleDelete();
		}
		/// <summary>
		/// Same pattern as addSlotItemAction_Click, with a new action view item.
		/// </summary>
		private void addActionViewItemAction_Click(object sender, EventArgs args)
		{
			DesktopObjectPool desktopObjectPool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;
			for(int i = 0; i < ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes.Count; i++)
			{
				TreeNode selectedNode = ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes[i] as TreeNode;
				DDPWrapper ddpWrapper = selectedNode.Tag as DDPWrapper;
				ActionViewItem newActionViewItem = desktopObjectPool.NewActionViewItem();
				DDPWrapper subItemWrapper = DDPMenuEditorManager.GetInstance()
					.AddItemToParent(newActionViewItem, ddpWrapper.WrappedObject, string.Empty, null);
				subItemWrapper.Parent = ddpWrapper;
				subItemWrapper.Create(node);
				ddpWrapper.ChildWrappers.Add(subItemWrapper);
			}
		}
		/// <summary>
		/// Same pattern again, with a nested ActionSubListItem; its Create applies the placeholder
		/// text because a new item has no text and no reference.
		/// </summary>
		private void addActionSubListItemAction_Click(object sender, EventArgs args)
		{
			DesktopObjectPool desktopObjectPool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;
			for(int i = 0; i < ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes.Count; i++)
			{
				TreeNode selectedNode = ((DDPMenuEditorTreeView)node.TreeView).SelectedNodes[i] as TreeNode;
				DDPWrapper ddpWrapper = selectedNode.Tag as DDPWrapper;
				ActionSubListItem newActionSubListItem = desktopObjectPool.NewActionSubListItem();
				DDPWrapper subItemWrapper = DDPMenuEditorManager.GetInstance()
					.AddItemToParent(newActionSubListItem, ddpWrapper.WrappedObject, string.Empty, null);
				subItemWrapper.Parent = ddpWrapper;
				subItemWrapper.Create(node);
				ddpWrapper.ChildWrappers.Add(subItemWrapper);
			}
		}
		private void SubItems_ObjectAdded(object sender, ObjectAddedEventArgs args)
		{
			isDirty = true;
		}
		private void SubItems_ObjectRemoved(object sender, ObjectRemovedEventArgs args)
		{
			isDirty = true;
		}
		/// <summary>
		/// When the text resource becomes valid, only the exact placeholder is cleared, so the
		/// resource text shows; a constant text typed by the user is kept.
		/// </summary>
		private void ResourceDescription_ReferenceValid(object sender, ReferenceValidEventArgs args)
		{
			ActionSubListItem actionSubListItem = this.wrappedObject as ActionSubListItem;
			if (actionSubListItem == null)
				return;
			if(actionSubListItem.Text.ConstantText == DDPActionSubListItemWrapper.defaultText)
			{
				actionSubListItem.Text.ConstantText = string.Empty;
			}
		}
		/// <summary>
		/// When the reference becomes invalid and no constant text is left, the placeholder is
		/// restored so the node caption is not blank.
		/// </summary>
		private void ResourceDescription_ReferenceInvalid(object sender, ReferenceInvalidEventArgs args)
		{
			ActionSubListItem actionSubListItem = this.wrappedObject as ActionSubListItem;
			if (actionSubListItem == null)
				return;
			if(actionSubListItem.Text.ConstantText == string.Empty)
			{
				actionSubListItem.Text.ConstantText = DDPActionSubListItemWrapper.defaultText;
			}
		}
	}
}
