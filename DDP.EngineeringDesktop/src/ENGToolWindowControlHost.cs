using System;
using System.Windows.Forms;

using System.Drawing;


using Callalor.DDP.BaseUtils.Win32APIHelper;
using Callalor.DDP.BaseUtils.NativeImplementation;


using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.Exceptions;

using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.ThreadSafeEventManager;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopFoundationLayer.DFLActiveXHost;
using Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation;
using Callalor.DDP.DesktopServices.ToolWindowManager;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.Windows;

using Callalor.DDP.DotNetBarImplementation.GUI;

using Callalor.DDP.EngineeringDesktop.WindowsImplementation;

using DevComponents.DotNetBar;

using Syncfusion.Windows.Forms.Tools;
using System.Reflection;

namespace Callalor.DDP.EngineeringDesktop
{
    internal class ENGToolWindowControlHost : UserControl, IENGControlHost
    {
        internal bool _ignoreSizeEvent;
        private readonly ENGDesktopFrameManager _desktopFrameManager;
        private readonly ENGWindowManager _windowManager;
        private readonly IThreadSafeEventManager _eventManager;

        private ENGToolWindowCreator _toolWindowCreator;
        
        // Window of the GUI control
        private Control _innerControl;

        private HostedControlDescription _hostedControlDesc;

        private int _windowHandle;

        public delegate void ControlReadyToUseEventHandler(object sender, DFLControlReadyToUseEventArgs args);
        
        readonly IntPtr frameHwnd = IntPtr.Zero;

        protected SizeF _scaleFactor = new SizeF(1, 1);
        readonly System.Collections.Hashtable _scaledControlHashCodes = new System.Collections.Hashtable();

        private Size _preferredSize = Size.Empty;

        // Barmanager containing all possible bars as children
        private BarGUIManager _buttonManager;

        // Dockingsite elements
        private DockSite _barLeftDockSite;
        private DockSite _barRightDockSite;
        private DockSite _barTopDockSite;
        private DockSite _barBottomDockSite;
        private System.ComponentModel.IContainer components;
        
        // Be able to correctly save and restore current toolwindow state
        private DockingStyle _dockStyle;
        private int _dockSize;
        private string _key;
        private Size _floatingSize;
        private Point _floatingLocation;
        private bool _isAsDocumentWindow;       
        private bool _hasSwitchedToDocumentWindow;

        private bool _delayFocus;

        public ENGToolWindowControlHost()
        {
            InitializeComponent();

            // Empty colors until a control is hosted; SetupInnerControl copies the inner control's
            // colors.
            BackColor = Color.Empty;
            ForeColor = Color.Empty;

            HandleCreated += new EventHandler(this.FormHandleCreated);
        
            ParentChanged += new EventHandler(OnParentChanged);           
            

            _desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as ENGDesktopFrameManager;

            if (_desktopFrameManager != null)
            {
                // Stays zero when no frame manager service is available; Alt forwarding then posts
                // to a zero handle.
                frameHwnd = ((IDesktopFrameManager)(_desktopFrameManager)).Hwnd;
            }

            _windowManager = ServiceManager.GetInstance().QueryService(ToolWindowManagerService.GUID) as ENGWindowManager;

            _eventManager = ServiceManager.GetInstance().QueryService(ThreadSafeEventManagerService.GUID) as IThreadSafeEventManager;
        }
        
        #region Event definition control host -> toolwindow

