/*
 * Holds the process-wide structured view of the registered action containers, with one wrapper per
 * registered container keyed by the wrapper's key, plus a dictionary of items the end user
 * deleted. The instance comes from a service creation manager and can be swapped out, in which
 * case the old instance is detached from the API layer. ResetContainers rebuilds the wrappers from
 * RegisteredActions. DisconnectFromAPILayer and RefreshCustomData walk every container and then
 * its item tree depth-first.
 */
#region Using directives

using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;

using System;
using System.Collections.Generic;
#endregion

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
  public class StructuredLayerRoot
  {
    private static readonly ServicesCreationManager<StructuredLayerRoot> _serviceCreationManager = new ServicesCreationManager<StructuredLayerRoot>();

    private Dictionary<string, StructuredActionContainer> actionContainers;
    private readonly Dictionary<string, StructuredItem> deletedItems;
    private bool handleChanges;

    public bool HandleChanges
    {
      get { return handleChanges; }
      set { handleChanges = value; }
    }


    public StructuredLayerRoot()
    {
      actionContainers = new Dictionary<string, StructuredActionContainer>();
      deletedItems = new Dictionary<string, StructuredItem>();
    }

    public static StructuredLayerRoot GetInstance()
    {
      return _serviceCreationManager.GetServiceInstance();
    }

    public static void ExchangeInstance(StructuredLayerRoot newInstance)
    {
      StructuredLayerRoot oldInstance = GetInstance();
      _serviceCreationManager.SetInstance(newInstance);
      // The old root is disconnected only after the new one has been handed to the creation
      // manager.
      oldInstance.DisconnectFromAPILayer();
    }

    public Dictionary<string, StructuredActionContainer> ActionContainers
    {
      get { return actionContainers; }
    }

    public Dictionary<string, StructuredItem> DeletedItems
    {
      get { return deletedItems; }
    }

    /// <remarks>
    /// This function must be called when we got a Changed event of the RegisteredActions.
    /// </remarks>
    public void ResetContainers()
    {
      // The old dictionary is emptied as well as replaced, so a caller still holding it from the
      // ActionContainers getter sees no containers rather than stale ones.
      actionContainers.Clear();

      RegisteredActions ra = RegisteredActions.GetInstance();

      actionContainers = new Dictionary<string, StructuredActionContainer>(ra.ActionContainers.Count);

      foreach (ActionContainer container in ra.ActionContainers.Values)
      {
        StructuredActionContainer s = new StructuredActionContainer(container);
        // A second container with the same wrapper key makes Add throw ArgumentException and stops
        // the rebuild midway.
        actionContainers.Add(s.Key, s);
      }
    }

    public void DisconnectFromAPILayer()
    {
      foreach (StructuredActionContainer structuredContainer in actionContainers.Values)
      {
        structuredContainer.DisconnectFromAPILayer();

        if (structuredContainer.SubItems.Count > 0)
        {
          // The loop walks a copy of SubItems, so changes the disconnect makes to the live
          // collection cannot break the enumeration.
          StructuredItem[] subItemsCopy = new StructuredItem[structuredContainer.SubItems.Count];
          structuredContainer.SubItems.CopyTo(subItemsCopy, 0);

          foreach (StructuredItem groupItem in subItemsCopy)
          {
            DisconnectGroupItemFromAPILayer(groupItem);
          }
        }
      }
    }

    private static void DisconnectGroupItemFromAPILayer(StructuredItem groupItem)
    {
      groupItem.DisconnectFromAPILayer();

      if (groupItem.SubItems.Count > 0)
      {
        StructuredItem[] subItemsCopy = new StructuredItem[groupItem.SubItems.Count];
        groupItem.SubItems.CopyTo(subItemsCopy, 0);

        foreach (StructuredItem subGroupItem in subItemsCopy)
        {
          DisconnectGroupItemFromAPILayer(subGroupItem);
        }
      }
    }

    public void RefreshCustomData()
    {
      foreach (StructuredActionContainer actionContainer in actionContainers.Values)
      {
        actionContainer.RefreshCustomData();

        // Unlike the disconnect walk, this enumerates SubItems directly, so a refresh must not add
        // or remove sub items.
        foreach (StructuredItem groupItem in actionContainer.SubItems)
        {
          RefreshCustomData(groupItem);
        }
      }
    }

    private static void RefreshCustomData(StructuredItem groupItem)
    {
      groupItem.RefreshCustomData();

      foreach (StructuredItem subGroupItem in groupItem.SubItems)
      {
        RefreshCustomData(subGroupItem);
      }
    }
  }
}
