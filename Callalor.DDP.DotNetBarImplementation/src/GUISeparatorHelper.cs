using DevComponents.DotNetBar;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
    /// <summary>
    /// This class supports the refreshing of visual separators in the DotNetBar. 
    /// A separator is applied to the first visible item following a visible
    /// separator item within a group of items.
    /// </summary>
    public class GUISeparatorHelper
    {
        /// <summary>
        /// Resets the separator data if a separator has been set.
        /// </summary>
        /// <param name="collectionToRefresh">The collection to refresh.</param>
        public static void ResetSeparatorData(SubItemsCollection collectionToRefresh)
        {
            // A null collection is ignored, so callers can pass a parent's sub-items without
            // checking first.
            if (collectionToRefresh == null)
            {
                return;
            }

            for (int i = 0; i < collectionToRefresh.Count; i++)
            {
                BaseItem item = collectionToRefresh[i];

                //For interested items refresh the separator data, that MEANS that an item has been visible
                //before they have been a sibling in the collection or not
                if (item.GetType() != typeof(ActionSeparatorItemGUI))
                {
                    // SeparatorSet marks an item whose BeginGroup was forced by a separator, so
                    // only those items get their saved value back.
                    if (item.SeparatorSet)
                    {
                        // Restore the item's own BeginGroup before clearing the flag; clearing it
                        // first would lose track of the value to restore.
                        item.BeginGroup = item.SeparatorBeginGroup;
                        item.SeparatorSet = false;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the separator data of all siblings from a new separating action item on.
        /// </summary>
        /// <param name="memberItem">The item whose siblings are refreshed.</param>
        public static void RefreshSeparators(BaseItem memberItem)
        {
            // An item without a parent has no siblings, so there is nothing to refresh.
            if(memberItem.Parent == null)
            {
                return;
            }

            // Items placed directly on a bar are listed in the bar's Items collection, not in the
            // parent item's SubItems, so the lookup differs.
            if (memberItem.IsOnBar)
            {
                RefreshSeparators(((Bar)memberItem.Parent.ContainerControl).Items);
            }
            else
            {
                RefreshSeparators(memberItem.Parent.SubItems);
            }
        }

        /// <summary>
        /// Refreshes the separators of all elements in the parameter collection.
        /// </summary>
        /// <param name="collectionToRefresh">Collection where to refresh the separator properties.</param>
        public static void RefreshSeparators(SubItemsCollection collectionToRefresh)
        {
            if (collectionToRefresh == null)
            {
                return;
            }

            // Stays true from a visible separator until the next visible non-separator item takes
            // the group line, so hidden items between them are passed over.
            bool seperatorFound = false;

            // Run through all buttons first and refresh the begin groups if there is a group span
            // of visible button items...
            for (int i = 0; i < collectionToRefresh.Count; i++)
            {
                BaseItem item = collectionToRefresh[i];

                // The exact type is compared, so subclasses of ActionSeparatorItemGUI are treated
                // as ordinary items.
                if (item.GetType() == typeof(ActionSeparatorItemGUI))
                {
                    // The item is a separator, mark it for the next item in the loop.
                    if (((ActionSeparatorItemGUI)item).IsVisible)
                    {
                        seperatorFound = true;
                    }
                }
                else
                {
                    // Example: for [visible separator, hidden A, visible B], A is skipped and B
                    // gets BeginGroup true.
                    if (seperatorFound)
                    {
                        //Set the separator for the first visible item after a visible separator
                        if (item.Visible)
                        {
                            // The item's own BeginGroup is saved only the first time; on repeated
                            // refreshes it already holds the forced true, which must not overwrite
                            // the saved value.
                            if (!item.SeparatorSet)
                            {
                                item.SeparatorBeginGroup = item.BeginGroup;
                            }
                            item.SeparatorSet = true;
                            item.BeginGroup = true;
                            // Only one item per separator gets the group line.
                            seperatorFound = false;
                        }
                    }
                    else
                    {
                        //Reset this special separator handling
                        if(item.SeparatorSet)
                        {
                            item.SeparatorSet = false;
                            item.BeginGroup = item.SeparatorBeginGroup;
                        }
                    }
                }
            }
        }
    }
}
