/*
 * Builds the menu structure for tool windows when the application is created and hands it to
 * ToolWindowManager. The manager is made in the constructor, so the service exists and can queue
 * registrations before DoCreate runs. DoCreate creates three action groups bound to slots, an
 * OtherWindows sublist whose inner slot shows the sub-level group, and a SubMenuObserver that
 * hides the sublist while that group is empty. Initialize comes last and replays queued
 * registrations. DoDestroy detaches the observer and destroys the manager before calling the base
 * class.
 */
using Callalor.DDP.ApplicationBaseClasses;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopServices.DesktopApplication;

namespace Callalor.DDP.ToolWindowMenuService
{
    public class ToolWindowMenuService : ApplicationFoundation
    {
        #region private member
        private DesktopObjects.Actions.ActionGroup _topLevelGroup;
        private DesktopObjects.Actions.ActionGroup _subListItemGroup;
        /// <summary>
        /// Holds the sub-level tool window items; its slot GUID matches the slot item placed inside
        /// the OtherWindows sublist.
        /// </summary>
        private DesktopObjects.Actions.ActionGroup subListGroup;
        private SubMenuObserver _observer;
        private readonly ToolWindowManager _toolWindowService;        
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolWindowMenuService"/> class.
        /// </summary>
        public ToolWindowMenuService() : base("Callalor.DDP.ToolWindowMenuService.ToolWindowMenuService")
        {
            fixedGUID = InternalGUIDs.DesktopObjectPoolGUID;
            _toolWindowService = new ToolWindowManager();
        }
        #endregion

        #region internal/protected member
        /// <summary>
        /// Contains all Create Operations except Registering Services
        /// </summary>
        protected override void DoCreate(IDesktopApplicationCreateInfo createInfo)
        {
            base.DoCreate(createInfo);

            _topLevelGroup = this.AddActionGroup("TopLevelActionGroup");
            _subListItemGroup = this.AddActionGroup("SubListItemGroup");
            subListGroup = this.AddActionGroup("SubListGroup");
            _topLevelGroup.ActionGroupSlotItemReference.SetByGUID(GUIDs.TopLevelMenuSlotGUID);
            _subListItemGroup.ActionGroupSlotItemReference.SetByGUID(GUIDs.ActionSubListMenuSlotGUID);
            subListGroup.ActionGroupSlotItemReference.SetByGUID(InternalGUIDs.ActionSubListItemsSlotGUID);

            DesktopObjects.Actions.ActionSubListItem subListItem = this.AddActionSubListItem("OtherWindows");
            DesktopObjects.Actions.ActionGroupSlotItem slotItem = desktopObjectPool.NewActionGroupSlotItem();
            // Using the same GUID as the group's slot makes this slot item show subListGroup's
            // items inside the sublist.
            slotItem.GUID = InternalGUIDs.ActionSubListItemsSlotGUID;
            subListItem.SubItems.Add(slotItem);

            _subListItemGroup.SubItems.Add(subListItem);
            // The sublist item starts hidden and becomes visible when subListGroup gains its first
            // item.
            _observer = new SubMenuObserver(subListItem, subListGroup);
            DesktopObjects.Resources.ResourceString strForDescription = assemblyResourceDescription.CreateString("DisplayHideWindow");
            // Initialize runs after the groups exist, because replaying queued registrations
            // inserts items into them.
            _toolWindowService.Initialize(_topLevelGroup, subListGroup, desktopObjectPool, strForDescription);
        }

        /// <summary>
        /// Contains all Destroy Operations.
        /// </summary>
        /// <param name="destroyInfo">The destroy info.</param>
        protected override void DoDestroy(IDesktopApplicationDestroyInfo destroyInfo)
        {
            _observer.Unobserve();
            _toolWindowService.Destroy();
            base.DoDestroy(destroyInfo);
        }
        #endregion
    }
}
