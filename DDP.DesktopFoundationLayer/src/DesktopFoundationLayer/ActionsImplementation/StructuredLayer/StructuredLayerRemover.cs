/*
 * Removes containers and items from the structured action layer held by the shared root. Deleting
 * an item always detaches it from its parent. When the end user deletes an item that was not
 * created by the user, the item and its whole subtree are also recorded in the root's DeletedItems
 * dictionary, keyed by item key.
 */
#region Using directives

using Callalor.DDP.BarImplementation;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Windows;

using System.Collections.Generic;

#endregion

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
  public class StructuredLayerRemover : ControllerBase
  {
    public StructuredLayerRemover(StructuredLayerRoot containers) : base(containers)
    {
    }

    public void DeleteContainer(ActionContainer container)
    {
      // A key that is not present is ignored, since Dictionary.Remove just returns false.
      Containers.ActionContainers.Remove(ActionImplKeyGenerator.GetKeyForDesktopObject(container));
    }

    public void DeleteContainer(string key)
    {
      Containers.ActionContainers.Remove(key);
    }

    public void DeleteItem(StructuredItem item, bool deletedByEndUser)
    {
      InternalDeleteItem(item);
      if (deletedByEndUser)
      {
        // do not restore anything that has been created by the user itself 
        if (!item.CreatedByEndUser)
        {
          MoveItemToDeletedItems(item);
        }
      }
    }

    private static void InternalDeleteItem(StructuredItem item)
    {
      item.SetParent(null);
    }

    private void MoveItemToDeletedItems(StructuredItem item)
    {
      // first move it

      Containers.DeletedItems.Add(item.Key, item);
      // The walk is depth-first, so a parent is added to DeletedItems before its children.
      // Dictionary.Add throws ArgumentException if an entry with the same key is already there.
      item.MovedByEndUser = true;

      // setting to null removes it from the collection --> collection changed exception
      List<StructuredItem> subItemsToRemove = new List<StructuredItem>();

      // the move the subitems
      foreach (StructuredItem subItem in (item.SubItems))
      {
        MoveItemToDeletedItems(subItem);
        subItemsToRemove.Add(subItem);
      }

      foreach (StructuredItem subItem in subItemsToRemove)
      {
        // After the loop each child is detached from this item, so every moved item is kept in
        // DeletedItems on its own rather than inside its parent's subtree.
        InternalDeleteItem(subItem);
      }
    }
  }
}
