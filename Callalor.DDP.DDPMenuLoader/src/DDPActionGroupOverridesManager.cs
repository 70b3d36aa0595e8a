/*
 * Applies XML-configured overrides, meaning a slot item reference and a priority, to ActionGroup
 * objects matched by GUID. The constructor subscribes to the factory hook's
 * ActionGroupInstantiated event. Init stores the override nodes and immediately applies slot
 * references to action groups that are already registered globally. Action groups instantiated
 * after Init are tracked: once their GUID is set, a matching override applies its slot reference,
 * and a non-matching group is unhooked. A matched group keeps having the configured priority
 * forced onto it until its Created event fires. Reference valid and invalid events reapply the
 * configured reference, guarded by a flag against re-entry.
 */
using System;
using System.Collections;
using System.Xml;
using Callalor.DDP.DesktopServices.FactoryHookManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.GlobalObjects;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DDPMenuLoader
{
    public class DDPActionGroupOverridesManager
    {
        /// <summary>
        /// Shared creation manager; GetInstance returns whatever instance it supplies.
        /// </summary>
        private static readonly ServicesCreationManager<DDPActionGroupOverridesManager> _serviceCreationManager = 
            new ServicesCreationManager<DDPActionGroupOverridesManager>();
        private readonly IFactoryHookManager _factoryHookManager;
        /// <summary>
        /// Override nodes read by every handler. Each node is expected to carry a guid attribute,
        /// since reading Attributes["guid"].Value on a node without one throws.
        /// </summary>
        private XmlNodeList _actionGroupOverrides;
        /// <summary>
        /// Groups picked up either at instantiation or by CheckExistingActionGroups. They leave the
        /// list only when their GUID matches no override.
        /// </summary>
        private readonly ArrayList _actionGroups = new ArrayList();
        /// <summary>
        /// True while UpdateActionGroupOverride calls SetByGUID, so the valid and invalid events
        /// that call raises do not trigger another update.
        /// </summary>
        private bool _ignoreReferenceEvents;

        public DDPActionGroupOverridesManager()
        {
            // The 'as' cast yields null if the service is not an IFactoryHookManager, and the
            // subscription below would then throw.
            _factoryHookManager = ServiceManager.GetInstance().
                QueryService(FactoryHookService.GUID) as IFactoryHookManager;

            _factoryHookManager.Events.ActionGroupInstantiated +=
                ActionGroupInstantiatedEventHandler;
        }

        public static DDPActionGroupOverridesManager GetInstance()
        {
            return _serviceCreationManager.GetServiceInstance();
        }

        public void Init(XmlNodeList actionGroupOverrides)
        {
            _actionGroupOverrides = actionGroupOverrides;
            CheckExistingActionGroups();
        }

        private void ActionGroupInstantiatedEventHandler(object sender, FactoryHookServiceEventArgs args)
        {
            // Before Init, instantiated groups are not tracked or hooked at all.
            if (_actionGroupOverrides == null) return;
            args.InstantiatedObject.GUIDChanged +=
                ActionGroupGUIDChangedEventHandler;
            var actionGroup = (ActionGroup)args.InstantiatedObject;
            actionGroup.PriorityChanged +=
                ActionGroupPriorityChangedEventHandler;
            args.InstantiatedObject.Created +=
                ActionGroupCreatedEventHandler;
            _actionGroups.Add(args.InstantiatedObject);
        }

        /// <summary>
        /// Runs at most once per group because it unsubscribes itself at the end. For example, if
        /// the overrides list only guid A and the group's GUID becomes B, the priority and created
        /// handlers are removed and the group is dropped from _actionGroups. An empty GUID never
        /// counts as a match.
        /// </summary>
        private void ActionGroupGUIDChangedEventHandler(object sender, EventArgs args)
        {
            bool actionGroupFound = false;
            for (var n = 0; n < _actionGroupOverrides.Count; n++)
            {
                var actionGroup = (ActionGroup)sender;
                if (_actionGroupOverrides[n].Attributes["guid"].Value == actionGroup.GUID &&
                    actionGroup.GUID != string.Empty)
                {
                    // The slotItemReference attribute is optional. If it is missing or empty, the
                    // group still counts as found and keeps its priority and created handlers.
                    if (_actionGroupOverrides[n].Attributes["slotItemReference"] != null &&
                        _actionGroupOverrides[n].Attributes["slotItemReference"].Value != string.Empty)
                    {
                        actionGroup.ActionGroupSlotItemReference.SetByGUID(
                            _actionGroupOverrides[n].Attributes["slotItemReference"].Value);
                        actionGroup.ActionGroupSlotItemReference.ReferenceInvalid +=
                            ActionGroupSlotItemReferenceInvalidEventHandler;
                        actionGroup.ActionGroupSlotItemReference.ReferenceValid +=
                            ActionGroupSlotItemReferenceValidEventHandler;
                    }
                    actionGroupFound = true;
                    break;
                }
            }

            if (!actionGroupFound)
            {
                var actionGroup = (ActionGroup)sender;
                actionGroup.PriorityChanged -=
                    ActionGroupPriorityChangedEventHandler;
                actionGroup.Created -=
                    ActionGroupCreatedEventHandler;
                _actionGroups.Remove(sender);
            }

            ((ActionGroup)sender).GUIDChanged -=
                ActionGroupGUIDChangedEventHandler;
        }

        /// <summary>
        /// Replaces the group's priority with the configured one whenever it changes; priority="5"
        /// sets Priority to 5. A non-numeric value makes Convert.ToInt32 throw. A missing or empty
        /// priority attribute, or an empty GUID, leaves the priority untouched.
        /// </summary>
        private void ActionGroupPriorityChangedEventHandler(object sender, EventArgs args)
        {
            for (var n = 0; n < _actionGroupOverrides.Count; n++)
            {
                var actionGroup = (ActionGroup)sender;
                if (_actionGroupOverrides[n].Attributes["guid"].Value == ((ActionGroup)sender).GUID)
                {
                    if (_actionGroupOverrides[n].Attributes["priority"] == null ||
                        _actionGroupOverrides[n].Attributes["priority"].Value == string.Empty ||
                          actionGroup.GUID == string.Empty)
                        break;
                    ((ActionGroup)sender).Priority = Convert.ToInt32(_actionGroupOverrides[n].Attributes["priority"].Value);
                    break;
                }
            }
        }

        /// <summary>
        /// Priority enforcement lasts only until creation: for a group whose GUID matches, both the
        /// priority and created handlers are unsubscribed. Groups with no match are left alone.
        /// </summary>
        private void ActionGroupCreatedEventHandler(object sender, EventArgs args)
        {
            for (var n = 0; n < _actionGroupOverrides.Count; n++)
            {
                var actionGroup = (ActionGroup)sender;
                if (_actionGroupOverrides[n].Attributes["guid"].Value == ((ActionGroup)sender).GUID &&
                    actionGroup.GUID != string.Empty)
                {
                    actionGroup.PriorityChanged -=
                        ActionGroupPriorityChangedEventHandler;
                    actionGroup.Created -=
                        ActionGroupCreatedEventHandler;
                    break;
                }
            }
        }

        /// <summary>
        /// The sender is the slot item reference; its Parent is the owning action group, and the
        /// configured reference is reapplied to it.
        /// </summary>
        private void ActionGroupSlotItemReferenceInvalidEventHandler(object sender, ReferenceInvalidEventArgs args)
        {
            if (!_ignoreReferenceEvents)
            {
                UpdateActionGroupOverride(((DesktopObject)sender).Parent as ActionGroup);
            }
        }

        /// <summary>
        /// Same reapplication as the invalid case, so any validity change restores the configured
        /// GUID.
        /// </summary>
        private void ActionGroupSlotItemReferenceValidEventHandler(object sender, ReferenceValidEventArgs args)
        {
            if (!_ignoreReferenceEvents)
            {
                UpdateActionGroupOverride(((DesktopObject)sender).Parent as ActionGroup);
            }
        }

        /// <summary>
        /// Handles groups that already exist when Init runs. Only their slot reference is set; no
        /// priority or created handlers are attached here. Any failure is wrapped in
        /// CheckingExistingActionGroupsException, with the original exception as the inner
        /// exception.
        /// </summary>
        private void CheckExistingActionGroups()
        {
            try
            {
                for (var n = 0; n < _actionGroupOverrides.Count; n++)
                {
                    var guid = _actionGroupOverrides[n].Attributes["guid"].Value;
                    if (guid != string.Empty)
                    {
                        var actionGroup = GlobalObjectManager.GetInstance().Get(guid) as ActionGroup;
                        if (actionGroup != null)
                        {
                            _actionGroups.Add(actionGroup);

                            var slotItemReferenceGUID = string.Empty;
                            if (_actionGroupOverrides[n].Attributes["slotItemReference"] != null)
                            {
                                slotItemReferenceGUID = _actionGroupOverrides[n].Attributes["slotItemReference"].Value;
                            }

                            if (slotItemReferenceGUID != string.Empty)
                            {
                                actionGroup.ActionGroupSlotItemReference.SetByGUID(slotItemReferenceGUID);
                                actionGroup.ActionGroupSlotItemReference.ReferenceInvalid +=
                                    ActionGroupSlotItemReferenceInvalidEventHandler;
                                actionGroup.ActionGroupSlotItemReference.ReferenceValid +=
                                    ActionGroupSlotItemReferenceValidEventHandler;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new CheckingExistingActionGroupsException(e.Message, e);
            }
        }

        /// <summary>
        /// Unlike the event handlers, this loop does not stop at the first match. If several nodes
        /// share the group's GUID, each one is applied in turn and the last one wins.
        /// </summary>
        private void UpdateActionGroupOverride(ActionGroup group)
        {
            // Suppresses the reference events raised by SetByGUID below; the flag is cleared after
            // the loop.
            _ignoreReferenceEvents = true;
            for (var n = 0; n < _actionGroupOverrides.Count; n++)
            {
                if (_actionGroupOverrides[n].Attributes["guid"].Value == group.GUID &&
                    group.GUID != string.Empty &&
                    _actionGroupOverrides[n].Attributes["slotItemReference"] != null &&
                    _actionGroupOverrides[n].Attributes["slotItemReference"].Value != string.Empty)
                {
                    group.ActionGroupSlotItemReference.SetByGUID(
                        _actionGroupOverrides[n].Attributes["slotItemReference"].Value);
                }
            }
            _ignoreReferenceEvents = false;
        }
    }
}