        // State event handlers
        public static event ENGControlHostWndHandleChangedEventHandler ENGControlHostWndHandleChanged
        {
            add
            {
                // The shared handler list is created lazily on first add or remove, so either
                // accessor may run first.
                if (!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.EngineeringDesktop.ENGToolWindowControlHost.ENGControlHostWndHandleChanged"))
                {
                    StaticObjectsPool.RegisterStaticObject("Callalor.DDP.EngineeringDesktop.ENGToolWindowControlHost.ENGControlHostWndHandleChanged", new EventData(new System.ComponentModel.EventHandlerList(), new object() ));
                }

                EventData data = StaticObjectsPool.GetValue("Callalor.DDP.EngineeringDesktop.ENGToolWindowControlHost.ENGControlHostWndHandleChanged") as EventData;

                if(data != null)
                {
                    data.EventHandlerList.AddHandler(data.EventKey, value);
                }
            }

            remove
            {
                if (!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.EngineeringDesktop.ENGToolWindowControlHost.ENGControlHostWndHandleChanged"))
                {
                    StaticObjectsPool.RegisterStaticObject("Callalor.DDP.EngineeringDesktop.ENGToolWindowControlHost.ENGControlHostWndHandleChanged", new EventData(new System.ComponentModel.EventHandlerList(), new object()));
                }

                EventData data = StaticObjectsPool.GetValue("Callalor.DDP.EngineeringDesktop.ENGToolWindowControlHost.ENGControlHostWndHandleChanged") as EventData;

                if (data != null)
                {
                    data.EventHandlerList.RemoveHandler(data.EventKey, value);
                }
            }
        }
        #endregion

        #region Implementation of IENGControlHost Interface

        internal bool IgnoreSizeEvent
        {
            set
            {
                _ignoreSizeEvent = value;
            }
        }

        internal ENGToolWindowCreator ToolWindowCreator
        {
            get
            {
                return _toolWindowCreator;
            }

            set
            {
                _toolWindowCreator = value;
            }
        }

        #region SetInnerControlVisible
        internal void SetInnerControlVisible(bool visible)
        {
            if (_innerControl != null)
            	_innerControl.Visible = visible;
        }
        #endregion SetInnerControlVisible

        #region IsDocked
        /// <summary>
        /// The controller of the dock host this control sits in; null while docking is off for it.
        /// </summary>
        internal DockHostController GetHostController()
        {
            return _windowManager.DockingManager.GetDockHostController(this);
        }

        internal bool IsDocked()
        {
            bool docked = false;

            if (_innerControl != null && _innerControl.Anchor != AnchorStyles.None)
            {
                docked = true;
            }

            return docked;
        }
        #endregion IsDocked

        #region PreferredCHSize
        
        /// <summary>Gets or sets the preferred ControlHost size value.</summary>
        public Size PreferredCHSize
        {
            get
            {
                return _preferredSize;
            }
            set
            {
                _preferredSize = value;
            }
        }
        #endregion PreferredCHSize
            
        #region HostedControlDescription
        /// <summary>Gets the stored HostedControlDescription value.</summary>
        public HostedControlDescription HostedControlDescription
        {
            get
            {
                return _hostedControlDesc;
            }
        }
        #endregion HostedControlDescription
 
        // avoids scrollbars in FloatingForm..
        #region UpdateLook

        internal void UpdateLook()
        {
            if (this.Parent != null && this.Parent.Parent != null)
            {
                FloatingForm floatingForm = this.Parent.Parent as FloatingForm;
               
                if (floatingForm != null && floatingForm.Visible)
                {
                    try
                    {
                        IgnoreSizeEvent = true;
                        // Growing the floating form by one pixel and shrinking it again forces a
                        // fresh layout, which clears the scrollbars. IgnoreSizeEvent is raised for
                        // the duration so OnSizeChanged does not store these transient sizes as
                        // the floating size or push them to the inner control.
                        floatingForm.Height++;
                        floatingForm.Height--;
                    }
                    finally
                    {
                        // Reset in finally so an exception while resizing never leaves size
                        // tracking switched off for good.
                        IgnoreSizeEvent = false;
                    }
                }
            }
        }
        #endregion Update
        
        /// <summary>Adopts the given HostedControlDescription and control created by client. Currently only valid
        /// for HostedControlDescription = null, control created by client respectively control = null HostedControlDescription != null.</summary>
        public void AdoptHostedControl(HostedControlDescription hostedControlDescription, Control control)
        {
            // Declarate as not for public usage right now !!!
            // Currently only support creation either by client or by description....
            if (hostedControlDescription != null && control == null)
            {
                // Local reference to parent control description implementation, not owned by form
                if (_hostedControlDesc != null)
                {
                    // Switching to another description drops the old control reference without
                    // disposing it; the control stays in Controls.
                    RemoveEventHandlers();
                    _innerControl = null;
                }

                _hostedControlDesc = hostedControlDescription;

                // Desktop runtime and derived description implementations must support ControlReadyToUse
                if (_hostedControlDesc is IControlDescriptionImpl)
                {
                    ((IControlDescriptionImpl)_hostedControlDesc).ControlReadyToUse += new DesktopFoundationLayer.ControlReadyToUseEventHandler(this.DescriptionControlReadyToUse);
                }
            }
            else
            {
                // Client-created control path. A null control together with a null description
                // leaves the host empty.
                RemoveEventHandlers();
                _innerControl = null;

                if (control != null)
                {
                    _hostedControlDesc = hostedControlDescription;

                    SetupInnerControl(control);
                }
            }
        }



        private void SetupInnerControl(Control control)
        {
            _innerControl = control;

            // The control's own size at adoption becomes the preferred host size.
            _preferredSize = _innerControl.Size;

            // Does not need to get disposed because parentcontrol will be disposed as well 
            Controls.Add(_innerControl);

            // Kept hidden until DockInnerControl shows it, so it is never seen before it has been
            // scaled and positioned.
            _innerControl.Visible = false;

            BackColor = _innerControl.BackColor;
            ForeColor = _innerControl.ForeColor;

            // Finally, prepare for focus
            _delayFocus = true;

            AddEventHandlers();
        }

        // Cannot focus the child control if not fully shown, postmessage will be delayed 
        // until handles are created and controls are shown. Sets the input focus to the 
        // hosted control in the toolwindow.
        public void FocusHostedControl()
        {
            // Nothing to focus if the control is gone, disposed or no longer a child of this host.
            if (_innerControl == null || _innerControl.IsDisposed || !Controls.Contains(_innerControl))
            {
                return;
            }

            if (_delayFocus == true)
            {
                _delayFocus = false;

                // Focus cannot be set before the handles exist and the control is shown, so the
                // first focus request after a new inner control is posted as WM_SETFOCUS. Later
                // requests focus the control directly.
                NativeAPI.PostMessage(_innerControl.Handle, (uint)WindowsMessages.WM_SETFOCUS, IntPtr.Zero, IntPtr.Zero);
            }
            else
            {
                _innerControl.Focus();
            }
        }

        // Detaches the internal contained control from the Control's collection, it does not stop more controls to be attached, this
        // usefull Scenario later when installing more views ...
        public Control DetachContainedControl(bool resetReference)
        {
            Control result = null;

            RemoveEventHandlers();

            if (_innerControl != null)
            {
                Controls.Remove(_innerControl);

                result = _innerControl;

                if (resetReference)
                { 
                    _innerControl = null;
                }
            }

            return result;
        }

        // Creates a final control instance right now, something like issuing
        // the recreate strategy for the hosted control
        public void CreateHostedControl(HostedControlDescription hostedControlDescription)
        {
            if (hostedControlDescription != null)
            {
                // Local events have to get removed anyway so no automatic recreation
                // will be triggered while doing all these things. Dispose the old control
                // if present. Create an new control based on the current description.
                // Setup and make this floating tool window look more professional due
                // to call of the scaling...which will do multiple fonts invalidations and
                // recaluculations..
                if (_hostedControlDesc != null)
                {
                    // Handlers must be removed before the old control is destroyed so no change
                    // event triggers a recreation halfway through.
                    RemoveEventHandlers();
                    DestroyInnerControl();
                }

                _hostedControlDesc = hostedControlDescription;
                if (_beforeControlCreated != null)
                {
                    _beforeControlCreated(this, EventArgs.Empty);
                }

                // Desktop runtime and derived description implementations must support ControlReadyToUse,
                // dynamically created can be announced to the runtime at any time i.e. after setting up
                // the hostedControlDescription. Immediately available control instances (DFLPerspectiveViewDescription)
                // cause AddBarButtons to get called inside this call chain, after/inside control creation...
                if (_hostedControlDesc is IControlDescriptionImpl)
                {
                    ((IControlDescriptionImpl)_hostedControlDesc).ControlReadyToUse += new DesktopFoundationLayer.ControlReadyToUseEventHandler(this.DescriptionControlReadyToUse);
                }

                // Create the ControlDescription... successfully create an HostedControlDescription
                // for a UserControl without referencing the concrete DDPDesktopLayer.dll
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

        #region DockInnerControl
        /// <summary>Docks the internal control.</summary>
        public void DockInnerControl(bool dock)
        {
            if (_innerControl != null)
            {
                if (dock == true)
                {
                    // If we have ContainerControl not scaled because we are inside ControlHost
                    if (_innerControl is ContainerControl)
                    {
                        (_innerControl as ContainerControl).AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
                        
                    }

                    // Do not use DockStyle.Fill here due to coordinates ignored by setting of location...
                    // Also use anchor styles for height change, child control has to resize itself on control host resize...
                    if (_innerControl.Dock != System.Windows.Forms.DockStyle.None)
                    {
                        _innerControl.Dock = System.Windows.Forms.DockStyle.None;
                    }

                    // Anchoring on all four sides lets the inner control follow host resizes
                    // without being scaled again. IsDocked and ControlProperty_Changed treat any
                    // anchor other than None as docked.
                    _innerControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                    // no need to do this after the scaling has been done ..
                    DoScaleControl(_innerControl);

                    _innerControl.Location = new Point(0, 0);
                    
                    Size newSize = ClientSize;

                        // check for available buttons and adapt client size of hosted control ..
                        Bar bar = VisibleButtonBar();

                        if (bar != null)
                        {
                            // When the first bar is visible and has items, the inner control
                            // starts below it and loses its height. Example: a client height of
                            // 184 with a 25 pixel bar gives a control at y = 25 with height 159.
                            newSize = new Size(newSize.Width, newSize.Height - bar.Height);
                            _innerControl.Location = new Point(0, bar.Height);
                        }

                    if (_innerControl.Size != newSize)
                    {
                        _innerControl.Size = newSize;
                    }

                    if (!_innerControl.Visible)
                    {
                        _innerControl.Visible = true;
                    }

                    _innerControl.BringToFront();
                }
                else
                {
                    // Clearing the anchor is what marks the control as undocked for IsDocked.
                    _innerControl.Anchor = AnchorStyles.None;
                }
            }
        }
        #endregion DockInnerControl

        /// <summary>Destroys the internal control.</summary>
        public void DestroyInnerControl()
        {
            if (_innerControl != null)
            {
                // Subscribers get BeforeControlDestroyed while the control is still a child of the
                // host.
                if (_beforeControlDestroyed != null)
                {
                    _beforeControlDestroyed(this, EventArgs.Empty);
                }

                if (Controls.Contains(_innerControl))
                {
                    Controls.Remove(_innerControl);
                }

                // Get a valid reference on destruction, the control does not support = null dynamically(no AVs!!)
	            if (_desktopFrameManager.FrameWindow.IsInShutDownSequence == false)
	            {
	                _innerControl.Dispose();
	                _innerControl = null;
	            }

                if (_controlDestroyed != null)
                {
                    _controlDestroyed(this, EventArgs.Empty);
                }
            }
        }

        #region InnerControl
        /// <summary>Gets the inner control instance if present else null.</summary>
        public object InnerControl
        {
            get
            {
                //Getting this reference of hosted control from within the ENG toolwindow service does not follow the vertical abstraction strategy, it , however,
                //utilizes the recommended desktop runtime compliant API. The hosted control must be derived from a ContainerControl, DFLActiveXHost specifically.
                if (_innerControl == null)
                {
                    return null;
                }
                else
                {
                    // Dont.. fiddle with the hosted control, we need the access to the native implementation of the hosted control to drill the 
                    // hosted COM control most of the times down to the physical VTABLE interface.
                    if (_innerControl.GetType().Equals(typeof(DFLActiveXHost)))
                    {
	                    // For an exact DFLActiveXHost the hosted COM object is returned rather
	                    // than the WinForms wrapper. Subclasses do not match this exact type check
	                    // and are returned as controls.
	                    return ((AxHost)_innerControl).GetOcx();
                    }
                    else 
                    {
                        return _innerControl;
                    }
                }
            }
        }
        #endregion InnerControl

        #region DockEdge

        /// <summary>Gets the docking edge of the hosted control if present.</summary>
        public DockingStyle DockEdge
        {
            get
            {
                if (_toolWindowCreator != null && _toolWindowCreator.IsCreated() == true)
                {
                    return _toolWindowCreator.GetDockingEdge();
                }
                else
                {
                    return this.DockStyle;
                }
            }
        }
        #endregion DockEdge

        #region DockStyle

        public DockingStyle DockStyle
        {
            get
            {
                if (_toolWindowCreator != null 
                    && _toolWindowCreator.IsCreated() == true
                    && _toolWindowCreator.IsInTempState == false)
                {
                    // Chief is never reported from the creator; the stored _dockStyle is used
                    // instead, also while the creator is in its temporary state.
                    DockingStyle dockingStyle = _toolWindowCreator.GetDockingStyle();

                    if (dockingStyle != DockingStyle.Chief)
                        return dockingStyle;
                }

                return _dockStyle;
            }

            set
            {
                _dockStyle = value;
            }
        }
        #endregion DockStyle
        
        // Be able to correctly save and restore current toolwindow state
        #region DockSize
        public int DockSize
        {
            get
            {
                return _dockSize;
            }

            set
            {
                _dockSize = value;
            }
        
        }
        #endregion DockSize
        
        #region Key
        public string Key
        {
            get
            {
                return _key;
            }

            set
            {
                _key = value;
                // Setting the key also renames the control, so the key is what identifies it by
                // name.
                Name = value;
            }
        }
        #endregion Key
        
        #region FloatingSize
        public Size FloatingSize
        {
            get
            {
                return _floatingSize;
            }

            set
            {
                _floatingSize = value;
            }
        }
        #endregion FloatingSize
        
        #region FloatingLocation
        public Point FloatingLocation
        {
            get
            {
                return _floatingLocation;
            }

            set
            {
                _floatingLocation = value;
            }
        }
        #endregion FloatingLocation


        #region IsAsDocumentWindow

        /// <summary>
        /// Wheter or not the window should be docked as document (if Syncfusion is used) or be a child of the real MDI!
        /// </summary>
        internal bool IsAsDocumentWindow
        {
            get
            {
                if ((_toolWindowCreator != null) && _toolWindowCreator.IsCreated())
                {
                    return _toolWindowCreator.DisplayedAsDocumentWindow;
                }
                else
                {
                    return _isAsDocumentWindow;
                }
            }

            set
            {
                // Setting this also marks the window as switched. The getter prefers the live
                // creator state once the window has been created.
                _hasSwitchedToDocumentWindow = value;
                _isAsDocumentWindow = value;
            }
        }
        #endregion IsAsDocumentWindow

        #region HasSwitchedToDocumentWindow

        /// <summary>
        /// Wheter or not the window has been switched to be displayed as document window.
        /// </summary>
        internal bool HasSwitchedToDocumentWindow
        {
            get
            {
                return _hasSwitchedToDocumentWindow;
            }
        }
        #endregion HasSwitchedToDocumentWindow
        #endregion Implementation of IENGConroHostInterface

        /////////////////////////////////////////////////////////////////////
        // The following part of implementation has only one purpose:
        // While showing up the correct scaling of the docked COMEngDesktop
        // can be achieved by port the scale2term code and to apply it here
        // for this control, it does not respects floating windows and bars!
        // Thus, we do scaling once and if it should be necessary to update
        // the size of the hosted control we use anchoring by default to
        // prevent from scaling again when possible.
        /////////////////////////////////////////////////////////////////////

        #region Scaling Implementation

        private bool _inHostedControlCreatedEvent;
        private bool _inOnSizeChanged;

        #region InHostedControlCreatedEvent
        /// <summary>Gets the InHostedControlCreatedEvent flag value.</summary>
        internal bool InHostedControlCreatedEvent
        {
            get
            {
                return _inHostedControlCreatedEvent;
            }
        }
        #endregion InHostedControlCreatedEvent

        #region InOnSizeChanged
        /// <summary>Gets the InOnSizeChanged flag value.</summary>
        internal bool InOnSizeChanged
        {
            get
            {
                return _inOnSizeChanged;
            }
        }
        #endregion InOnSizeChanged

        #region BarManager

        internal BarGUIManager GetOrCreateBarManager()
        {
            if (_buttonManager == null)
            {
                CreateButtonManager();
            }

            return _buttonManager;
        }

        #endregion BarManager

        private bool _resizeEndHandlerAdded;

        #region Events

        private EventHandler _beforeControlCreated;
        private EventHandler _controlCreated;

        private EventHandler _beforeControlDestroyed;
        private EventHandler _controlDestroyed;
        private EventHandler _notifyLocationChanged;

        public event EventHandler BeforeControlCreated
        {
            add
            {
                lock (this)
                {
                    _beforeControlCreated += value;
                }
            }

            remove
            {
                lock (this)
                {
                    _beforeControlCreated -= value;
                }
            }
        }

        public event EventHandler ControlCreated
        {
            add
            {
                lock (this)
                {
                    _controlCreated += value;
                }
            }

            remove
            {
                lock (this)
                {
                    _controlCreated -= value;
                }
            }
        }
	    
        public event EventHandler BeforeControlDestroyed
        {
            add
            {
                lock (this)
                {
                    _beforeControlDestroyed += value;
                }
            }

            remove
            {
                lock (this)
                {
                    _beforeControlDestroyed -= value;
                }
            }
        }

        public event EventHandler ControlDestroyed
        {
            add
            {
                lock (this)
                {
                    _controlDestroyed += value;
                }
            }

            remove
            {
                lock (this)
                {
                    _controlDestroyed -= value;
                }
            }
        }

        public event EventHandler NotifyLocationChanged
        {
            add
            {
                lock (this)
                {
                    _notifyLocationChanged += value;
                }
            }

            remove
            {
                lock (this)
                {
                    _notifyLocationChanged -= value;
                }
            }
        }

        #endregion Events

        private Control _parent;
        private Control _grandParent;

        #region Methods

        protected override bool ScaleChildren
        {
            get
            {
                return true;
            }
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // The factor is remembered so that controls docked later can be scaled by the same
            // amount in DoScaleControl.
            _scaleFactor = factor;

            base.ScaleControl(factor, specified);
        }

        private void DoScaleControl(Control control)
        {
            int controlKey = control.GetHashCode();

            if (!_scaledControlHashCodes.ContainsKey(controlKey))
            {
                _scaledControlHashCodes.Add(controlKey, 0);

                // Each control is scaled at most once per host; it is keyed by hash code, so
                // re-docking the same control does not scale it again. _scaleFactor is the last
                // factor WinForms passed to ScaleControl, 1 by 1 until then.
                control.Scale(_scaleFactor);
            }
        }

        private void FormHandleCreated(object sender, EventArgs args)
        {
            // Handles are compared as 32-bit values. Subscribers are told only when the handle
            // really changed, and they receive both the old and the new value.
            int currentHandle = Handle.ToInt32();

            if (currentHandle != _windowHandle)
            {
                if (StaticObjectsPool.IsVariableRegistered("Callalor.DDP.EngineeringDesktop.ENGToolWindowControlHost.ENGControlHostWndHandleChanged"))
                {
                    EventData data = StaticObjectsPool.GetValue("Callalor.DDP.EngineeringDesktop.ENGToolWindowControlHost.ENGControlHostWndHandleChanged") as EventData;

                    if (data != null)
                    {
                        object[] args2 = { this, new ENGControlHostWndHandleChangedEventArgs(_windowHandle, currentHandle) };

                        // The handler list is shared through StaticObjectsPool under a fixed key,
                        // so every host instance reports to the same subscribers. Handlers are
                        // invoked by reflection, one after the other.
                        Delegate handlers = data.EventHandlerList[data.EventKey];
                        Delegate[] delegateList = handlers != null ? handlers.GetInvocationList() : new Delegate[0];

                        foreach (Delegate del in delegateList)
                        {
                            del.Method.Invoke(del.Target, args2);
                        }
                    }
                }

                _windowHandle = currentHandle;
            }
        }

        private void DescriptionControlReadyToUse(object sender, DFLControlReadyToUseEventArgs args)
        {
            // during control destruction it is possible that this event is fired..
            if (_hostedControlDesc == null)
            {
                return;
            }

            // Do we need this restriction..??
            if (sender is IControlDescriptionImpl)
            {
                ((IControlDescriptionImpl)sender).ControlReadyToUse -= new DesktopFoundationLayer.ControlReadyToUseEventHandler(this.DescriptionControlReadyToUse);
            }

            // A description the host no longer shows does not fire into it.
            if (!object.ReferenceEquals(sender, _hostedControlDesc))
            {
                return;
            }
            
            // Advanced control hosting..just pass notification events up to the subscribed event handlers.. leaving the 
            // major work to the environment running above..., esp. required to announce the dynamically created buttons...
            if (args != null && args.Control != null)
            {
        	    _innerControl = args.Control;
	            _delayFocus = true;
	            
	            if (_controlCreated != null)
	            {
	                try
	                {
	                    // The flag is visible through InHostedControlCreatedEvent while
	                    // subscribers run, and finally clears it even if one of them throws.
	                    _inHostedControlCreatedEvent = true;
	                
				        _controlCreated(this, EventArgs.Empty);
				    }
				    finally
				    {
				        _inHostedControlCreatedEvent = false;
				    }
	            }
            }

            // Setup DFLURIDescriptions again for navigation...
            DFLHostedURIDescription urlDescription = _hostedControlDesc as DFLHostedURIDescription;

            if (urlDescription != null)
            {
                // URI descriptions have to navigate again once their control is ready.
                urlDescription.Navigate();
            }
        }
        #endregion Event Handlers

        #region Event Subscriptions
        private void AddEventHandlers()
        {
            if (_hostedControlDesc == null)
                return;

            // this is an implicite event subscription...let the derived classes fire these events..
            // at the correct moment, after the instantiated COM control is destroyed..since we
            // do only create the hosted control..without any knowledge about the COM control...
            if (_hostedControlDesc.GetType().IsSubclassOf(typeof(HostedUserControlDescription)) == true)
            {
                ((DFLHostedUserControlDescription)_hostedControlDesc).AssemblyNameChanged += new System.EventHandler(this.ControlProperty_Changed);
                ((DFLHostedUserControlDescription)_hostedControlDesc).ControlTypeNameChanged += new System.EventHandler(this.ControlProperty_Changed);
            }
            else if (_hostedControlDesc.GetType().IsSubclassOf(typeof(HostedCOMControlDescription)) == true)
            {
                ((DFLHostedCOMControlDescription)_hostedControlDesc).ProgIDChanged += new System.EventHandler(this.ControlProperty_Changed);
            }
            else if (_hostedControlDesc is DFLHostedURIDescription)
            {
                ((DFLHostedURIDescription)_hostedControlDesc).UriChanged += new System.EventHandler(this.ControlProperty_Changed);
            }
        }
        private void RemoveEventHandlers()
        {
            if (_hostedControlDesc == null)
                return;

            // we have two levels of events
            if (_hostedControlDesc.GetType().IsSubclassOf(typeof(HostedUserControlDescription)) == true)
            {
                ((DFLHostedUserControlDescription)_hostedControlDesc).AssemblyNameChanged -= new System.EventHandler(this.ControlProperty_Changed);
                ((DFLHostedUserControlDescription)_hostedControlDesc).ControlTypeNameChanged -= new System.EventHandler(this.ControlProperty_Changed);
            }
            else if (_hostedControlDesc.GetType().IsSubclassOf(typeof(HostedCOMControlDescription)) == true)
            {
                ((DFLHostedCOMControlDescription)_hostedControlDesc).ProgIDChanged -= new System.EventHandler(this.ControlProperty_Changed);
            }
            else if (_hostedControlDesc.GetType().IsSubclassOf(typeof(HostedURIDescription)) == true)
            {
                ((DFLHostedURIDescription)_hostedControlDesc).UriChanged -= new System.EventHandler(this.ControlProperty_Changed);
            }

            // what to do after??? how to handle the creation of the control while applying the location to the toolwindow?
            this.HandleCreated -= new System.EventHandler(this.FormHandleCreated);

            // Releasing the description here means every caller that removes handlers also forgets
            // the description.
            _hostedControlDesc = null;
        }
        #endregion Event Subscriptions
        
        private void ControlProperty_Changed(object sender, System.EventArgs args)
        {
            bool docked = false;

            // The docked state is captured before the control is created again, because recreation
            // replaces _innerControl.
            if (_innerControl != null && (_innerControl.Anchor != AnchorStyles.None))
            {
                docked = true;
            }

            // The sender is the description whose property changed. CreateHostedControl tears down
            // the old control and builds a new one from it.
            CreateHostedControl((HostedControlDescription)sender);

            if (docked == true)
            {
                DockInnerControl(true);
            }
        }

        private void HostingFormResizeEnd(object sender, EventArgs args)
        {
            Form f = FindForm();

            if (f != null)
            {
                f.ResizeEnd -= new EventHandler(this.HostingFormResizeEnd);

                _resizeEndHandlerAdded = false;
            }

            ENGToolWindow window = null;

            if (_toolWindowCreator != null)
            {
                window = (_toolWindowCreator.Window as ENGToolWindow);
            }

            // A pending corrected size is applied only when the mouse button is up again, and is
            // cleared either way.
            if (!NativeAPIHelper.IsLButtonDown())
            {
                // Size change with the mouse is finished, apply a corrected size if one is pending
                if (window != null && window.ChangedAgainSize != Size.Empty)
                {
                    window.Size = window.ChangedAgainSize;
                }
            }

            if (window != null)
            {
                window.ChangedAgainSize = Size.Empty;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            try
            {
                _inOnSizeChanged = true;

                ENGToolWindow window = null;

                bool floating = false;

                if (_toolWindowCreator != null)
                {
                    window = _toolWindowCreator.Window as ENGToolWindow;
                    floating = _toolWindowCreator.Floating;
                }

                if (window != null)
                {
                    // Any pending corrected size is discarded on every size change; only
                    // HostingFormResizeEnd applies it.
                    window.ChangedAgainSize = Size.Empty;
                }

                // only when floating and resize using mouse.
                if (window != null && NativeAPIHelper.IsLButtonDown())
                {
                    if (floating && _resizeEndHandlerAdded == false)
                    {
                        Form f = FindForm();

                        if (f != null)
                        {
                            f.ResizeEnd += new EventHandler(this.HostingFormResizeEnd);

                            _resizeEndHandlerAdded = true;
                        }
                    }
                }

                // Base handling runs first so that anchored children already have their new bounds
                // before the sizes are stored and propagated.
                base.OnSizeChanged(e);

                if (_ignoreSizeEvent == false)
                {
                    if (_toolWindowCreator != null)
                    {
                        UpdateControlSizeValue();

                        // Keep window notified of current size
                        if (window != null)
                        {
                            window.FireResize();
                        }
                    }

                    UpdateInnerControlSize();
                }
            }
            finally
            {
                _inOnSizeChanged = false;
            }
        }

        /// <summary>
        /// The button manager's first bar when it is visible and has items; the inner control lies
        /// below it. Null otherwise.
        /// </summary>
        private Bar VisibleButtonBar()
        {
            if (_buttonManager != null && _buttonManager.Bars.Count > 0 && _buttonManager.Bars[0].Visible && _buttonManager.Bars[0].Items.Count > 0)
            {
                return _buttonManager.Bars[0];
            }
            return null;
        }

        internal void UpdateInnerControlSize()
        {
            Size newSize = ClientSize;
            Bar bar = VisibleButtonBar();

            if (bar != null)
            {
                newSize = new Size(newSize.Width, newSize.Height - bar.Height);
            }

            if (_innerControl != null && newSize != _innerControl.Size)
            {
                // Keep window notified of current size of inner control ..
                _innerControl.Size = newSize;
                _innerControl.Refresh();
            }
        }
        
        // Handle new sizing concept
        internal void UpdateControlSizeValue()
        {
            // Save last docked window size
            if (_toolWindowCreator != null 
                && _toolWindowCreator.DisplayedAsDocumentWindow == false 
                && Parent != null)
            {
                // Docking currently not allowed on desktop...
                if (_toolWindowCreator.Floating == true && Parent.Parent != null)
                {
                    // While floating, the size of the floating form is stored, not the size of
                    // this host.
                    FloatingForm floatingForm = Parent.Parent as FloatingForm;

                    if (floatingForm != null)
                    {
                        _floatingSize = floatingForm.Size;
                    }
                } 
                else 
                {
                    // Top and bottom docks store the parent's height, left and right docks its
                    // width. Other styles leave _dockSize as it was.
                    if (DockStyle == DockingStyle.Bottom || DockStyle == DockingStyle.Top)
                    {
                        _dockSize = Parent.Size.Height;
                    }
                    else if (DockStyle == DockingStyle.Left || DockStyle == DockingStyle.Right)
                    {
                        _dockSize = Parent.Size.Width;
                    }
                }
            }
        }

        // assure the visual appearance 
        protected override void OnBackColorChanged(EventArgs args)
        {
            base.OnBackColorChanged(args);

            if (_innerControl != null)
            {
                _innerControl.BackColor = BackColor;
                _innerControl.Refresh();
            }
        }

        // assure the visual appearance 
        protected override void OnForeColorChanged(EventArgs args)
        {
            base.OnForeColorChanged(args);

            if (_innerControl != null)
            {
                _innerControl.ForeColor = ForeColor;
                _innerControl.Refresh();
            }
        }

        protected override void OnVisibleChanged(EventArgs args)
        {
            base.OnVisibleChanged(args);

            // Adapted from old event implementation.... If the control or the tab we are placed onto becomes visible, the urldescriptor has to
            // get refreshed...url in hosted control is reasonably set but not displayed thereafter, only on reselected new tab..
            if (Parent != null && Parent.Visible  && _innerControl != null && _hostedControlDesc != null)
            {
                if (_hostedControlDesc.GetType().IsSubclassOf(typeof(HostedURIDescription)) == true)
                {
                    ((DFLHostedURIDescription)_hostedControlDesc).Refresh();
                }
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool handled = false;

            // Forward to neighbor windows only if not in tabbed mdi mode, shift ctrl
            // navigation is handled by property manager plugin anyway...to be evaluated ,
            //but MT inserts additional tool windows ...and these should be navigateable as well..
            if (_windowManager.IsTabbedMDI == false)
            {
                if (keyData == (Keys.Tab | Keys.Control))
                {
                    _windowManager.ActivateNextWindow();

                    handled = true;
                }
                else if (keyData == (Keys.Tab | Keys.Shift | Keys.Control))
                {
                    _windowManager.ActivatePreviousWindow();

                    handled = true;
                }
            }

            // If a tool-window is floating the alt-key does no longer usefull for navigation
            // postmessage to main frame to handle the access key...
            if ((keyData & Keys.Modifiers) == Keys.Alt)
            {
                if (_toolWindowCreator != null && _toolWindowCreator.Floating == true)
                {
                    NativeAPI.PostMessage(frameHwnd, (uint)msg.Msg, msg.WParam, msg.LParam);

                    handled = true;
                }
            }

            // Forward unhandled message to base class if any...
            if (handled)
            {
                return true;
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }
        #endregion Methods

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ENGToolWindowControlHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "ENGToolWindowControlHost";
            this.Size = new System.Drawing.Size(304, 184);
            this.ResumeLayout(false);

        }

        // Created on demand per some requests for exported views...
        private void CreateButtonManager()
        {
            // Bars are built on first use only; hosts that never request a bar manager carry no
            // dock sites.
            _buttonManager = new BarGUIManager(components, "Callalor.DDP.EngineeringDesktop.EngineeringDesktopResources", Assembly.GetExecutingAssembly().GetName(), false);
            
            _barBottomDockSite = new DockSite();
            _barLeftDockSite = new DockSite();
            _barRightDockSite = new DockSite();
            _barTopDockSite = new DockSite();
                        
            _buttonManager.AllowUserBarCustomize = false;
            _buttonManager.BottomDockSite = _barBottomDockSite;
            _buttonManager.Images = null;
            _buttonManager.ImagesLarge = null;
            _buttonManager.ImagesMedium = null;
            _buttonManager.LeftDockSite = _barLeftDockSite;
            _buttonManager.RightDockSite = _barRightDockSite;
            _buttonManager.ShowCustomizeContextMenu = false;
            _buttonManager.TopDockSite = _barTopDockSite;
            
            _barBottomDockSite.Dock = System.Windows.Forms.DockStyle.Bottom;
            _barBottomDockSite.Location = new Point(0, 224);
            _barBottomDockSite.Name = "_barBottomDockSite";
            _barBottomDockSite.Size = new Size(456, 0);
            _barBottomDockSite.TabIndex = 4;
            _barBottomDockSite.TabStop = false;

            _barLeftDockSite.Dock = System.Windows.Forms.DockStyle.Left;
            _barLeftDockSite.Name = "_barLeftDockSite";
            _barLeftDockSite.Size = new Size(0, 224);
            _barLeftDockSite.TabIndex = 1;
            _barLeftDockSite.TabStop = false;

            _barRightDockSite.Dock = System.Windows.Forms.DockStyle.Right;
            _barRightDockSite.Location = new Point(456, 0);
            _barRightDockSite.Name = "_barRightDockSite";
            _barRightDockSite.Size = new Size(0, 224);
            _barRightDockSite.TabIndex = 2;
            _barRightDockSite.TabStop = false;

            _barTopDockSite.Dock = System.Windows.Forms.DockStyle.Top;
            _barTopDockSite.Name = "_barTopDockSite";
            _barTopDockSite.Size = new Size(456, 0);
            _barTopDockSite.TabIndex = 3;
            _barTopDockSite.TabStop = false;

            // The four dock sites start out with zero thickness on the docked side and grow once
            // bars are placed on them.
            Controls.AddRange(new Control[] { _barLeftDockSite, _barRightDockSite, _barTopDockSite, _barBottomDockSite });

            _buttonManager.SynchronizeBarVisibility += new SynchronizeBarVisibilityHandler(this.HandleSynchronizeBarVisibility);
        }

        #region barmanager handlers
        private void HandleSynchronizeBarVisibility(BarGUIManager sender, SynchronizeBarVisibilityEventArgs args)
        {
            // Preset control to be correctly visible per current dock state, if no child control is dynamically created i.e. 
            // we are not using the control hosting mechanism of the desktop runtime, e.g. ENGModelView..Startup process...
            // The forced recalculation of the button sizes and positions is also requiered at this stage...
            
            // one of the inner bars has been hid so move the inner control to fit...
            // another bar has been shown...so move the control appropriatly..
            // do this only if we have a dock only toolwindow and no floating one, tricky to guarantee for now..
            if (_innerControl != null && _innerControl.Anchor != AnchorStyles.None)
	        {
	            // When bars are shown or hidden, a docked inner control is placed again so it sits
	            // below the top bar.
	            DockInnerControl(true);
	        }
        }
        #endregion barmanager handlers
        
        // the toolbar gets created in the contolhost...
        // and this information has to get stored here to be later adapted external...
        private void CreateToolbar()
        {
        }

        private void DestroyButtonManager()
        {
            if (_buttonManager != null)
            {
                // The manager is detached from its sites before each site is prepared, undocked,
                // removed and disposed; the manager itself is disposed last.
                _buttonManager.ParentForm = null;
                _buttonManager.LeftDockSite = null;
                _buttonManager.RightDockSite = null;
                _buttonManager.TopDockSite = null;
                _buttonManager.BottomDockSite = null;
            }

            if (_barLeftDockSite != null)
            {
                _barLeftDockSite.PrepareDispose();
                _barLeftDockSite.Dock = System.Windows.Forms.DockStyle.None;

                Controls.Remove(_barLeftDockSite);

                _barLeftDockSite.Dispose();
            }

            if (_barRightDockSite != null)
            {
                _barRightDockSite.PrepareDispose();
                _barRightDockSite.Dock = System.Windows.Forms.DockStyle.None;

                Controls.Remove(_barRightDockSite);

                _barRightDockSite.Dispose();
            }

            if (_barTopDockSite != null)
            {
                _barTopDockSite.PrepareDispose();
                _barTopDockSite.Dock = System.Windows.Forms.DockStyle.None;

                Controls.Remove(_barTopDockSite);

                _barTopDockSite.Dispose();
            }

            if (_barBottomDockSite != null)
            {
                _barBottomDockSite.PrepareDispose();
                _barBottomDockSite.Dock = System.Windows.Forms.DockStyle.None;

                Controls.Remove(_barBottomDockSite);

                _barBottomDockSite.Dispose();
            }
            
            if (_buttonManager != null)
            {
                _buttonManager.SynchronizeBarVisibility -= new SynchronizeBarVisibilityHandler(this.HandleSynchronizeBarVisibility);

                _buttonManager.Dispose();
            }

            _buttonManager = null;

            _barLeftDockSite = null;
            _barRightDockSite = null;
            _barTopDockSite = null;
            _barBottomDockSite = null;
        }

        protected override void Dispose(bool disposing)
        {
            // Tool windows exporting views, but not assigning a tool button do not
            // receive a closing message more.
	        try
	        {
	            // Any exception while disposing is rethrown as DDPApplicationException carrying
	            // the hosted description details, so disposal never fails silently.
	            DestroyButtonManager();
	
	            base.Dispose(disposing);
	        }
	        catch (Exception ex) // Catch all other exceptions (Exception) in this case
	        {
	            string text = "Exception disposing control" + System.Environment.NewLine;
	
	            if (_hostedControlDesc != null)
	            {
		            if (_hostedControlDesc.GetType().IsSubclassOf(typeof(HostedUserControlDescription)))
		            {
		                HostedUserControlDescription userControlDescription = _hostedControlDesc as HostedUserControlDescription; 
		                throw new DDPApplicationException(text + "HostedUserControlDescription AssemblyName= " + userControlDescription.AssemblyName + " ControlTypeName= " + userControlDescription.ControlTypeName, ex);
		            }
		            else if (_hostedControlDesc.GetType().IsSubclassOf(typeof(HostedCOMControlDescription)))
		            {
		                HostedCOMControlDescription comControlDescription = _hostedControlDesc as HostedCOMControlDescription; 
		                throw new DDPApplicationException(text + "HostedCOMControlDescription ProgID= " + comControlDescription.ProgID, ex);
		            }
		            else if (_hostedControlDesc.GetType().IsSubclassOf(typeof(DFLHostedURIDescription)))
		            {
		                DFLHostedURIDescription urlControlDescription = _hostedControlDesc as DFLHostedURIDescription; 
		                // A URI description without a URI falls through to the generic exception
		                // below.
		                if (urlControlDescription.URI != null && urlControlDescription.URI.AbsolutePath != null)
		                {
		                    throw new DDPApplicationException("msg + DFLHostedURIDescription URI= " + urlControlDescription.URI.AbsoluteUri, ex);
		                }
		            }
	            }
	
	            // Rethrow, exit application.
	            throw new DDPApplicationException("Error disposing ENGControlHost", ex);
	        }
        }

        private void OnParentChanged(object sender, EventArgs e)
        {
            if (_parent != null)
            {
                // Only the current parent is watched, so a reparented host does not leave a
                // handler on its old parent.
                _parent.ParentChanged -= new EventHandler(OnGrandParentChanged);

                _parent = null;
            }
            
            if (this.Parent != null)
            {
                this.Parent.ParentChanged += new EventHandler(OnGrandParentChanged);
            
                _parent = this.Parent;
            }   
        }

        private void GrandParent_LocationChanged(object sender, EventArgs e)
        {
            if (_notifyLocationChanged != null)
            {
                _notifyLocationChanged(this, e);
            }
        }

        private void OnGrandParentChanged(object sender, EventArgs e)
        {
            // The previous grandparent is unhooked first so location events never arrive twice.
            if (_grandParent != null)
            {
                _grandParent.LocationChanged -= new EventHandler(GrandParent_LocationChanged);
            
                _grandParent = null;
            }

            // Location changes are forwarded only while the grandparent is a Syncfusion
            // FloatingForm.
            if (this.Parent.Parent != null)
            {
		        if (this.Parent.Parent is Syncfusion.Windows.Forms.Tools.FloatingForm)
		        {
		            // During startup a floating form that already has a handle is hidden.
		            if (_desktopFrameManager.FrameWindow.IsInStartUpSequence == true)
		            {
		                if (this.Parent.Parent.IsHandleCreated)
		                {
		                    Win32APIHelper.HideWindow(this.Parent.Parent.Handle); 
		                }
		            }
		            
		            this.Parent.Parent.LocationChanged += new EventHandler(GrandParent_LocationChanged);

		            _grandParent = this.Parent.Parent;
		        }
            }
        }
    }
}
