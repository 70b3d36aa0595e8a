/*
 * Represents a desktop document window whose content lives in an ENGDocumentWindowControlHost. It
 * obtains the document window manager from the service manager when constructed. Open creates the
 * control host, has the manager build the window and docks the inner control once. Close can ask
 * the manager for permission, and when KeepHostedControlAlive is set it moves the hosted control
 * into a parking host before the window is destroyed. Size and location are read from and written
 * to the placement helper of the creator registered under this window's key. A shutdown flag, set
 * from the frame's DesktopShutdown event, skips both the close query and the parking.
 */
using System;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopFoundationLayer;
using System.Windows.Forms;
using System.Drawing;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.EngineeringDesktop.Exceptions;
using Callalor.DDP.EngineeringDesktop.FrameWindow;

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    internal class ENGDocumentWindow : DFLDocumentWindow
    {
        private readonly ENGWindowManager _windowManager;
        protected ENGDocumentWindowControlHost _controlHost;
        protected ENGDocumentWindowControlHost _parkingControlHost;

        private bool _bShutdown;
        /// <summary>
        /// Keeps DockInnerControl from running twice across repeated Open calls. Only a successful
        /// Close resets it.
        /// </summary>
        private bool _innerControlAlreadyDocked;
        private bool _isProcessingClose = false;

        public ENGDocumentWindow()
        {
            _windowManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as ENGWindowManager;
        }

        internal void FireResize()
        {
            // The resize is dropped entirely while the parent frame suppresses resize events.
            if (!_windowManager.ParentFrameWindow.SuppressFireResizeEvent)
            {
                OnResize();
            }
        }

        internal void FireHostedControlCreated()
        {
            OnHostedControlCreated();
        }

        internal void FireHostedControlDestroyed()
        {
            OnHostedControlDestroyed();
        }

        internal void FiredDocumentWindowClosed()
        {
            OnDocumentWindowClosed();
        }

        internal bool FiredQueryCloseDocumentWindow(bool shutdown)
        {
            return OnQueryCloseDocumentWindow(shutdown);
        }

        internal void FiredOnGotFocus()
        {
            OnGotFocus();
        }

        internal void FiredOnLostFocus()
        {
            OnLostFocus();
        }

        internal ENGDocumentWindowControlHost ControlHost
        {
            get { return _controlHost; }
        }

        internal ENGDocumentWindowControlHost ParkingControlHost
        {
            get { return _parkingControlHost; }
            set { _parkingControlHost = value; }
        }

        public override void Open()
        {
            // The full open sequence runs only in the Created state. In any other state the window
            // is just marked open.
            if (State == DesktopObjectState.Created)
            {
                try
                {
                    if (_controlHost == null)
                    {
                        CreateControlHost();
                    }

                    // The control host must already exist here, because it is created just above
                    // when missing.
                    _windowManager.CreateDocumentWindowFromDesktopObject(this);
                    SetOpen(true);
                    if (!_innerControlAlreadyDocked)
                    {
                        if (_controlHost != null)
                        {
                            _controlHost.DockInnerControl(true);
                            _innerControlAlreadyDocked = true;
                        }
                    }

                    OnDocumentWindowOpened();

                }
                catch (Exception ex)
                {
                    // Any failure during opening is rethrown wrapped in a
                    // DocumentWindowOpenCloseException.
                    throw new DocumentWindowOpenCloseException(ex);
                }
            }
            else
            {
                SetOpen(true);
            }
        }

        internal bool IsProcessingClose
        {
            get { return _isProcessingClose; }
        }

        internal bool Close(bool queryClose)
        {
            // Only Created or Destroying windows are actually closed. Any other state just
            // reactivates the last focused document window and reports success.
            if (State == DesktopObjectState.Created || State == DesktopObjectState.Destroying)
            {
                try
                {
                    _isProcessingClose = true;
                    bool canClose = true;

                    // The manager is asked for permission only when querying is requested, the
                    // desktop is not shutting down and the state is Created. Closing during
                    // Destroying cannot be vetoed.
                    if (queryClose && !_bShutdown)
                    {
                        if (State == DesktopObjectState.Created)
                        {
                            canClose = _windowManager.CanCloseDocument(this, false);
                        }
                    }

                    if (canClose)
                    {
                        if (KeepHostedControlAlive)
                        {
                            if (!_bShutdown)
                            {
                                // At most one control is parked. Any control parked earlier is
                                // destroyed before the current one is detached and adopted by a
                                // new parking host.
                                if (_parkingControlHost != null)
                                {
                                    _parkingControlHost.DestroyInnerControl();
                                }

                                _parkingControlHost = new ENGDocumentWindowControlHost();

                                // Detaching has to happen before DestroyDocumentWindow and
                                // ResetControlHost below, since ResetControlHost drops the
                                // reference to _controlHost.
                                var hostedControl = _controlHost.DetachContainedControl(true);

                                _parkingControlHost.AdoptHostedControl(WindowHostedControl.Reference, hostedControl);
                            }
                        }

                        _windowManager.DestroyDocumentWindow(this);
                        ResetControlHost();
                        SetOpen(false);
                        _innerControlAlreadyDocked = false;
                        _windowManager.ReactivateLastFocusedDocumentWindow();
                        return true;
                    }

                    // A vetoed close leaves the window open and its control host untouched.
                    return false;
                }
                catch (Exception ex)
                {
                    throw new DocumentWindowOpenCloseException(ex);
                }
                finally
                {
                    // The flag is cleared even when the close fails or is vetoed.
                    _isProcessingClose = false;
                }
            }
            else
            {
                _windowManager.ReactivateLastFocusedDocumentWindow();
                return true;
            }
        }

        public override bool Close()
        {
            return Close(true);
        }

        public override object GetHostedControl()
        {
            object ret = null;
            if (_controlHost != null)
            {
                // Returns null whenever no control host exists, for example after a close, because
                // ResetControlHost clears it.
                ret = _controlHost.InnerControl;
            }

            return ret;
        }

        protected override bool InternalGetContainsFocus()
        {
            var focusedWindow = _windowManager.GetFocusedWindow();
            return focusedWindow == this;
        }

        private void ControlHost_ControlCreated(object sender, EventArgs args)
        {
            // Focus is given to the new control only when this is the active document window, and
            // before listeners hear of the creation.
            if (IsActiveDocumentWindow)
            {
                ControlHost.FocusHostedControl();
            }

            OnHostedControlCreated();
        }

        private void ControlHost_ControlDestroyed(object sender, EventArgs args)
        {
            OnHostedControlDestroyed();
        }

        private void ControlHost_BeforeControlCreated(object sender, EventArgs args)
        {
            OnBeforeHostedControlCreate();

        }

        private void ControlHost_BeforeControlDestroyed(object sender, EventArgs args)
        {
            OnBeforeHostedControlDestroy();
        }

        private void ControlHost_LocationChanged(object sender, EventArgs args)
        {
            OnLocationChanged();
        }

        protected override bool InternalGetIsActiveDocumentWindow()
        {
            IDocumentWindowManager documentWindowManager = _windowManager;
            DocumentWindow activeDocumentWindow = documentWindowManager.ActiveDocument as DocumentWindow;

            bool retVal = (activeDocumentWindow == this);

            return retVal;
        }

        protected override Size InternalGetSize()
        {
            // During the frame's start-up sequence the stored size is returned without consulting
            // the creator. An empty size from the placement helper also falls back to the stored
            // size.
            Size logicalSize = base.size;
            if (!_windowManager.ParentFrameWindow.IsInStartUpSequence)
            {
                string windowKey = DFLUtils.GetWindowKey(this);
                var documentWindowCreator = _windowManager.WindowCollection[windowKey] as ENGDocumentWindowCreator;

                if (documentWindowCreator != null)
                {
                    logicalSize = ENGDocumentWindowPlacementHelper.InternalGetSizeHelper(documentWindowCreator);
                    if (logicalSize == Size.Empty)
                    {
                        logicalSize = base.size;
                    }
                }
            } 
            return logicalSize;
        }


        protected override void InternalSetSize(Size mysize)
        {
            var windowCreator = GetDocumentWindowCreator();
            if (windowCreator != null)
            {
                // Nothing is stored when no creator is registered under this window's key.
                windowCreator.DocumentWindowPlacementHelper.SetSize(mysize, false);
            }
        }


        protected override Size InternalGetClientSize()
        {
            Size logicalClientSize = base.clientSize;
            var windowCreator = GetDocumentWindowCreator();
            if (windowCreator != null)
            {
                logicalClientSize = windowCreator.DocumentWindowPlacementHelper.InternalGetClientSizeHelper();
            }

            return logicalClientSize;
        }


        /// <summary>
        /// Returns null when nothing is registered under the window key or the entry is not an
        /// ENGDocumentWindowCreator.
        /// </summary>
        private ENGDocumentWindowCreator GetDocumentWindowCreator()
        {
            string windowKey = DFLUtils.GetWindowKey(this);
            return _windowManager.WindowCollection[windowKey] as ENGDocumentWindowCreator;
        }

       
        protected override void InternalSetClientSize(Size mysize)
        {
            var windowCreator = GetDocumentWindowCreator();
            if (windowCreator != null)
            {
                windowCreator.DocumentWindowPlacementHelper.InsternalSetClientSizeHelper(mysize, ControlHost);
            }
        }


        protected override Point InternalGetLocation()
        {
            Point logicalLocation = location;
            if (!_windowManager.ParentFrameWindow.IsInStartUpSequence)
            {
                var windowCreator = GetDocumentWindowCreator();
                if (windowCreator != null)
                {
                    logicalLocation = windowCreator.DocumentWindowPlacementHelper.InternalGetLocationHelper();
                    // An empty result falls back to the stored location. A placement of exactly
                    // (0,0) therefore reports the stored location as well.
                    if (logicalLocation.IsEmpty)
                    {
                        logicalLocation = location;
                    }

                }
            }

            return logicalLocation;
        }


        protected override void InternalSetLocation(Point documentWindowLocation)
        {
            // Location changes requested during the frame's start-up sequence are ignored.
            if (_windowManager.ParentFrameWindow.IsInStartUpSequence)
            {
                return;
            }

            string windowKey = DFLUtils.GetWindowKey(this);
            var defaultDocumentWindowCreator = _windowManager.WindowCollection[windowKey] as ENGDocumentWindowCreator;
            if (defaultDocumentWindowCreator != null)
            {
                defaultDocumentWindowCreator.DocumentWindowPlacementHelper.InternalSetLocationHelper(documentWindowLocation);
            }
        }


        protected override void PostCreate()
        {
            // The shutdown handler is attached before base creation. A window already flagged as
            // opened is then opened again through Open.
            _windowManager.ParentFrameWindow.DesktopFrameManager.DesktopShutdown += new EventHandler(DesktopShutdown);
            base.PostCreate();

            if (Opened)
            {
                Open();
            }
        }

        protected override void ShortShutdown()
        {
            base.ShortShutdown();
            // For a window still open, the before-destroy, destroyed and closed notifications are
            // raised directly, in that order, without going through Close.
            if (Opened)
            {
                OnBeforeHostedControlDestroy();
                OnHostedControlDestroyed();
                OnDocumentWindowClosed();
            }
        }


        protected override void PreDestroy()
        {
            // Removing with a new delegate works because delegates compare equal when they share
            // the same target and method.
            _windowManager.ParentFrameWindow.DesktopFrameManager.DesktopShutdown -= new EventHandler(DesktopShutdown);
            base.PreDestroy();

            if (Opened)
            {
                Close();
            }

            Menu.ActionGroupSlotItemReference.SetByObject(null);

            // A control still parked at destruction is destroyed here, so it does not outlive the
            // window.
            if (_parkingControlHost != null)
            {
                _parkingControlHost.DestroyInnerControl();
            }
        }

        private void CreateControlHost()
        {
            // Handlers are first removed from any previous host, so that host no longer raises
            // events into this window.
            ResetControlHost();

            _controlHost = new ENGDocumentWindowControlHost();

            _controlHost.BeforeControlCreated += new EventHandler(ControlHost_BeforeControlCreated);
            _controlHost.ControlCreated += new EventHandler(ControlHost_ControlCreated);
            _controlHost.BeforeControlDestroyed += new EventHandler(ControlHost_BeforeControlDestroyed);
            _controlHost.ControlDestroyed += new EventHandler(ControlHost_ControlDestroyed);
            _controlHost.LocationChanged += new EventHandler(ControlHost_LocationChanged);

        }

        private void ResetControlHost()
        {
            if (_controlHost != null)
            {
                _controlHost.BeforeControlCreated -= new EventHandler(ControlHost_BeforeControlCreated);
                _controlHost.ControlCreated -= new EventHandler(ControlHost_ControlCreated);
                _controlHost.BeforeControlDestroyed -= new EventHandler(ControlHost_BeforeControlDestroyed);
                _controlHost.ControlDestroyed -= new EventHandler(ControlHost_ControlDestroyed);
                _controlHost.LocationChanged -= new EventHandler(ControlHost_LocationChanged);
                _controlHost = null;
            }
        }

        private void DesktopShutdown(object sender, EventArgs args)
        {
            _bShutdown = true;
        }
    }
}
