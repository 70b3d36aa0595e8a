/*
 * Connects a sub-list action item to the GUI bar layer and passes bar-side UI events on to the
 * base class. After creation and after destruction it hands itself, with the bar manager taken
 * from the desktop frame manager service, to ActionImplCreateHelper. Both lifecycle hooks share
 * one cached frame manager field, which is filled by a single lazy lookup. Windows Forms mouse
 * input is copied into ActionMouseEventArgs before the base On* raisers run. The explicit
 * IActionGroupItemImpl members expose visibility, enabled state and both icons, and
 * GetFlatChildList flattens SubItems for the bar.
 */
using Callalor.DDP.BarInterface;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.KeyStrokeManager;
using Callalor.DDP.FoundationObjects.Services;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.BarImplementation.APILayer
{
    /// <summary>
    /// 
    /// </summary>
    public class ActionSubListItemImpl : ActionSubListItem, IActionContainerImpl, IActionGroupItemImpl
    {
        /// <summary>
        /// Null until GetDesktopFrameManager first succeeds; after that it is reused for the rest
        /// of this object's life.
        /// </summary>
        private DFLDesktopFrameManager _desktopFrameManager;

        /// <summary>
        /// Called after the node is created by the caller.
        /// </summary>
        protected override void PostCreate()
        {
            // The base node finishes its own creation before the bar side is told about this item.
            base.PostCreate();
            // This either fills _desktopFrameManager or throws, so the dereference on the next
            // line never sees a null field.
            GetDesktopFrameManager();
            // Registers this container with the bar manager that belongs to the frame window.
            ActionImplCreateHelper.PostCreate(this, _desktopFrameManager.FrameWindow.GuiBarManager);
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void PostDestroy()
        {
            // Teardown uses the same bar manager and helper as PostCreate, so registration and
            // removal stay paired.
            base.PostDestroy();
            GetDesktopFrameManager();
            ActionImplCreateHelper.PreDestroy(this, _desktopFrameManager.FrameWindow.GuiBarManager);
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void OnBeginGroupChanged()
        {
            // The base handler only runs while the object is owned but not yet created; changes made in any other
            // state are not passed on.
            if (State == DesktopObjectState.Owned)
                base.OnBeginGroupChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        private void GetDesktopFrameManager()
        {
            // Lazy lookup. If the service is missing or is not a DFLDesktopFrameManager, the
            // as-cast gives null and the method throws. The field then stays null, so the next
            // call tries the lookup again.
            if (_desktopFrameManager == null)
            {
                _desktopFrameManager = ServiceManager.GetInstance().QueryService(
                                                                                     DesktopFrameManagerService.GUID) as DFLDesktopFrameManager;
                if (_desktopFrameManager == null)
                    throw new NullReferenceException("The Desktop frame manager service is null.");
            }
        }

        /// <summary>
        /// Public Interface members
        /// </summary>
        public void FireBeforeExpandChangeEvent(bool currentexpandState)
        {
            // The flag is passed unchanged into the args, so handlers see the same state the bar
            // reported.
            ExpandChangeEventArgs args = new ExpandChangeEventArgs(currentexpandState);
            OnBeforeExpandChange(args);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="expandState"></param>
        public void FireExpandChangeEvent(bool expandState)
        {
            ExpandChangeEventArgs args = new ExpandChangeEventArgs(expandState);
            OnExpandChange(args);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param>
        public void FireMouseDownEvent(MouseEventArgs args)
        {
            // Button, Clicks, X, Y and Delta are copied field by field. For example, a left double
            // click at (10, 20) becomes ActionMouseEventArgs(Left, 2, 10, 20, 0).
            ActionMouseEventArgs eventArgs = new ActionMouseEventArgs(args.Button, args.Clicks, args.X, args.Y, args.Delta);
            OnMouseDown(eventArgs);
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireMouseEnterEvent()
        {
            OnMouseEnter();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireMouseHoverEvent()
        {
            OnMouseHover();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireMouseLeaveEvent()
        {
            OnMouseLeave();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param>
        public void FireMouseMoveEvent(MouseEventArgs args)
        {
            ActionMouseEventArgs eventArgs = new ActionMouseEventArgs(args.Button, args.Clicks, args.X, args.Y, args.Delta);
            OnMouseMove(eventArgs);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param>
        public void FireMouseUpEvent(MouseEventArgs args)
        {
            ActionMouseEventArgs eventArgs = new ActionMouseEventArgs(args.Button, args.Clicks, args.X, args.Y, args.Delta);
            OnMouseUp(eventArgs);
        }

        /// <summary>
        /// Public property accessors.
        /// </summary>
        bool IActionGroupItemImpl.Visible
        {
            get { return Visible; }
        }

        /// <summary>
        /// 
        /// </summary>
        bool IActionGroupItemImpl.Enabled
        {
            get { return Enabled; }
        }

        /// <summary>
        /// 
        /// </summary>
        Icon IActionGroupItemImpl.Icon
        {
            // Unwraps the item's icon wrapper and returns the System.Drawing.Icon it holds.
            get { return Icon.Icon; }
        }

        /// <summary>
        /// 
        /// </summary>
        Icon IActionGroupItemImpl.DisabledIcon
        {
            get { return DisabledIcon.Icon; }
        }

        /// <summary>
        /// This method is responsible for getting the flat child list of the ActionContainer.
        /// </summary>
        public ActionGroupItem[] GetFlatChildList()
        {
            // The helper builds the flat list from SubItems; ContextMenuImpl and MenubarImpl make
            // the same call.
            return ActionImplCreateHelper.GetFlatChildList(SubItems);
        }
    }
}
