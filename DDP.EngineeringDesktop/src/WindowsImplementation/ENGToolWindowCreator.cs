/*
 * Drives the docking state of one tool window. It owns the control host that wraps the window's
 * hosted control and moves that host between docked, tabbed, floating, hidden and document (MDI
 * child) form through the frame's docking manager. CreateToolWindowFromDesktopObject wires the
 * desktop object's events and places the host by its default position. Show, Hide, Dock, Attach,
 * Undock and the Realize methods then change that state, mostly through the private FloatControl
 * and DockControl helpers. A temporary-state flag marks windows parked in a default state until
 * layout restore or first activation settles them, and hidden floats are parked 10000 pixels up
 * and left of their stored location. Most public operations report exceptions as
 * WindowManagementException instead of throwing them.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Callalor.DDP.BarInterface;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.ThreadSafeEventManager;
using Callalor.DDP.DesktopServices.ToolWindowManager;
using Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation;
using Callalor.DDP.EngineeringDesktop.Exceptions;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;
using Syncfusion.Runtime.Serialization;
using Syncfusion.Windows.Forms.Tools;
using System.Runtime.CompilerServices;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;
using IDesktopObjectInternal = Callalor.DDP.DesktopObjects.IDesktopObjectInternal;
using ReferenceInvalidEventArgs = Callalor.DDP.DesktopObjects.Events.ReferenceInvalidEventArgs;
using ReferenceInvalidEventHandler = Callalor.DDP.DesktopObjects.Events.ReferenceInvalidEventHandler;
using ReferenceValidEventArgs = Callalor.DDP.DesktopObjects.Events.ReferenceValidEventArgs;
using ReferenceValidEventHandler = Callalor.DDP.DesktopObjects.Events.ReferenceValidEventHandler;
using ResourceItem = Callalor.DDP.DesktopObjects.Resources.ResourceItem;
using ResourceItemChangedEventHandler = Callalor.DDP.DesktopObjects.Resources.ResourceItemChangedEventHandler;

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
	/// <summary>
	/// Uses the inherited _window, _frameWindow, _layoutManager and Key members throughout. Every
	/// operation acts on the single _control host this instance holds.
	/// </summary>
	internal class ENGToolWindowCreator : ENGWindowCreator
	{
		/// <summary>
		/// Control host of this tool window. It is set by CreateToolWindowFromDesktopObject or the
		/// ToolWindow setter, and cleared by Destroy after disposal, so most members check it for
		/// null first.
		/// </summary>
		private ENGToolWindowControlHost _control;
		/// <summary>
		/// Keeps placement and MDI data that Hide, Dock, Attach and GetLayoutInfo refresh or read.
		/// It is built once in the constructor and never replaced.
		/// </summary>
		private readonly ENGToolWindowPlacementHelper _engToolWindowPlacementHelper;
		/// <summary>
		/// True only while CreateToolWindowFromDesktopObject runs. In that span, Dock and Attach
		/// throw if the host is inside its hosted-control-created event.
		/// </summary>
		private bool _creatingToolWindowFromDesktopObject;
		/// <summary>
		/// Marks a window parked in a default state, either floated beside another right window or
		/// with a deferred tabbed dock. HandleTempState, DockControl and Undock clear it. While it
		/// is set, FloatControl skips registering float operations, and DockWindow and
		/// GetRightDockedWindow ignore this host as a docking target.
		/// </summary>
		private bool _isInTempState;
		/// <summary>
		/// Raised for the duration of HandleTempState. While it is set, the tabbed DockControl
		/// overload docks immediately instead of deferring into a new temp state.
		/// </summary>
		private bool _inHandleTempState;
		/// <summary>
		/// True for the duration of a FloatControl call. MoveToVisibility returns early while it is
		/// set, so it does not pull the form back in the middle of that float.
		/// </summary>
		private bool _floatToOuterSpaceActive;
		/// <summary>
		/// Records that layout restore left the window floating but inactive. MoveToVisibility then
		/// refloats it on screen, and GetLayoutInfo reports it as floating with the host's stored
		/// bounds. An on-screen FloatControl or any private Dock call resets it.
		/// </summary>
		private bool _startLayoutFloatHidden;
		/// <summary>
		/// Lets Show dock the inner control only on its first call; later calls just make the inner
		/// control visible.
		/// </summary>
		private bool _innerControlAlreadyDocked;
		/// <summary>
		/// True while SetDockVisibility hides a tool window. This lets IsRunningHide report a hide
		/// in progress independently of the docking controller's own closing flag.
		/// </summary>
		private bool _hidingDockVisibility;
		private ToolTip _toolTip;
		private const bool _traceToolWindowLayoutOperations = false;
		private const bool _checkForCreateDefaultState = true;
		private const bool _defaultStateIsFloating = false;
		/// <summary>
		/// Show command for the native ShowWindow call in ShowToolWindow; the hide value comes from
		/// NativeAPI.
		/// </summary>
		private const int SW_SHOW = 5;

		/// <summary>
		/// The base constructor has already run before this body, so the placement helper receives
		/// whatever _frameWindow the base set.
		/// </summary>
		internal ENGToolWindowCreator()
		{
			_engToolWindowPlacementHelper = new ENGToolWindowPlacementHelper(this, _frameWindow);
		}

		/// <summary>
		/// Plain access to the host. Assigning it does not rewire events or the host's
		/// ToolWindowCreator back reference.
		/// </summary>
		internal override ENGToolWindowControlHost ToolWindow
		{
			get
			{
				return _control;
			}
			set
			{
				_control = value;
			}
		}

		/// <summary>
		/// True only when docking is enabled for the host and the host is neither floating nor an
		/// MDI child. A null host, or one with docking disabled, counts as not docked.
		/// </summary>
		internal bool Docked
		{
			get
			{
				bool retValue = false;
				if ((_control != null) && DockingManager.ENGGetEnableDocking(_control))
				{
					retValue = (!DockingManager.ENGIsFloating(_control) && !DockingManager.ENGIsMDIMode(_control));
				}
				return retValue;
			}
		}

		/// <summary>
		/// Reads the live floating state. A null host, or one with docking disabled, reports false
		/// even if it is shown in a floating form.
		/// </summary>
		internal bool Floating
		{
			get
			{
				bool retValue = false;
				if ((_control != null) && DockingManager.ENGGetEnableDocking(_control))
				{
					retValue = DockingManager.ENGIsFloating(_control);
				}
				return retValue;
			}
		}

		internal Control HostWindow
		{
			get
			{
				return _control;
			}
		}

		internal bool IsInTempState
		{
			get
			{
				return _isInTempState;
			}
		}

		/// <summary>
		/// Reports the float-only flag, not the current position. A float-only host is Floating and
		/// any other host is Docked, even if it currently floats. With no host the result is
		/// Floating.
		/// </summary>
		internal ToolWindowState WindowState
		{
			get
			{
				ToolWindowState retValue = ToolWindowState.Floating;
				if (_control != null)
				{
					retValue = DockingManager.ENGGetFloatOnly(_control) ? ToolWindowState.Floating : ToolWindowState.Docked;
				}

				return retValue;
			}
		}

		/// <summary>
		/// Looked up through the frame window's window manager on every access; it is never cached
		/// in a field.
		/// </summary>
		private ENGDockingManager DockingManager
		{
			get
			{
				return _frameWindow.WindowManager.DockingManager;
			}
		}

		internal ENGToolWindowPlacementHelper ToolWindowPlacementHelper 
        { 
            get
            {
                return _engToolWindowPlacementHelper;
            }
        }

        internal bool CreatingToolWindowFromDesktopObject
        {
            get
            {
                return _creatingToolWindowFromDesktopObject;
            }
        }

        /// <summary>
        /// Shows or hides the native window two parent levels above the host handle. Nothing
        /// happens when there is no host or no such grandparent. Reading Handle creates the host's
        /// window handle if it does not exist yet.
        /// </summary>
        internal void ShowToolWindow(bool show)
        {
            if (_control != null)
            {
                IntPtr wnd = NativeAPI.GetParent(NativeAPI.GetParent(_control.Handle));
                if (wnd != IntPtr.Zero)
                {
				    NativeAPI.ShowWindow(wnd, show ? SW_SHOW : NativeAPI.SW_HIDE);
                }
            }
        }

		// call from bar manager:
		internal void DockableBarItem_ClickHandler()
		{
			// Acts on whichever control the docking manager reports as active, not on this
			// creator's own host, and does nothing if that control is not a tool window host.
			// Float-only is cleared before the host is re-docked at its stored DockStyle through
			// the two-argument DockWindow. That call tabs it onto a matching docked window if one
			// exists.
			ENGToolWindowControlHost ctrl = DockingManager.ActiveControl as ENGToolWindowControlHost;
			if (ctrl != null)
			{
				DockingManager.ENGSetFloatOnly(ctrl, false);
				DockWindow(ctrl, ctrl.DockStyle);
			}
		}
		// call from bar manager:
		internal void FloatingBarItem_ClickHandler()
		{
			// Only sets float-only on the active host; the host is not floated here.
			ENGToolWindowControlHost ctrl = DockingManager.ActiveControl as ENGToolWindowControlHost;
			if (ctrl != null)
			{
				DockingManager.ENGSetFloatOnly(ctrl, true);
			}
		}
		// call from bar manager:
		internal void AutohideBarItem_ClickHandler(bool isAutohide)
		{
			// Switches auto-hide on the active host, which may belong to a different creator.
			ENGToolWindowControlHost ctrl = DockingManager.ActiveControl as ENGToolWindowControlHost;
			if (ctrl != null)
			{
				DockingManager.ENGSetAutoHideMode(ctrl, isAutohide);
			}
		}

		/// <summary>
		/// Applies the active state first. Only when active does it make the host an MDI child,
		/// hook MDI events on its new parent form, restore the stored MDI placement and activate
		/// that form. ObserveWindow runs in both cases. Exceptions are reported, not rethrown.
		/// </summary>
		internal void SetToDocumentWindowFormat(bool active)
		{
			try
			{
				RealizeActiveState(active);
				if (active)
				{
					try
					{
						// Raised while the host switches into MDI form and reset in finally, even
						// if a step throws.
						ENGWindowPlacementHelper.IgnoreWindowStateChanges = true;
						DockingManager.ENGSetAsMDIChild(_control, true);
						// If the new parent is not a Form the cast yields null. RegisterMDIEvents
						// then receives null, and the activation below is skipped.
						Form form = _control.Parent as Form;
                        _engToolWindowPlacementHelper.RegisterMDIEvents(form);
                        _engToolWindowPlacementHelper.SetWindowMDIPlacement();
						// uncached windows are hidden during process initialization
						if (form != null)
						{
							form.Activate();
						}
					}
					finally
					{
						ENGWindowPlacementHelper.IgnoreWindowStateChanges = false;
					}
				}
				((ENGToolWindow)(object)_window).ObserveWindow();
			}
			catch (Exception e)
			{
				// Same report pattern as the other operations: a stack trace of the current point
				// wraps the caught exception, and ExceptionReport handles it in place of
				// rethrowing.
				StackTrace trace = new StackTrace(true);
				WindowManagementException exception = new WindowManagementException(trace, e);
				ExceptionReport.DoReport(exception);
			}
		}

		/// <summary>
		/// Inverse of the document format. It applies the active state, leaves MDI mode if the host
		/// is in it, and calls ObserveWindow only when the window object has a parent. Exceptions
		/// are reported, not thrown.
		/// </summary>
		private void SetToToolWindowFormat(bool active)
		{
			try
			{
				RealizeActiveState(active);
				if (DockingManager.ENGIsMDIMode(_control))
				{
					DockingManager.ENGSetAsMDIChild(_control, false);
				}
				if (_window.Parent != null)
				{
					((ENGToolWindow)(object)_window).ObserveWindow();
				}
			}
			catch (Exception e)
			{
				StackTrace trace = new StackTrace(true);
				WindowManagementException exception = new WindowManagementException(trace, e);
				ExceptionReport.DoReport(exception);
			}
		}

		/// <summary>
		/// Sets docking-manager visibility for any creator's host, not only this one, and does
		/// nothing when docking is disabled for that host. When hiding a tool window, the
		/// _hidingDockVisibility flag of this instance is raised for the call and lowered in
		/// finally. When showing, a floating form two levels up that is still hidden is shown as
		/// well.
		/// </summary>
		private void SetDockVisibility(ENGWindowCreator creator, bool active) 
		{
            ENGToolWindowControlHost ctrl = creator.ToolWindow;
            try
            {
                if (DockingManager.ENGGetEnableDocking(ctrl))
                {
                    if(!active && (creator.Window != null) && (creator.Window is ENGToolWindow))
                    {
                          _hidingDockVisibility = true;
                    }
                    DockingManager.ENGSetDockVisibility(ctrl, active);
                    if (active && (ctrl.Parent != null) && ((ctrl.Parent.Parent as FloatingForm) != null) && !ctrl.Parent.Parent.Visible)
                    {
                        ctrl.Parent.Parent.Visible = true;
                    }
                }
            }
            finally
            {
                if (!active && (creator.Window != null) && (creator.Window is ENGToolWindow))
                {
                          _hidingDockVisibility = false;
                }
            }
		}

		/// <summary>
		/// Fires activated or hidden only when it differs from the last fired event type, so
		/// repeated calls with the same state raise nothing. Example: two calls with active true
		/// fire a single activated event.
		/// </summary>
		private void FireActiveEvent(bool active)
		{
			ENGToolWindow tw = _window as ENGToolWindow;
			if (tw != null)
			{
				if (active && tw.LastFiredActiveEventType != ENGToolWindow.FiredActiveEventType.Activated)
				{
					tw.FiredToolWindowActivated();
				}
				else
				{
					if (!active && tw.LastFiredActiveEventType != ENGToolWindow.FiredActiveEventType.Hidden)
					{
						tw.FiredToolWindowHidden();
					}
				}
			}
		}

		/// <summary>
		/// Settles the parked temporary state. On activation, the wanted form is floating if the
		/// default position is Floating. When layout restore is on and a stored entry exists, that
		/// entry's IsFloating overrides it. A non-activating call clears the flag only if the host
		/// is already dock-visible.
		/// </summary>
		private void HandleTempState(bool makeActive)
		{
			try
			{
				_inHandleTempState = true;
				if (_isInTempState)
				{
					if (makeActive)
					{
						bool isFloating = DockingManager.ENGIsFloating(_control);
						bool wantsToFloat = false;
						if (((ToolWindow)(object)_window).DefaultPosition == ToolWindowDefaultPosition.Floating)
						{
							wantsToFloat = true;
						}
						if (_layoutManager.ShallRestoreLayout)
						{
							ENGToolWindowLayoutInfo info = _layoutManager.GetLayoutInfo(Key) as ENGToolWindowLayoutInfo;
							if (info != null)
							{
								wantsToFloat = info.IsFloating;
							}
						}
						// The flag is cleared before moving, so FloatControl below registers its
						// float operation with the layout manager and DockWindow no longer skips
						// this host.
						_isInTempState = false;
						// A floating window that should dock goes back to its stored style and
						// size; a docked one that should float is floated at its stored bounds on
						// screen. When the current form already matches, only the flag changes.
						if ((!wantsToFloat) && (isFloating != false))
						{
							DockWindow(_control, _control.DockStyle, _control.DockSize, _window as ENGToolWindow);
						}
						else if ((wantsToFloat) && (!isFloating))
						{
							FloatControl(_control.FloatingLocation, _control.FloatingSize, false);
						}
					}
					else if (DockingManager.ENGGetDockVisibility(_control))
					{
						_isInTempState = false;
					}
				}
			}
			finally
			{
				_inHandleTempState = false;
			}
		}

		/// <summary>
		/// Applies a stored layout entry. It returns early for null info, no host, a window that is
		/// not an ENGToolWindow, or docking disabled. Unbound or enforced entries get the full
		/// treatment: format switch, a float when active and floating, and outside start-up the
		/// serialized dock state. Bound entries only copy float bounds, set MDI mode and apply the
		/// active state.
		/// </summary>
		internal void RealizeLayoutInfo(ENGToolWindowLayoutInfo info, bool enforce)
		{
			try
			{
				ENGToolWindow tw = _window as ENGToolWindow;
				if ((info == null) || (_control == null) || (tw == null) || !DockingManager.ENGGetEnableDocking(_control))
				{
					return;
				}
				// A float position outside the current virtual screen is moved back on screen
				// before any use.
				info.FloatPos = RecalculateFloatingPosition(info.FloatPos);

				// we have to recover the document window...
				_engToolWindowPlacementHelper.InitDocumentWindowStateInfo(info); // without this we will drop the informaion

				if (info.UnBound || enforce)
				{
					if (info.IsDocumentWindowFormat)
					{
						SetToDocumentWindowFormat(info.Active);
					}
					else
					{
						SetToToolWindowFormat(info.Active);
					}
					if ((info.IsFloating) && info.Active)
					{
						FloatControl(info.FloatPos, info.FloatSize, false);
					}

					// While the frame is in its start-up sequence, the serialized dock state is
					// not loaded here.
					if (!_frameWindow.IsInStartUpSequence)
					{
						AppStateSerializer serializer = info.Serializer;
						if (serializer != null)
						{
							DockingManager.ENGLoadDockState(serializer, _control);
						}
					}
				}
				else
				{
					if ((info.IsFloating) && info.Active)
					{
						// Bound entries store the bounds on the host without moving it, so a later
						// float uses them.
						_control.FloatingLocation = info.FloatPos;
						_control.FloatingSize = info.FloatSize;
					}
					DockingManager.ENGSetAsMDIChild(_control, info.IsDocumentWindowFormat);
					RealizeActiveState(info.Active);
				}
				// Inactive floating entries keep their bounds on the host and set
				// _startLayoutFloatHidden. MoveToVisibility and GetLayoutInfo read that flag
				// later.
				if ((info.IsFloating) && (!info.Active))
				{
					// Window activity is displayed as false and is floating at the same time.
					// Setting the floating size will create the hosted control 
					_control.FloatingLocation = info.FloatPos;
					_control.FloatingSize = info.FloatSize;
					_startLayoutFloatHidden = true;
				}
			}
			catch (Exception e)
			{
				StackTrace trace = new StackTrace(true);
				WindowManagementException exception = new WindowManagementException(trace, e);
				ExceptionReport.DoReport(exception);
			}

		}

		/// <summary>
		/// Only reselects the tab. An active entry recorded as the selected tab page is activated
		/// if the host is currently tabbed. Inactive entries and untabbed hosts are left alone.
		/// </summary>
		internal void RealizeTabState(ENGToolWindowLayoutInfo info)
		{
			try
			{
				ENGToolWindow tw = _window as ENGToolWindow;
				if ((info == null) || (_control == null) || (tw == null))
				{
					return;
				}
				if (info.Active)
            	{
					if (DockingManager.ENGIsTabbed(_control) && info.IsTabSelected)
                	{
                    	DockingManager.ENGActivateControl(_control);
                	}
            	}
			}
			catch (Exception e)
			{
				StackTrace trace = new StackTrace(true);
				WindowManagementException exception = new WindowManagementException(trace, e);
				ExceptionReport.DoReport(exception);
			}
		}

		/// <summary>
		/// Central path for showing or hiding. It settles temp state, then sets dock visibility and
		/// the host's Visible flag. When activating, it first refloats a float that is not yet
		/// finalized, and afterwards docks the inner control if needed and makes it visible. The
		/// activated or hidden event fires last, after the visual state has changed.
		/// </summary>
		internal void RealizeActiveState(bool active)
		{
			try
			{
				ENGToolWindow tw = _window as ENGToolWindow;
				if ((_control == null) || (tw == null))
				{
					return;
				}
				TraceToolWindowLayoutOperation("RAS title=" + _window.Title.Text + "  tw.active=" + ((ENGToolWindow)(object)_window).Active + "  active=" + active + " " + Key);

				HandleTempState(active);

				// A float still parked off screen from start-up is moved to its stored on-screen
				// bounds before it becomes visible.
				if (active && IsFloatControlNotFinalized())
				{
					FloatControl(_control.FloatingLocation, _control.FloatingSize, false);
				}

				SetDockVisibility(this, active);

				_control.Visible = active;

				if (active)
				{
					if ((_control != null) && (!_control.IsDocked()))
					{
						_control.DockInnerControl(true);
					}

					if (_control != null)
					{
						_control.SetInnerControlVisible(true);
					}
				}

				FireActiveEvent(active);
			}
			catch (Exception e)
			{
				StackTrace trace = new StackTrace(true);
				WindowManagementException exception = new WindowManagementException(trace, e);
				ExceptionReport.DoReport(exception);
			}
		}

        /// <summary>
        /// Creates the hosted control at most once. It is skipped if the host already has an inner
        /// control, or if there is no window or no hosted-control reference.
        /// </summary>
        internal override void CreateHostedControl()
        {
            if ((_control != null) && (_control.InnerControl == null) && (_window != null) && (_window.WindowHostedControl.Reference != null))
            {
                ((ENGToolWindow)(object)_window).ControlHost.CreateHostedControl(_window.WindowHostedControl.Reference);
            }
        }

        /// <summary>
        /// Binds this creator to a desktop tool window and gives it an initial place. Event
        /// handlers are connected first; then the host receives this creator's key and becomes
        /// _control. The creating flag is set for the whole run and reset in finally. Exceptions,
        /// including a duplicate tag found by CheckTagData, are reported rather than thrown.
        /// </summary>
        internal void CreateToolWindowFromDesktopObject(ToolWindow toolWindow)
        {
            try
            {
                _creatingToolWindowFromDesktopObject = true;

                ConnectToToolWindowEventHandlers(toolWindow);

                // create layout informations
                ENGToolWindowControlHost ctrl = ((ENGToolWindow)(object)toolWindow).ControlHost;
                ctrl.Key = Key;
                _window = toolWindow;
                _control = ctrl;

                Rectangle screenBounds = _frameWindow.DesktopFrameManager.Bounds;
                // Frame bounds lying far up and left (both edges below -1000) are shifted by 10000
                // on each axis. This matches the 10000 offset FloatControl subtracts when parking
                // a form. Example: a frame at (-9900, -9950) becomes (100, 50).
                if ((screenBounds.Left < -1000) && (screenBounds.Top < -1000))
                {
                    screenBounds.Offset(10000, 10000);
                }
                Size sz = toolWindow.Size;
                Point pt = toolWindow.Location;
                // An empty size becomes a quarter of the frame bounds, for example 400x300 for a
                // 1600x1200 frame. An empty location becomes 50 right and 150 down from the
                // frame's top-left corner. A window really placed at (0, 0) also counts as empty.
                if (sz == Size.Empty)
                {
                    sz = new Size(Convert.ToInt32(screenBounds.Width * 0.25), Convert.ToInt32(screenBounds.Height * 0.25));
                }
                if (pt == Point.Empty)
                {
                    pt = new Point(screenBounds.Left + 50, screenBounds.Top + 150);
                }
                ctrl.FloatingLocation = pt;
                // The stored floating size is the control size grown by borders and caption into a
                // floating form size.
                ctrl.FloatingSize = GetFloatingFormSizeFromControlSize(sz);
                ctrl.ToolWindowCreator = this;

                // During start-up the hosted control is not created here; CreateHostedControl can
                // do it later.
                if (!_frameWindow.IsInStartUpSequence)
                {
                    CreateHostedControl();
                }

                TraceToolWindowLayoutOperation("CTW title=" + _window.Title.Text + "  active=" + toolWindow.Active + "  title=" + toolWindow.Title.Text + "  defPos=" + toolWindow.DefaultPosition + "  " + Key);

                // only if there is no layout information
                bool wasInStartupFloating = false;
                ToolWindowDefaultPosition defPos = toolWindow.DefaultPosition;

                // A right-side default position becomes a parked float when any other
                // ENGToolWindow in the list also has a right default position, docked or not. The
                // window then enters temp state, and the Floating case below positions it relative
                // to the existing right window.
                if (defPos == ToolWindowDefaultPosition.TopRight || defPos == ToolWindowDefaultPosition.BottomRight)
                {
                    bool foundRight = false;
                    IToolWindowList toolWindows = _frameWindow.WindowManager.ToolWindows;
                    if (toolWindows != null)
                    {
                        for (int i = 0; i < toolWindows.Count; i++)
                        {
                            ENGToolWindow otherWindow = toolWindows.GetAt(i) as ENGToolWindow;
                            if (otherWindow != null && !otherWindow.Equals(toolWindow))
                            {
                                if (otherWindow.DefaultPosition == ToolWindowDefaultPosition.TopRight || otherWindow.DefaultPosition == ToolWindowDefaultPosition.BottomRight)
                                {
                                    // we have found another window right docked
                                    foundRight = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (foundRight)
                    {
                        defPos = ToolWindowDefaultPosition.Floating;
                        _isInTempState = true;
                        wasInStartupFloating = true;
                    }
                }
                else if (defPos == ToolWindowDefaultPosition.Floating && toolWindow.Active == false)
                {
                    wasInStartupFloating = true;
                }

                switch (defPos)
                {
                    // The desktop's default for a tool window (the position every new one gets)
                    // is the right edge.
                    case ToolWindowDefaultPosition.DesktopDefault:
                    case ToolWindowDefaultPosition.TopRight:
                        DockWindow(ctrl, DockingStyle.Right, sz.Width, toolWindow);
                        break;
                    // Temp-state windows are positioned next to the right-docked windows. Other
                    // windows float, off screen if inactive from start-up or not yet finalized by
                    // the layout manager. Afterwards Right and the width are stored as dock style
                    // and size, which a later re-dock from HandleTempState or the bar manager
                    // uses.
                    case ToolWindowDefaultPosition.Floating:
                        ctrl.DockSize = sz.Width;
                        if (_isInTempState)
                        {
                            PositionCreatedToolWindowAccordingToDefaultPosition();
                        }
                        else
                        {
                            FloatControl(ctrl.FloatingLocation, ctrl.FloatingSize, wasInStartupFloating || CheckFloatToOuterSpace());
                        }
                        SetTitleAndIcon();
                        ctrl.DockStyle = DockingStyle.Right;
                        ctrl.DockSize = sz.Width;
                        break;
                    case ToolWindowDefaultPosition.BottomLeft:
                        DockWindow(ctrl, DockingStyle.Bottom, sz.Height, toolWindow);
                        break;
                    // MiddleBottom and BottomLeft both map to DockingStyle.Bottom.
                    case ToolWindowDefaultPosition.MiddleBottom:
                        DockWindow(ctrl, DockingStyle.Bottom, sz.Height, toolWindow);
                        break;
                    case ToolWindowDefaultPosition.TopLeft:
                        DockWindow(ctrl, DockingStyle.Left, sz.Width, toolWindow);
                        break;
                    case ToolWindowDefaultPosition.BottomRight:
                        DockWindow(ctrl, DockingStyle.Right, sz.Width, toolWindow);
                        break;
                }

                // Tooltips need the docked host, so they are set only after placement and outside
                // start-up.
                if (!_frameWindow.IsInStartUpSequence)
                {
                    _frameWindow.WindowManager.UpdateToolWindowTooltips();
                    UpdateToolTip();
                }

                ((ENGToolWindow)(object)toolWindow).ControlHost.Name = DFLUtils.GetWindowKey(toolWindow.WindowHostedControl);

                // set the tag from the window
                // attention: the tag may only be set after the 
                // window is created otherwise the access path will be invalid
                string key = DFLUtils.GetWindowKey(toolWindow);
                // The tag is checked against every docking-manager host. A duplicate throws
                // ToolWindowInvalidTagException, which the catch below reports, so the toolbar is
                // then not created.
                ctrl.Tag = key;
                CheckTagData(key, ctrl);

                IActionCreator guiBarManager = _frameWindow.GuiBarManager;
                guiBarManager.CreateToolWindowToolbar(toolWindow.ToolWindowToolBar);
            }
            catch (Exception e)
            {
                StackTrace trace = new StackTrace(true);
                WindowManagementException exception = new WindowManagementException(trace, e);
                ExceptionReport.DoReport(exception);
            }
            finally
            {
                // Reset in finally so Dock and Attach accept calls again even when creation
                // failed.
                _creatingToolWindowFromDesktopObject = false;
            }
        }

        /// <summary>
        /// Finds a docked, non-temp ENGToolWindow other than the given one, whose host matches
        /// Right (see CompareDockStyle) and sits in a non-tabbed DockHost controller. The first
        /// candidate is taken unconditionally. After that, bottom true keeps the larger layout Y
        /// and false the smaller, and ties keep the earlier one. Example: candidates at Y 0, 300
        /// and 150 give the Y 300 window for bottom and the Y 0 window otherwise. Returns null if
        /// the list is missing or nothing qualifies.
        /// </summary>
        private ToolWindow GetRightDockedWindow(ToolWindow notThisWindow, bool bottom)
        {
            int dockYPos = 0;
            ToolWindow bottomRightWindow = null;


            IToolWindowList toolWindows = _frameWindow.WindowManager.ToolWindows;
            if (toolWindows == null)
            {
                return null;
            }

            for (int i = 0; i < toolWindows.Count; i++)
            {
                ENGToolWindow otherWindow = toolWindows.GetAt(i) as ENGToolWindow;
                if (otherWindow != null && !otherWindow.Equals(notThisWindow))
                {
                    ENGToolWindowCreator otherCreator = null;
                    if (otherWindow.ControlHost != null)
                    {
                        otherCreator = otherWindow.ControlHost.ToolWindowCreator;
                    }

                    if (otherWindow.Docked)
                    {
                        if (otherCreator == null || !otherCreator.IsInTempState)
                        {
                            if (CompareDockStyle(otherWindow.ControlHost, DockingStyle.Right))
                            {
                                // ok we found a right docked window that is not in holding state
                                if (otherWindow.ControlHost != null)
                                {
                                    DockHost host = otherWindow.ControlHost.Parent as DockHost;
                                    if (host != null)
                                    {
                                        DockHostController controler = host.InternalController as DockHostController;
                                        if (controler != null && controler.DockEdge != DockingStyle.Tabbed)
                                        {
                                            if (bottomRightWindow != null)
                                            {
                                                if (bottom)
                                                {
                                                    // The empty branch falls through to take this
                                                    // candidate; the else skips it.
                                                    if (controler.LayoutRect.Y > dockYPos)
                                                    {                                                    
                                                    }
                                                    else
                                                    {
                                                        continue;
                                                    }
                                                }
                                                else
                                                {
                                                    if (controler.LayoutRect.Y < dockYPos)
                                                    {                                                    
                                                    }
                                                    else
                                                    {
                                                        continue;
                                                    }
                                                }
                                            }
                                            // Remembers the chosen candidate's Y for the
                                            // comparisons with later candidates.
                                            dockYPos = controler.LayoutRect.Y;
                                            bottomRightWindow = otherWindow;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }

            return bottomRightWindow;
        }

        /// <summary>
        /// Places a temp-state window beside the lowest right-docked window. TopRight tabs onto it
        /// if that one is TopRight too, otherwise docks below it. BottomRight tabs onto the topmost
        /// right window if that is a different window; otherwise it docks above the lowest one, or
        /// tabs onto it when that one is not TopRight. With no right window, either right position
        /// docks to the docking manager's host on the right edge. Other combinations change
        /// nothing.
        /// </summary>
        private void PositionCreatedToolWindowAccordingToDefaultPosition()
        {
            ToolWindow tw = Window as ToolWindow;
            if (tw == null)
            {
                return;
            }

            TraceToolWindowLayoutOperation("PTW title=" + _window.Title.Text + "  " + Key);

            ENGToolWindow rightWindow = GetRightDockedWindow(tw, true) as ENGToolWindow;
            if (rightWindow != null)
            {
                ENGToolWindowCreator otherCreator = null;
                if (rightWindow.ControlHost != null)
                {
                    otherCreator = rightWindow.ControlHost.ToolWindowCreator;
                }
                if (otherCreator != null && !rightWindow.Equals(tw))
                {
                    // check default position as starting positions
                    if (tw.DefaultPosition == ToolWindowDefaultPosition.TopRight)
                    {
                        if (rightWindow.DefaultPosition == ToolWindowDefaultPosition.TopRight)
                        {
                            TraceToolWindowLayoutOperation("POS1 ToPos=Def/BRW=Def ToPos=" + tw.Title.Text + " TAB TO BRW=" + rightWindow.Title.Text + "  c:" + tw.AccessPath +  "//t:" + rightWindow.AccessPath);
                            DockControl(_control, rightWindow.ControlHost, DockingStyle.Tabbed, _control.DockSize);
                            return;

                        }
                        TraceToolWindowLayoutOperation("POS2 ToPos=Def/BRW=R ToPos=" + tw.Title.Text + " DOCK TO bottom of BRW=" + rightWindow.Title.Text + "  c:" + tw.AccessPath +  "//t:" + rightWindow.AccessPath);
                        // The dock height is at least a quarter of the target's height. Example: a
                        // 100-high host beside a 600-high target gets 150.
                        int size = Math.Max(_control.Size.Height, rightWindow.Size.Height/4);
                        DockControl(_control, rightWindow.ControlHost, DockingStyle.Bottom, size);
                        return;
                    }

                    if (tw.DefaultPosition == ToolWindowDefaultPosition.BottomRight)
                    {
                        if (rightWindow.DefaultPosition == ToolWindowDefaultPosition.TopRight)
                        {
                            // without another right docked window (that is not in hold state) it is not possible to create a complete tree structure
                            // because there is no starting point.
                            ENGToolWindow otherRightWindow = GetRightDockedWindow(tw, false) as ENGToolWindow;
                            // Reference comparison; when only one right window exists both
                            // searches return it, and the window docks above it instead.
                            if (otherRightWindow != null && otherRightWindow != rightWindow)
                            {
                                TraceToolWindowLayoutOperation("POS3a ToPos=R/BRW=Def ToPos=" + tw.Title.Text + " TAB TO TRW=" + otherRightWindow.Title.Text + "  c:" + tw.AccessPath +  "//t:" + otherRightWindow.AccessPath);
                                DockControl(_control, otherRightWindow.ControlHost, DockingStyle.Tabbed, _control.DockSize);
                                return;
                            }
                            TraceToolWindowLayoutOperation("POS3b ToPos=R/BRW=Def ToPos=" + tw.Title.Text + " DOCK TO top of BRW=" + rightWindow.Title.Text + "  c:" + tw.AccessPath +  "//t:" + rightWindow.AccessPath);
                            int size = Math.Max(_control.Size.Height, rightWindow.Size.Height / 4);
                            DockControl(_control, rightWindow.ControlHost, DockingStyle.Top, size);
                            return;
                        }
                        TraceToolWindowLayoutOperation("POS4 ToPos=R/BRW=R ToPos=" + tw.Title.Text + " TAB TO BRW=" + rightWindow.Title.Text + "  c:" + tw.AccessPath +  "//t:" + rightWindow.AccessPath);
                        DockControl(_control, rightWindow.ControlHost, DockingStyle.Tabbed, _control.DockSize);
                        return;
                    }
                }

            }
            else
            {
                if (tw.DefaultPosition == ToolWindowDefaultPosition.BottomRight || tw.DefaultPosition == ToolWindowDefaultPosition.TopRight)
                {
                    // With no right window to attach to, the window becomes the first right-docked
                    // window on the frame.
                    DockControl(_control, DockingManagerHost, DockingStyle.Right, _control.DockSize);
                    return;
                }
            }
        }

        internal void DefaultPositionHasChanged()
        {
            try
            {
                if (_window == null || _control == null)
                {
                    return;
                }
                // During start-up before layout restore, or while a dynamic app load is active,
                // the change is only traced.
                if ((_frameWindow.IsStartupRunning && !_frameWindow.IsWindowRestoreLayoutDone) || _layoutManager.DynamicAppLoadActive)
                {
                    System.Diagnostics.Trace.WriteLine("Tool window " + ((ENGToolWindow)(object)_window).Name + " is already created: Default position change is not considered!");
                    return;
                }

                return;
            }
            catch(Exception e)
            {
                StackTrace trace = new StackTrace(true);
                WindowManagementException exception = new WindowManagementException(trace, e);
                ExceptionReport.DoReport(exception);
                return;
            }
        }

		/// <summary>
		/// Without a host controller, or with docking disabled, the host's own
		/// HasSwitchedToDocumentWindow flag is returned. Otherwise MDI mode is read live from the
		/// docking manager.
		/// </summary>
		internal bool DisplayedAsDocumentWindow
		{
			get
			{
				if (_control == null)
				{
					return false;
				}
				if (_control.GetHostController() == null || !DockingManager.ENGGetEnableDocking(_control))
				{
					return _control.HasSwitchedToDocumentWindow;
				}
				return DockingManager.ENGIsMDIMode(_control);
			}
		}

		/// <summary>
		/// Brings a parked float back on screen. It refloats at the stored bounds when layout left
		/// it float-hidden, when its form is still parked far left while the stored X is
		/// non-negative, or when the form lies outside the virtual screen. It does nothing during
		/// start-up or while FloatControl is running.
		/// </summary>
		internal void MoveToVisibility()
		{
			if (_frameWindow.IsInStartUpSequence)
			{
				return;
			}
			if (_floatToOuterSpaceActive)
			{
				return;
			}

			// If we become visible for the first time (start layout finish)
			// the window ist still floating but is not yet finalized.

			// If the controler hosts us as a tab window, we had missed
			// the inactivity period of the window manager.
			// (Activity period was last and hide period was first)
			// therefor we are still floating.

			bool inOuterSpace = IsFloatControlInOuterSpace();

			if (_startLayoutFloatHidden || IsFloatControlNotFinalized() || inOuterSpace)
			{
				FloatControl(_control.FloatingLocation, _control.FloatingSize, false);
			}
		}

		/// <summary>
		/// Shows the window, optionally activating it. It is skipped while a desktop close is
		/// requested or when docking is disabled. Otherwise it settles temp state, makes the host
		/// dock-visible, pulls a parked float on screen, and brings MDI mode in line with the
		/// host's remembered document flag before activating. Exceptions are reported.
		/// </summary>
		internal void Show(bool activate)
		{
			try
			{
				TraceToolWindowLayoutOperation("EngToolWindowCreator Show Begin title=" + _window.Title.Text + " activate=" + activate + "  " + Key);
				DesktopState state = _frameWindow.DesktopFrameManager.DesktopState;
				if ((state & DesktopState.CloseRequested) != 0)
				{
					return;
				}
				if (_control == null || (!DockingManager.ENGGetEnableDocking(_control)))
				{
					return;
				}
				// While ENGIsSyncfusionRunning reports true, the request is not carried out
				// directly. Instead the host handle goes to the thread-safe event manager as the
				// activate or show message id of the window manager, and the method returns. If
				// either service is missing, the call is only traced.
				if (DockingManager.ENGIsSyncfusionRunning())
				{
					IThreadSafeEventManager mgr = ServiceManager.GetInstance().QueryService(ThreadSafeEventManagerService.GUID) as IThreadSafeEventManager;
					ENGWindowManager wmgr = ServiceManager.GetInstance().QueryService(ToolWindowManagerService.GUID) as ENGWindowManager;
					if (mgr != null && wmgr != null)
					{
						mgr.PostWindowsMessage(activate ? wmgr.TOOLWINDOWACTIVATE_MSG : wmgr.TOOLWINDOWSHOW_MSG, _control.Handle);
					}
					else
					{
						System.Diagnostics.Trace.WriteLine("Window '" + Window.Name + "' is still in a handling routine of the window manager. It is not possible to handle the call at the moment!");
					}
					return;
				}
				bool inDocumentState = _control.HasSwitchedToDocumentWindow;
				HandleTempState(true);
				SetDockVisibility(this, true);
				MoveToVisibility();

				// True whenever the remembered document flag and the live MDI mode differ; the
				// host is then switched to the remembered form.
				if ((!inDocumentState && (DockingManager.ENGIsMDIMode(_control))) ||
					(inDocumentState && (!DockingManager.ENGIsMDIMode(_control))))
				{
					DockingManager.ENGSetAsMDIChild(_control, inDocumentState);
				}
				if (activate)
				{
					// In MDI form the wrapper form is activated first so that activating the
					// control takes effect inside it.
					if ((DockingManager.ENGIsMDIMode(_control)) && (_control.Parent.GetType() == typeof(DockingWrapperForm)))
					{
						((DockingWrapperForm)_control.Parent).Activate();
					}
					// Window activity is not possible when control visibility is false,
					// check for visibility as precondition
					if (DockingManager.ENGGetDockVisibility(_control))
					{
						DockingManager.ENGActivateControl(_control);
						_control.FocusHostedControl();
					}
				}
				// The inner control is docked on the first Show only; later calls only make it
				// visible again.
				if (!_innerControlAlreadyDocked)
				{
					_control.DockInnerControl(true);
					_innerControlAlreadyDocked = true;
				}
				else
				{
					_control.SetInnerControlVisible(true);
				}
				TraceToolWindowLayoutOperation("EngToolWindowCreator Show End title=" + _window.Title.Text + " activate=" + activate + "  " + Key);
			}
			catch (Exception e)
			{
				StackTrace trace = new StackTrace(true);
				WindowManagementException exception = new WindowManagementException(trace, e);
				ExceptionReport.DoReport(exception);
			}
		}

		internal override void Activate()
		{
			Show(true);
		}

		/// <summary>
		/// Hides the window after recording its placement. It is skipped while a close is
		/// requested. A host that is neither a document window nor dock-visible is treated as
		/// already hidden. Document windows raise the closed-from-MDI-tabstrip event. Closing the
		/// MDI wrapper form and clearing dock visibility happen only once layout restore is done.
		/// </summary>
		internal void Hide()
		{
			try
			{
				DesktopState state = _frameWindow.DesktopFrameManager.DesktopState;
				if ((state & DesktopState.CloseRequested) != 0)
				{
					return;
				}
				if ((_control != null) && (!_control.IsAsDocumentWindow) && (!DockingManager.ENGGetDockVisibility(_control)))
				{
					// no window that is already hidden will be hidden a second time
					// and an second call to hide will not change window layout and
					// window placement infos, that are stored in the window.
					return;
				}
				TraceToolWindowLayoutOperation("EngToolWindowCreator Hide Begin title=" + _window.Title.Text + "  " + Key);
				// MDI mode is read before any change, because closing the wrapper form below
				// depends on the state the host had on entry.
				bool hostedByMDIForm = DockingManager.ENGIsMDIMode(_control);

				// Placement data is refreshed while the host is still in place, before any event
				// or visibility change alters it.
				_engToolWindowPlacementHelper.UpdateControlHostData();

				if (_control.IsAsDocumentWindow)
				{
					DFLToolWindowEvents events = _frameWindow.WindowManager.Events as DFLToolWindowEvents;
                    ToolWindowManagerEventArgs args = new ToolWindowManagerEventArgs(_window as ENGToolWindow);
					events.OnToolWindowClosedFromMDITabstrip(this, args);
				}

				if ((_control != null) && (_frameWindow.IsWindowRestoreLayoutDone))
				{
					if (hostedByMDIForm && _control.Parent.GetType() == typeof(DockingWrapperForm))
					{
						((DockingWrapperForm)_control.Parent).Close();
					}
					SetDockVisibility(this, false);

				}
				TraceToolWindowLayoutOperation("EngToolWindowCreator Hide End title=" + _window.Title.Text + "  " + Key);
			}
			catch (Exception e)
			{
				StackTrace trace = new StackTrace(true);
				WindowManagementException exception = new WindowManagementException(trace, e);
				ExceptionReport.DoReport(exception);
			}
		}
		/// <summary>
		/// Tabs this window onto the target window's host. It returns for a null target, the same
		/// key, or missing hosts or windows. Frame painting is suspended outside start-up and
		/// resumed in finally. A hidden host is made dock-visible for the operation and hidden
		/// again in finally.
		/// </summary>
		internal void Attach(ENGToolWindowCreator targetWindowCreator)
		{
			bool visMod = false;
			try
			{
				if (targetWindowCreator == null || targetWindowCreator.Key == Key)
				{
					return;
				}
				if (_control == null || (targetWindowCreator.ToolWindow == null) || (targetWindowCreator.Window == null))
				{
					return;
				}

				// Docking from inside the hosted-control-created event during creation is refused;
				// the exception is reported by the catch below.
				if (CreatingToolWindowFromDesktopObject && _control.InHostedControlCreatedEvent)
				{
					throw new InvalidOperationException();
				}
				if (!_frameWindow.IsInStartUpSequence)
				{
					((ENGDesktopFrameManager)(object)_frameWindow.DesktopFrameManager).SuspendFramePaint();
				}
				if (!DockingManager.ENGGetDockVisibility(_control))
				{
					visMod = true;
					SetDockVisibility(this, true);
				}
				// Both sides leave document form before tabbing, as the trace message notes for
				// the target.
				if (DisplayedAsDocumentWindow)
				{
					SetToToolWindowFormat(true);
				}
				if (targetWindowCreator.DisplayedAsDocumentWindow)
				{
					targetWindowCreator.SetToToolWindowFormat(true);
					System.Diagnostics.Trace.WriteLine("Target tool window " + ((ENGToolWindow)(object)targetWindowCreator.Window).Name + " is in document state: Target has been made dockable for attach operation!");
				}

				bool tabbed = IsTabbedTo(_control, targetWindowCreator.ToolWindow);

				_engToolWindowPlacementHelper.UpdateControlHostData();

				// If the host is already in the target's tab group, nothing is moved. A host
				// tabbed elsewhere is first floated off screen, which lifts it out of its current
				// group, and then tabbed onto the target.
				if (!tabbed)
				{
					if (DockingManager.ENGIsTabbed(_control))
					{
						FloatControl(_control.FloatingLocation, _control.FloatingSize, true);
					}
					TraceToolWindowLayoutOperation("ATTACH " + _window.Title.Text + " target: " + targetWindowCreator.Window.Title.Text + "   (c:" + _window.AccessPath + "//t:" + targetWindowCreator.Window.AccessPath + ")");
					DockControl(_control, targetWindowCreator.ToolWindow, DockingStyle.Tabbed, 0);
					RefreshSplash();
				}

				// Dock size and style are copied from the target in both paths, so a later re-dock
				// of this host uses the group's values.
				_control.DockSize = targetWindowCreator.ToolWindow.DockSize;
				_control.DockStyle = targetWindowCreator.ToolWindow.DockStyle;
			}
			catch (Exception e)
			{
				StackTrace trace = new StackTrace(true);
				WindowManagementException exception = new WindowManagementException(trace, e);
				ExceptionReport.DoReport(exception);
			}
			finally
			{
				if (visMod)
				{
					SetDockVisibility(this, false);
				}
				if (!_frameWindow.IsInStartUpSequence)
				{
					((ENGDesktopFrameManager)(object)_frameWindow.DesktopFrameManager).ResumeFramePaint();
				}
			}
		}

		/// <summary>
		/// True only when both controls have docking enabled, both are tabbed, and their host
		/// controllers have the same parent tab controller.
		/// </summary>
		private bool IsTabbedTo(Control ch1, Control ch2)
		{
			if (DockingManager.ENGGetEnableDocking(ch1)
				&& DockingManager.ENGGetEnableDocking(ch2)
				&& DockingManager.ENGIsTabbed(ch1)
				&& DockingManager.ENGIsTabbed(ch2))
			{
				DockHostController c1 = DockingManager.ENGGetDockHostController(ch1);
				DockHostController c2 = DockingManager.ENGGetDockHostController(ch2);
				if (c1 != null && c2 != null)
				{
					DockTabController tc1 = c1.ParentController as DockTabController;
					DockTabController tc2 = c2.ParentController as DockTabController;
					if (tc1 != null && tc2 != null && tc1 == tc2)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Maps the public dock style to a docking style plus the matching dimension of the
		/// preferred size: Bottom and Top use the height, Left and Right the width. Undefined maps
		/// to Fill with size 0. Any size of 0 or less is dropped, so Undefined or an empty
		/// preferred size does nothing. Example: Left with 300x200 docks left with size 300.
		/// </summary>
		internal void Dock(ToolWindowDockTargetType type, WindowDockStyle dockStyle, object target, Size preferredSize)
		{
			try
			{
				DockingStyle style = DockingStyle.Right;
				int size = 0;
				switch (dockStyle)
				{
					case WindowDockStyle.Bottom:
						style = DockingStyle.Bottom;
						size = preferredSize.Height;
						break;
					case WindowDockStyle.Left:
						style = DockingStyle.Left;
						size = preferredSize.Width;
						break;
					case WindowDockStyle.Right:
						style = DockingStyle.Right;
						size = preferredSize.Width;
						break;
					case WindowDockStyle.Top:
						style = DockingStyle.Top;
						size = preferredSize.Height;
						break;
					case WindowDockStyle.Undefined:
						style = DockingStyle.Fill;
						break;
				}

				if (size > 0)
				{
					_control.DockSize = size;
					Dock(type, style, target, size);
				}
			}
			catch (Exception e)
			{
				StackTrace trace = new StackTrace(true);
				WindowManagementException exception = new WindowManagementException(trace, e);
				ExceptionReport.DoReport(exception);
			}
		}

		/// <summary>
		/// Worker for the public Dock. Fill floats the host at its stored bounds instead of
		/// docking. Otherwise the host is docked to a target creator's host, to the frame edge, or
		/// switched to document form, depending on the target type. Painting is suspended and
		/// resumed as in Attach.
		/// </summary>
		private void Dock(ToolWindowDockTargetType type, DockingStyle requiredDockStyle, object target, int dockSize)
		{

			bool makeVisible = false;
			try
			{
				if (_control == null)
				{
					return;
				}
				if (CreatingToolWindowFromDesktopObject && _control.InHostedControlCreatedEvent)
				{
					throw new InvalidOperationException();
				}
				if (!_frameWindow.IsInStartUpSequence)
				{
					((ENGDesktopFrameManager)(object)_frameWindow.DesktopFrameManager).SuspendFramePaint();
				}
				ENGToolWindow tw = _window as ENGToolWindow;

				bool doDock = true;
				bool wasFloating = false;
				// Any dock request ends the float-hidden state left by layout restore.
				_startLayoutFloatHidden = false;
				if (requiredDockStyle == DockingStyle.Fill)
				{
					doDock = false;
				}

				_engToolWindowPlacementHelper.UpdateControlHostData();

				if (doDock)
				{
					if (!DockingManager.ENGIsFloating(_control))
					{
						// A docked host that is tabbed, or a TopRight window sent to the frame's
						// right edge, is first floated off screen so it leaves its current group.
						// Outside start-up its dock visibility is dropped around that float and
						// then restored; the finally block restores it too if the float throws.
						if (DockingManager.ENGIsTabbed(_control)
							|| (type == ToolWindowDockTargetType.Framewindow
							&& ((ENGToolWindow)(object)_window).DefaultPosition == ToolWindowDefaultPosition.TopRight
							&& requiredDockStyle == DockingStyle.Right))
						{
							wasFloating = true;
						}
					}
					if (wasFloating)
					{
						if (!_frameWindow.IsInStartUpSequence)
						{
							makeVisible = DockingManager.ENGGetDockVisibility(_control);
						}
						if (makeVisible)
						{
							DockingManager.ENGSetDockVisibility(_control, false);
						}
						FloatControl(_control.FloatingLocation, _control.FloatingSize, true);
						if (makeVisible)
						{
							DockingManager.ENGSetDockVisibility(_control, true);
							makeVisible = false;
						}
					}
					if (type == ToolWindowDockTargetType.ToolWindow)
					{
						// The target must be exactly an ENGToolWindowCreator, not a subclass, and
						// must have a different key. Otherwise the method returns, still resuming
						// painting in finally.
						if (target != null && target.GetType() == typeof(ENGToolWindowCreator))
						{
							ENGToolWindowCreator targetCreator = target as ENGToolWindowCreator;
							if (targetCreator == null || targetCreator.Key == Key)
							{
								return;
							}

							if (DisplayedAsDocumentWindow)
							{
								SetToToolWindowFormat(true);
							}
							if (targetCreator.DisplayedAsDocumentWindow)
							{
								targetCreator.SetToToolWindowFormat(true);
								System.Diagnostics.Trace.WriteLine("Target tool window " + ((ENGToolWindow)(object)targetCreator.Window).Name + " is in document state: Target has been made dockable for dock oparation!");
							}

							TraceToolWindowLayoutOperation("DOCK2WIN title=" + _window.Title.Text + " target: " + ((ENGToolWindowCreator)target).Window.Title.Text + " style: " + requiredDockStyle + "  c:" + _window.AccessPath + "//t:" + ((ENGToolWindowCreator)target).Window.AccessPath + ")");
							DockControl(_control, ((ENGToolWindowCreator)target).ToolWindow, requiredDockStyle, dockSize);
						}
					}
					else if (type == ToolWindowDockTargetType.Framewindow)
					{
						if (DisplayedAsDocumentWindow)
						{
							SetToToolWindowFormat(true);
						}
						TraceToolWindowLayoutOperation("DOCK2FRAME title=" + _window.Title.Text + " style: " + requiredDockStyle + " " + Key);
						// Docking to the frame goes through DockWindow, which may tab onto an
						// existing window at that edge instead of creating a new docked area.
						DockWindow(_control, requiredDockStyle, dockSize, tw);
						RefreshSplash();
					}
					else if (type == ToolWindowDockTargetType.DocumentWindow)
					{
						SetToDocumentWindowFormat(true);
					}
				}
				else
				{
					FloatControl(_control.FloatingLocation, _control.FloatingSize, false);
				}
			}
			catch (Exception e)
			{
				StackTrace trace = new StackTrace(true);
				WindowManagementException exception = new WindowManagementException(trace, e);
				ExceptionReport.DoReport(exception);
			}
			finally
			{
				if (makeVisible)
				{
					DockingManager.ENGSetDockVisibility(_control, true);
				}
				if (!_frameWindow.IsInStartUpSequence)
				{
					((ENGDesktopFrameManager)(object)_frameWindow.DesktopFrameManager).ResumeFramePaint();
				}
			}
		}

		/// <summary>
		/// Takes the host out of MDI form and floats it, off screen while the layout manager has
		/// not finalized the window. The float is skipped when the host already sits alone in a
		/// floating form or has no grandparent. It still happens when the floating form holds more
		/// than one child controller, or when the host is docked anywhere else.
		/// </summary>
		internal void Undock()
		{
			try
			{
				if (DockingManager.ENGIsMDIMode(_control))
				{
                    _engToolWindowPlacementHelper.UnregisterMDIEvents();
					DockingManager.ENGSetAsMDIChild(_control, false);
				}
				bool hasParent = false;
				if (_control.Parent != null)
				{
					if ((_control.Parent.Parent is FloatingForm) || (_control.Parent.Parent == null))
					{
						hasParent = true;
						if ((_control.Parent.Parent is FloatingForm) && (_control.Parent is DockHost))
						{
							if ((_control.Parent as DockHost).InternalController is DockHostController)
							{
								if (((DockHostController)(_control.Parent as DockHost).InternalController).ParentController != null)
								{
									DockControllerBase controller = ((DockHostController)(_control.Parent as DockHost).InternalController).ParentController;
									if (controller != null)
									{
										if (controller.ChildControllers.Count > 1)
										{
											hasParent = false;
										}
									}
								}
							}
						}
					}
				}
				// Temp state is always cleared, so the following float registers with the layout
				// manager.
				_isInTempState = false;
				if ((_control != null) && (!hasParent))
				{
					FloatControl(_control.FloatingLocation, _control.FloatingSize, CheckFloatToOuterSpace());
				}
			}
			catch (Exception e)
			{
				StackTrace trace = new StackTrace(true);
				WindowManagementException exception = new WindowManagementException(trace, e);
				ExceptionReport.DoReport(exception);
			}

		}

		/// <summary>
		/// Disallowing docking first undocks (floats) the host and then sets float-only. Allowing
		/// it only clears float-only and leaves the window where it is.
		/// </summary>
		internal void AllowDocking(bool dockingAllowed)
		{
			try
			{
				if (_control == null)
				{
					return;
				}
				if (!dockingAllowed)
				{
					Undock();
				}
				DockingManager.ENGSetFloatOnly(_control, !dockingAllowed);
			}
			catch (Exception e)
			{
				StackTrace trace = new StackTrace(true);
				WindowManagementException exception = new WindowManagementException(trace, e);
				ExceptionReport.DoReport(exception);
			}
		}

		/// <summary>
		/// Tears down in order. It first saves layout info when the window has a provided name and
		/// a pool guid. It then removes pending layout operations, unhooks the five event handlers,
		/// drops the hosted control, unhooks MDI events and destroys the window object. Last it
		/// hides the host, disables docking for it and disposes it. With no window bound, only the
		/// tooltip is released.
		/// </summary>
		internal override void Destroy()
		{
			_toolTip = null;
			if (_window != null)
			{
				if (((IDesktopObjectInternal)_window).NameProvided && DFLUtils.IsDesktopObjectPoolGuidProvided(Window))
				{
					// we must store the layout info.
					ENGToolWindowLayoutInfo info = null;
					// Layout info is read before anything is hidden or disposed, while the host
					// still reflects its final position.
					GetLayoutInfo(ref info);
					_layoutManager.RegisterLayoutInfo(info);
				}
				_layoutManager.RemoveLayoutOperation(_control, LayoutOperationContext.None);
				_window.Title.ResourceItemChanged -= TitleChangedEventHandler;
				_window.ToolTipText.ResourceItemChanged -= ToolTipChangedEventHandler;
				_window.Icon.ResourceItemChanged -= IconChangedEventHandler;
				_window.WindowHostedControl.ReferenceInvalid -= ReferenceInvalidEventHandler;
				_window.WindowHostedControl.ReferenceValid -= ReferenceValidEventHandler;

				((ENGToolWindow)(object)_window).ControlHost.CreateHostedControl(null);

			    _engToolWindowPlacementHelper.UnregisterMDIEvents();

				((ENGToolWindow)(object)_window).Destroy();

				// lasse Control auf alle Faelle verschwinden
				if (_control != null)
				{
					_control.Visible = false;
					SetDockVisibility(this, false);
					// Docking is disabled and the back reference cleared before disposal, so the
					// docking manager and the host stop referring to this creator.
					DockingManager.ENGSetEnableDocking(_control, false);
					_control.ToolWindowCreator = null;
					_control.Dispose();
					_control = null;
				}
			}
		}

		/// <summary>
		/// Returns false when a docked host's controller is in the middle of a change (current and
		/// new dock styles differ) or reports that it will not show its previous controller.
		/// Floating hosts, hosts outside a DockHost and hosts without such a controller return
		/// true.
		/// </summary>
		internal bool CheckSetVisibleWillBeCorrect()
		{
			if (_control != null && !DockingManager.ENGIsFloating(_control))
			{
				DockHost host = _control.Parent as DockHost;
				if (host != null)
				{
					DockHostController curController = host.InternalController as DockHostController;
					if (curController != null)
					{
						if (curController.DICurrent.dStyle != curController.DINew.dStyle)
						{
							return false;
						}
						if (!curController.WillShowPrevController())
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Fills a layout entry from the live state, creating it if null. Defaults are active true,
		/// bound, and not floating. A float-hidden window reports the host's stored bounds. A real
		/// float reports the placement helper's location and size, and a size equal to the control
		/// size is converted into a form size. The placement helper adds its own data last.
		/// </summary>
		internal void GetLayoutInfo(ref ENGToolWindowLayoutInfo info)
		{
			ENGToolWindow tw = _window as ENGToolWindow;
			if (info == null)
			{
				info = new ENGToolWindowLayoutInfo();
			}

			info.AccessPath = Key;
			info.Active = true;
			info.UnBound = false;
			if (tw != null)
			{
				info.Active = tw.Active;
			}
			info.IsDocumentWindowFormat = DisplayedAsDocumentWindow;
			info.IsFloating = false;
			ENGToolWindowControlHost ctrl = _control;
			if (ctrl != null)
			{
				if (_startLayoutFloatHidden)
				{
					info.IsFloating = true;
					info.FloatPos = ctrl.FloatingLocation;
					info.FloatSize = ctrl.FloatingSize;
				}
				else if (DockingManager.ENGGetEnableDocking(ctrl) && DockingManager.ENGIsFloating(ctrl))
				{
					info.IsFloating = true;
					Point p = _engToolWindowPlacementHelper.InternalGetLocationHelper();
					Size s = _engToolWindowPlacementHelper.InternalGetSizeHelper();
					if (s.Equals(ctrl.Size))
					{
						s = GetFloatingFormSizeFromControlSize(s);
					}
					info.FloatPos = new Point(p.X, p.Y);
					info.FloatSize = new Size(s.Width, s.Height);
				}
				info.DockStyle = ENGToolWindowLayoutInfo.ConvertToWindowDockStyle(ctrl.DockStyle);
				// Tab index -1 marks an untabbed window. Inactive windows keep whatever TabIdx and
				// IsTabSelected the passed entry already had.
				if (info.Active)
				{
					info.TabIdx = -1;
					info.IsTabSelected = false;
					if (!info.IsFloating)
					{
						DockHost host = ctrl.Parent as DockHost;
						if (host != null)
						{
							DockHostController c = host.InternalController as DockHostController;
							if (DockingManager.ENGIsTabbed(ctrl))
							{
								info.TabIdx = DockingManager.ENGGetTabPosition(ctrl);
								if (c != null)
								{
									info.IsTabSelected = c.IsSelectedTabPage;
								}
							}
							// Only for a DockHost placed directly on the frame are the dock style
							// and area taken from the live controller: the host controller for
							// untabbed windows, the parent tab controller for tabbed ones. A style
							// that converts to Undefined keeps the host's stored DockStyle.
							if (host.Parent != null && host.Parent is ENGFrameWindow && c != null)
							{
								WindowDockStyle tempStyle;
								if (info.TabIdx < 0)
								{
									tempStyle = ENGToolWindowLayoutInfo.ConvertToWindowDockStyle(c.DICurrent.dStyle);
									if (tempStyle != WindowDockStyle.Undefined)
									{
										info.DockStyle = ENGToolWindowLayoutInfo.ConvertToWindowDockStyle(c.DICurrent.dStyle);
										info.DockRect = c.DICurrent.rcDockArea;
									}
								}
								else
								{
									DockTabController e = c.ParentController as DockTabController;
									if (e != null)
									{
										tempStyle = ENGToolWindowLayoutInfo.ConvertToWindowDockStyle(e.DICurrent.dStyle);
										if (tempStyle != WindowDockStyle.Undefined)
										{
											info.DockStyle = ENGToolWindowLayoutInfo.ConvertToWindowDockStyle(e.DICurrent.dStyle);
											info.DockRect = e.DICurrent.rcDockArea;
										}
									}
								}
							}
						}
					}
				}
			}
			if (_engToolWindowPlacementHelper != null)
			{
                _engToolWindowPlacementHelper.GetPlacement(ref info);
			}
		}

		/// <summary>
		/// Prefers the host controller's dock edge over the manager's dock style. Right is returned
		/// when there is no host or docking is disabled.
		/// </summary>
		internal DockingStyle GetDockingEdge()
		{
			if (_control != null && DockingManager.ENGGetEnableDocking(_control))
			{
				DockingStyle retValue = DockingManager.ENGGetDockStyle(_control);
				DockHostController c = DockingManager.ENGGetDockHostController(_control);
				if (c != null)
				{
					retValue = c.DockEdge;
				}
				return retValue;
			}
			return DockingStyle.Right;
		}

		/// <summary>
		/// Right is the default when there is no host or docking is disabled.
		/// </summary>
		internal DockingStyle GetDockingStyle()
		{
			if (_control != null && DockingManager.ENGGetEnableDocking(_control))
			{
				return DockingManager.ENGGetDockStyle(_control);
			}
			return DockingStyle.Right;
		}

		/// <summary>
		/// A host only counts as created once docking is enabled for it.
		/// </summary>
		internal bool IsCreated()
		{
			if (_control != null && DockingManager.ENGGetEnableDocking(_control))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reports a hide in progress, either from this creator's own SetDockVisibility flag or
		/// from the docking controller's closing flag.
		/// </summary>
		internal bool IsRunningHide()
		{
			if (_hidingDockVisibility)
			{
				return true;
			}
			if (_control != null)
			{
				DockHostController c = DockingManager.ENGGetDockHostController(_control);
				if (c != null)
				{
					return c._isClosing;
				}
			}
			return false;
		}

		/// <summary>
		/// Needs docking enabled and a host controller. The DockHost tooltip is created on first
		/// use. Tabbed hosts also get the text on their tab page, with tooltips switched on for the
		/// tab control. MDI hosts in a wrapper form get it through the tabbed MDI manager.
		/// </summary>
		internal void UpdateToolTip()
		{
			if (_control == null || (!DockingManager.ENGGetEnableDocking(_control)))
			{
				return;
			}
			if (DockingManager.ENGGetDockHostController(_control) == null)
			{
				return;
			}
			DockHost host = _control.Parent as DockHost;
			if (host != null)
			{
				if (_toolTip == null)
				{
					_toolTip = new ToolTip();
				}
				if (_toolTip != null)
				{
					// Reset the tool tip
					_toolTip.SetToolTip(host, String.Empty);
					_toolTip.SetToolTip(host, _window.ToolTipText.Text);
				}
			}
			if (DockingManager.ENGIsTabbed(_control))
			{
				DockTabControl tc = DockingManager.ENGGetTabControl(_control);
				if (tc != null)
				{
					tc.ShowToolTips = true;
					DockTabPage page = DockingManager.ENGGetTabPage(_control);
					if (page != null)
					{
						page.ToolTipText = _window.ToolTipText.Text;
					}
				}
			}
			else if (DockingManager.ENGIsMDIMode(_control) && _control.Parent != null && _control.Parent is DockingWrapperForm)
			{
				_frameWindow.WindowManager.TabbedMDIManager.ENGSetTooltip(_control.Parent as Form, _window.ToolTipText.Text);
			}
		}

		/// <summary>
		/// Moves a tabbed control within root's tab group. An out-of-range pos, including -1, is
		/// clamped to the last index; for example, pos -1 with 4 pages gives 3. Auto-hide on the
		/// root is switched off for the move and restored in finally. Nothing moves when the group
		/// has no pages or the control is not tabbed.
		/// </summary>
		private void SetTabPosition(Control root, Control control, int pos)
		{
			bool autoHideMode = false;
			try
			{
				autoHideMode = DockingManager.ENGGetAutoHideMode(root);
				if (autoHideMode)
				{
					DockingManager.ENGSetAutoHideMode(root, false);
				}
				int position = pos;
				int tabCount = DockingManager.ENGGetTabPagesCount(root);
				if (pos < 0 || pos >= tabCount)
				{
					position = tabCount - 1;
				}
				if (tabCount > 0 && DockingManager.IsTabbed(control))
				{
					DockingManager.ENGSetTabPosition(control, position);
				}
			}
			finally
			{
				if (autoHideMode)
				{
					DockingManager.ENGSetAutoHideMode(root, true);
				}
			}
		}

		/// <summary>
		/// True when the host floats in a form still parked far left (X below -1000, as
		/// FloatControl's 10000 offset leaves it) while the stored float X is non-negative. In that
		/// case the stored on-screen position has not been applied to the form yet.
		/// </summary>
		private bool IsFloatControlNotFinalized()
		{
			if (_control == null)
			{
				return false;
			}
			if (DockingManager.ENGIsFloating(_control) && _control.Parent != null)
			{
				FloatingForm ff = _control.Parent.Parent as FloatingForm;
				if (ff != null)
				{
					Point pt = ff.Location;
					if (pt.X < -1000)
					{
						if (_control.FloatingLocation.X >= 0)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True when the floating form lies wholly right of or below the virtual screen, wholly
		/// left of it, or with its caption above the top edge. If the stored location is off screen
		/// on the same side, it is reset to 50,150 from the screen's top-left, so the refloat that
		/// follows lands on screen. Example: with a screen spanning X 0 to 1920, a form at X 11000
		/// is out.
		/// </summary>
		private bool IsFloatControlInOuterSpace()
		{
			if (_control == null)
			{
				return false;
			}
			if (DockingManager.ENGIsFloating(_control) && _control.Parent != null)
			{
				FloatingForm ff = _control.Parent.Parent as FloatingForm;
				if (ff != null)
				{
					Rectangle screenBounds = SystemInformation.VirtualScreen;

					if (ff.Location.X >= screenBounds.Left + screenBounds.Width ||
						ff.Location.Y >= screenBounds.Top + screenBounds.Height)
					{
						if (_control.FloatingLocation.X >= screenBounds.Left + screenBounds.Width ||
							_control.FloatingLocation.Y >= screenBounds.Top + screenBounds.Height)
						{
							// corrects floating position:
                            _control.FloatingLocation = new Point(screenBounds.Left + 50, screenBounds.Top + 150);
						}
						return true;
					}
					else if (ff.Location.X + ff.Width < screenBounds.Left ||
							 ff.Location.Y + SystemInformation.ToolWindowCaptionHeight < screenBounds.Top)
					{
						if ((_control.FloatingLocation.X + _control.FloatingSize.Width < screenBounds.Left) ||
							((_control.FloatingLocation.Y + SystemInformation.ToolWindowCaptionHeight) < screenBounds.Top))
						{
							// corrects floating position:
							_control.FloatingLocation = new Point(screenBounds.Left + 50, screenBounds.Top + 150);
						}
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Only the top-left point is tested. A location outside the virtual screen becomes 50,150
		/// from the screen's top-left, and a location inside is returned unchanged.
		/// </summary>
		private static Point RecalculateFloatingPosition(Point floatingLocation)
		{
			Point pt = floatingLocation;
			Rectangle screenBounds = SystemInformation.VirtualScreen;
			if (!screenBounds.Contains(floatingLocation))
			{
				// Don't show it at the old location if the monitor setup has been changed...
				Rectangle screen = SystemInformation.VirtualScreen;
				pt = new Point(screen.Left + 50, SystemInformation.VirtualScreen.Top + 150);
			}
			return pt;
		}

		/// <summary>
		/// Destroy unhooks exactly these five handlers, so both lists must change together.
		/// </summary>
		private void ConnectToToolWindowEventHandlers(ToolWindow toolWindow)
		{
			toolWindow.Title.ResourceItemChanged += TitleChangedEventHandler;
			toolWindow.ToolTipText.ResourceItemChanged += ToolTipChangedEventHandler;
			toolWindow.Icon.ResourceItemChanged += IconChangedEventHandler;
			toolWindow.WindowHostedControl.ReferenceInvalid += ReferenceInvalidEventHandler;
			toolWindow.WindowHostedControl.ReferenceValid += ReferenceValidEventHandler;
		}

		/// <summary>
		/// A null icon is ignored and the previous dock icon stays.
		/// </summary>
		private void IconChangedEventHandler(ResourceItem sender, EventArgs args)
		{
			if (_window.Icon.Icon != null && _control != null && DockingManager.ENGGetEnableDocking(_control))
			{
				DockingManager.ENGSetDockIcon(_control, _window.Icon.Icon);
			}
		}

		/// <summary>
		/// Failures while setting the dock label are swallowed and only traced.
		/// </summary>
		private void TitleChangedEventHandler(ResourceItem sender, EventArgs args)
		{
			try
			{
                if (_control != null && DockingManager.ENGGetEnableDocking(_control))
                {
                    DockingManager.ENGSetDockLabel(_control, _window.Title.Text);
                }
			}
			catch 
			{
				if (_control != null)
				{
					System.Diagnostics.Trace.WriteLine("Error setting the title of window " + _control.Text);
				}
			}
		}

		private void ToolTipChangedEventHandler(ResourceItem sender, EventArgs args)
		{
			try
			{
				UpdateToolTip();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("Error updating tooltips.");
			}
		}

		/// <summary>
		/// The inner control is undocked, recreated from the sender's reference and docked again.
		/// Any failure is rethrown as DocumentToolWindowException carrying the window.
		/// </summary>
		private void ReferenceValidEventHandler(object sender, ReferenceValidEventArgs e)
		{
			try
			{
				((ENGToolWindow)(object)_window).ControlHost.DockInnerControl(false);
				((ENGToolWindow)(object)_window).ControlHost.CreateHostedControl(((HostedControlDescriptionReference)sender).Reference);
				((ENGToolWindow)(object)_window).ControlHost.DockInnerControl(true);
			}
			catch (Exception ex)
			{
				throw new DocumentToolWindowException(ex, "The creation of the HostedControl for the Tool window failed.", _window);
			}
		}

		/// <summary>
		/// Passes null to CreateHostedControl, the same call Destroy uses to drop the hosted
		/// control.
		/// </summary>
		private void ReferenceInvalidEventHandler(object sender, ReferenceInvalidEventArgs e)
		{
			try
			{
				((ENGToolWindow)(object)_window).ControlHost.CreateHostedControl(null);
			}
			catch (Exception ex)
			{
				throw new DocumentToolWindowException(ex, "The detaching of the HostedControl from the Tool Window failed.", _window);
			}
		}

		/// <summary>
		/// The docking manager's host form if it has one, otherwise its host control. It serves as
		/// the parent when docking to a frame edge.
		/// </summary>
		private Control DockingManagerHost
		{
			get
			{
				Control retValue = DockingManager.HostForm;
				if (retValue != null)
				{
					return retValue;
				}
				else
				{
					return DockingManager.HostControl;
				}
			}
		}

		/// <summary>
		/// Throws ToolWindowInvalidTagException if another tool window host in the docking manager
		/// carries the same tag string. The comparison uses string.CompareTo, which is
		/// culture-sensitive. The host itself is skipped by reference.
		/// </summary>
		private void CheckTagData(string tagToCheck, Control toolWindow)
		{
			IEnumerator enControlsEnumerator = DockingManager.Controls;

			while (enControlsEnumerator.MoveNext())
			{
				ENGToolWindowControlHost cntrl = enControlsEnumerator.Current as ENGToolWindowControlHost;

				if (cntrl != null)
				{
					if (cntrl.Tag != null)
					{
						if ( cntrl.Tag.ToString().CompareTo(tagToCheck) == 0 && cntrl != toolWindow ) 
						{
							throw new ToolWindowInvalidTagException("The tag is already used by the tool window :" + toolWindow.Text);
						}
					}

				}
			}
		}

		/// <summary>
		/// During start-up, after docking changes, brings the splash screen to the front again when
		/// one exists.
		/// </summary>
		private void RefreshSplash()
		{
			if (_frameWindow.IsInStartUpSequence && (ENGFrameWindow.Splash != null))
			{
				_frameWindow.BringSplashToFront();
			}
		}

		/// <summary>
		/// Matches the stored DockStyle first. The live dock edge is used only when the host
		/// controller exists and its DCRCurrent is null.
		/// </summary>
		private bool CompareDockStyle(ENGToolWindowControlHost control, DockingStyle style)
		{
			if (control == null)
			{
				return false;
			}
			if (control.DockStyle == style)
			{
				return true;
			}
			DockHostController curController = DockingManager.ENGGetDockHostController(control);
			if (curController != null && curController.DCRCurrent == null)
			{
				if (control.DockEdge == style)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reapplies label and icon after a float or dock; the icon is left unchanged when the
		/// window has none.
		/// </summary>
		private void SetTitleAndIcon()
		{
			if (_control != null 
                && DockingManager.ENGGetEnableDocking(_control))
			{
				DockingManager.ENGSetDockLabel(_control, _window.Title.Text);
				if (_window.Icon.Icon != null)
				{
					DockingManager.ENGSetDockIcon(_control, _window.Icon.Icon);
				}
			}
		}

		/// <summary>
		/// True while the layout manager has not finalized this window's key, so callers float it
		/// off screen until then.
		/// </summary>
		private bool CheckFloatToOuterSpace()
		{
			if (!_layoutManager.IsToolWindowFinalized(Key, false))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Adds two frame borders, the tool caption height and 2 pixels. Example: with 4x4 borders
		/// and a 20-pixel caption, a 300x200 control gives a 310x230 form.
		/// GetControlSizeFromFloatingFormSize below is the exact inverse.
		/// </summary>
		internal static Size GetFloatingFormSizeFromControlSize(Size ctrlSize) 
		{
			Size size = new Size(ctrlSize.Width, ctrlSize.Height);
			Size s = SystemInformation.FrameBorderSize;
			size.Height += SystemInformation.ToolWindowCaptionHeight + s.Height * 2 + 2;
			size.Width += s.Width * 2 + 2;
			return size;
		}

		/// <summary>
		/// Subtracts what GetFloatingFormSizeFromControlSize adds; with 4x4 borders and a 20-pixel
		/// caption, a 310x230 form gives 300x200.
		/// </summary>
		private static Size GetControlSizeFromFloatingFormSize(Size ffSize)
		{
			Size size = new Size(ffSize.Width, ffSize.Height);
			Size s = SystemInformation.FrameBorderSize;
			size.Height -= SystemInformation.ToolWindowCaptionHeight + s.Height * 2 + 2;
			size.Width -= s.Width * 2 + 2;
			return size;
		}

		/// <summary>
		/// Floats the host at pt with a form size. The layout manager records the float unless the
		/// window is in temp state. Title, icon and floating-form images are refreshed after the
		/// move.
		/// </summary>
		private void FloatControl(Point pt, Size size, bool floatToOuterSpace)
		{

			if (_control == null)
			{
				return;
			}
			bool makeDockVisibilityTemp = false;
			try
			{
				_floatToOuterSpaceActive = floatToOuterSpace;

				// A size equal to the current control size is taken as a control size and grown
				// into a form size.
				if (size.Equals(_control.Size))
				{
					size = GetFloatingFormSizeFromControlSize(size);
				}

				// Here:
				// curController is null if DockEnable==false
				// curController is not null if the control is milling around in the docking hostcontrol space
				//  -> as a tabbed window we have no hostcontroller !!

				if ((DockingManager.ENGGetDockHostController(_control) != null)
					   && !DockingManager.ENGGetDockVisibility(_control))
				{
					// A host that sits in a dock host but is hidden has docking disabled for the
					// move, is parked off screen, and is hidden again in finally.
					DockingManager.ENGSetEnableDocking(_control, false);
					makeDockVisibilityTemp = true;
				}

				_control.FloatingLocation = pt;
				_control.FloatingSize = size;
                Size controlSize = GetControlSizeFromFloatingFormSize(size);
                Point location = pt;

				if (!_isInTempState)
				{
					_frameWindow.DesktopLayoutManager.RegisterFloatOperation(_control, new Rectangle(location, controlSize));
				}

				// Example: pt (200, 150) is applied as (-9800, -9850). The stored FloatingLocation
				// stays (200, 150), which IsFloatControlNotFinalized and MoveToVisibility use to
				// bring the form back.
				if (makeDockVisibilityTemp || floatToOuterSpace)
				{
					location.X -= 10000;
					location.Y -= 10000;
				}
				else
				{
					_startLayoutFloatHidden = false;
				}
				TraceToolWindowLayoutOperation("FloatControl title=" + _window.Title.Text + "  pos=" + location + "  " + Key);

				// The following line also does the tabbing by switching to floating if tabbed.
				DockingManager.ENGFloatControl(_control, new Rectangle(location, controlSize));

				// Correct floatingform bounds that have been changed by syncfusion:
				// the location and size are applied a second time.
				if (_control.Parent != null)
				{
					FloatingForm curFloatingForm = _control.Parent.Parent as FloatingForm;
					if ((curFloatingForm != null) && !size.Equals(curFloatingForm.Size))
					{
						curFloatingForm.Location = location;
						curFloatingForm.Size = size;
					}
				}

				// The texts or icons may not correct on the new form. So set them again.
				SetTitleAndIcon();

				// Synfusion bug:
				// it seems that syncfusion need two refresh for the float form.
				// the first refresh is the creation and the second for the icons
				DockingManager.ENGUpdateFloatingFormsImages();
			}
			finally
			{
				// Bounds are written again in finally, so the host keeps the unshifted location
				// and form size even when the form was parked off screen or a step threw.
				_floatToOuterSpaceActive = false;
				if (makeDockVisibilityTemp)
				{
					SetDockVisibility(this, false);
				}

				_control.FloatingLocation = pt;
				_control.FloatingSize = size;
			}
		}

		/// <summary>
		/// Parks the window without docking it anywhere: it sets temp state and enables docking if
		/// needed.
		/// </summary>
		private void CreateToolWindowInDefaultState()
		{
			_isInTempState = true;
			if (!DockingManager.ENGGetEnableDocking(_control))
			{
				DockingManager.ENGSetEnableDocking(_control, true);
			}
		}

		/// <summary>
		/// Performs the real dock and makes both sides temporarily dockable and visible. On a
		/// tool-window parent it first shows a hidden source and turns a document-form source into
		/// a tool window. For the target it settles temp state, shows it if hidden, turns auto-hide
		/// off for non-tabbed docks and leaves document form. The finally block undoes each of
		/// these changes and resumes painting.
		/// </summary>
		private void DockControl(Control ctrl, Control parent, DockingStyle dockstyle, int nsize, bool callRegister)
		{
			bool fixVisPar = false;
			bool fixAutoHide = false;
			bool fixParentDockVis = false;
			bool fixParDockAsMDI = false;
			bool fixCtrlDockAsMDI = false;
			ENGToolWindowCreator otherCreator = null;
			ENGToolWindowCreator ifcCreator = null;
			try
			{
				if (!_frameWindow.IsInStartUpSequence)
				{
					((ENGDesktopFrameManager)(object)_frameWindow.DesktopFrameManager).SuspendFramePaint();
				}

				if ((parent != null) && (parent is ENGToolWindowControlHost))
				{
					// otherCreator is read from ctrl, the control being docked, so fixVisPar
					// toggles the source's visibility.
					otherCreator = ((ENGToolWindowControlHost)(object)ctrl).ToolWindowCreator;
					if ((otherCreator != null) && DockingManager.ENGGetEnableDocking(ctrl)
						&& (!DockingManager.ENGGetDockVisibility(ctrl)))
					{
						// Syncfusion will not update the the dockVisibility information
						// if we tab to a hidden control
						fixVisPar = true;
						SetDockVisibility(otherCreator, true);
					}

					if (DisplayedAsDocumentWindow)
					{
						fixCtrlDockAsMDI = true;
						SetToToolWindowFormat(true);
					}

					ifcCreator = (((ENGToolWindowControlHost)(object)parent).ToolWindowCreator);
					if (ifcCreator != null)
					{
						if (!DockingManager.ENGGetDockVisibility(parent))
						{
							// Syncfusion handles docking of partially invisible
							// controls incorrectly: finaly we will produce window state
							// as document windows or as pseudo docked windows!
							// Condition: The if-controller is artificial
							// the tab order is leftOrTopPositionOfState==ControlId,
							// docking to the artifical interface controller will 
							// cause that the interface controller is dragged to the front
							// of the list. Therefor it will always appear on the left
							// side even if we have defined a bottom or right docking style.

							// If the window is not visible we will make it visible:
							fixParentDockVis = true;
							ifcCreator.HandleTempState(true);
							SetDockVisibility(ifcCreator, true);
						}
						if (dockstyle != DockingStyle.Tabbed && DockingManager.ENGGetAutoHideMode(parent))
						{
							fixAutoHide = true;
							DockingManager.ENGSetAutoHideMode(parent, false);
						}

						if (ifcCreator.DisplayedAsDocumentWindow)
						{
							// Syncfusion does not allow docking to a title 
							// floating box.
							// We make document windows a real window if we dock
							// to them
							fixParDockAsMDI = true;
							ifcCreator.SetToToolWindowFormat(true);
						}
					}

				}
				// When callRegister is set, the layout manager records the dock before it is
				// executed.
				if (callRegister)
				{
					_frameWindow.DesktopLayoutManager.RegisterDockOperation(ctrl as ENGToolWindowControlHost, parent as ENGToolWindowControlHost, dockstyle, nsize);
				}
				DockingManager.ENGDockControl(ctrl, parent, dockstyle, nsize);
				if (dockstyle == DockingStyle.Tabbed)
				{
					// Tabbed docks move the new page to the last position of the group.
					SetTabPosition(parent as ENGToolWindowControlHost, ctrl as ENGToolWindowControlHost, -1);
				}
				// With no parent, the requested style and size are stored on the host itself.
				if (parent == null)
				{
					((ENGToolWindowControlHost)(object)ctrl).DockStyle = dockstyle;
					((ENGToolWindowControlHost)(object)ctrl).DockSize = nsize;
				}

				// Reached only when the dock did not throw, so a failed dock leaves temp state as
				// it was.
				_isInTempState = false;
			}
			finally
			{
				if (fixAutoHide)
				{
					DockingManager.ENGSetAutoHideMode(parent, true);
				}
				if (fixParDockAsMDI)
				{
					ifcCreator.SetToDocumentWindowFormat(true);
				}
				if (fixCtrlDockAsMDI)
				{
					SetToDocumentWindowFormat(true);
				}
				if (fixParentDockVis)
				{
					SetDockVisibility(ifcCreator, false);
				}
				if (fixVisPar)
				{
					SetDockVisibility(otherCreator, false);
				}
				if (!_frameWindow.IsInStartUpSequence)
				{
					((ENGDesktopFrameManager)(object)_frameWindow.DesktopFrameManager).ResumeFramePaint();
				}
			}
		}

		/// <summary>
		/// A tabbed dock of a window the layout manager will restore is only registered, and the
		/// window is parked in temp state, unless HandleTempState is running. All other docks
		/// register and execute at once. Title and icon are reapplied either way.
		/// </summary>
		private void DockControl(Control controlHost, Control parentWindow, DockingStyle dockingStyle, int size)
		{
			bool tempState = false;
			if (dockingStyle == DockingStyle.Tabbed)
			{
				if (_layoutManager.WillToolWindowBeRestored(((ENGToolWindowControlHost)(object)controlHost).Key))
				{
					if (!_inHandleTempState)
					{
						tempState = true;
					}
				}
			}
			if (tempState)
			{
				_frameWindow.DesktopLayoutManager.RegisterDockOperation(controlHost as ENGToolWindowControlHost, parentWindow as ENGToolWindowControlHost, dockingStyle, size);
				CreateToolWindowInDefaultState();
			}
			else
			{
				DockControl(controlHost, parentWindow, dockingStyle, size, true);
			}
			SetTitleAndIcon();
		}

		/// <summary>
		/// Scans the docking manager's hosts for settled, docked, non-MDI ones that match
		/// dockingStyle. If this host's key is among them nothing happens. Otherwise it tabs onto
		/// the first match, switching to a later dock-visible match while the current pick is
		/// hidden, and copies that match's dock size. With no match it docks to the frame with the
		/// host's own stored style and size.
		/// </summary>
		private void DockWindow(ENGToolWindowControlHost controlHost, DockingStyle dockingStyle)
		{
			IEnumerator enControlsEnumerator = DockingManager.Controls;
			bool controlFound = false;
			ENGToolWindowControlHost dockingHost1 = null;
			while (enControlsEnumerator.MoveNext())
			{
				ENGToolWindowControlHost currentControl = enControlsEnumerator.Current as ENGToolWindowControlHost;
				if (currentControl != null && currentControl.ToolWindowCreator != null)
				{
					if (!currentControl.ToolWindowCreator.IsInTempState)
					{
						if (!DockingManager.ENGIsFloating(currentControl)
							&& !DockingManager.ENGIsMDIMode(currentControl)
							&& CompareDockStyle(currentControl, dockingStyle))
						{
							if (currentControl.ToolWindowCreator != null && currentControl.ToolWindowCreator.Key == controlHost.Key)
							{
								controlFound = true;
								break;
							}
							else
							{
								if (dockingHost1 == null)
								{
									dockingHost1 = currentControl;
								}
								else
								{
									if (!DockingManager.GetDockVisibility(dockingHost1) && DockingManager.GetDockVisibility(currentControl))
									{
										dockingHost1 = currentControl;
									}
								}
							}
						}
					}
				}
			}
			if (controlFound)
			{
				return;
			}
			if (dockingHost1 != null)
			{
				DockControl(controlHost, dockingHost1, DockingStyle.Tabbed, dockingHost1.DockSize);
				controlHost.DockSize = dockingHost1.DockSize;
				controlHost.DockStyle = dockingStyle;
			}
			else
			{
				DockControl(controlHost, DockingManagerHost, controlHost.DockStyle, controlHost.DockSize);
			}
		}

		/// <summary>
		/// Same scan as the two-argument overload. For Right, the topmost right-docked window from
		/// GetRightDockedWindow takes precedence over the scan result. If this host is already
		/// among the matches, nothing is changed or stored. Without any candidate it docks to the
		/// frame edge. Otherwise the requested style and size are stored on the host afterwards.
		/// </summary>
		private void DockWindow(ENGToolWindowControlHost controlHost, DockingStyle dockingStyle, int dockSize, ToolWindow toolWindow)
		{
			IEnumerator enControlsEnumerator = DockingManager.Controls;
			Control host = DockingManagerHost;
			bool controlFound = false;
			ENGToolWindowControlHost dockingHost1 = null;
			ENGToolWindowControlHost dockingHostPreferred = null;

			if (dockingStyle == DockingStyle.Right)
			{
				ENGToolWindow otherWindow = GetRightDockedWindow(toolWindow, false) as ENGToolWindow;
				if (otherWindow != null)
				{
					// we have found another window right docked
					dockingHostPreferred = otherWindow.ControlHost;
				}
			}

			// ok now traverse through all windows and check if there are candidates
			// for another docking space
			while (enControlsEnumerator.MoveNext())
			{
				ENGToolWindowControlHost currentControl = enControlsEnumerator.Current as ENGToolWindowControlHost;
				if (currentControl != null && currentControl.ToolWindowCreator != null)
				{
					if (!currentControl.ToolWindowCreator.IsInTempState)
					{
						if (!DockingManager.ENGIsFloating(currentControl)
							&& !DockingManager.ENGIsMDIMode(currentControl)
							&& CompareDockStyle(currentControl, dockingStyle))
						{
							if (currentControl.ToolWindowCreator != null && currentControl.ToolWindowCreator.Key == controlHost.Key)
							{
								controlFound = true;
								break;
							}
							else
							{
								if (dockingHost1 == null)
								{
									dockingHost1 = currentControl;
								}
								else
								{
									if (!DockingManager.GetDockVisibility(dockingHost1) && DockingManager.GetDockVisibility(currentControl))
									{
										dockingHost1 = currentControl;
									}
								}
							}
						}
					}
				}
			}

			if (controlFound)
			{
				return;
			}

			if (dockingHostPreferred != null)
			{
				dockingHost1 = dockingHostPreferred;
			}

			if (dockingHost1 != null)
			{
				DockingStyle style = DockingStyle.Tabbed;

				// Left docks below the found window and Top docks to its right. Right and Bottom
				// tab onto it and move to the last tab unless the host ended up floating.
				if (dockingStyle == DockingStyle.Left)
				{
					style = DockingStyle.Bottom;
				}
				else if (dockingStyle == DockingStyle.Top)
				{
					style = DockingStyle.Right;
				}

				DockControl(controlHost, dockingHost1, style, dockSize);
				if (style == DockingStyle.Tabbed)
				{
					if (!DockingManager.ENGIsFloating(controlHost))
					{
						SetTabPosition(dockingHost1, controlHost, -1);
					}
				}

			}
			else
			{
				DockControl(controlHost, host, dockingStyle, dockSize);
			}

			controlHost.DockStyle = dockingStyle;
			controlHost.DockSize = dockSize;
		}

		private static void TraceToolWindowLayoutOperation(string tracsMsg)
		{
		}

		// Start layout Restore All (FORM) Operations:
		// ----------------------------------------------------------

		internal void RedoFloatControl(Rectangle rect, bool active)
		{
			// Layout-restore replay of a float. The rectangle is shifted 10000 pixels up and left
			// when inactive, so (100,100) becomes (-9900,-9900). Unlike FloatControl, nothing is
			// registered and no size conversion is applied.
			if (!active)
			{
				Point pt = rect.Location;
				pt.X -= 10000;
				pt.Y -= 10000;
				rect = new Rectangle(pt, rect.Size);
			}
			DockingManager.ENGFloatControl(_control, rect);
		}

		internal void RedoDockControl(Control parent, DockingStyle dockStyle, int size)
		{
			// A null parent means the docking manager's host control. After a tabbed dock into a
			// group of more than one page, the host moves to the last tab.
			if (parent == null)
			{
				parent = DockingManager.HostControl;
			}
			DockingManager.ENGDockControl(_control, parent, dockStyle, size);
            if (dockStyle == DockingStyle.Tabbed && parent != null)
            {
                int count = DockingManager.ENGGetTabPagesCount(parent);
                if (count > 1)
                {
                    DockingManager.ENGSetTabPosition(_control, count - 1);
                }
            }
		}

		internal void RedoLayoutFinish(bool active)
		{
			// Ends a replayed layout. A host left with docking disabled is floated at the window's
			// own location and size. Dock visibility then follows the active flag.
			if (!DockingManager.ENGGetEnableDocking(_control))
			{
				DockingManager.ENGFloatControl(_control, new Rectangle(Window.Location, Window.Size));
			}
			DockingManager.ENGSetDockVisibility(_control, active);	 
			// Maximize not supported/used
			// set the texts and icons to the last state:
			SetTitleAndIcon();
		}

		// END layout Restore All (FORM) Operations.
		//------------------------------------------------------------------------------

	}
}
