/*
 * Static helpers that register action items and containers and keep the structured layer and the
 * bars in step with them. All PostCreate and PreDestroy overloads run under one shared lock kept
 * in StaticObjectsPool. Each checks root.HandleChanges, merges into or disconnects from the
 * structured layer, then calls barGuiManager.Create with flags chosen by IsTopLevel. Items that
 * are copies of a registered item, meaning the same key on a different instance, are skipped. The
 * tree walks follow an ActionGroup's slot reference instead of its Parent, so groups attached
 * through a slot are placed where the slot is.
 */
using System;
using System.Collections.Generic;
using Callalor.DDP.BarInterface;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.BarImplementation.APILayer
{
  internal class ActionImplCreateHelper
  {
    #region SyncLock

    /// <summary>
    /// On first access one new object is registered under a fixed key, and the same object is
    /// returned on every later access, so all callers lock on one instance.
    /// </summary>
    public static object SyncLock
    {
      get
      {
        if (!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.BarImplementation.APILayer.ActionImplCreateHelper.SyncLock"))
        {
          StaticObjectsPool.RegisterStaticObject("Callalor.DDP.BarImplementation.APILayer.ActionImplCreateHelper.SyncLock", new object());
        }
        return StaticObjectsPool.GetValue("Callalor.DDP.BarImplementation.APILayer.ActionImplCreateHelper.SyncLock");
      }
    }

    #endregion

    /// <summary>
    /// Each item is followed by the flattened children of its referencing groups when it is a slot;
    /// the cast throws if such a slot is not an ActionGroupSlotItemImpl. Example: [A, S] with S
    /// referenced by a group holding [B] gives [A, S, B].
    /// </summary>
    public static ActionGroupItem[] GetFlatChildList(ActionGroupItemList subItems)
    {
      List<ActionGroupItem> itemList = new List<ActionGroupItem>();
      foreach (ActionGroupItem item in subItems)
      {
        itemList.Add(item);
        if (item is ActionGroupSlotItem)
        {
          ActionGroupItem[] flattenedSlotChildren = ((ActionGroupSlotItemImpl)item).GetFlatChildList();
          itemList.AddRange(flattenedSlotChildren);
        }
      }
      return itemList.ToArray();
    }

    /// <summary>
    /// True only if the item, its parent and its grandparent all exist and the grandparent
    /// IsCreated; null at any step gives false.
    /// </summary>
    static public bool IsGrandParentValid(DesktopObject item)
    {
      if (item == null) { return false; }
      if (item.Parent == null) { return false; }
      if (item.Parent.Parent == null) { return false; }
      if (item.Parent.Parent.IsCreated) { return true; } 

      return false;
    }
    
    public static void PostCreate(ActionGroupItem item, IBarGUIManager barGuiManager)
    {
      lock (ActionImplCreateHelper.SyncLock)
      {
        // A copy is neither registered nor merged, so it never reaches the bars.
        if (IsCopyOfRegisteredItem(item))
        {
          return;
        }
        // View items are registered only when their action reference resolves; every other item
        // type is always registered.
        if (!(item is ActionViewItem) || ((ActionViewItem)item).ActionReference.Reference != null)
        {
          RegisteredActions.GetInstance().RegisterActionGroupItem(item);
        }
        StructuredLayerRoot root = StructuredLayerRoot.GetInstance();
        // PostCreate treats the parent as the item list, so the grandparent is the list's owner,
        // which must already be created.
        if (root.HandleChanges && IsGrandParentValid(item))
        {
          // one item, not all >= not all subitems are created yet
          StructuredLayerMerger merger = new StructuredLayerMerger(root, root);

          ActionGroupItemList subItems = item.Parent as ActionGroupItemList;
          merger.ProcessGroupItem(item, subItems);
          // A slot also brings in its referencing groups' subitems, and each is merged with its
          // own parent list.
          if (item is ActionGroupSlotItem)
          {
            foreach (ActionGroupItem subItem in ((ActionGroupSlotItemImpl)item).GetFlatChildList())
            {
              merger.ProcessGroupItem(subItem, subItem.Parent as ActionGroupItemList);
            }
          }
          Boolean isTopLevel = IsTopLevel(item);
          GUICreatorFlags flags = isTopLevel ? GUICreatorFlags.UpdateStatus : GUICreatorFlags.GroupRecreated;
          barGuiManager.Create(!isTopLevel, flags);
        }
      }
    }

    /// <summary>
    /// null means is on menubar or toolbar (not on a contextmenu)!
    /// If there is a viaReferenceTo ("slot") in between, the viaReferenceTo object is returned.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public static ContextMenu IsOnContextMenu(ActionGroupItem item)
    {
      // Walks upward: a Menubar or Toolbar ends the walk with null, a ContextMenu ends it with
      // that menu, and an ActionGroup jumps to its slot. The result is always either a ContextMenu
      // or null, including when a group has no slot or the chain runs out.
      DesktopObject parent = item.Parent;
      while (parent != null)
      {
        if (parent is Menubar || parent is Toolbar)
        {
          parent = null;
          break;
        }
        if (parent is ContextMenu)
        {
          break;
        }
        if (parent is ActionGroup)
        {
          parent = (parent as ActionGroup).ActionGroupSlotItemReference.ActionGroupSlotItem;
        }
        else
        {
          parent = parent.Parent;
        }
      }
      if (parent == null)
      {
        return null;
      }
      return parent as ContextMenu;
    }

    public static bool IsTopLevel(ActionGroupItem groupItem)
    {
      if (groupItem.Parent == null)
      {
        return false;
      }
      // Example: an item whose parent is the list of group G, where G's slot S sits in the list of
      // Toolbar T. The start is G, which jumps to S.Parent.Parent, which is T, so the result is
      // true.
      DesktopObject parent = groupItem.Parent.Parent;
      while (parent is ActionGroup)
      {
        ActionGroupSlotItem slot = (parent as ActionGroup).ActionGroupSlotItemReference.ActionGroupSlotItem;
        if (slot == null)
        {
          // A group with no slot, or a slot with no parent, counts as not top level.
          return false;
        }
        if (slot.Parent == null)
        {
          return false;
        }
        parent = slot.Parent.Parent;
      }
      
      // if orphan, return false
      if (null == parent)
      {
        return false;
      }
      // parent = Desktop or other container (not ActionGroup)
      return (parent is Menubar || parent is Toolbar);
    }

    /// <summary>
    /// Runs even without HandleChanges so that the lock is taken, but it does nothing in that case.
    /// </summary>
    public static void PostCreate(ActionContainer container, IBarGUIManager barGuiManager)
    {
      lock (ActionImplCreateHelper.SyncLock)
      {
        StructuredLayerRoot root = StructuredLayerRoot.GetInstance();
        if (root.HandleChanges)
        {
          StructuredLayerRoot.GetInstance().RefreshCustomData();

          // one item, not all >= not all subitems are created yet
          StructuredLayerMerger merger = new StructuredLayerMerger(root, root);
          merger.ProcessContainer(container);

          if (!(container is ContextMenu))
          {
            // Non-context containers trigger a full recreate with a status update.
            barGuiManager.Create(true, GUICreatorFlags.UpdateStatus | GUICreatorFlags.Recreate);
          }
          // for contextmenu, creation is done via Show
        }
      }
    }

    /// <summary>
    /// True for an item whose key another item holds: the menu editor's copy of a running
    /// application's item, which stays out of the bars.
    /// </summary>
    internal static bool IsCopyOfRegisteredItem(ActionGroupItem item)
    {
      // False for an item that is not registered or is itself the registered instance; true only
      // when the key maps to another instance.
      ActionGroupItem registered;
      return RegisteredActions.GetInstance().ActionGroupItems.TryGetValue(ActionImplKeyGenerator.GetKeyForDesktopObject(item), out registered) && registered != item;
    }

    public static void PreDestroy(ActionGroupItem item, IBarGUIManager barGuiManager)
    {
      lock (ActionImplCreateHelper.SyncLock)
      {
        if (IsCopyOfRegisteredItem(item))
        {
          return;
        }
        // Unregistering happens even when changes are not handled; only the disconnect and the
        // rebuild depend on HandleChanges.
        RegisteredActions.GetInstance().UnregisterActionGroupItem(item);
        StructuredLayerRoot root = StructuredLayerRoot.GetInstance();
        if (root.HandleChanges)
        {
          StructuredLayerConnectController connectController = new StructuredLayerConnectController(root);
          connectController.DisconnectItemFromAPILayer(item);

          //!IsTopLevel -> not a direct child of Menubar/Toolbar
          Boolean isTopLevel = IsTopLevel(item);
          //causes GroupRecreated on Toolbar/Menubar, ContextMenubar no need to redraw (invisalble), but also wrong if deleted item was directly on Toolbar/Menubar
          GUICreatorFlags flags = isTopLevel ? GUICreatorFlags.UpdateStatus : GUICreatorFlags.GroupRecreated;
          barGuiManager.Create(!isTopLevel, flags);
        }
      }
    }

    /// <summary>
    /// A context menu is deleted from the GUI by its key, while any other container triggers a full
    /// recreate.
    /// </summary>
    public static void PreDestroy(ActionContainer container, IBarGUIManager barGuiManager)
    {
      lock (ActionImplCreateHelper.SyncLock)
      {
        StructuredLayerRoot root = StructuredLayerRoot.GetInstance();
        if (root.HandleChanges)
        {
          StructuredLayerRoot.GetInstance().RefreshCustomData();

          StructuredLayerConnectController connectController = new StructuredLayerConnectController(root);
          connectController.DisconnectContainerFromAPILayer(container);

          if (container is ContextMenu)
          {
            barGuiManager.DeleteContextMenu(ActionImplKeyGenerator.GetKeyForDesktopObject(container));
          }
          else
          {
            barGuiManager.Create(true, GUICreatorFlags.UpdateStatus | GUICreatorFlags.Recreate);
          }
        }
      }
    }
  }
}
