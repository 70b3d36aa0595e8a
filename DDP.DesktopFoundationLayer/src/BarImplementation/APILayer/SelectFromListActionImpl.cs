/*
 * Exposes a select-from-list action to the bar layer. It is registered with RegisteredActions from
 * PostCreate until PreDestroy. The rest are relays the bar calls to raise base class events:
 * value, text and selection changes, key and mouse input, clicks, expand state, and a set of
 * property-changed notices. Key args pass through unchanged, mouse args are converted to
 * ActionMouseEventArgs, and no relay checks Enabled.
 */
using System.Windows.Forms;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Events;

namespace Callalor.DDP.BarImplementation.APILayer
{
    /// <summary>
    /// 
    /// </summary>
    public class SelectFromListActionImpl : SelectFromListAction
    {

        /// <summary>
        /// 
        /// </summary>
        protected override void PostCreate()
        {
            base.PostCreate();
            // Registration follows base.PostCreate, so only a fully created action is added.
            RegisteredActions.GetInstance().RegisterAction(this);
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void PreDestroy()
        {
            base.PreDestroy();
            // The action is removed from the registry after base.PreDestroy.
            RegisteredActions.GetInstance().UnregisterAction(this);
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireValueChangedEvent()
        {
            // Parameterless; handlers read the new value from the action itself.
            OnValueChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param>
        public void FireKeyDownEvent(KeyEventArgs args)
        {
            // The KeyEventArgs object is handed to the base raiser as it was received.
            OnKeyDown(args);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param>
        public void FireKeyUpEvent(KeyEventArgs args)
        {
            OnKeyUp(args);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param>
        public void FireKeyPressEvent(KeyPressEventArgs args)
        {
            // Calls the base's OnKeyPressed with the key-press args unchanged.
            OnKeyPressed(args);
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireTextChangedEvent()
        {
            // Raises the text-changed event with no arguments.
            OnTextChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="expandState"></param>
        public void FireExpandChangeEvent(bool expandState)
        {
            // The expand state is wrapped in ExpandChangeEventArgs without change.
            ExpandChangeEventArgs eventArgs = new ExpandChangeEventArgs(expandState);
            OnExpandChange(eventArgs);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param>
        public void FireMouseDownEvent(MouseEventArgs args)
        {
            // For example, a left click at (3, 4) with no wheel movement becomes
            // ActionMouseEventArgs(Left, 1, 3, 4, 0).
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
        public void FireClickEvent()
        {
            // The click fires even while the action is disabled.
            OnClick();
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
        /// 
        /// </summary>
        public void FireSelectedIndexChanged()
        {
            // Parameterless; the selected index is read from the action by handlers.
            OnSelectedIndexChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireDisplayTextChangedEvent()
        {
            // From here down, each parameterless relay raises one property-changed event of the
            // base. Nothing is checked or stored, so the caller decides when a change has taken
            // place.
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
        public void FireVisibleChangedEvent()
        {
            // Raises the visibility change; this class does not compare it with any earlier value.
            OnVisibleChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireEnabledChangedEvent()
        {
            OnEnabledChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireAlwaysShowCaptionChangedEvent()
        {
            OnAlwaysShowCaptionChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireAutoSizeChangedEvent()
        {
            OnAutoSizeChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireDropDownAutoSizeChangedEvent()
        {
            // The drop-down relays that follow cover auto size, list style and width, each raising
            // its own base event.
            OnDropDownAutoSizeChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireDropDownListStyleChangedEvent()
        {
            OnDropDownListStyleChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireDropDownWidthChangedEvent()
        {
            OnDropDownWidthChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireMaxLengthChangedEvent()
        {
            // Raises the max-length change; no length value passes through here.
            OnMaxLengthChanged();
        }

        /// <summary>
        /// 
        /// </summary>
        public void FireWidthChangedEvent()
        {
            OnWidthChanged();
        }

    }
}
