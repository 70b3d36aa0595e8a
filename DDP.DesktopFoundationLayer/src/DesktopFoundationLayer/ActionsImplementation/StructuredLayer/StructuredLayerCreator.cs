/*
 * Builds the structured tree from the live action containers, appending a StructuredItem for each
 * group item in order. Sublist items recurse under their own node. The children of action groups
 * that reference a slot item are appended to the slot's parent, after the slot node, as its
 * siblings. Each container must already hold a connected ActionContainer.
 */
using Callalor.DDP.BarImplementation;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
	public class StructuredLayerCreator : ControllerBase
	{
		public StructuredLayerCreator(StructuredLayerRoot containers) : base(containers) {}

		public void Create()
		{
			foreach (StructuredActionContainer container in this.Containers.ActionContainers.Values)
			{
				this.CreateContainer(container);
			}
		}

		public void CreateContainer(StructuredActionContainer container)
		{
			foreach (ActionGroupItem childItem in container.ActionContainer.SubItems)
			{
				ProcessGroupItem(childItem, container);
			}
		}

		protected void ProcessGroupItem(ActionGroupItem groupItem, StructuredItemParent parent)
		{
			// The constructor registers the key in the container's lookup table; appending to the
			// list is a separate step.
			StructuredItem currentStructuredItem = new StructuredItem(groupItem, parent);
			parent.SubItems.AddLast(currentStructuredItem);

			if (currentStructuredItem.IsActionSubListItem)
				HandleSubListItem(currentStructuredItem);

            if (currentStructuredItem.IsActionGroupSlotItem)
				HandleActionGroupSlotItem(groupItem as ActionGroupSlotItemImpl, parent);
		}

		protected void HandleSubListItem(StructuredItem structuredItem)
		{
			foreach (ActionGroupItem childItem in ((ActionSubListItem)structuredItem.GroupItem).SubItems)
			{
				ProcessGroupItem(childItem, structuredItem);
			}
		}

		protected void HandleActionGroupSlotItem(ActionGroupSlotItemImpl slotItem, StructuredItemParent parent)
		{
			foreach (ActionGroup actionGroup in slotItem.ReferencingActionGroups)
			{
				foreach (ActionGroupItem childItem in actionGroup.SubItems)
				{
					ProcessGroupItem(childItem, parent);
				}
			}
		}
	}
}
