/*
 * Exposes an action that hosts a control to the bar layer. It is registered with RegisteredActions
 * from PostCreate until PreDestroy. Besides click, expand and mouse relays, it raises the hosted
 * control's created, visible and destroyed notifications when the bar reports them. Mouse input is
 * converted to ActionMouseEventArgs, and no relay checks Enabled.
 */
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopObjects.Actions;
using System.Windows.Forms;

namespace Callalor.DDP.BarImplementation.APILayer
{
    /// <summary>
    /// 
    /// </summary>
    public class HostControlActionImpl : HostControlAction
    {
        /// <summary>
        /// 
        /// </summary>
        protected override void PostCreate()
        {
            base.PostCreate();
            // The action is added to the registry after base creation completes.
            RegisteredActions.GetInstance().RegisterAction(this);
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void PreDestroy()
        {
            base.PreDestroy();
            // The registry entry is removed after base.PreDestroy has run.
            RegisteredActions.GetInstance().UnregisterAction(this);
        }

        /// <summary>
        /// Fires the click event.
        /// </summary>
        public void FireClickEvent()
        {
            // The click fires whatever the Enabled state.
            OnClick();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="expandState"></param>
        public void FireExpandChangedEvent(bool expandState)
        {
            // Wraps the expand flag in ExpandChangeEventArgs without change.
            ExpandChangeEventArgs eventArgs = new ExpandChangeEventArgs(expandState);
            OnExpandChange(eventArgs);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param>
        public void FireMouseDownEvent(MouseEventArgs args)
        {
            // Copies Button, Clicks, X, Y and Delta from the Windows Forms args.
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
        public void FireMouseEnterEvent()
        {
            OnMouseEnter();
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
        public void FireMouseLeaveEvent()
        {
            OnMouseLeave();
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
        public void FireControlDestroyedEvent()
        {
            // Parameterless. The bar calls it when the hosted control is destroyed, and this class
            // keeps no state about it.
            OnControlDestroyed();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireControlCreatedEvent()
        {
            // Raised when the bar reports the hosted control created; like the other control
            // relays, it only forwards.
            OnControlCreated();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireControlVisibleEvent()
        {
            // Raises the base's control-visible notification.
            OnControlVisible();
        }
    }
}
