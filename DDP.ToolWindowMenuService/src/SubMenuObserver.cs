using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Events;

namespace Callalor.DDP.ToolWindowMenuService
{
	/// <summary>
	/// Summary description for SubMenuObserver.
	/// </summary>
	internal class SubMenuObserver
	{
		private readonly ActionSubListItem _actionSubListItem;
		private readonly ActionGroup _group;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SubMenuObserver"/> class.
		/// </summary>
		/// <param name="actionSubListItem">The action sub list item.</param>
		/// <param name="subListGroup">The sub list group.</param>
		public SubMenuObserver(ActionSubListItem actionSubListItem, ActionGroup subListGroup)
		{
			_actionSubListItem  = actionSubListItem;
			_group              = subListGroup;
			// The submenu entry starts hidden and only shows once its group gains an item.
			_actionSubListItem.Visible = false; 
			Observe();
		}
		/// <summary>
		/// Unobserves this instance.
		/// </summary>
		public void Unobserve()
		{
			// Detaching here lets the sublist group outlive this observer without calling back
			// into it.
			_group.SubItems.ObjectAdded   -= SubItemsObjectAddedEventHandler;
			_group.SubItems.ObjectRemoved -= SubItemsObjectRemovedEventHandler;
		}

		private void Observe()
		{
			_group.SubItems.ObjectAdded += SubItemsObjectAddedEventHandler;
			_group.SubItems.ObjectRemoved += SubItemsObjectRemovedEventHandler;
		}

		private void SubItemsObjectAddedEventHandler(object sender, ObjectAddedEventArgs args)
		{
			// Visibility follows the count after every change, so the entry hides again when its
			// last item is removed.
			_actionSubListItem.Visible = (_group.SubItems.Count > 0);
		}

		private void SubItemsObjectRemovedEventHandler(object sender, ObjectRemovedEventArgs args)
		{
			_actionSubListItem.Visible = (_group.SubItems.Count > 0);
		}
	}
}
