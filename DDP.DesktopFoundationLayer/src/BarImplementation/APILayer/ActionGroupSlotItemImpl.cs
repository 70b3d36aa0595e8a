/*
 * Slot item that collects the action groups pointing at it and keeps them sorted by Priority. When
 * a group is added or removed and the structured layer root handles changes, the group's subitems
 * are merged into or disconnected from that layer, and the frame's bar GUI manager is asked to
 * rebuild. PostCreate and PreDestroy hand the slot itself to ActionImplCreateHelper for
 * registration. GetFlatChildList flattens the referencing groups' subitems, and nested slots are
 * expanded through the helper.
 */
namespace Callalor.DDP.BarImplementation.APILayer
{
  using System;
  using System.Collections.Generic;

  using Callalor.DDP.BarInterface;
  using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
  using Callalor.DDP.DesktopObjects.Actions;
  using Callalor.DDP.DesktopObjects.Events;
  using Callalor.DDP.FoundationObjects.Services;
  using Callalor.DDP.DesktopServices.DesktopFrameManager;
  using DesktopFoundationLayer.DesktopFrameManagerImplementation;
  
  public class ActionGroupSlotItemImpl : ActionGroupSlotItem, IActionContainerImpl
  {
    #region Private Local Members
    /// <summary>
    /// Sorted ascending by Priority after every add; Add does not check for duplicates, so a group
    /// added twice appears twice.
    /// </summary>
    protected List<ActionGroup> referencingActionGroups;
    protected ActionGroupComparer comparer;
    /// <summary>
    /// Resolved on first use by GetDesktopFrameManager and reused after that.
    /// </summary>
    private DFLDesktopFrameManager _desktopFrameManager;
    #endregion

    #region Properties
    public IList<ActionGroup> ReferencingActionGroups
    {
      get
      {
        // Read-only wrapper over the live list, so callers cannot change it but do see later adds
        // and removes.
        return referencingActionGroups.AsReadOnly();
      }
    }
    #endregion

    #region Operation

    public ActionGroupSlotItemImpl()
    {
      referencingActionGroups = new List<ActionGroup>();
      comparer = new ActionGroupComparer();
    }

    public void AddReferencingActionGroup(ActionGroup actionGroup)
    {
      referencingActionGroups.Add(actionGroup);
      // List.Sort is not stable, so groups with equal Priority may end up in any relative order;
      // priorities 5 then 2 give [2, 5].
      referencingActionGroups.Sort(comparer);

      StructuredLayerRoot root = StructuredLayerRoot.GetInstance();
      // When changes are not handled, only the list is updated and there is no merge and no GUI
      // rebuild.
      if (root.HandleChanges)
      {
        StructuredLayerMerger merger = new StructuredLayerMerger(root, root);
        foreach (ActionGroupItem item in actionGroup.SubItems)
        {
          merger.ProcessGroupItem(item, actionGroup.SubItems);
        }
        GetDesktopFrameManager();
        IActionCreator guiManager = _desktopFrameManager.FrameWindow.GuiBarManager;
        Boolean isTopLevel = ActionImplCreateHelper.IsTopLevel(this);
        // A slot directly on a Menubar or Toolbar gets a status update only (Create(false,
        // UpdateStatus)); a nested slot gets Create(true, GroupRecreated).
        GUICreatorFlags flags = isTopLevel ? GUICreatorFlags.UpdateStatus : GUICreatorFlags.GroupRecreated;

        guiManager.Create(!isTopLevel, flags);
      }
    }

    private void GetDesktopFrameManager()
    {
      // Throws NullReferenceException if the service is missing or is not a
      // DFLDesktopFrameManager.
      if (null == _desktopFrameManager)
      {
        _desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as DFLDesktopFrameManager;
        if (null == _desktopFrameManager)
        {
          throw new System.NullReferenceException("The Desktop frame manager service is null.");
        }
      }
    }

    public void RemoveReferencingActionGroup(ActionGroup actionGroup)
    {
      // Removes the first match only; if the group was not in the list, the disconnect and GUI
      // rebuild below still run.
      referencingActionGroups.Remove(actionGroup);

      StructuredLayerRoot root = StructuredLayerRoot.GetInstance();
      if (root.HandleChanges)
      {
        StructuredLayerConnectController controller = new StructuredLayerConnectController(root);
        foreach (ActionGroupItem item in actionGroup.SubItems)
        {
          controller.DisconnectItemFromAPILayer(item);
        }
        GetDesktopFrameManager();
        IActionCreator guiManager = _desktopFrameManager.FrameWindow.GuiBarManager;
        Boolean isTopLevel = ActionImplCreateHelper.IsTopLevel(this);
        GUICreatorFlags flags = isTopLevel ?  GUICreatorFlags.UpdateStatus : GUICreatorFlags.GroupRecreated;

        guiManager.Create(!isTopLevel, flags);
      }
    }

    protected override void PostCreate()
    {
      base.PostCreate();
      GetDesktopFrameManager();
      // The frame manager must be resolved first, because the helper needs its GUI bar manager.
      ActionImplCreateHelper.PostCreate(this, _desktopFrameManager.FrameWindow.GuiBarManager);
    }
    protected override void PreDestroy()
    {
      base.PreDestroy();
      GetDesktopFrameManager();
      ActionImplCreateHelper.PreDestroy(this, _desktopFrameManager.FrameWindow.GuiBarManager);
    }

    public ActionGroupItem[] GetFlatChildList()
    {
      // Leaves out the slot item itself.
      return GetFlatChildList(false);
    }
    /// <summary>inserts the slot item optionally, and then the subitems (recursively) of all referencing ActionGroup, but not the SubItems of the slot item, if slotItem==true.</summary>
    public ActionGroupItem[] GetFlatChildList(bool insertSlot)
    {
      List<ActionGroupItem> itemList = new List<ActionGroupItem>();
      if (insertSlot)
      {
        itemList.Add(this);
      }
      // Follows the Priority order of the referencing groups, and the slot's own SubItems are not
      // included.
      foreach (ActionGroup actionGroup in referencingActionGroups)
      {
        itemList.AddRange(ActionImplCreateHelper.GetFlatChildList(actionGroup.SubItems));
      }
      return itemList.ToArray();
    }
    #endregion

    #region ActionGroupComparer inner class
    /// <summary>
    /// Helper class for sorting referenceing ActionGroup(s)
    /// </summary>
    protected class ActionGroupComparer : IComparer<ActionGroup>
    {
      #region Operation
      int System.Collections.Generic.IComparer<ActionGroup>.Compare(ActionGroup x, ActionGroup y)
      {
        // A negative result puts x first; Priority 2 against 5 gives -3, so the group with
        // priority 2 sorts ahead.
        return (x.Priority - y.Priority);
      }
      #endregion
    }
    #endregion
  };
}
