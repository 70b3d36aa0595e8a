/*
 * Keeps the restored size, position and window state of one MDI child form in step with the user's
 * changes, and can write them back to the window. RegisterMDIEvents hooks the child's Layout and
 * LocationChanged events. Both handlers read the restored bounds through GetWindowPlacement and
 * store them with UpdateMDIWindowProperties, which then calls the overridable UpdateLayoutData
 * hook. The Layout handler also keeps the configuration's default MDI window state in line with
 * the active child; when that default moves from maximized to normal, it suspends the MDI client's
 * drawing and defers UpdateWindowsForMDI to the next idle moment. SetWindowPlacement reapplies the
 * saved bounds and state, and the static IgnoreWindowStateChanges flag, shared by every instance,
 * mutes both handlers while code changes windows.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation;
using Callalor.DDP.EngineeringDesktop.LanguageResources;

namespace Callalor.DDP.EngineeringDesktop
{
	internal class ENGWindowPlacementHelper
	{
		protected readonly ENGWindowManager                   _windowManager;
		protected readonly ENGDesktopLayoutManager            _layoutManager;
		protected ENGFrameWindow       						_frameWindow;

		/// <summary>
		/// Starts as Normal, the enum's zero value, and is only ever assigned Normal or Minimized;
		/// a maximized child is reflected by the configured default instead, which
		/// SetWindowPlacement checks.
		/// </summary>
		protected FormWindowState                             _lastMDIWindowState ;
		/// <summary>
		/// Restored size; an empty size passed to UpdateMDIWindowProperties leaves the previous
		/// value in place.
		/// </summary>
		protected Size                                        _savedMDISize;
		protected Point                                       _savedMDILocation;
		/// <summary>
		/// Set only while SetWindowPlacement runs, so a nested call returns at once.
		/// </summary>
		protected bool                                        _reEnteringOnResize = false;
		/// <summary>
		/// Static, so raising it mutes the Layout and LocationChanged handlers of every instance at
		/// once; the code that raises it does so in a try block and clears it in finally.
		/// </summary>
		internal static bool                                        IgnoreWindowStateChanges = false;

		/// <summary>
		/// Found by the Layout handler just before the deferred idle update and read by
		/// Application_Idle to resume the layout and drawing that were suspended.
		/// </summary>
		private	System.Windows.Forms.MdiClient	_mdiClient = null;
		protected Form _mdiChild = null;


		internal ENGWindowPlacementHelper(ENGFrameWindow ddpMainWindow)
		{
			_frameWindow        = ddpMainWindow;
			_windowManager      = ddpMainWindow.WindowManager;
			// The layout manager comes from the service manager; the as cast leaves it null if the
			// service is missing or of another type.
			_layoutManager = FoundationObjects.Services.ServiceManager.GetInstance().QueryService( DesktopLayoutManagerService.GUID ) as ENGDesktopLayoutManager;
		}

		/// <summary>
		/// Called at the end of UpdateMDIWindowProperties after the saved values change; empty here
		/// for derived helpers to override.
		/// </summary>
		protected virtual void UpdateLayoutData()
		{
		}

		/// <summary>
		/// A null form is ignored, and an earlier child is not unhooked here, so the caller
		/// unregisters first, as the DocumentWindow setter in ENGDocumentWindowCreator does.
		/// </summary>
		internal void RegisterMDIEvents( Form mdiChild)
		{
			if( mdiChild == null )
			{
				return;
			}

			_mdiChild = mdiChild;
			_mdiChild.Layout                += new LayoutEventHandler(mdiChild_Layout);

            _mdiChild.LocationChanged += new EventHandler(mdiChild_LocationChanged);
		}

        /// <summary>
        /// Unhooks both handlers but keeps _mdiChild, so MDIForm still returns the old form
        /// afterwards.
        /// </summary>
        internal void UnregisterMDIEvents()
		{
			if( _mdiChild != null )
			{
				_mdiChild.Layout                  -= new LayoutEventHandler(mdiChild_Layout);

                _mdiChild.LocationChanged -= new EventHandler(mdiChild_LocationChanged);
			}
		}

        private void mdiChild_LocationChanged(object sender, EventArgs e)
        {
            // Just activated and nevertheless the event comes in??
            if (
                IgnoreWindowStateChanges == true
                || _frameWindow.IsInStartUpSequence == true
                || _frameWindow.IsInShutDownSequence == true
                || _frameWindow.WindowManager.IsTabbedMDI == true
                )
            {
                return;
            }

            // With a maximized default, moves are not captured, so the saved restored position is
            // kept.
            if (_frameWindow.ConfigurationFileLoader.DefaultMDIWindowState == FormWindowState.Maximized)
                return;

            if (MDIForm == null || MDIForm.IsDisposed || !MDIForm.IsHandleCreated)
                return;


            if (MDIForm.WindowState == FormWindowState.Normal)
            {
                // rcNormalPosition holds the restored bounds; these are what SetWindowPlacement
                // later feeds back.
                NativeAPI.WINDOWPLACEMENT wp = new NativeAPI.WINDOWPLACEMENT();
                NativeAPI.GetWindowPlacement(MDIForm.Handle, ref wp);
                UpdateMDIWindowProperties(wp.rcNormalPosition.Size, wp.rcNormalPosition.Location, MDIForm.WindowState);
            }
        }

        /// <summary>
        /// Records the current state unless it is maximized, which keeps _lastMDIWindowState to
        /// Normal or Minimized.
        /// </summary>
        internal void UpdateLastWindowState()
		{
			if(
                    MDIForm != null
                    && MDIForm.WindowState != FormWindowState.Maximized
                    )
			{
                _lastMDIWindowState = MDIForm.WindowState;
			}
		}

        
		private void mdiChild_Layout(object sender, LayoutEventArgs e)
		{
			if(
                  (IgnoreWindowStateChanges == true)
					|| _frameWindow.IsInStartUpSequence == true
					|| _frameWindow.IsInShutDownSequence == true
					|| _frameWindow.WindowManager.IsTabbedMDI == true
				)
			{
				return;
			}

            if (MDIForm == null)
                return;

			// Only a bounds change of the tracked form does anything; other layout passes fall
			// through without effect.
			if(e.AffectedComponent == MDIForm
				&& e.AffectedProperty == "Bounds"
				)
			{		
			    // startState keeps the default as it was on entry, because the branches below may
			    // overwrite the configuration value and the later check compares old with new.
			    FormWindowState startState = _frameWindow.ConfigurationFileLoader.DefaultMDIWindowState;
			    
                if (_frameWindow.ActiveMdiChild == this.MDIForm) // HACK for minimized-bug, COMPARE IF NOT MAYBE ANOTHER ERROR OCCURS
			    {
                    // Example: with a Maximized default and the active child restored to Normal,
                    // the default becomes Normal and UpdateMDISettings pushes it out; a Minimized
                    // child never becomes the default through this branch.
                    if (_frameWindow.ConfigurationFileLoader.DefaultMDIWindowState != this.MDIForm.WindowState
                        && this.MDIForm.WindowState != FormWindowState.Minimized)
                    {
                        _frameWindow.ConfigurationFileLoader.DefaultMDIWindowState = this.MDIForm.WindowState;
                        _frameWindow.WindowManager.UpdateMDISettings();
                    }
                    else if (this.MDIForm != null && this.MDIForm.WindowState == FormWindowState.Minimized)
                    {
                        // The flag ends true only if the loop saw at least one child and each was
                        // minimized; with no MDI children it stays false, and the default falls
                        // back to Normal.
                        bool allAreMinimized = false;
                        foreach (Form frm in _frameWindow.MdiChildren)
                        {
                            if (frm.WindowState != FormWindowState.Minimized)
                            {
                                allAreMinimized = false;
                                break;
                            }
                            else
                                allAreMinimized = true;
                        }
                        if (allAreMinimized)
                        {
                            // Here we could have a problem with window's Z position
                            _frameWindow.ConfigurationFileLoader.DefaultMDIWindowState = FormWindowState.Minimized;
                            _frameWindow.WindowManager.UpdateMDISettings();
                        }
                        else if (_frameWindow.ConfigurationFileLoader.DefaultMDIWindowState != FormWindowState.Normal)
                        {
                            _frameWindow.ConfigurationFileLoader.DefaultMDIWindowState = FormWindowState.Normal;
                            _frameWindow.WindowManager.UpdateMDISettings();
                        }
                        _lastMDIWindowState = FormWindowState.Minimized;
                    }

                    // Catches a switch from a maximized default to Normal, e.g. startState
                    // Maximized and new default Normal. Repositioning every child is then deferred
                    // to Application_Idle with the MDI client's layout and drawing suspended, and
                    // the method returns before capturing bounds.
                    if (this.MDIForm.WindowState == FormWindowState.Normal || this.MDIForm.WindowState == FormWindowState.Minimized)
                    {
                        if (_frameWindow.ConfigurationFileLoader.DefaultMDIWindowState == FormWindowState.Normal && startState == FormWindowState.Maximized) 
                        {
                            this._lastMDIWindowState = this.MDIForm.WindowState;
                            this._mdiClient = null;
                            // The MdiClient is searched among the frame's controls each time; if
                            // none exists or it has no handle, nothing is suspended and
                            // Application_Idle resumes nothing.
                            foreach (System.Windows.Forms.Control ctrl in  _frameWindow.Controls)
                            {
                                if (ctrl is System.Windows.Forms.MdiClient)
                                {
                                    this._mdiClient = ctrl as System.Windows.Forms.MdiClient;
                                    break;
                                }
                            }
                            if (this._mdiClient != null && this._mdiClient.IsHandleCreated)
                            {
                                this._mdiClient.SuspendLayout();
                                NativeAPIHelper.SuspendWindowDrawing(this._mdiClient.Handle);
                            }
                            Application.Idle += new EventHandler(Application_Idle);
                            return;
                        }
                    }
			    }
                
                
                // ENGDOC: Do not do anything when startWindow ist maximised window
                // causes bug: window is loaded twice
				if(startState == FormWindowState.Normal && MDIForm != null)
				{		
					// Bounds are captured only when the default was Normal on entry, so a
					// maximized start does not overwrite the saved restored size.
					NativeAPI.WINDOWPLACEMENT wp = new NativeAPI.WINDOWPLACEMENT();
					NativeAPI.GetWindowPlacement(MDIForm.Handle, ref wp);
					UpdateMDIWindowProperties(wp.rcNormalPosition.Size, wp.rcNormalPosition.Location, MDIForm.WindowState);
				}
			}
		}

		/// <summary>
		/// Location is always replaced, the size only when not empty, and a Maximized state is not
		/// stored. Example: (Size.Empty, (5,5), Maximized) changes just the location before
		/// UpdateLayoutData runs.
		/// </summary>
		internal void UpdateMDIWindowProperties(Size newSize, Point newLocation, FormWindowState newState)
		{
			if(!newSize.IsEmpty)
			{
				_savedMDISize = newSize;
			}
			_savedMDILocation = newLocation;

			if(newState != FormWindowState.Maximized)
			{
				_lastMDIWindowState = newState;
			}
			UpdateLayoutData();
		}

		private void Application_Idle(object sender, EventArgs e)
		{
			// Unsubscribes first, so the deferred work runs once, on the first idle after the
			// layout event that scheduled it.
			Application.Idle -= new EventHandler(Application_Idle);
			try
			{
                // The flag mutes both handlers while UpdateWindowsForMDI moves the children, so
                // those moves are not saved as user changes; finally clears it and resumes layout
                // and drawing even if the update throws.
                IgnoreWindowStateChanges = true;
                _frameWindow.WindowManager.WindowCreatorManager.UpdateWindowsForMDI();
			}
			finally
			{
				IgnoreWindowStateChanges = false;
				if( this._mdiClient != null && this._mdiClient.IsHandleCreated )
				{
					this._mdiClient.ResumeLayout();
					NativeAPIHelper.ResumeWindowDrawing(this._mdiClient.Handle);
				}
			}
		}

		/// <summary>
		/// Virtual so derived helpers can supply the tracked form; here it is the form last given
		/// to RegisterMDIEvents.
		/// </summary>
		protected virtual Form MDIForm
		{
			get
			{
				return _mdiChild;
                
			}
		}

        /// <summary>
        /// Outer MDI size for a hosted control. A Control-derived inner control gives its preferred
        /// size plus two frame borders each way and the caption height, e.g. 300x200 with border 4
        /// and caption 23 gives 308x231. Otherwise the window's client size gets the same
        /// additions, then its full size is used as is, and 400x400 covers null inputs and zero
        /// sizes.
        /// </summary>
        protected static System.Drawing.Size GetMDITargetSize(ENGWindowCreator owner, IENGControlHost controlHost)
        {
            if (owner == null || controlHost == null)
                return new System.Drawing.Size(400, 400);
            if (controlHost.InnerControl != null && controlHost.InnerControl.GetType().IsSubclassOf(typeof(Control)))
            {
                int width = controlHost.PreferredCHSize.Width + (2 * SystemInformation.FrameBorderSize.Width);
                int height = controlHost.PreferredCHSize.Height + (2 * SystemInformation.FrameBorderSize.Height) + SystemInformation.CaptionHeight;
                return new Size(width, height);
            }
            if (owner.Window == null)
                return new System.Drawing.Size(400, 400);
            System.Drawing.Size clientSize = owner.Window.ClientSize;
            if (clientSize.Height != 0 && clientSize.Width != 0)
            {
                Size size = new System.Drawing.Size(clientSize.Width + (2 * SystemInformation.FrameBorderSize.Width)
                                                   ,clientSize.Height + (2 * SystemInformation.FrameBorderSize.Height) + SystemInformation.CaptionHeight);
                return size;
            }
            if (!owner.Window.Size.IsEmpty)
            {
                System.Drawing.Size size = owner.Window.Size;
                if (size.Height != 0 && size.Width != 0)
                    return size;
            }
            return new System.Drawing.Size(400, 400);
        }

		/// <summary>
		/// Does nothing in tabbed MDI mode, before the form's handle exists, or while already
		/// running.
		/// </summary>
		internal virtual void SetWindowMDIPlacement()
		{
			if( _reEnteringOnResize == true )
			{
				return;
			}
			if(_windowManager.IsTabbedMDI)
			{
                return;
			
            }
			if(MDIForm == null || !MDIForm.IsHandleCreated)
				return;
			_reEnteringOnResize = true;
			try
			{
				NativeAPI.WINDOWPLACEMENT wp = new NativeAPI.WINDOWPLACEMENT(true);
				NativeAPI.GetWindowPlacement(MDIForm.Handle, ref wp);
				// Saved location and size become a rectangle, e.g. location (10,20) with size
				// 400x300 gives (10,20,410,320).
				wp.rcNormalPosition = new NativeAPI.RECT(  
														  _savedMDILocation.X, 
														  _savedMDILocation.Y,
														  _savedMDILocation.X + _savedMDISize.Width,
														  _savedMDILocation.Y + _savedMDISize.Height
														  );
				// Normal is shown only if the configured default is not maximized; otherwise a
				// Minimized last state shows minimized and anything else maximized. The Normal and
				// Minimized choices do not activate the window.
				if(_lastMDIWindowState == FormWindowState.Normal && _frameWindow.ConfigurationFileLoader.DefaultMDIWindowState != FormWindowState.Maximized)
					wp.showCmd = (uint) NativeAPI.ShowWindowCommands.SHOWNOACTIVATE;
				else
					wp.showCmd = (uint) ((_lastMDIWindowState == FormWindowState.Minimized) ? NativeAPI.ShowWindowCommands.SHOWMINNOACTIVE : NativeAPI.ShowWindowCommands.SHOWMAXIMIZED);
				NativeAPI.SetWindowPlacement(MDIForm.Handle, ref wp);
			}
			finally
			{
				_reEnteringOnResize = false;
			}
		}
	}
}
