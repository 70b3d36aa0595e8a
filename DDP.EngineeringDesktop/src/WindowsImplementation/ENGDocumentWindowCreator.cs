/*
 * Binds a document window desktop object to its ENGDocumentWindowControlHost form and shows it as
 * a child of the frame's MDI area. CreateDocumentWindowFromDesktopObject does the wiring: it
 * reuses a parked hosted control or creates one, subscribes to title, icon, tooltip and
 * hosted-control reference changes, and hands the form to an ENGDocumentWindowPlacementHelper
 * through the DocumentWindow setter. GetLayoutInfo and RealizeLayoutInfo save and restore tab
 * position and placement. Destroy registers that layout, removes every subscription and closes the
 * form. While the form is first shown, ENGWindowPlacementHelper.IgnoreWindowStateChanges is raised
 * so that showing it is not recorded as a user move.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation;
using Syncfusion.Windows.Forms.Tools;
using System.Resources;
using System.Reflection;
using Callalor.DDP.EngineeringDesktop.FrameWindow;

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
	internal class ENGDocumentWindowCreator : ENGWindowCreator
	{
		#region Properties
		
		/// <summary>
		/// Supplies the fallback title DefaultDocWinTitle when the desktop object's title is empty.
		/// </summary>
		private readonly ResourceManager            _langResMan;

		/// <summary>
		/// Set while Destroy runs so a nested Destroy call does nothing; Destroy's finally resets
		/// it.
		/// </summary>
		private bool                                _isProcessingDestroy = false;
		
		private IDocumentWindowManager              _documentWindowManager = null;
				
		protected ENGDocumentWindowControlHost      _form;

		private ENGDocumentWindowPlacementHelper    _documentWindowPlacementHelper;

		#endregion Properties
		
		#region Methods

		/// <summary>
		/// The base constructor has already run, so _frameWindow from the frame manager service is
		/// set when the placement helper receives it.
		/// </summary>
		internal ENGDocumentWindowCreator()
		{
			_langResMan = new ResourceManager("Callalor.DDP.EngineeringDesktop.EngineeringDesktopResources", Assembly.GetExecutingAssembly());
			_documentWindowPlacementHelper = new ENGDocumentWindowPlacementHelper(this, _frameWindow);
		}
		#endregion Methods

		#region Accessors

		internal override ENGDocumentWindowControlHost DocumentWindow
		{
			get
			{
				return _form;
			}
			// Unhooks the previous form's MDI events before storing the new one, so the helper
			// tracks at most one form; assigning null just unhooks.
			set
			{
				if( _form != null )
				{
					_documentWindowPlacementHelper.UnregisterMDIEvents();
				}

				_form = value;
				if( _form != null )
				{
					_documentWindowPlacementHelper.RegisterMDIEvents( _form);
				}
			}
		}

		internal ENGDocumentWindowPlacementHelper DocumentWindowPlacementHelper
		{
			get
			{
				return _documentWindowPlacementHelper;
			}
		}

		internal System.Windows.Forms.Form WindowForm
		{
			get
			{
				return _form;
			}
		}

		internal bool IsProcessingDestroy
		{
			get
			{
				return _isProcessingDestroy;
			}
		}
		#endregion Accessors

		#region Methods

		/// <summary>
		/// The target group is TabGroupIdx when positive, else 0. Example: TabGroupIdx 2 with the
		/// form in group 0 moves it to host 2 if three hosts exist; with only two hosts the form
		/// stays put.
		/// </summary>
		internal void RealizeLayoutInfo( ENGDocumentWindowLayoutInfo info, bool enforce )
		{
			ENGTabbedMDIManager tabbedMDIManager = _frameWindow.WindowManager.TabbedMDIManager;
			int shouldBeGroupIdx = 0;
			if( info.TabGroupIdx > 0 )
				shouldBeGroupIdx = info.TabGroupIdx;
			if( _form != null )
			{
				int tab_idx = tabbedMDIManager.GetTabGroupIndex(_form);
				TabHost[] vecTabHosts = tabbedMDIManager.TabGroupHosts;

				// MoveDocTo
				if( shouldBeGroupIdx != tab_idx )
				{
					if( shouldBeGroupIdx < vecTabHosts.Length && vecTabHosts[shouldBeGroupIdx] != null )
						tabbedMDIManager.MoveDocTo( _form, vecTabHosts[shouldBeGroupIdx] );
				}
			}
		}

		/// <summary>
		/// Needs _window set; seeds the placement helper with the desktop object's size and
		/// location.
		/// </summary>
		internal void InitializePlacement()
		{
			_documentWindowPlacementHelper.Initialize(_window.Size, _window.Location);
		}

		internal void MakeVisible()
		{
			if( _form != null )
			{
				try
				{
					// Showing the form raises layout and location events; the flag keeps the
					// placement handlers from saving them, and finally clears it even if
					// initialization throws.
					ENGWindowPlacementHelper.IgnoreWindowStateChanges = true;
					_form.Visible = true;

					InitializePlacement();

				}
				finally
				{
					ENGWindowPlacementHelper.IgnoreWindowStateChanges = false;
				}
			}
		}

		/// <summary>
		/// Creates the hosted control at most once: it is skipped when the form already has an
		/// inner control or no reference is set.
		/// </summary>
		internal override void CreateHostedControl()
		{

			if(
				_form != null
				&& _form.InnerControl == null
				&& _window          != null
				&& _window.WindowHostedControl.Reference != null
				)
				((ENGDocumentWindow)_window).ControlHost.CreateHostedControl( _window.WindowHostedControl.Reference );
		}

		internal void CreateDocumentWindowFromDesktopObject( DocumentWindow documentWindow )
		{
			// Records whether the MDI client lock was actually taken, so finally unlocks only
			// then; during startup no lock is attempted.
			bool bTabbedMDILocked = false;
			try
			{
				_window = documentWindow;

				ENGDocumentWindowControlHost controlHost = ((ENGDocumentWindow)documentWindow).ControlHost;

				_form = controlHost;

				if( _frameWindow.IsInStartUpSequence == false )
					bTabbedMDILocked = _frameWindow.WindowManager.TabbedMDIManager.ENGLockMDIClientUpdate();

				_form.Key = Key;

				_documentWindowManager = ServiceManager.GetInstance().QueryService( DocumentWindowManagerService.GUID ) as IDocumentWindowManager;

				_window.Title.ResourceItemChanged                   += new ResourceItemChangedEventHandler( ResourceItemChangedEventHandler  );
				_window.Icon.ResourceItemChanged                    += new ResourceItemChangedEventHandler( IconChangedEventHandler          );
				_window.ToolTipText.ResourceItemChanged             += new ResourceItemChangedEventHandler( ToolTipTextChangedEventHandler   );

				if( documentWindow.WindowHostedControl.Reference != null)
				{
					// Stays true unless a parked control is adopted. Adoption needs
					// KeepHostedControlAlive, a parked inner control and a matching description;
					// the parked control then moves into the new host and the parking host is
					// destroyed and cleared.
					bool createHostedControl = true;

					// If a desktop object has been unloaded and was "kept alive"
					// we shall try to bind the parked control to the new desktop
					// object here
					if(
						documentWindow.KeepHostedControlAlive
						&& ((ENGDocumentWindow)documentWindow).ParkingControlHost != null
						&& ((ENGDocumentWindow)documentWindow).ParkingControlHost.InnerControl != null
						&& CompareHostedControlDescriptions(
						    ((ENGDocumentWindow)documentWindow).ParkingControlHost.HostedControlDescription,
						    documentWindow.WindowHostedControl.Reference))
					{
						((ENGDocumentWindow)documentWindow).ControlHost.AdoptHostedControl(
							documentWindow.WindowHostedControl.Reference,
							((ENGDocumentWindow)documentWindow).ParkingControlHost.DetachContainedControl(true));
						((ENGDocumentWindow)documentWindow).ParkingControlHost.DestroyInnerControl();
						((ENGDocumentWindow)documentWindow).ParkingControlHost = null;
						createHostedControl = false;
					}
			
					// Bug: 166112
					// only create the hosted control if all windows are already created
					// otherwise, we will hit a localization bug
					if(createHostedControl && _frameWindow.IsWindowFinalizationDone == true)
						CreateHostedControl();
				}
				else if(
					((ENGDocumentWindow)documentWindow).ParkingControlHost != null
						)
				{
					// this should never happen
					((ENGDocumentWindow)documentWindow).ParkingControlHost.DestroyInnerControl();
					((ENGDocumentWindow)documentWindow).ParkingControlHost = null;
				}
			
				// Later reference changes create or drop the hosted control through these two
				// handlers, which Destroy unsubscribes.
				documentWindow.WindowHostedControl.ReferenceInvalid += new ReferenceInvalidEventHandler( ReferenceInvalidEventHandler );
				documentWindow.WindowHostedControl.ReferenceValid += new ReferenceValidEventHandler( ReferenceValidEventHandler );

				// The form is hidden before it joins the MDI parent, so it appears only through
				// MakeVisible or Activate.
				CreateDocumentWindow( controlHost );

				// Bug id 9723
				// only show icon if it is not null
				if(_window.Icon.Icon != null)
				{
					_form.Icon = _window.Icon.Icon;
					_form.ShowIcon = true;
				}

				// A null or empty title falls back to the resource string.
				_form.Text = (string.IsNullOrEmpty(_window.Title.Text)) ? (_langResMan.GetString("DefaultDocWinTitle")) : (_window.Title.Text);
				_frameWindow.WindowManager.TabbedMDIManager.ENGSetTooltip(_form, _window.ToolTipText.Text);

				_form.DocumentWindowCreator = this;

				// Assigning through the property registers the form's MDI events with the
				// placement helper.
				DocumentWindow = _form;

				// Before window finalization the form stays hidden and, unless a parked control
				// was adopted, has no hosted control yet.
				if( _frameWindow.IsWindowFinalizationDone == true )
				{
					MakeVisible();
				}
			}
			finally
			{
				if( _frameWindow.IsInStartUpSequence == false )
				{
					if( bTabbedMDILocked == true )
						_frameWindow.WindowManager.TabbedMDIManager.ENGUnlockMDIClientUpdate();
				}
			}

			((ENGDocumentWindow)documentWindow).ControlHost.FocusHostedControl();
		}

		/// <summary>
		/// info is passed by ref, so a null argument is replaced by a new object. Tab index is
		/// filled only if the form has a tab page, orientation and group index only when more than
		/// one tab group exists, and placement comes from the helper unless Destroy has cleared it.
		/// </summary>
		internal void GetLayoutInfo( ref ENGDocumentWindowLayoutInfo info )
		{
			ENGTabbedMDIManager tabbedMDIManager = _frameWindow.WindowManager.TabbedMDIManager;
			if( info == null )
				info = new ENGDocumentWindowLayoutInfo();
		
			info.AccessPath = Key;
			info.UnBound = false;

			if( _form != null )
			{
				TabPageAdv page = tabbedMDIManager.ENGGetTabPageAdvFromForm( _form );
				if( page != null )
				{
					info.TabIdx = tabbedMDIManager.GetTabIndex( _form );
					if( tabbedMDIManager.TabGroupHosts.Length > 1 )
					{
						info.IsVertical = !tabbedMDIManager.Horizontal;
						info.TabGroupIdx = tabbedMDIManager.GetTabGroupIndex( _form );
					}
				}
			}

			if(_documentWindowPlacementHelper != null)
			{
				_documentWindowPlacementHelper.GetPlacement( ref info );
			}
		}
		/// <summary>
		/// Does nothing without a desktop object or while already destroying. Layout is saved only
		/// for named objects with a pool guid. Subscriptions are then removed, the hosted control
		/// cleared, and the form closed unless already closed and reported to the frame and bar
		/// manager, before all references are dropped.
		/// </summary>
		internal override void Destroy()
		{
			try
			{
				if( _window != null
					&& _isProcessingDestroy == false
					)
				{
					_isProcessingDestroy = true;

					if( _form != null )
					{
						// MDI events are unhooked before closing, so closing the form no longer
						// reaches the placement handlers.
						_documentWindowPlacementHelper.UnregisterMDIEvents();
					}


					// One Window needs to be alive for registering layouts.
					// This Window is the dockspace for NonMDI-child windows.
					// if this window is closed, the only way to create new
					// nonMDI windows is the open-desktopobject-command.
					if( ((IDesktopObjectInternal)_window).NameProvided
						&& DFLUtils.IsDesktopObjectPoolGuidProvided( Window )
						)
					{
						ENGDocumentWindowLayoutInfo info = null;
						// A null info makes GetLayoutInfo create the object.
						GetLayoutInfo( ref info );
						_layoutManager.RegisterLayoutInfo( info );
					}


					// autoremove event subscription
					_window.Title.ResourceItemChanged                   -= new ResourceItemChangedEventHandler( ResourceItemChangedEventHandler  );
					_window.Icon.ResourceItemChanged                    -= new ResourceItemChangedEventHandler( IconChangedEventHandler          );
					_window.ToolTipText.ResourceItemChanged             -= new ResourceItemChangedEventHandler( ToolTipTextChangedEventHandler   );

                    _window.WindowHostedControl.ReferenceInvalid 
                        -= new ReferenceInvalidEventHandler( ReferenceInvalidEventHandler );

					_window.WindowHostedControl.ReferenceValid
						-= new ReferenceValidEventHandler( ReferenceValidEventHandler );


					DocumentWindow.CreateHostedControl( null );

					if( !DocumentWindow.FormAlreadyClosed )
						DocumentWindow.Close();

					_frameWindow.HandleMicrosoftMDIChildBug( DocumentWindow );

					if( DocumentWindow != null )
					{
						_frameWindow.DotNetBarManager.HandleMdiChildHasClosed( DocumentWindow );
						// The setter unhooks the MDI events a second time; removing a handler that
						// is not attached has no effect.
						DocumentWindow = null;
					}

					_documentWindowPlacementHelper = null;

					_window = null;

					_isProcessingDestroy = false;
				}
			}
			finally
			{
				// finally clears the manager and the guard even if a step above throws, so a later
				// Destroy can run again.
				_documentWindowManager = null;
				_isProcessingDestroy = false;
			}
		}
		
		internal override void Activate()
		{
			// Skipped while there is no form or the frame is still starting up; drawing of the MDI
			// client is suspended around showing and activating and resumed in finally. Focus
			// moves to the hosted control whenever the desktop object is an ENGDocumentWindow.
			if(
				_form != null
				&& _frameWindow.IsInStartUpSequence == false
				)
			{
				MdiClient mdiClient = null;
				if( _frameWindow.IsMdiContainer == true )
				{
					foreach(Control ctrl in _frameWindow.Controls)
					{
						if( ctrl is MdiClient )
						{
							mdiClient = ctrl as MdiClient;
							break;
						}
					}
					if( mdiClient != null )
						NativeAPIHelper.SuspendWindowDrawing( mdiClient.Handle );
				}
				try
				{
					_form.Visible = true;
					_form.Activate();
				}
				finally
				{
					if( mdiClient != null )
						NativeAPIHelper.ResumeWindowDrawing( mdiClient.Handle );
				}
			}

			if (_window is ENGDocumentWindow)
			{
				((ENGDocumentWindow)_window).ControlHost.FocusHostedControl();
			}
		}

		/// <summary>
		/// Equal when both are COM descriptions with the same ProgID, or both are user-control
		/// descriptions with the same type and assembly names; mixed kinds or null give false.
		/// </summary>
		private static bool CompareHostedControlDescriptions(HostedControlDescription desc1, HostedControlDescription desc2)
		{
			HostedCOMControlDescription com1 = desc1 as HostedCOMControlDescription;
			HostedCOMControlDescription com2 = desc2 as HostedCOMControlDescription;
			HostedUserControlDescription user1 = desc1 as HostedUserControlDescription;
			HostedUserControlDescription user2 = desc2 as HostedUserControlDescription;

			if(
				com1 != null
				&& com2 != null
				&& com1.ProgID == com2.ProgID
				)
				return true;

			if(
				user1 != null
				&& user2 != null
				&& user1.ControlTypeName == user2.ControlTypeName
				&& user1.AssemblyName == user2.AssemblyName
				)
				return true;

			return false;
		}

		private void CreateDocumentWindow(Control controlHost)
		{
			controlHost.Visible = false;
			_form.MdiParent = _frameWindow;	
		}

		protected void IconChangedEventHandler(ResourceItem sender, EventArgs args)
		{
			// A null icon leaves the current form icon in place.
			if( _window.Icon.Icon != null )
			{
				_form.Icon = _window.Icon.Icon;
				_form.ShowIcon = true;
			}
		}

		private void ToolTipTextChangedEventHandler(ResourceItem sender, EventArgs args)
		{
			if( _form != null )
				_frameWindow.WindowManager.TabbedMDIManager.ENGSetTooltip( _form, _window.ToolTipText.Text );
		}
		private void ResourceItemChangedEventHandler(ResourceItem sender, EventArgs args)
		{
			if(_window == null)
				return;
			
			string title = _window.Title.Text;

			// Only an exact empty string gets the default title here, while creation uses a
			// null-or-empty check.
			if(title == string.Empty)
				title = _langResMan.GetString("DefaultDocWinTitle");

			if( _form != null )
				_form.Text = title;
		}

		private void ReferenceValidEventHandler(object sender, ReferenceValidEventArgs e)
		{
			// sender is cast to HostedControlDescriptionReference. The inner control is undocked
			// while the new control is created and then docked again, and any failure is rethrown
			// wrapped together with the window.
			try
			{
				((ENGDocumentWindow)_window).ControlHost.DockInnerControl(false);
				((ENGDocumentWindow)_window).ControlHost.CreateHostedControl( ((HostedControlDescriptionReference)sender).Reference );
				((ENGDocumentWindow)_window).ControlHost.DockInnerControl(true);

			}
			catch(Exception ex)
			{
				throw new DocumentToolWindowException(ex, "The creation of the HostedControl for the Document window failed.", _window);
			}
		}

		private void ReferenceInvalidEventHandler(object sender, Callalor.DDP.DesktopObjects.Events.ReferenceInvalidEventArgs e)
		{
			// Passing null to CreateHostedControl drops the hosted control; nothing happens once
			// the window or its host is gone.
			try 
			{
				if( _window == null )
					return;
				if( ((ENGDocumentWindow)_window).ControlHost == null )
					return;

				((ENGDocumentWindow)_window).ControlHost.CreateHostedControl(null);
			}
			catch(Exception ex)
			{
				throw new DocumentToolWindowException(ex, "The detaching of the HostedControl from the Document Window failed.", _window);
			}
		}

		#endregion Methods


	}
}
