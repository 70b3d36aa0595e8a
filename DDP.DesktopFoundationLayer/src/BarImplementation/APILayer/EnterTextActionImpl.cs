/*
 * Exposes a text entry action to the bar layer. It is registered with RegisteredActions from
 * PostCreate until PreDestroy. The Fire* methods raise the base class events for key input,
 * entered text, visibility, expand state, clicks and mouse input. Key args are passed on as they
 * are, while mouse args are converted to ActionMouseEventArgs.
 */
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopObjects.Actions;
using System.Windows.Forms;

namespace Callalor.DDP.BarImplementation.APILayer
{
    /// <summary>
    /// 
    /// </summary>
    public class EnterTextActionImpl : EnterTextAction
    {
        /// <summary>
        /// Called after the node is created by the caller.
        /// </summary>
        protected override void PostCreate()
        {
            base.PostCreate();
            // Registration comes after base.PostCreate, and PreDestroy below mirrors it after
            // base.PreDestroy.
            RegisteredActions.GetInstance().RegisterAction(this);
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void PreDestroy()
        {
            base.PreDestroy();
            RegisteredActions.GetInstance().UnregisterAction(this);
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireKeyDownEvent(KeyEventArgs args)
        {
            // The Windows Forms KeyEventArgs object is handed on as is, not copied into another
            // type.
            OnKeyDown(args);
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireVisibleChangedEvent(KeyEventArgs args)
        {
            // Raises only the visibility change; the key args given here are not passed to it.
            OnVisibleChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireKeyUpEvent(KeyEventArgs args)
        {
            OnKeyUp(args);
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireKeyPressEvent(KeyPressEventArgs args)
        {
            // Calls the base's OnKeyPressed with the KeyPressEventArgs object as it was received.
            OnKeyPressed(args);
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireTextEnteredEvent()
        {
            // Raised by the bar after text has been entered; no text is passed, so handlers read
            // it from the action.
            OnTextEntered();
        }

        /// <summary>
        /// Wraps the expand state in ExpandChangeEventArgs and raises the base expand event.
        /// </summary>
        public void FireExpandChangeEvent(bool expandState)
        {
            ExpandChangeEventArgs eventArgs = new ExpandChangeEventArgs(expandState);
            OnExpandChange(eventArgs);
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireClickEvent()
        {
            // There is no Enabled check here, unlike CommandActionImpl and
            // DynamicSubListActionImpl.
            OnClick();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireMouseDownEvent(MouseEventArgs args)
        {
            // Button, Clicks, X, Y and Delta are copied into ActionMouseEventArgs before the base
            // raiser runs.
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
        public void FireMouseMoveEvent(MouseEventArgs args)
        {
            ActionMouseEventArgs eventArgs = new ActionMouseEventArgs(args.Button, args.Clicks, args.X, args.Y, args.Delta);
            OnMouseMove(eventArgs);
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireMouseUpEvent(MouseEventArgs args)
        {
            ActionMouseEventArgs eventArgs = new ActionMouseEventArgs(args.Button, args.Clicks, args.X, args.Y, args.Delta);
            OnMouseUp(eventArgs);
        }
    }
}
