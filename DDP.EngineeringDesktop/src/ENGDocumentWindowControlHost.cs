/*
 * Hosts one embedded control inside a document window form. The control is either created here
 * from a HostedControlDescription, adopted ready-made, or delivered later through the
 * description's ControlReadyToUse event. SetupInnerControl adds the control hidden and subscribes
 * to frame activation, to child add/remove events for the whole control tree, and to the
 * description's identity-change events. RemoveEventHandlers undoes all of these and clears the
 * description, so it runs before any new description is taken. The frame-activation and
 * child-removal handlers drive a small focus state machine that re-posts WM_SETFOCUS when
 * ToolStrip children are swapped while the frame is in the background.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.BaseUtils;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.InternalInterfaces;

using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation;
using Callalor.DDP.DesktopFoundationLayer.DFLActiveXHost;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;

namespace Callalor.DDP.EngineeringDesktop
{
	/// <summary>
	/// Hostform for embedded control
	/// </summary>
	internal class ENGDocumentWindowControlHost : Form, IENGControlHost
	{
		//---------------------------------------------------------------------------
		#region ENUMs
		//---------------------------------------------------------------------------
		private enum DynamicUserControlFocusProblem
		{
			/// <summary>
			/// Focus state sequence: Activated sets MDIParentActivated; removing the active branch
			/// under a ToolStrip then sets ControlRemoved; a later frame Deactivate turns
			/// ControlRemoved into Problem, otherwise MDIParentDeactivated; a ToolStrip child added
			/// while in Problem re-posts focus.
			/// </summary>
			MDIParentDeactivated = 0,
			MDIParentActivated = 1,
			ControlRemoved = 2,
			Problem = 3
		}
		//---------------------------------------------------------------------------
		#endregion ENUMs

		//---------------------------------------------------------------------------
		#region members
		//---------------------------------------------------------------------------
		/// <summary>
		/// Windows message that sets the keyboard focus
		/// </summary>
		private const uint WM_SETFOCUS = 0x0007;

		/// <summary>
		/// Fetched once in the constructor through an "as" cast, so it is null if the registered
		/// service is of another type; AddEventHandlers and RemoveEventHandlers check for null, the
		/// other members use it directly.
		/// </summary>
		private readonly ENGWindowManager _windowManager;

		/// <summary>
		/// Inner control instance
		/// </summary>
		/// <remarks>The hosted control</remarks>
		private Control _innerControl;
        /// <summary>
        /// Every control in the hosted tree that carries ChildControlAdded/ChildControlRemoved
        /// handlers, together with the parent it had when subscribed, so the handlers can be
        /// removed and the old parent is still known after removal.
        /// </summary>
        private readonly List<ControlHostChildData> _childList = new List<ControlHostChildData>();

		/// <summary>
		/// Container with description
		/// <summary>
		/// <remarks>Reference to the control description</remarks>
		private HostedControlDescription _hostedControlDesc = null;

		/// <summary>
		/// current Window handle o fthis form
		/// </summary>
		private int _windowHandle = 0;

		/// <summary>
		/// DocumentWindowCreator
		/// </summary>
		/// <remarks>Reference to the parent document window creator</remarks>
		private ENGDocumentWindowCreator _docWindowCreator = null;

		/// <summary>
		/// Key
		/// </summary>
		/// <remarks>The key of the ENGDocumentWindowCreator window</remarks>
		private string _key = null;

        /// <summary>
        /// flag if the form already was closed
        /// </summary>
        private bool _formAlreadyClosed = false;

		/// <summary>
		/// _scaleFactor
		/// </summary>
		/// <remarks>Holds information about new ScaleFactor</remarks>
		protected SizeF _scaleFactor = new SizeF(1.0f, 1.0f);

		/// <summary>
		/// List of all scaled controls.
		/// </summary>
		private readonly Hashtable _scaledControlHashCodes = new Hashtable();

        /// <summary>
        /// state for controlling the dynamic user control focus bug state
        /// </summary>
        private DynamicUserControlFocusProblem _dynamicUserControlFocusProblemState = DynamicUserControlFocusProblem.MDIParentDeactivated;

		/// <summary>
		/// preferred size of _innerControl
		/// </summary>
		private Size _preferredSize = Size.Empty;
		//---------------------------------------------------------------------------
		#endregion members

		//---------------------------------------------------------------------------
		#region delegates
		//---------------------------------------------------------------------------
		public delegate void ControlReadyToUseEventHandler(object sender, DFLControlReadyToUseEventArgs args);
		//---------------------------------------------------------------------------
		#endregion delegates

		//---------------------------------------------------------------------------
		#region constructor
		//---------------------------------------------------------------------------
		public ENGDocumentWindowControlHost()
		{
			// InitializeComponent sets DPI auto-scaling against 96 DPI, which later yields the
			// factor that ScaleControl stores in _scaleFactor.
			InitializeComponent();
			ShowIcon = false;
			_windowManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as ENGWindowManager;
		}
		//---------------------------------------------------------------------------
		#endregion constructor

		//-----------------------------------------------------------------------
		#region events
		//-----------------------------------------------------------------------

		public static event ENGControlHostWndHandleChangedEventHandler ENGControlHostWndHandleChanged
		{
			// Handlers live in one shared EventData held in StaticObjectsPool under a fixed string
			// key, registered lazily on first add or remove; Synchronized on a static accessor
			// locks the type, so concurrent add and remove calls are serialized.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				if (!StaticObjectsPool.IsVariableRegistered(
					"Callalor.DDP.EngineeringDesktop.ENGDocumentWindowControlHost.ENGControlHostWndHandleChanged"))
				{
					StaticObjectsPool.RegisterStaticObject(
						"Callalor.DDP.EngineeringDesktop.ENGDocumentWindowControlHost.ENGControlHostWndHandleChanged",
						new Callalor.DDP.FoundationObjects.EventData(new EventHandlerList(), new object()));
				}

				// The pattern match skips the add silently if the pooled value under this key is
				// not an EventData.
				if (StaticObjectsPool.GetValue(
					"Callalor.DDP.EngineeringDesktop.ENGDocumentWindowControlHost.ENGControlHostWndHandleChanged") is EventData eventData)
				{
					eventData.EventHandlerList.AddHandler(eventData.EventKey, value);
				}
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				if (!StaticObjectsPool.IsVariableRegistered(
					"Callalor.DDP.EngineeringDesktop.ENGDocumentWindowControlHost.ENGControlHostWndHandleChanged"))
				{
					StaticObjectsPool.RegisterStaticObject(
						"Callalor.DDP.EngineeringDesktop.ENGDocumentWindowControlHost.ENGControlHostWndHandleChanged",
						new Callalor.DDP.FoundationObjects.EventData(new EventHandlerList(), new object()));
				}

				if (StaticObjectsPool.GetValue(
					"Callalor.DDP.EngineeringDesktop.ENGDocumentWindowControlHost.ENGControlHostWndHandleChanged") is EventData eventData)
				{
					eventData.EventHandlerList.RemoveHandler(eventData.EventKey, value);
				}
			}
		}

		/// <summary>
		/// Raised before the hosted control is created
		/// </summary>
		public event EventHandler BeforeControlCreated;

		/// <summary>
		/// Raised when the hosted control is ready to use
		/// </summary>
		public event EventHandler ControlCreated;

		/// <summary>
		/// Raised before the hosted control is destroyed
		/// </summary>
		public event EventHandler BeforeControlDestroyed;

		/// <summary>
		/// Raised after the hosted control was destroyed
		/// </summary>
		public event EventHandler ControlDestroyed;

		//-----------------------------------------------------------------------
		#endregion events

		//-----------------------------------------------------------------------
		#region properties
		//-----------------------------------------------------------------------
		internal bool FormAlreadyClosed
		{
			get { return _formAlreadyClosed; }
		}

		public Size PreferredCHSize
		{
			get { return _preferredSize; }
			set { _preferredSize = value; }
		}

		internal ENGDocumentWindowCreator DocumentWindowCreator
		{
			get { return _docWindowCreator; }
			set { _docWindowCreator = value; }
		}

		public string Key
		{
			get { return _key; }
			set
			{
				// The key doubles as the form's Name.
				_key = value;
				this.Name = value;
			}
		}

		public HostedControlDescription HostedControlDescription
		{
			get { return _hostedControlDesc; }
		}

		public object InnerControl
		{
			get
			{
				if (_innerControl == null)
				{
					return null;
				}
				// Exact type match only: a subclass of DFLActiveXHost is returned as the wrapper
				// control itself, not its OCX.
				if (_innerControl.GetType().Equals(typeof(DFLActiveXHost)))
				{
					return ((DFLActiveXHost)_innerControl).GetOcx();
				}
				return _innerControl;
			}
		}

		protected override bool ScaleChildren
		{
			get { return true; }
		}
		//-----------------------------------------------------------------------
		#endregion properties

		//-----------------------------------------------------------------------
		#region methods
		//-----------------------------------------------------------------------
		internal bool IsDocked()
		{
			// Docked here means anchored: DockInnerControl(true) anchors all four sides and
			// DockInnerControl(false) sets Anchor to None.
			return _innerControl != null && _innerControl.Anchor != AnchorStyles.None;
		}

		internal void UpdateLook()
		{
			// Recreating the handle runs OnHandleCreated again, which raises
			// ENGControlHostWndHandleChanged with the old and the new handle.
			this.RecreateHandle();
		}

		public void AdoptHostedControl(HostedControlDescription hostedControlDescription, Control control)
		{
			// Description without a control: the control is expected later through
			// ControlReadyToUse. RemoveEventHandlers also clears _hostedControlDesc, so the new
			// description is assigned after it.
			if (hostedControlDescription != null && control == null)
			{
				if (_hostedControlDesc != null)
				{
					RemoveEventHandlers();
					_innerControl = null;
				}
				_hostedControlDesc = hostedControlDescription;
				((IControlDescriptionImpl)_hostedControlDesc).ControlReadyToUse += DescriptionControlReadyToUse;
				return;
			}

			// With a control given, the old subscriptions and reference are dropped first; with
			// both arguments null the host is simply emptied without disposing the old control.
			RemoveEventHandlers();
			_innerControl = null;
			if (control != null)
			{
				_hostedControlDesc = hostedControlDescription;
				SetupInnerControl(control);
			}
		}

		private void SetupInnerControl(Control control)
		{
			// The size of the control at adoption is kept as the preferred size before docking
			// resizes it to the client area.
			_innerControl = control;
			_preferredSize = _innerControl.Size;
			this.Controls.Add(_innerControl);
			// The control stays hidden until DockInnerControl(true) has scaled, positioned and
			// sized it.
			_innerControl.Visible = false;
			// _innerControl is already set, so OnBackColorChanged and OnForeColorChanged push the
			// same colors back to the control and refresh it.
			this.BackColor = _innerControl.BackColor;
			this.ForeColor = _innerControl.ForeColor;
			AddEventHandlers();
		}

		public void FocusHostedControl()
		{
			if (_innerControl == null || _innerControl.IsDisposed)
			{
				return;
			}
			// The manager is told which control should own focus before the message arrives;
			// PostMessage queues WM_SETFOCUS instead of setting focus synchronously.
			_windowManager.RegisterFocusHostedControl(_innerControl);
			NativeAPI.PostMessage(_innerControl.Handle, WM_SETFOCUS, IntPtr.Zero, IntPtr.Zero);
		}

		public Control DetachContainedControl(bool resetReference)
		{
			Control detachedControl = null;
			// Subscriptions are removed and the description cleared even when no control is
			// hosted.
			RemoveEventHandlers();
			if (_innerControl != null)
			{
				this.Controls.Remove(_innerControl);
				detachedControl = _innerControl;
				// With resetReference false the host keeps pointing at the detached control, so
				// IsDocked, InnerControl and later resizes still act on it.
				if (resetReference)
				{
					_innerControl = null;
				}
			}
			return detachedControl;
		}

		public void CreateHostedControl(HostedControlDescription hostedControlDescription)
		{
			if (hostedControlDescription != null)
			{
				if (_hostedControlDesc != null)
				{
					// An earlier description's subscriptions are removed and its control disposed
					// before the new one is set up.
					RemoveEventHandlers();
					DestroyInnerControl();
				}
				_hostedControlDesc = hostedControlDescription;
				// Listeners hear BeforeControlCreated before the description creates anything;
				// ControlCreated is raised only from DescriptionControlReadyToUse.
				BeforeControlCreated?.Invoke(this, EventArgs.Empty);

				((IControlDescriptionImpl)_hostedControlDesc).ControlReadyToUse += DescriptionControlReadyToUse;
				// Subscribing before CreateControl lets a description that reports readiness
				// during creation reach the handler. A null result leaves the host empty until
				// that event supplies a control.
				Control control = _hostedControlDesc.CreateControl();
				if (control != null)
				{
					SetupInnerControl(control);
				}
			}
			else
			{
				RemoveEventHandlers();
				DestroyInnerControl();
			}
		}

		public void DockInnerControl(bool dock)
		{
			if (_innerControl == null)
			{
				return;
			}

			if (dock)
			{
				// Inherit makes a container control scale with this form instead of applying its
				// own auto-scale mode.
				if (_innerControl is ContainerControl containerControl)
				{
					containerControl.AutoScaleMode = AutoScaleMode.Inherit;
				}
				if (_innerControl.Dock != DockStyle.None)
				{
					_innerControl.Dock = DockStyle.None;
				}
				_innerControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				// Scales only on the first docking of a given control; repeated docking keeps the
				// size and font scaled once.
				DoScaleControl(_innerControl);
				_innerControl.Location = new Point(0, 0);
				// Anchoring to all sides plus filling the client area lets the control follow
				// later form resizes; OnSizeChanged also enforces the size.
				Size clientSize = ClientSize;
				if (_innerControl.Size != clientSize)
				{
					_innerControl.Size = clientSize;
				}
				if (!_innerControl.Visible)
				{
					_innerControl.Visible = true;
				}
			}
			else
			{
				_innerControl.Anchor = AnchorStyles.None;
			}
		}

		public void DestroyInnerControl()
		{
			if (_innerControl == null)
			{
				return;
			}

			// The control is removed from the form before disposal. During frame shutdown it is
			// neither disposed nor dereferenced here, but ControlDestroyed is still raised.
			BeforeControlDestroyed?.Invoke(this, EventArgs.Empty);
			if (this.Controls.Contains(_innerControl))
			{
				this.Controls.Remove(_innerControl);
			}
			if (!_windowManager.ParentFrameWindow.IsInShutDownSequence)
			{
				_innerControl.Dispose();
				_innerControl = null;
			}
			ControlDestroyed?.Invoke(this, EventArgs.Empty);
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			// WinForms passes the DPI factor here when the form scales; at 144 DPI against the 96
			// DPI design value the factor is 1.5 on both axes.
			_scaleFactor = factor;
			base.ScaleControl(factor, specified);
		}

		private void DoScaleControl(Control control)
		{
			// Controls are tracked by hash code so each is scaled once: with factor 1.5 a 400x300
			// control becomes 600x450 on first docking and stays so on later calls.
			int hashCode = control.GetHashCode();
			if (!_scaledControlHashCodes.ContainsKey(hashCode))
			{
				_scaledControlHashCodes.Add(hashCode, 0);
				control.Scale(_scaleFactor);
			}
		}

		private void DescriptionControlReadyToUse(object sender, DFLControlReadyToUseEventArgs args)
		{
			// Events arriving after the host was emptied are ignored without unsubscribing.
			if (_hostedControlDesc == null)
			{
				return;
			}

			// The handler detaches itself from whichever description fired, so each subscription
			// serves one readiness notification.
			if (sender is IControlDescriptionImpl controlDescription)
			{
				controlDescription.ControlReadyToUse -= DescriptionControlReadyToUse;
			}

			// A description the host no longer shows does not fire into it.
			if (!object.ReferenceEquals(sender, _hostedControlDesc))
			{
				return;
			}

			if (args != null && args.Control != null)
			{
				// The delivered control replaces the reference but is not added to Controls or
				// hooked up here.
				_innerControl = args.Control;
				ControlCreated?.Invoke(this, EventArgs.Empty);
			}

			// URI descriptions start navigating once their control is ready, even when the event
			// carried no control.
			if (_hostedControlDesc is DFLHostedURIDescription uriDescription)
			{
				uriDescription.Navigate();
			}
		}

		private void AddEventHandlers()
		{
			if (_windowManager != null && _windowManager.ParentFrameWindow != null)
			{
				_windowManager.ParentFrameWindow.Activated += MdiParent_Activated;
				_windowManager.ParentFrameWindow.Deactivate += MdiParent_Deactivate;
				// The starting focus state is taken from whether the frame is active at this
				// moment, since no activation event may follow.
				_dynamicUserControlFocusProblemState = _windowManager.ParentFrameWindow.IsFormActive
					? DynamicUserControlFocusProblem.MDIParentActivated
					: DynamicUserControlFocusProblem.MDIParentDeactivated;
			}

			// Hooks the hosted control and, recursively, every current child; children added later
			// are hooked from ChildControlAdded.
			AddEventHandlerToChildren(_innerControl);

			if (_hostedControlDesc == null)
			{
				return;
			}

			Type descriptionType = _hostedControlDesc.GetType();
			// The description family picks which identity properties are watched; a change to any
			// of them rebuilds the control through ControlProperty_Changed.
			if (descriptionType.IsSubclassOf(typeof(HostedUserControlDescription)))
			{
				((DFLHostedUserControlDescription)_hostedControlDesc).AssemblyNameChanged += ControlProperty_Changed;
				((DFLHostedUserControlDescription)_hostedControlDesc).ControlTypeNameChanged += ControlProperty_Changed;
			}
			else if (descriptionType.IsSubclassOf(typeof(HostedCOMControlDescription)))
			{
				((DFLHostedCOMControlDescription)_hostedControlDesc).ProgIDChanged += ControlProperty_Changed;
			}
			else if (descriptionType.IsSubclassOf(typeof(HostedURIDescription)))
			{
				((DFLHostedURIDescription)_hostedControlDesc).UriChanged += ControlProperty_Changed;
			}
		}

		private void AddEventHandlerToChildren(Control ctrl)
		{
			if (ctrl == null)
			{
				return;
			}

			// Records the parent at subscription time, because by the time ChildControlRemoved
			// fires the removed control may no longer have one.
			_childList.Add(new ControlHostChildData(ctrl, ctrl.Parent));
			ctrl.ControlAdded += ChildControlAdded;
			ctrl.ControlRemoved += ChildControlRemoved;
			for (int i = 0; i < ctrl.Controls.Count; i++)
			{
				AddEventHandlerToChildren(ctrl.Controls[i]);
			}
		}

		private void RemoveEventHandlers()
		{
			if (_windowManager != null && _windowManager.ParentFrameWindow != null)
			{
				_windowManager.ParentFrameWindow.Activated -= MdiParent_Activated;
				_windowManager.ParentFrameWindow.Deactivate -= MdiParent_Deactivate;
			}

			RemoveEventHandlerFromChildren();

			if (_hostedControlDesc == null)
			{
				return;
			}

			Type descriptionType = _hostedControlDesc.GetType();
			if (descriptionType.IsSubclassOf(typeof(HostedUserControlDescription)))
			{
				((DFLHostedUserControlDescription)_hostedControlDesc).AssemblyNameChanged -= ControlProperty_Changed;
				((DFLHostedUserControlDescription)_hostedControlDesc).ControlTypeNameChanged -= ControlProperty_Changed;
			}
			else if (descriptionType.IsSubclassOf(typeof(HostedCOMControlDescription)))
			{
				((DFLHostedCOMControlDescription)_hostedControlDesc).ProgIDChanged -= ControlProperty_Changed;
			}
			else if (descriptionType.IsSubclassOf(typeof(HostedURIDescription)))
			{
				((DFLHostedURIDescription)_hostedControlDesc).UriChanged -= ControlProperty_Changed;
			}
			// Clearing the description is part of unsubscribing, so callers that keep a
			// description must assign it afterwards.
			_hostedControlDesc = null;
		}

		private void RemoveEventHandlerFromChildren()
		{
			// Every recorded control is unhooked and the list is emptied, so resubscribing starts
			// from a fresh tree.
			for (int i = 0; i < _childList.Count; i++)
			{
				Control child = _childList[i]._control;
				child.ControlAdded -= ChildControlAdded;
				child.ControlRemoved -= ChildControlRemoved;
			}
			_childList.Clear();
		}

		private void ControlProperty_Changed(object sender, EventArgs args)
		{
			// Dock state is read before rebuilding because CreateHostedControl disposes the old
			// control, and a new control arrives hidden and unanchored.
			bool wasDocked = IsDocked();
			CreateHostedControl((HostedControlDescription)sender);
			if (wasDocked)
			{
				DockInnerControl(true);
			}
		}

		private bool CheckForTabStripParent(Control c)
		{
			// Walks upward from c: true if c is a ToolStrip or has a direct ToolStrip child at any
			// level, false on reaching null or a control host form.
			if (c == null || c is ENGDocumentWindowControlHost)
			{
				return false;
			}
			if (c is ToolStrip)
			{
				return true;
			}
			for (int i = 0; i < c.Controls.Count; i++)
			{
				if (c.Controls[i] is ToolStrip)
				{
					return true;
				}
			}
			return CheckForTabStripParent(c.Parent);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new Size(456, 224);
			this.Name = "ENGDocumentWindowControlHost";
			this.ResumeLayout(false);
		}
		//-----------------------------------------------------------------------
		#endregion methods

		//-----------------------------------------------------------------------
		#region overrides
		//-----------------------------------------------------------------------
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// The document window gets its resize notification before the hosted control is
			// resized.
			if (_docWindowCreator != null)
			{
				if (_docWindowCreator.Window is ENGDocumentWindow documentWindow)
				{
					documentWindow.FireResize();
				}
			}
			// Keeps the control filling the client area even when it is not anchored.
			if (_innerControl != null && ClientSize != _innerControl.Size)
			{
				_innerControl.Size = ClientSize;
				_innerControl.Refresh();
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			// The close veto is skipped while the whole frame is closing or the creator is already
			// destroying the window; otherwise the manager may cancel the close, for example to
			// keep unsaved changes.
			if (!_windowManager.ParentFrameWindow.IsFrameClosing()
				&& _docWindowCreator != null
				&& !_docWindowCreator.IsProcessingDestroy
				&& _docWindowCreator.Window != null)
			{
				if (_docWindowCreator.Window is ENGDocumentWindow documentWindow)
				{
					e.Cancel = !_windowManager.CanCloseDocument(documentWindow, false);
				}
			}
		}

		protected override void OnBackColorChanged(EventArgs args)
		{
			// Colors flow from the form to the hosted control; SetupInnerControl first copies them
			// the other way.
			base.OnBackColorChanged(args);
			if (_innerControl != null)
			{
				_innerControl.BackColor = this.BackColor;
				_innerControl.Refresh();
			}
		}

		protected override void OnForeColorChanged(EventArgs args)
		{
			base.OnForeColorChanged(args);
			if (_innerControl != null)
			{
				_innerControl.ForeColor = this.ForeColor;
				_innerControl.Refresh();
			}
		}

		protected override void OnVisibleChanged(EventArgs args)
		{
			base.OnVisibleChanged(args);
			// Only when the parent is visible and a control and description exist; URI content is
			// then refreshed on every visibility change.
			if (this.Parent == null || !this.Parent.Visible || _innerControl == null || _hostedControlDesc == null)
			{
				return;
			}
			if (_hostedControlDesc.GetType().IsSubclassOf(typeof(HostedURIDescription)))
			{
				((DFLHostedURIDescription)_hostedControlDesc).Refresh();
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// The flag is set before base processing so handlers run by FormClosed already see it.
			_formAlreadyClosed = true;
			base.OnFormClosed(e);
			if (_docWindowCreator == null)
			{
				return;
			}

			// Closes the document window unless it is already closing, then removes the creator
			// from the manager's list and drops the link so later calls skip this part.
			if (_docWindowCreator.Window is ENGDocumentWindow documentWindow && !documentWindow.IsProcessingClose)
			{
				documentWindow.Close(false);
			}
			_windowManager.WindowCreatorManager.DocumentWindowCreators.Remove(_docWindowCreator);
			_docWindowCreator = null;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			int newHandle = this.Handle.ToInt32();
			// The event fires only when the handle value actually changes; on first creation the
			// old value passed is 0.
			if (newHandle == _windowHandle)
			{
				return;
			}

			// Nothing is raised when no handler was ever added or removed, because the pool entry
			// is created lazily by the event accessors.
			if (StaticObjectsPool.IsVariableRegistered(
				"Callalor.DDP.EngineeringDesktop.ENGDocumentWindowControlHost.ENGControlHostWndHandleChanged"))
			{
				if (StaticObjectsPool.GetValue(
					"Callalor.DDP.EngineeringDesktop.ENGDocumentWindowControlHost.ENGControlHostWndHandleChanged") is EventData eventData)
				{
					Delegate handlers = eventData.EventHandlerList[eventData.EventKey];
					if (handlers != null)
					{
						object[] parameters = new object[] { this, new ENGControlHostWndHandleChangedEventArgs(_windowHandle, newHandle) };
						foreach (Delegate handler in handlers.GetInvocationList())
						{
							// Each handler is invoked through reflection with the sender and the
							// old/new handle pair; an exception inside a handler surfaces wrapped
							// in TargetInvocationException.
							handler.Method.Invoke(handler.Target, parameters);
						}
					}
				}
			}
			// Stored last, so handlers still see the previous value in _windowHandle.
			_windowHandle = newHandle;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			bool handled = false;
			// In tabbed MDI Ctrl+Tab and Ctrl+Shift+Tab are left to normal processing; otherwise
			// they cycle document windows and are consumed.
			if (!_windowManager.IsTabbedMDI)
			{
				if (keyData == (Keys.Control | Keys.Tab))
				{
					_windowManager.ActivateNextWindow();
					handled = true;
				}
				else if (keyData == (Keys.Control | Keys.Shift | Keys.Tab))
				{
					_windowManager.ActivatePreviousWindow();
					handled = true;
				}
			}
			if (handled)
			{
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				// Failures while disposing are rethrown with the description's identifying data
				// attached: assembly and type name, ProgID or URI.
				base.Dispose(disposing);
			}
			catch (Exception ex)
			{
				string message = "Exception disposing control" + Environment.NewLine;
				if (_hostedControlDesc != null)
				{
					Type descriptionType = _hostedControlDesc.GetType();
					if (descriptionType.IsSubclassOf(typeof(HostedUserControlDescription)))
					{
						HostedUserControlDescription userControlDescription = _hostedControlDesc as HostedUserControlDescription;
						throw new DDPApplicationException(
							message + "HostedUserControlDescription AssemblyName= " + userControlDescription.AssemblyName
							+ " ControlTypeName= " + userControlDescription.ControlTypeName, ex);
					}
					if (descriptionType.IsSubclassOf(typeof(HostedCOMControlDescription)))
					{
						HostedCOMControlDescription comControlDescription = _hostedControlDesc as HostedCOMControlDescription;
						throw new DDPApplicationException(message + "HostedCOMControlDescription ProgID= " + comControlDescription.ProgID, ex);
					}
					if (descriptionType.IsSubclassOf(typeof(DFLHostedURIDescription)))
					{
						HostedURIDescription uriDescription = _hostedControlDesc as DFLHostedURIDescription;
						if (uriDescription.URI != null && uriDescription.URI.AbsolutePath != null)
						{
							throw new DDPApplicationException(message + "DFLHostedURIDescription URI= " + uriDescription.URI.AbsoluteUri, ex);
						}
					}
				}
				// The original exception propagates unchanged when there is no description, no
				// family matches, or the URI is null.
				throw;
			}
		}
		//-----------------------------------------------------------------------
		#endregion overrides

		//-----------------------------------------------------------------------
		#region event handlers
		//-----------------------------------------------------------------------
		private void MdiParent_Activated(object sender, EventArgs e)
		{
			// Activation always resets the state, ending any pending ControlRemoved or Problem.
			_dynamicUserControlFocusProblemState = DynamicUserControlFocusProblem.MDIParentActivated;
		}

		private void MdiParent_Deactivate(object sender, EventArgs e)
		{
			// Deactivation right after the active branch was removed marks the focus problem; any
			// other state becomes MDIParentDeactivated.
			_dynamicUserControlFocusProblemState = _dynamicUserControlFocusProblemState == DynamicUserControlFocusProblem.ControlRemoved
				? DynamicUserControlFocusProblem.Problem
				: DynamicUserControlFocusProblem.MDIParentDeactivated;
		}

		private void ChildControlAdded(object sender, ControlEventArgs e)
		{
			// The new control and its subtree are hooked first, so later changes inside it are
			// also seen.
			AddEventHandlerToChildren(e.Control);
			// Only additions that have no parent or lie under a ToolStrip affect the focus state;
			// all others return here.
			if (e.Control.Parent != null && !CheckForTabStripParent(e.Control.Parent))
			{
				return;
			}
			// The focus message is queued to the hosted control only in the Problem state.
			if (_dynamicUserControlFocusProblemState == DynamicUserControlFocusProblem.Problem && _innerControl != null)
			{
				NativeAPI.PostMessage(_innerControl.Handle, WM_SETFOCUS, IntPtr.Zero, IntPtr.Zero);
			}
			// After a relevant addition the state is re-derived from the frame's current activity,
			// clearing Problem.
			_dynamicUserControlFocusProblemState = _windowManager.ParentFrameWindow.IsFormActive
				? DynamicUserControlFocusProblem.MDIParentActivated
				: DynamicUserControlFocusProblem.MDIParentDeactivated;
		}

		private void ChildControlRemoved(object sender, ControlEventArgs e)
		{
			// The removed control is dropped from the tracking list; its handlers stay attached to
			// it.
			ControlHostChildData removedChild = null;
			for (int i = 0; i < _childList.Count; i++)
			{
				ControlHostChildData childData = _childList[i];
				if (childData._control == e.Control)
				{
					removedChild = childData;
					_childList.Remove(childData);
					break;
				}
			}

			// The focus problem is tracked only while the frame is active.
			if (_dynamicUserControlFocusProblemState != DynamicUserControlFocusProblem.MDIParentActivated)
			{
				return;
			}
			// Removals not under a ToolStrip, judged from the parent recorded at subscription, or
			// of controls never tracked are ignored.
			if (removedChild != null && !CheckForTabStripParent(removedChild._parent))
			{
				return;
			}
			if (removedChild == null)
			{
				return;
			}

			ContainerControl container = null;
			Control containerChild = null;
			// Walks upward from the old parent to the nearest control host, remembering the last
			// ContainerControl met and the child of it on the path; this form, being a
			// ContainerControl, counts when the walk reaches it.
			Control current = removedChild._parent;
			while (current != null && !(current is IENGControlHost))
			{
				Control previous = current;
				current = current.Parent;
				if (current is ContainerControl containerControl)
				{
					container = containerControl;
					containerChild = previous;
				}
			}
			// Only when that container's active control is the branch the removal happened in is
			// focus considered lost, so a later frame Deactivate marks Problem.
			if (container != null && container.ActiveControl == containerChild)
			{
				_dynamicUserControlFocusProblemState = DynamicUserControlFocusProblem.ControlRemoved;
			}
		}
		//-----------------------------------------------------------------------
		#endregion event handlers
	}
}
