/*
 * Lets callers pop up this context menu, which the GUI bar manager draws. Show does nothing until
 * the menu is created, then passes itself and a screen point to the bar manager's ShowContextMenu.
 * ShowAtCurrentPos feeds in the current cursor position. Creation registers the menu as an action
 * container and with the bar through ActionImplCreateHelper, and destruction undoes both in the
 * same order.
 */
using Callalor.DDP.BarInterface;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Services;
using System;
using System.Drawing;

namespace Callalor.DDP.BarImplementation.APILayer
{
    /// <summary>
    /// 
    /// </summary>
    public class ContextMenuImpl : ContextMenu, IActionContainerImpl
    {
        /// <summary>
        /// Cached on first use by GetDesktopFrameManager and shared by Show and both lifecycle
        /// hooks.
        /// </summary>
        private DFLDesktopFrameManager _desktopFrameManager;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public override void Show(int x, int y)
        {
            // While IsCreated is false the call is ignored without error.
            if (!IsCreated)
                return;

            GetDesktopFrameManager();
            // The frame window's bar manager is used through its IActionCreator interface to
            // display the menu.
            IActionCreator aActionCreator = _desktopFrameManager.FrameWindow.GuiBarManager;
            // Call ShowContextMenu.
            aActionCreator.ShowContextMenu(this, new Point(x, y));
        }

        /// <summary>
        /// 
        /// </summary>
        public override void ShowAtCurrentPos()
        {
            // Cursor.Position is in screen coordinates. Going through Show means the same
            // IsCreated check applies here too.
            Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
        }

        /// <summary>
        /// 
        /// </summary>
        private void GetDesktopFrameManager()
        {
            if (_desktopFrameManager == null)
            {
                _desktopFrameManager = ServiceManager.GetInstance().QueryService(
                    DesktopFrameManagerService.GUID) as DFLDesktopFrameManager;
                // Throws when the service is missing or of another type; the field stays null, so
                // a later call retries.
                if (_desktopFrameManager == null)
                    throw new NullReferenceException("The Desktop frame manager service is null.");
            }
        }

        /// <summary>
        /// Called after the node is created by the caller.
        /// </summary>
        protected override void PostCreate()
        {
            base.PostCreate();
            // Registers the menu as an action container before it is registered with the bar.
            RegisteredActions.GetInstance().RegisterActionContainer(this);
            GetDesktopFrameManager();
            ActionImplCreateHelper.PostCreate(this, _desktopFrameManager.FrameWindow.GuiBarManager);
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void PreDestroy()
        {
            base.PreDestroy();
            // Removes the menu from the registry before bar teardown, in the same order as
            // PostCreate.
            RegisteredActions.GetInstance().UnregisterActionContainer(this);
            GetDesktopFrameManager();
            ActionImplCreateHelper.PreDestroy(this, _desktopFrameManager.FrameWindow.GuiBarManager);
        }

        /// <summary>
        /// This method is responsible for getting the flat child list of the ActionContainer.
        /// </summary>
        public ActionGroupItem[] GetFlatChildList()
        {
            // Hands SubItems to the same flattening helper the other container classes use.
            return ActionImplCreateHelper.GetFlatChildList(SubItems);
        }
    }
}
