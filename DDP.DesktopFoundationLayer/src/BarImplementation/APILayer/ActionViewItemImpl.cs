/*
 * Shows, in the bar, an item that stands for another Action reached through ActionReference, so
 * the item's look follows that target. On creation the item registers with the bar through
 * ActionImplCreateHelper and subscribes to the reference's valid and invalid events. Those events
 * re-run the helper's PostCreate or PreDestroy as the target appears or goes away. PreDestroy
 * detaches the handlers before it tears down. Visible, Enabled and the icons are read from the
 * target and fall back to false or null while no target is set.
 */
using Callalor.DDP.BarInterface;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Services;
using System;
using System.Drawing;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.BarImplementation.APILayer
{
    /// <summary>
    /// 
    /// </summary>
    public class ActionViewItemImpl : ActionViewItem, IActionGroupItemImpl
    {
        /// <summary>
        /// Cached frame manager, shared by the lifecycle hooks and both reference handlers.
        /// </summary>
        private DFLDesktopFrameManager _desktopFrameManager;

        /// <summary>
        /// 
        /// </summary>
        private void GetDesktopFrameManager()
        {
            if (_desktopFrameManager == null)
            {
                // If the as-cast yields null, the method throws and the field stays null, so a
                // later call retries the lookup.
                _desktopFrameManager = ServiceManager.GetInstance().QueryService(
                    DesktopFrameManagerService.GUID) as DFLDesktopFrameManager;
                if (_desktopFrameManager == null)
                    throw new NullReferenceException("The Desktop frame manager service is null.");
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void HandleReferenceInvalid(object sender, ReferenceInvalidEventArgs args)
        {
            // Makes the same helper PreDestroy call as destruction does, but this object stays
            // alive and can be registered again.
            GetDesktopFrameManager();
            ActionImplCreateHelper.PreDestroy(this, _desktopFrameManager.FrameWindow.GuiBarManager);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void HandleReferenceValid(object sender, ReferenceValidEventArgs args)
        {
            // Registers the item with the bar again once the reference resolves to a target.
            GetDesktopFrameManager();
            ActionImplCreateHelper.PostCreate(this, _desktopFrameManager.FrameWindow.GuiBarManager);
        }

        /// <summary>
        /// Called after the node is created by the caller.
        /// </summary>
        protected override void PostCreate()
        {
            base.PostCreate();
            GetDesktopFrameManager();
            ActionImplCreateHelper.PostCreate(this, _desktopFrameManager.FrameWindow.GuiBarManager);
            // The handlers are attached only after the first bar registration. Both must be
            // detached in PreDestroy, or the reference keeps this object reachable and goes on
            // calling into it.
            ActionReference.ReferenceValid += HandleReferenceValid;
            ActionReference.ReferenceInvalid += HandleReferenceInvalid;
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void PreDestroy()
        {
            // Detaching first means no valid or invalid event can register the item again while
            // teardown runs.
            ActionReference.ReferenceValid -= HandleReferenceValid;
            ActionReference.ReferenceInvalid -= HandleReferenceInvalid;

            base.PreDestroy();
            GetDesktopFrameManager();
            ActionImplCreateHelper.PreDestroy(this, _desktopFrameManager.FrameWindow.GuiBarManager);
        }

        /// <summary>
        /// 
        /// </summary>
        bool IActionGroupItemImpl.Visible
        {
            get
            {
                // Returns false while there is no target; otherwise it returns the target's own
                // Visible value.
                return (ActionReference.Reference != null) &&
                    (ActionReference.Reference.Visible);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        bool IActionGroupItemImpl.Enabled
        {
            get
            {
                return (ActionReference.Reference != null) &&
                    (ActionReference.Reference.Enabled);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        Icon IActionGroupItemImpl.Icon
        {
            get
            {
                Action refAction = ActionReference.Reference;

                if (refAction == null)
                    return null;

                // A toggle action that is on shows ToggledIcon when that holds an icon. For
                // example, an action that is on with no toggled icon set falls through and shows
                // its normal Icon.
                if (refAction is ToggleStateAction)
                {
                    ToggleStateAction aToggle = refAction as ToggleStateAction;
                    if (aToggle.CurrentState &&
                        (aToggle.ToggledIcon.Icon != null))
                        return aToggle.ToggledIcon.Icon;
                }
                return refAction.Icon.Icon;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        Icon IActionGroupItemImpl.DisabledIcon
        {
            get
            {
                Action refAction = ActionReference.Reference;
                if (refAction == null)
                    return null;

                // There is no toggle handling here, so the disabled icon is the same whatever the
                // toggle state.
                return refAction.DisabledIcon.Icon;
            }
        }
    }
}
