/*
 * Connects a toggle-state action at runtime: after creation it is registered with the key-stroke
 * manager service and with RegisteredActions, and before destruction both registrations are
 * undone. The public Fire methods let outside code raise the action's protected state, expand,
 * click and mouse events. The mouse variants turn Windows Forms MouseEventArgs into
 * ActionMouseEventArgs by copying Button, Clicks, X, Y and Delta.
 */
using System.Windows.Forms;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopServices.KeyStrokeManager;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.BarImplementation.APILayer
{
    public class ToggleStateActionImpl : ToggleStateAction
    {
		private bool _ignoreClick = false;

		public bool IgnoreClick
		{
			get { return _ignoreClick;}
			set { _ignoreClick = value;}
		}

		protected override void PostCreate()
        {
            base.PostCreate();

            // The service is fetched with an 'as' cast, so an IKeyStrokeManager must already be
            // registered under KeyStrokeManagerService.GUID before this runs.
            IKeyStrokeManager keyStrokeManager = ServiceManager.GetInstance().QueryService(KeyStrokeManagerService.GUID) as IKeyStrokeManager;
            keyStrokeManager.RegisterKeyStroke(this);			
            // If the generated key is already taken, RegisteredActions ignores this registration.
            RegisteredActions.GetInstance().RegisterAction(this);
        }

        protected override void PreDestroy()
        {
            base.PreDestroy();

            IKeyStrokeManager keyStrokeManager = ServiceManager.GetInstance().QueryService(KeyStrokeManagerService.GUID) as IKeyStrokeManager;
            keyStrokeManager.UnRegisterKeyStroke(this);
            // Removal only happens when the registered entry is this same instance, so a duplicate
            // that was ignored at registration does not evict the first one.
            RegisteredActions.GetInstance().UnregisterAction(this);
        }

		public void FireStateChangedEvent()
		{
			OnStateChanged();
		}

		public void FireExpandChangeEvent(bool expandState)
		{
			ExpandChangeEventArgs args = new ExpandChangeEventArgs(expandState);
			OnExpandChange(args);
		}

		public void FireMouseDownEvent(MouseEventArgs args)
		{
			ActionMouseEventArgs actionMouseEventArgs = new ActionMouseEventArgs(args.Button, args.Clicks, args.X, args.Y, args.Delta);
			OnMouseDown(actionMouseEventArgs);
		}

		public void FireMouseEnterEvent()
		{
			OnMouseEnter();
		}
		public void FireMouseHoverEvent()
		{
			OnMouseHover();
		}
		public void FireMouseLeaveEvent()
		{
			OnMouseLeave();
		}

		public void FireClickEvent()
		{
			OnClick();
		}

		public void FireMouseMoveEvent(MouseEventArgs args)
		{
			ActionMouseEventArgs actionMouseEventArgs = new ActionMouseEventArgs(args.Button, args.Clicks, args.X, args.Y, args.Delta);
			OnMouseMove(actionMouseEventArgs);
		}

		public void FireMouseUpEvent(MouseEventArgs args)
		{
			ActionMouseEventArgs actionMouseEventArgs = new ActionMouseEventArgs(args.Button, args.Clicks, args.X, args.Y, args.Delta);
			OnMouseUp(actionMouseEventArgs);
		}
    }
}
