namespace Callalor.DDP.BarImplementation.APILayer
{
  using Callalor.DDP.BarInterface;
  using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
  using Callalor.DDP.DesktopObjects.Actions;
  using Callalor.DDP.DesktopObjects.Events;
  using Callalor.DDP.FoundationObjects;

  /// <summary>
  /// Keeps itself registered with the slot item its reference points to, following reference
  /// validity changes.
  /// </summary>
  public class ActionGroupImpl : ActionGroup
  {
    #region Members
    private ActionGroupSlotItemImpl _referencedSlot = null;
    #endregion

    #region Operation
    protected override void PostCreate()
    {
      base.PostCreate();

      // Subscribed after base.PostCreate so that later reference changes connect or disconnect
      // this group.
      actionGroupSlotItemReference.ReferenceValid += new ReferenceValidEventHandler(HandleReferenceValid);
      actionGroupSlotItemReference.ReferenceInvalid += new ReferenceInvalidEventHandler(HandleReferenceInvalid);

      // The reference may already be valid at creation, in which case no ReferenceValid event
      // follows.
      if (actionGroupSlotItemReference.ActionGroupSlotItem != null)
      {
        ConnectToSlotItem();
      }
    }
    
    private void ConnectToSlotItem()
    {
      ActionGroupSlotItemImpl slotItem = actionGroupSlotItemReference.ActionGroupSlotItem as ActionGroupSlotItemImpl;
      // The menu editor's copy of a running application's group leaves the slot to that group.
      if (SubItems.Count > 0 && ActionImplCreateHelper.IsCopyOfRegisteredItem(SubItems[0]))
      {
        return;
      }
      // within Desktop.load, business logic may have both replaced the actiongroup AND changed the reference,
      // thus this function would be called twice for a valid reference, the second time is idempotent
      if (_referencedSlot != null && _referencedSlot == slotItem)
      {
        return; // idempotent. Think if you need to modifiy this comparison needs to use Equals()
      }
      slotItem.AddReferencingActionGroup(this);
      _referencedSlot = slotItem;
    }
    
    protected override void PostDestroy()
    {
      // Removing a newly created delegate works because delegates compare by target and method.
      actionGroupSlotItemReference.ReferenceValid -= new ReferenceValidEventHandler(HandleReferenceValid);
      actionGroupSlotItemReference.ReferenceInvalid -= new ReferenceInvalidEventHandler(HandleReferenceInvalid);

      if (_referencedSlot != null)
      {
        _referencedSlot.RemoveReferencingActionGroup(this);
        _referencedSlot = null;
      }
      // Slot detachment happens before base.PostDestroy runs.
      base.PostDestroy();
    }

    #endregion
    #region Event handling

    private void HandleReferenceInvalid(object sender, ReferenceInvalidEventArgs args)
    {
      // Nothing to release if no slot was connected.
      if (_referencedSlot == null)
      {
        return;
      }
      _referencedSlot.RemoveReferencingActionGroup(this);
      _referencedSlot = null;
      
    }
    
    private void HandleReferenceValid(object sender, ReferenceValidEventArgs args)
    {
            ConnectToSlotItem();
    }
    
    #endregion
    };
}
