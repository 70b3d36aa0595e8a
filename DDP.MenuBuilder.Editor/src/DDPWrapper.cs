/*
 * Base class for editor wrappers that pair a desktop object with its tree node, parent wrapper and
 * child wrappers. Each wrapper registers with the wrapper manager on construction and unregisters
 * in Destroy, which first destroys its children. Position queries and moves work on the sub item
 * list of the wrapped object's grandparent, an action container or sub-list item, and keep the
 * tree node in step with that list. UpdateWrappedObject handles nodes dropped onto this wrapper,
 * either creating new view or slot items or moving existing items here. Subclasses override the
 * virtual hooks they need.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopServices;

using ContextMenu = Callalor.DDP.DesktopObjects.Actions.ContextMenu;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPWrapper 
	{
		protected ContextMenu contextMenu;
		protected XmlNode overrideInfo;
		protected DDPMenuEditorTreeNode node;
		protected DesktopObject wrappedObject;
		protected DDPWrapper parentWrapper;
		protected WrapperCollection childWrappers = new WrapperCollection();

		/// <summary>
		/// Registration happens here, so every constructed wrapper is known to the manager before
		/// Create builds its node.
		/// </summary>
		protected internal DDPWrapper(DesktopObject wrappedObject)
		{
			this.wrappedObject = wrappedObject;
			DDPWrapperManager.GetInstance().Register(this);
		}

		[Browsable(false)]
		public DesktopObject WrappedObject
		{
			get
			{
				return wrappedObject;
			}
		}

		[Browsable(false)]
		public DDPWrapper Parent
		{
			set
			{
				this.parentWrapper = value;
			}
			get
			{
				return parentWrapper;
			}
		}

		[Browsable(false)]
		public WrapperCollection ChildWrappers
		{
			get
			{
				return childWrappers;
			}
		}

		[Browsable(false)]
		public DDPMenuEditorTreeNode Node
		{
			get
			{
				return node;
			}
		}

		[Browsable(false)]
		public virtual bool CanMoveDown
		{
			get
			{
				// Parent.Parent is used because the direct parent is the item list; its owner is
				// what exposes SubItems.
				DesktopObject parent = wrappedObject.Parent.Parent;
				ActionGroupItemList actionGroup = null;

				if(parent.GetType().IsSubclassOf(typeof(ActionContainer))) actionGroup = ((ActionContainer)parent).SubItems;
				else if(parent.GetType().IsSubclassOf(typeof(ActionSubListItem))) actionGroup = ((ActionSubListItem)parent ).SubItems;

				if(actionGroup == null) return false;

				int index = IndexOfWrappedObject;
				// At the last position, or with no owning list, there is nothing below to swap
				// with.
				if(index == actionGroup.Count-1 || index == -1) return false;
				return true;
			}
		}

		[Browsable(false)]
		public int IndexOfWrappedObject
		{
			get
			{
				DesktopObject parent = wrappedObject.Parent.Parent;
				ActionGroupItemList actionGroup = null;
				// Starts at 0, so an item not found in the list reports index 0; -1 is returned
				// only when the grandparent is neither kind of owner.
				int index = 0;

				if(parent.GetType().IsSubclassOf(typeof(ActionContainer))) actionGroup = ((ActionContainer)parent).SubItems;
				else if(parent.GetType().IsSubclassOf(typeof(ActionSubListItem))) actionGroup = ((ActionSubListItem)parent ).SubItems;
				
		
				if(actionGroup == null) return -1;

			
				for(int i = 0; i < actionGroup.Count; i++)
				{
					if(actionGroup[i] == wrappedObject) 
					{
						index = i;
						break;
					}
				}

				return index;
			}
		}

		[Browsable(false)]
		public virtual bool CanMoveUp
		{
			get
			{
				DesktopObject parent = wrappedObject.Parent.Parent;
				ActionGroupItemList actionGroup = null;

				if(parent.GetType().IsSubclassOf(typeof(ActionContainer))) actionGroup = ((ActionContainer)parent).SubItems;
				else if(parent.GetType().IsSubclassOf(typeof(ActionSubListItem))) actionGroup = ((ActionSubListItem)parent ).SubItems;

				if(actionGroup == null) return false;

				int index = IndexOfWrappedObject;
				if(index == 0 || index == -1) return false;
				return true;
			}
		}
	
		public virtual bool IsDirty()
		{
			return false;
		}

		public virtual void MoveDown()
		{
			MoveObject(IndexOfWrappedObject+1);
		}

		public virtual void MoveUp()
		{
			MoveObject(IndexOfWrappedObject-1);
		}

		public virtual string GetName()
		{
			if(wrappedObject == null) return String.Empty;
			// The name is the pool GUID followed by the access path; UpdateWrappedObject uses it
			// as the key for removing a wrapper from its parent's child list.
			if(wrappedObject.GetType().IsAssignableFrom(typeof(DesktopObject)) || wrappedObject.GetType().IsSubclassOf(typeof(DesktopObject)))
			{
				{
					return wrappedObject.AttachedDesktopObjectPool.GUID + wrappedObject.AccessPath;
				}
			}

			return String.Empty;
		}

		public virtual bool CanAccept(ArrayList nodes)
		{
			return false;
		}
	
		public virtual void Create(TreeNode parentNode)
		{
		}

		public virtual void ClearDirty()
		{
       
		}

		public virtual void Destroy()
		{
			try
			{
				// Children are destroyed before this wrapper unregisters and removes its node.
				for(int i = 0 ; i < childWrappers.Count ; i++)
				{
					childWrappers[i].Destroy();
				}
		
				childWrappers.Clear();
			
				DDPWrapperManager.GetInstance().UnRegister(this);
				node.Remove();
			}
			    
			catch(Exception ex)
			{
				// Any failure in the teardown is rethrown as DestructionException, with the
				// original as the inner exception.
				throw new DestructionException(ex.Message, ex);
			}
		}

		public virtual void CreateContextMenu()
		{

		}

		public virtual void ShowContextMenu()
		{
			// The menu is built on first use; subclasses that never create one leave nothing to
			// show.
			if(contextMenu == null) CreateContextMenu();
			if(contextMenu != null) contextMenu.ShowAtCurrentPos();
		}

		public virtual string GetOverrideInfo()
		{
			return String.Empty;
		}

		public virtual string GetInvalidOverrideInfo()
		{
			return String.Empty;
		}

		public virtual void UpdateWrappedObject(ArrayList nodes)
		{	
			try
			{
				DesktopObjectPool pool = DDPMenuEditorManager.GetInstance().DesktopObjectPool;

				for(int i = 0 ; i < nodes.Count ; i++)
				{			
					// Each node's Tag holds its wrapper, and the type of that wrapper picks which
					// of the branches below applies.
					DDPWrapper wrapper = ((TreeNode)nodes[i]).Tag as DDPWrapper;
			
					// inserting a new view
					if(wrapper.GetType().IsSubclassOf(typeof(DDPActionWrapper)))
					{
						// A dragged action becomes a new view item in this object that references
						// the action's GUID, with its own wrapper and node under this one.
						ActionViewItem viewItem = pool.NewActionViewItem();
				
						DDPWrapper viewItemWrapper = DDPMenuEditorManager.GetInstance().AddItemToParent(viewItem, wrappedObject, wrapper.WrappedObject.GUID, wrapper.WrappedObject);
						viewItemWrapper.Parent = this;
						viewItemWrapper.Create(this.node);
						childWrappers.Add(viewItemWrapper);
					}
					
					
					// inserting a new DDPActionGroupSlotItemWrapper
					if(wrapper.GetType() == typeof(DDPActionGroupWrapper))
					{
						ActionGroupSlotItem item = pool.NewActionGroupSlotItem();
					
						// A dragged action group becomes a new slot item pointing at the group's
						// slot item reference GUID.
						DDPWrapper slotItemWrapper = DDPMenuEditorManager.GetInstance().AddItemToParent(item, wrappedObject, ((DDPActionGroupWrapper)wrapper).ActionGroupSlotItemReferenceGUID, null);
						slotItemWrapper.Parent = this;
						slotItemWrapper.Create(this.node);				
						childWrappers.Add(slotItemWrapper);
					}
					
					// inserting a new DDPActionGroupSlotItemWrapper
					if(wrapper.GetType() == typeof(DDPFrameActionGroupSlotItemWrapper))
					{
						ActionGroupSlotItem item = pool.NewActionGroupSlotItem();
					
						DDPWrapper slotItemWrapper = DDPMenuEditorManager.GetInstance().AddItemToParent(item, wrappedObject, ((DDPFrameActionGroupSlotItemWrapper)wrapper).GUID, null);
						slotItemWrapper.Parent = this;
						slotItemWrapper.Create(this.node);				
						childWrappers.Add(slotItemWrapper);
					}

					// moving of existing items 
					if(wrapper.GetType() == typeof(DDPActionViewItemWrapper) || wrapper.GetType().IsSubclassOf(typeof(DDPActionGroupSlotItemWrapper)) || wrapper.GetType() == typeof(DDPActionSubListItemWrapper))
					{
						ActionGroupItem actionGroupItem = wrapper.WrappedObject as ActionGroupItem;
						DesktopObject oldParent = wrapper.WrappedObject.Parent.Parent;
						DesktopObject newParent = this.wrappedObject;

						// Taken before the item is moved, so it names the wrapper as the old
						// parent's child list knows it.
						string guid = wrapper.GetName();
					
						if(oldParent.GetType().IsSubclassOf(typeof(ActionContainer)))
						{
							((ActionContainer)oldParent).SubItems.Remove(actionGroupItem);
						}
						else ((ActionSubListItem)oldParent).SubItems.Remove(actionGroupItem);

						// The item is appended at the end of the new owner's list, and its tree
						// node likewise at the end of this node.
						if(newParent.GetType().IsSubclassOf(typeof(ActionContainer)))
						{
							((ActionContainer)newParent).SubItems.Add(actionGroupItem);
						}
						else ((ActionSubListItem)newParent).SubItems.Add(actionGroupItem);
					
						wrapper.node.Remove();
						this.node.Nodes.Add(wrapper.node);
	
						wrapper.Parent.childWrappers.Delete(guid);
						wrapper.Parent = this;
						this.childWrappers.Add(wrapper);
			
						if(wrapper.node != null)
						{
							wrapper.node.TreeView.SelectedNode = wrapper.node;
						}
					}	
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public virtual void Deactivate()
		{

		}

		public virtual void Activate()
		{

		}
		
		// private or protected methods
		protected void MoveObject(int newPos)
		{
			// Example: with list A, B, C, D and B at index 1, MoveDown passes 2. Removal leaves A,
			// C, D, and insertion at 2 gives A, C, B, D. The same index is used for the tree node,
			// so list order and tree order must match.
			DesktopObject parent = wrappedObject.Parent.Parent;
			ActionGroupItemList actionGroup = null;
		
			if(parent.GetType().IsSubclassOf(typeof(ActionContainer))) actionGroup = ((ActionContainer)parent).SubItems;
			else if(parent.GetType().IsSubclassOf(typeof(ActionSubListItem))) actionGroup = ((ActionSubListItem)parent ).SubItems;
				
			actionGroup.Remove(wrappedObject as ActionGroupItem);
			actionGroup.InsertAt(newPos, wrappedObject as ActionGroupItem);

			TreeView tree = this.node.TreeView;
			TreeNode parentNode = this.node.Parent;
			this.node.Remove();
			parentNode.Nodes.Insert(newPos, this.node);
			// Reselects the moved node so the selection follows it.
			tree.SelectedNode = this.node;
		}
	
		// multiple delete
		protected void DoMultipleDelete()
		{
			// Deletion is handed to the editor manager's DoDelete.
			DDPMenuEditorManager.GetInstance().DoDelete();
		}
	}
}
