/*
 * Menubar that records its place in the creation sequence of bars. PreCreate increments the shared
 * BarOrderCount.OrderCount and keeps the new value in _order, which IAPIObjectCreateOrder.Order
 * exposes. Creation registers the menubar as an action container and with the bar through
 * ActionImplCreateHelper. Destruction undoes both, and the frame manager used for this is cached
 * after one lookup.
 */
using Callalor.DDP.BarInterface;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Services;
using System;

namespace Callalor.DDP.BarImplementation.APILayer
{
    /// <summary>
    /// 
    /// </summary>
    public class MenubarImpl : Menubar, IAPIObjectCreateOrder, IActionContainerImpl
    {
        /// <summary>
        /// Position in the creation sequence. For example, if the counter stands at 2, this menubar
        /// gets 3.
        /// </summary>
        protected int _order;
        private DFLDesktopFrameManager _desktopFrameManager;

        /// <summary>
        /// 
        /// </summary>
        protected override void PreCreate()
        {
            // The counter is taken before base.PreCreate, so the order is set before base creation
            // runs.
            BarOrderCount.OrderCount++;
            _order = BarOrderCount.OrderCount;
            base.PreCreate();
        }

        /// <summary>
        /// 
        /// </summary>
        private void GetDesktopFrameManager()
        {
            if (_desktopFrameManager == null)
            {
                // Lazy lookup. It throws if the service is missing or of another type, and leaves
                // the field null so a later call retries.
                _desktopFrameManager = ServiceManager.GetInstance().QueryService(
                    DesktopFrameManagerService.GUID) as DFLDesktopFrameManager;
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
            // Registers the menubar as an action container before bar registration, the same order
            // ContextMenuImpl uses.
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
            // Unregisters in the same order as PostCreate: the registry first, then the bar
            // helper.
            RegisteredActions.GetInstance().UnregisterActionContainer(this);
            GetDesktopFrameManager();
            ActionImplCreateHelper.PreDestroy(this, _desktopFrameManager.FrameWindow.GuiBarManager);
        }

        /// <summary>
        /// Public Interface members
        /// </summary>
        int IAPIObjectCreateOrder.Order
        {
            // Returns the value stored in PreCreate; before PreCreate runs it is 0.
            get { return _order; }
        }

        /// <summary>
        /// This method is responsible for getting the flat child list of the ActionContainer.
        /// </summary>
        public ActionGroupItem[] GetFlatChildList()
        {
            // Hands SubItems to the shared helper for flattening.
            return ActionImplCreateHelper.GetFlatChildList(SubItems);
        }
    }

}
