/*
 * Applies menu-editor overrides from an XML document to action groups as the factory hook service
 * creates them, and returns override XML for display. A single instance, reached through
 * GetInstance, subscribes to ActionGroupInstantiated when it is constructed. Init must then supply
 * the document, because groups instantiated before that are ignored. Each later group gets
 * GUIDChanged, PriorityChanged and Created handlers: GUIDChanged drops groups with no matching
 * ActionGroup element, PriorityChanged applies the XML priority once, and Created sets the slot
 * item reference. The GetOverrideInfo overloads look up the XML fragment for a wrapped action
 * group or resource item by GUID.
 */
using System;
using System.Collections;
using System.Xml;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopServices.FactoryHookManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;

using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DDPMenuEditor
{
    public class DDPMenuEditorOverridesManager
    {
        #region Members

        /// <summary>
        /// Holds the one shared instance that GetInstance hands out.
        /// </summary>
        private static readonly ServicesCreationManager<DDPMenuEditorOverridesManager>
            _serviceCreationManager = new ServicesCreationManager<DDPMenuEditorOverridesManager>();
        private readonly IFactoryHookManager factoryHookManager;

        /// <summary>
        /// Used as a set: each action override wrapper built by Init is a key, and the value is
        /// always null.
        /// </summary>
        private readonly Hashtable overrides = new Hashtable();
        /// <summary>
        /// Action groups whose override handling is still pending. GUIDChanged removes groups
        /// without a matching element, and Created removes matched ones.
        /// </summary>
        private readonly ArrayList actionGroups = new ArrayList();

        /// <summary>
        /// Every ActionGroup element in the document. The group handlers search it in order and act
        /// on the first element whose guid matches.
        /// </summary>
        private XmlNodeList actionGroupOverrides;
        private XmlNodeList actionOverrides;
        private XmlDocument xmlInit;

        #endregion


        #region Constructors

        public DDPMenuEditorOverridesManager()
        {
            // The factory hook service must be registered before the first GetInstance call.
            // Otherwise the as-cast gives null and the subscription below throws.
            factoryHookManager =
                ServiceManager.GetInstance().QueryService(FactoryHookService.GUID) as IFactoryHookManager;

            factoryHookManager.Events.ActionGroupInstantiated +=
                Events_ActionGroupInstantiated;
        }

        #endregion


        #region Methods

        public static DDPMenuEditorOverridesManager GetInstance() => _serviceCreationManager.GetServiceInstance();

        public void Init(XmlDocument xmlInit)
        {
            this.xmlInit = xmlInit;

            // Both queries search the whole document at any depth, so Actions and ActionGroup
            // elements are found wherever they are nested.
            actionOverrides = xmlInit.SelectNodes("//Actions");
            actionGroupOverrides = xmlInit.SelectNodes("//ActionGroup");

            for (var i = 0; i < actionOverrides.Count; i++)
            {
                // Every child node of an Actions element becomes one wrapper. ChildNodes also
                // includes comment nodes, which fall into the generic branch.
                for (var j = 0; j < actionOverrides[i].ChildNodes.Count; j++)
                {
                    var node = actionOverrides[i].ChildNodes[j];
                    if (node.Name == "ToggleStateAction")
                    {
                        var ddpToggleStateActionOverrideWrapper
                            = new DDPToggleStateActionOverrideWrapper(node);
                        overrides.Add(ddpToggleStateActionOverrideWrapper, null);
                    }
                    else
                    {
                        var ddpActionOverrideWrapper = new DDPActionOverrideWrapper(node);
                        overrides.Add(ddpActionOverrideWrapper, null);
                    }
                }
            }
        }


        public string GetOverrideInfo(DDPActionGroupWrapper actionGroupWrapper)
        {
            try
            {
                // Any exception, such as xmlInit still being null before Init, is caught below and
                // yields an empty string.
                var guid = actionGroupWrapper.WrappedObject.GUID;
                var xmlCode = string.Empty;

                // For GUID abc the query is //ActionGroup[@guid = 'abc']. The whole matching
                // element, children included, is returned as OuterXml, and no match gives an empty
                // string.
                var nodeOverride = xmlInit.SelectSingleNode(
                    "//ActionGroup[@guid = '" + guid + "']");
                if (nodeOverride != null)
                {
                    xmlCode = nodeOverride.OuterXml;
                }

                return xmlCode;
            }
            catch
            {
                return string.Empty;
            }
        }


        public string GetOverrideInfo(ResourceItemWrapper resourceItemWrapper)
        {
            try
            {
                if (xmlInit == null)
                {
                    return string.Empty;
                }

                // IsSubclassOf excludes only types derived from ActionSubListItem; a parent of
                // exactly that type is not excluded by this check.
                if (resourceItemWrapper.ResourceItem.Parent.GetType()
                                       .IsSubclassOf(typeof(ActionSubListItem)))
                {
                    return string.Empty;
                }

                // If the parent is not an Action, the as-cast gives null, reading GUID throws into
                // the catch, and the result is empty.
                var action = resourceItemWrapper.ResourceItem.Parent as Action;
                var guid = action.GUID;
                var xmlCode = string.Empty;

                // The element is named after the base type of the action's implementation type
                // (CommandAction for CommandActionImpl), as DDPActionWrapper writes it.
                var nodeOverride = xmlInit.SelectSingleNode(
                    "//" + resourceItemWrapper.ResourceItem.Parent.GetType().BaseType.Name + "[@guid = '" + guid + "']");

                if (nodeOverride != null)
                {
                    // The item name acts as a relative XPath, so it selects a direct child element
                    // of that name; an item named Text returns the <Text> child's OuterXml.
                    var childNode = nodeOverride.SelectSingleNode(
                        resourceItemWrapper.ResourceItem.Name);
                    if (childNode != null)
                    {
                        xmlCode = childNode.OuterXml;
                    }
                }

                return xmlCode;
            }
            catch
            {
                return string.Empty;
            }
        }

        #endregion


        #region Events

        private void Events_ActionGroupInstantiated(object sender,
                                                    FactoryHookServiceEventArgs args)
        {
            // Groups instantiated while no document is loaded get no handlers, and Init does not
            // revisit them later.
            if (xmlInit == null)
            {
                return;
            }

            // Matching against the document waits for these events, each of which reads the
            // group's GUID when it fires.
            args.InstantiatedObject.GUIDChanged +=
                DDPMenuEditorOverridesManager_GUIDChanged;

            ((ActionGroup)args.InstantiatedObject).PriorityChanged +=
                DDPMenuEditorOverridesManager_PriorityChanged;

            args.InstantiatedObject.Created +=
                DDPMenuEditorOverridesManager_Created;

            actionGroups.Add(args.InstantiatedObject);
        }


        private void DDPMenuEditorOverridesManager_GUIDChanged(object sender,
                                                               EventArgs args)
        {
            // Only the first GUID change is examined, since this handler detaches itself at the
            // end whichever way the check goes.
            var guid = (sender as ActionGroup).GUID;

            var found = false;

            for (var i = 0; i < actionGroupOverrides.Count; i++)
            {
                // Each ActionGroup element must carry a guid attribute, because a missing one
                // makes the indexer return null and this line throws. An empty GUID never counts
                // as a match.
                if (actionGroupOverrides[i].Attributes["guid"].Value == guid
                    && guid != string.Empty)
                {
                    found = true;
                    break;
                }
            }

            // With no matching element the group needs no overrides, so its other handlers are
            // detached and it stops being tracked.
            if (!found)
            {
                (sender as ActionGroup).PriorityChanged -=
                    DDPMenuEditorOverridesManager_PriorityChanged;

                (sender as ActionGroup).Created -=
                    DDPMenuEditorOverridesManager_Created;

                actionGroups.Remove(sender);
            }

            (sender as ActionGroup).GUIDChanged -=
                DDPMenuEditorOverridesManager_GUIDChanged;
        }


        private void DDPMenuEditorOverridesManager_PriorityChanged(object sender,
                                                                   EventArgs args)
        {
            var guid = (sender as ActionGroup).GUID;

            for (var i = 0; i < actionGroupOverrides.Count; i++)
            {
                if (actionGroupOverrides[i].Attributes["guid"].Value != guid)
                {
                    continue;
                }

                // A matching element with a missing or empty priority, or an empty GUID, leaves
                // the priority unchanged and keeps this handler attached for later changes.
                if (actionGroupOverrides[i].Attributes["priority"] == null
                    || actionGroupOverrides[i].Attributes["priority"].Value
                    == string.Empty
                    || guid == string.Empty)
                {
                    break;
                }

                var actionGroup = sender as ActionGroup;
                // Detaching first means that, if setting Priority raises PriorityChanged, this
                // handler does not run again; later priority changes are then left alone. For
                // priority="7" the group ends with Priority 7.
                actionGroup.PriorityChanged -=
                    DDPMenuEditorOverridesManager_PriorityChanged;
                // Convert.ToInt32 throws on text that is not a number or is outside the int range;
                // nothing here catches it, so the exception reaches whoever raised
                // PriorityChanged.
                actionGroup.Priority = Convert.ToInt32(
                    actionGroupOverrides[i].Attributes["priority"].Value);
                break;
            }
        }


        private void DDPMenuEditorOverridesManager_Created(object sender,
                                                           EventArgs args)
        {
            var guid = (sender as ActionGroup).GUID;

            // Only the first element with a matching non-empty GUID is handled. With no match the
            // group stays tracked and the handler stays attached.
            for (var i = 0; i < actionGroupOverrides.Count; i++)
            {
                if (actionGroupOverrides[i].Attributes["guid"].Value != guid
                    || guid == string.Empty)
                {
                    continue;
                }

                // Only a non-empty slotItemReference detaches Created and is passed to SetByGUID
                // on the group's slot item reference, which must be a DesktopObjectReference.
                // Without one the handler stays attached, although the group is still removed
                // below.
                if (actionGroupOverrides[i].Attributes["slotItemReference"]
                    != null
                    && actionGroupOverrides[i].Attributes["slotItemReference"].
                                               Value
                    != string.Empty)
                {
                    ((ActionGroup)sender).Created
                        -= DDPMenuEditorOverridesManager_Created;

                    ((Callalor.DDP.DesktopObjects.References.DesktopObjectReference)
                        ((ActionGroup)sender).ActionGroupSlotItemReference).SetByGUID(
                        actionGroupOverrides[i].Attributes["slotItemReference"].Value);
                }

                // Every matched group is removed, with or without a slot reference;
                // ArrayList.Remove does nothing if the group is already gone.
                actionGroups.Remove(sender);

                return;
            }
        }

        #endregion
    }
}
