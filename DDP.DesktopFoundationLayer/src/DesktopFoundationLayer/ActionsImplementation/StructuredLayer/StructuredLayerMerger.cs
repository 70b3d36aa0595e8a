/*
 * Merges the live structure into persisted layout data, container by container. A persisted
 * container with the same key is reconnected and each live group item is placed in it; a container
 * with no persisted match is copied whole. Items the user deleted are not placed, and items the
 * user created or moved are only reconnected. Other items are created or repositioned after their
 * nearest earlier live sibling. Finally, items returned by FindCustomizedItems are rebound to new
 * customized group items.
 */
using System.Collections.Generic;

using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.BarImplementation;

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
	public class StructuredLayerMerger : ControllerBase
	{
		private readonly StructuredLayerRoot _persistedContainers;

		public StructuredLayerMerger(StructuredLayerRoot containers, StructuredLayerRoot persistedContainers) 
			: base(containers)
		{
			_persistedContainers = persistedContainers;
		}
		
		public void Merge()
		{
			foreach (StructuredActionContainer sac in Containers.ActionContainers.Values)
			{
				if (_persistedContainers.ActionContainers.ContainsKey(sac.Key))
				{
					//Copy existing data
					ProcessContainer(sac, _persistedContainers.ActionContainers[sac.Key]);
				}
				else
				{
					//Create new structured item as copy of existing data
					_persistedContainers.ActionContainers.Add(sac.Key, sac.CreateCopy());
				}
			}

			//Find and restore customized items.
			var customizedItems = this.FindCustomizedItems(_persistedContainers);
			foreach (var item in customizedItems)
				RestoreCustomizedItem(item);
		}

		public void ProcessContainer(ActionContainer container)
		{
			string key = ActionImplKeyGenerator.GetKeyForDesktopObject(container);
			StructuredActionContainer sac;
			if (!Containers.ActionContainers.ContainsKey(key))
			{
				sac = new StructuredActionContainer(container);
				Containers.ActionContainers.Add(key, sac);
			}
			else
			{
				sac = Containers.ActionContainers[key];
				sac.ConnectToAPILayer(container);
			}

			// The same object is passed as both arguments, so it is connected to the live
			// container, while item placement still works against the persisted root.
			ProcessContainer(sac, sac);
		}

		public void ProcessGroupItem(ActionGroupItem actionGroupItem, ActionGroupItemList subList)
		{
			StructuredItem persistedItem = FindByActionGroupItem(actionGroupItem, _persistedContainers);
			string key = ActionImplKeyGenerator.GetKeyForDesktopObject(actionGroupItem);
			// Deleted items are skipped, but their sublist or slot children are still processed
			// below.
			bool deletedByEndUser = _persistedContainers.DeletedItems.ContainsKey(key);

			if (!deletedByEndUser)
			{
				if (persistedItem != null && (persistedItem.CreatedByEndUser || persistedItem.MovedByEndUser))
					 RestoreGroupItem(actionGroupItem, persistedItem);
				else if (persistedItem != null)
					InsertGroupItem(actionGroupItem, persistedItem);
				else
					InsertGroupItem(actionGroupItem, null);
			}

			if (typeof(ActionSubListItemImpl).IsInstanceOfType(actionGroupItem))
				HandleSubListItem(actionGroupItem as ActionSubListItemImpl);

			if (typeof(ActionGroupSlotItemImpl).IsInstanceOfType(actionGroupItem))
				HandleActionGroupSlotItem(actionGroupItem as ActionGroupSlotItemImpl);
		}

		protected void HandleActionGroupSlotItem(ActionGroupSlotItemImpl slotItem)
		{
			foreach (ActionGroup actionGroup in slotItem.ReferencingActionGroups)
			{
				foreach (ActionGroupItem childItem in actionGroup.SubItems)
				{
					ProcessGroupItem(childItem, actionGroup.SubItems);
				}
			}
		}

		protected void HandleSubListItem(ActionSubListItemImpl subListItem)
		{
			foreach (ActionGroupItem childItem in subListItem.SubItems)
			{
				ProcessGroupItem(childItem, subListItem.SubItems);
			}
		}

		private void InsertGroupItem(ActionGroupItem groupItem, StructuredItem structuredItem)
		{
			ActionGroupItemList subList		= groupItem.Parent as ActionGroupItemList;
			StructuredItemParent parentItem	= null;
			// The structured parent and flat sibling list depend on what owns the item's list: a
			// sublist uses its own node, an action group uses the parent of its slot item's node,
			// and a container uses the persisted container.
			ActionGroupItem[] flatChildList	= null;

			if (subList.Parent is ActionSubListItem)
			{
				parentItem		= ControllerBase.FindByActionGroupItem((ActionSubListItem)subList.Parent, _persistedContainers);
				flatChildList	= ((IActionContainerImpl)subList.Parent).GetFlatChildList();
			}
			else if (subList.Parent is ActionGroup)
			{
				ActionGroupSlotItemImpl sgi;
				StructuredItem sgi_parent;
				sgi = ((ActionGroup)subList.Parent).ActionGroupSlotItemReference.ActionGroupSlotItem as ActionGroupSlotItemImpl;
				sgi_parent = sgi == null ? null : ControllerBase.FindByActionGroupItem(sgi, _persistedContainers);

				if (sgi_parent == null)
					return;

				parentItem		= sgi_parent.Parent;
				flatChildList	= sgi.GetFlatChildList(true);
			}
			//Inserting in a container
			else if (subList.Parent is ActionContainer)
			{
				StructuredActionContainer container = FindContainer(subList.Parent as ActionContainer, _persistedContainers);
				if (container != null) parentItem = container;
				flatChildList = ((IActionContainerImpl)subList.Parent).GetFlatChildList();
			}

			if (parentItem == null) return;

			LinkedListNode<StructuredItem> previous			= null;
			List<ActionGroupItem> flatChildListAsList		= new List<ActionGroupItem>(flatChildList);
			int positionInTemp = flatChildListAsList.IndexOf(groupItem);

			if (positionInTemp < 0)
				throw new System.ArgumentException("groupItem is not a member of subItems", "groupItem");

			// Search backwards from the item's left neighbour for a sibling whose node is in the
			// parent and not moved by the user; if none qualifies, previous keeps the last
			// lookup's result. For flat list [A, B, C] and item C, B is tried first, then A.
			positionInTemp--;

			for (; positionInTemp >= 0; positionInTemp--)
			{
				ActionGroupItem tempItem = flatChildListAsList[positionInTemp];
				string tempKey			= ActionImplKeyGenerator.GetKeyForDesktopObject(tempItem);
				previous				= parentItem.SubItems.FindByKey(tempKey);

                if (previous != null && previous.Value.MovedByEndUser == false)
					break;
			}

			LinkedListNode<StructuredItem> current = previous == null ? parentItem.SubItems.First : previous.Next;
			string key = ActionImplKeyGenerator.GetKeyForDesktopObject(groupItem);

			// When repositioning an existing node, skip nodes the user moved or created or whose
			// key is not a registered action group item, stopping at this item's own node.
			while (current != null && (current.Value.MovedByEndUser || 
				current.Value.CreatedByEndUser ||
				!RegisteredActions.GetInstance().ActionGroupItems.ContainsKey(current.Value.Key)) && 
				!(current.Value.Key == key) && (structuredItem != null))
			{
				current = current.Next;
			}

			// The node being placed is removed from the list by SetParent below, so the anchor
			// moves to its successor and the item lands back at the same spot.
			if (structuredItem != null && current != null && current.Value == structuredItem)
				current = current.Next;

			if (structuredItem == null)
			{
				structuredItem = new StructuredItem(groupItem, parentItem);
			}
			else
			{
				structuredItem.ConnectToAPILayer(groupItem);
				// SetParent takes the node out of its old list, so it is in no list when added
				// below.
				structuredItem.SetParent(parentItem);
			}

			// Insert before current: at the end when there is none, at the front when current is
			// first.
			if (current == null)
				parentItem.SubItems.AddLast(structuredItem);
			else if (current.Previous == null)
				parentItem.SubItems.AddFirst(structuredItem);
			else
				parentItem.SubItems.AddAfter(current.Previous, structuredItem);
		}

		private void ProcessContainer(StructuredActionContainer container, StructuredActionContainer persistedContainer)
		{
			persistedContainer.ConnectToAPILayer(container.ActionContainer);

			//Add new Items
			foreach (ActionGroupItem childItem in container.ActionContainer.SubItems)
			{
				ProcessGroupItem(childItem, container.ActionContainer.SubItems);
			}
		}

		private static void RestoreCustomizedItem(StructuredItem item)
		{
			// The key prefix decides whether a sublist or an action item is rebuilt; an action
			// item is recreated from its key.
			if (item.Key.StartsWith(CustomizedSublistItem.CUSTOM_SUBLIST_KEY))
			{
				CustomizedSublistItem cGroupItem = new CustomizedSublistItem();
				item.ConnectToAPILayer(cGroupItem);
			}
			else
			{
				CustomizedGroupItem cGroupItem = new CustomizedGroupItem(item.Key);
				item.ConnectToAPILayer(cGroupItem);
			}
		}

		private static void RestoreGroupItem(ActionGroupItem actionGroupItem, StructuredItem persistedItem)
		{
			persistedItem.ConnectToAPILayer(actionGroupItem);
		}
	}
}
