/*
 * Base wrapper for action group slot items in the editor tree. Create wraps the item's display
 * text so it can be overridden, adds a node labelled with the item's GUID, and registers that GUID
 * as created, which disables the matching palette node. Destroy releases the GUID again, but only
 * for nodes in the menu tree. Any override of the display text marks the wrapper dirty until
 * ClearDirty is called.
 */
using System;
using System.Text;

using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DDPMenuEditor
{
	public abstract class DDPActionGroupSlotItemWrapper : DDPWrapper
	{
		protected ResourceItemWrapper displayText;
		protected bool isDirty;
		
		[DDPMenuEditorDescription("The Name of the DesktopObject.")]
		[DDPMenuEditorCategory("Identity")]
		public string Name
		{
			get
			{
				return wrappedObject.Name;
			}
		}

		[DDPMenuEditorCategory("Appearance")]
		[DDPMenuEditorDescription("Specifies wether the ActionGroupSlotItem is visible during Cunstomization or not.")]
		public bool IsCustomizable
		{
			set
			{
				ActionGroupSlotItem slotItem = wrappedObject as ActionGroupSlotItem;
				if(slotItem.IsCustomizable == value) return;

				// The flag is changed by taking the item out of its parent list and putting it
				// back in the same place. If the item is not created, the setter changes nothing.
				if(slotItem.IsCreated)
				{
					ActionGroupItemList parent = slotItem.Parent as ActionGroupItemList;
					int count = parent.Count;
					int index = count;
					for(int i = 0 ; i < count ; i++)
					{	
						if(parent.Get(i) == slotItem)
						{
							index = i;
							break;
						}
					}

					parent.Remove(slotItem);
					slotItem.IsCustomizable = value;

					// Example: with three items and this one at index 1, 1 < 2, so it is
					// reinserted at 1. If it was at the last index, or was not found (index stays
					// count), Add puts it at the end, which is the same place.
					if(index < count -1)
					{
						parent.InsertAt(index, slotItem);
					}
					else
					{
						parent.Add(slotItem);
					}
				}
			}
			get
			{
				return ((ActionGroupSlotItem)wrappedObject).IsCustomizable;
			}
		}

		[DDPMenuEditorCategory("Appearance")]
		[DDPMenuEditorDescription("The Text that is displayed during customization (only if IsCustomizable = true.)")]
		public ResourceItemWrapper DisplayText
		{
			get
			{
				return displayText;
			}
			set
			{
				displayText = value;
			}
		}

		public DDPActionGroupSlotItemWrapper(ActionGroupSlotItem wrappedSlotItem) : base(wrappedSlotItem)
		{

		}

		public override void Create(System.Windows.Forms.TreeNode parentNode)
		{
			ActionGroupSlotItem actionGroupSlotItem = wrappedObject as ActionGroupSlotItem;
			displayText = new ResourceItemWrapper(actionGroupSlotItem.DisplayText, this);
			displayText.PropertyOverridden += new EventHandler(ResourceItemOverriddenEventHandler);

			node = new DDPMenuEditorTreeNode();
			node.Text = actionGroupSlotItem.GUID;
			node.Tag = this;
			parentNode.Nodes.Add(node);

			DDPActionGroupSlotItemGUIDManager.GetInstance().RegisterCreatedGUID(actionGroupSlotItem.GUID);

			// Cleared last so that building the wrapper does not count as an edit.
			this.ClearDirty();
		}

		public override string GetInvalidOverrideInfo()
		{
			StringBuilder builder = new StringBuilder();
			// The element is named after the wrapped object's grandparent type and carries its
			// GUID.
			builder.Append("<" + wrappedObject.GetType().BaseType.BaseType.Name + " guid='" + wrappedObject.GUID +"'>");

			if(displayText.Overridden && displayText.HasOverrideError)
			{
				builder.Append(displayText.GetOverrideInfo());
			}

			// Nothing was appended after the opening tag, so no element is returned at all.
			if(builder.ToString() == "<" + wrappedObject.GetType().BaseType.BaseType.Name + " guid='" + wrappedObject.GUID +"'>")
			{
				return String.Empty;
			}

			builder.Append("</" + wrappedObject.GetType().BaseType.BaseType.Name + ">");
			return builder.ToString();
		}

		public override string GetOverrideInfo()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("<" + wrappedObject.GetType().BaseType.BaseType.Name + " guid='" + wrappedObject.GUID +"'>");

			if(displayText.Overridden)
			{
				builder.Append(displayText.GetOverrideInfo());
			}

			if(builder.ToString() == "<" + wrappedObject.GetType().BaseType.BaseType.Name + " guid='" + wrappedObject.GUID +"'>")
			{
				return String.Empty;
			}

			builder.Append("</" + wrappedObject.GetType().BaseType.BaseType.Name + ">");
			return builder.ToString();
		}

		public override void Destroy()
		{
			// Only items in the edited menu tree free their GUID; nodes in other tree views leave
			// the created list untouched.
			if(node.TreeView == DDPMenuEditorUIManager.GetInstance().MenuTreeView)
			{
				DDPActionGroupSlotItemGUIDManager.GetInstance().UnRegisterCreatedGUID(wrappedObject.GUID);
			}

			base.Destroy ();
		}

		public override bool CanAccept(System.Collections.ArrayList nodes)
		{
			return false;
		}

		protected void ResourceItemOverriddenEventHandler(object sender, EventArgs args)
		{
			isDirty = true;
		}

		public override bool IsDirty()
		{
			return isDirty;
		}

		public override void ClearDirty()
		{
			isDirty = false;
		}
	}
}
