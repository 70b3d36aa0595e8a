/*
 * Makes a command action live for the length of its creation. PostCreate registers it with the key
 * stroke manager service and with the RegisteredActions registry, and PreDestroy unregisters it
 * from both. ExecuteCommand runs the attached command directly. The Fire* methods let the bar
 * layer raise the base class events, and a click is dropped while the action is disabled.
 */
using System.Windows.Forms;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopServices.KeyStrokeManager;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.BarImplementation.APILayer
{
    /// <summary>
    /// Inherits from CommandAction - allows for command action events to be fired.
    /// </summary>
    public class CommandActionImpl : CommandAction
    {
        /// <summary> Execute this Actions Command. </summary>
        public void ExecuteCommand()
        {
            // Does nothing when no command is attached; the command is always run with a null
            // argument.
            if (Command != null)
                Command.ExecuteCommand(null);
        }

        /// <summary> Called after the node is created by the caller. </summary>
        protected override void PostCreate()
        {
            base.PostCreate();
            // The service is looked up on every call instead of being cached in a field, as the
            // frame manager is in the container classes.
            IKeyStrokeManager aKeyStrokeManager = ServiceManager.GetInstance().QueryService(
                KeyStrokeManagerService.GUID) as IKeyStrokeManager;
            aKeyStrokeManager.RegisterKeyStroke(this);
            RegisteredActions.GetInstance().RegisterAction(this);
        }

        /// <summary> </summary>
        protected override void PreDestroy()
        {
            // Undoes both registrations made in PostCreate, on the key stroke manager first and
            // then on the registry.
            base.PreDestroy();
            IKeyStrokeManager aKeyStrokeManager = ServiceManager.GetInstance().QueryService(
                KeyStrokeManagerService.GUID) as IKeyStrokeManager;
            aKeyStrokeManager.UnRegisterKeyStroke(this);
            RegisteredActions.GetInstance().UnregisterAction(this);
        }

        /// <summary>
        /// Fires the click event.
        /// </summary>
        public void FireClickEvent()
        {
            // Only the click depends on Enabled; the expand and mouse relays below fire whatever
            // the state.
            if (Enabled)
                OnClick();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="expandState"></param>
        public void FireExpandChangeEvent(bool expandState)
        {
            // The expand state is passed through unchanged.
            ExpandChangeEventArgs eventArgs = new ExpandChangeEventArgs(expandState);
            OnExpandChange(eventArgs);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param>
        public void FireMouseDownEvent(MouseEventArgs args)
        {
            // Copies the Windows Forms mouse data field by field into the action's own args type,
            // as the other relays do.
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
    }
}
