/*
 * Exposes a dynamic sub-list action to the bar layer. PostCreate adds it to the RegisteredActions
 * registry and PreDestroy removes it, so it is in the registry only between those two calls. The
 * other methods are relays the bar calls to raise base class events: before-expand, sub item
 * clicked by index, display text and customizable changes, expand changes and mouse input. Mouse
 * input is converted to ActionMouseEventArgs, and a click is raised only while the action is
 * enabled.
 */
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Events;
using System.Windows.Forms;

namespace Callalor.DDP.BarImplementation.APILayer
{
    /// <summary>
    /// 
    /// </summary>
    public class DynamicSubListActionImpl : DynamicSubListAction
    {
        /// <summary>
        /// Called after the node is created by the caller.
        /// </summary>
        protected override void PostCreate()
        {
            base.PostCreate();
            // Registration follows base.PostCreate, so the registry only sees an action whose base
            // creation has finished.
            RegisteredActions.GetInstance().RegisterAction(this);
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void PreDestroy()
        {
            base.PreDestroy();
            // Removal comes after base.PreDestroy has run.
            RegisteredActions.GetInstance().UnregisterAction(this);
        }

        /// <summary>
        /// Fire the BeforeItemExpand event.
        /// </summary>
        public void FireBeforeItemExpand()
        {
            // Raises the base before-expand notification; this class passes no arguments.
            OnBeforeExpand();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="index"></param>
        public void FireSubItemClicked(int index)
        {
            // The index is passed on unchanged; nothing here checks it against the number of
            // items.
            OnSubItemClicked(index);
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireDisplayTextChangedEvent()
        {
            OnDisplayTextChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireIsCustomizableChangedEvent()
        {
            OnIsCustomizableChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="p"></param>
        public void FireExpandChangedEvent(bool p)
        {
            // The flag p is the expand state, wrapped in ExpandChangeEventArgs without change.
            ExpandChangeEventArgs args = new ExpandChangeEventArgs(p);
            OnExpandChange(args);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param>
        public void FireMouseDownEvent(MouseEventArgs args)
        {
            // For example, a right click at (5, 7) becomes ActionMouseEventArgs(Right, 1, 5, 7,
            // 0).
            ActionMouseEventArgs eventArgs = new ActionMouseEventArgs(args.Button, args.Clicks, args.X, args.Y, args.Delta);
            OnMouseDown(eventArgs);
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
        public void FireMouseEnterEvent()
        {
            OnMouseEnter();
        }

        /// <summary>
        /// Fires the click event.
        /// </summary>
        public void FireClickEvent()
        {
            // When Enabled is false the click is dropped; the mouse relays above ignore Enabled.
            if (Enabled)
                OnClick();
        }
    }
}
