using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

using Callalor.DDP.BarImplementation;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	#region Toolbar GUI
	/// <summary>
	/// This class provides an implementation of the toolbar.
	/// The implementation makes use of the toolbar layout information
	/// to create the GUI.
	/// </summary>
	internal class ToolbarGUI : BarGUI
	{
		#region members

		public const string CustomizeItemId = "$$CustomizeItem$$";
		private Control _lastParent = null;
		#endregion // members

		#region c'tor
		
		public ToolbarGUI()
		{
			MenuBar = false;
			GrabHandleStyle = eGrabHandleStyle.Office2007;
			CanHide = true;

			// set layout type
			LayoutType = eLayoutType.Toolbar;

			IDesktopFrameManager desktopFrame = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			if (desktopFrame != null)
			{
				// The initial float location is offset 50 pixels from the frame's top-left corner.
				// When the frame lies far to the left of or above the origin (below -10), 10000 is
				// added to the coordinate. Example: Left = -32000 gives x = -31950 + 10000 =
				// -21950.
				int x = desktopFrame.Bounds.Left + 50;
				if (x < -10)
				{
					x += 10000;
				}

				int y = desktopFrame.Bounds.Top + 50;
				if (y < -10)
				{
					y += 10000;
				}

				InitalFloatLocation = new Point(x, y);
			}

            // The customize item is added in the constructor, so it is in place before any model
            // items are loaded.
            CustomizeItem customizeItem = new CustomizeItem();
            customizeItem.Name = CustomizeItemId;
            Items.Add(customizeItem);
            // Visibility changed by the user through the bar's own UI goes to the model just as
            // programmatic changes do.
            UserVisibleChanged += new EventHandler(OnUserVisibleChanged);
		}
		#endregion

        #region event handling
        #region window event handling
	    /// <summary>
        /// LocationChanged event of the toolbar's the parent.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event data.</param>
		private void OnParentLocationChanged(object sender, EventArgs e)
		{
			// When floating, the host window is pulled back on screen before its location is
			// copied to the model. The model therefore never records a position that lies outside
			// the virtual screen.
			Point tbLocation = AdjustToolbarPosition(Parent.Bounds);
			// The location is written only when it differs, because setting Parent.Location raises
			// LocationChanged again and re-enters this handler. Once the position is clamped, the
			// second call finds no difference and stops.
			if (tbLocation != Parent.Location)
			{
				Parent.Location = tbLocation;
			}

            // ProcessUIEvents gates every UI-to-model write-back. Model-to-UI handlers set the
            // same properties, and without this gate each change would bounce between the two
            // sides.
            if (ProcessUIEvents)
            {
                Toolbar tbar = _actionContainer as Toolbar;
                if (tbar != null && tbar.Location != Parent.Location)
                {
                    tbar.Location = Parent.Location;
                    UpdateAPIToolBarPosition();
                }
            }
        }

		/// <summary>
		/// Make sure the toolbar is inside the visible bounds.
		/// </summary>
		/// <param name="bounds">Rectangle where to position the toolbar.</param>
		/// <returns>The adjusted position.</returns>
		private static Point AdjustToolbarPosition(Rectangle bounds)
		{
			var position = bounds.Location;
			// VirtualScreen spans all monitors and can have negative coordinates. Example: with a
			// monitor placed left of the primary one, screen.Left is -1920.
			Rectangle screen = SystemInformation.VirtualScreen;

			// The left and top clamps run before the right and bottom ones, so a bar that fits the
			// screen ends up fully inside it. A bar that is too large is pinned to the left or top
			// edge.
			if (bounds.Left < screen.Left)
			{
				position.X = screen.Left;
			}
			if (bounds.Top < screen.Top)
			{
				position.Y = screen.Top;
			}
			// Clamping to the right or bottom edge happens only when the bar is smaller than the
			// virtual screen. An oversized bar keeps the left or top clamp, so its top-left corner
			// stays reachable. Example: with screen 0..1920 and bounds X=1900, width 200, the bar
			// is moved to X=1720.
			if (bounds.Width < screen.Width && bounds.Right > screen.Right)
			{
				position.X = screen.Right - bounds.Width;
			}
			if (bounds.Height < screen.Height && bounds.Bottom > screen.Bottom)
			{
				position.Y = screen.Bottom - bounds.Height;
			}
			return position;
		}
		#endregion // window event handling

		#region business event handling

		/// <summary>
		/// Update all properties of the toolbar.
		/// </summary>
		protected override void UpdateProperties()
		{
			base.UpdateProperties();
            UpdateText();
	        UpdateEnabledState();
		}
        
        /// <summary>
        /// Update enabled state.
        /// </summary>
        private void UpdateEnabledState()
        {
            var toolbar = _actionContainer as Toolbar;
            if (toolbar != null)
            {
                Enabled = toolbar.Enabled;
            }
        }

	    /// <summary>
		/// Update text of toolbar.
		/// </summary>
		private void UpdateText()
		{
            var toolbar = _actionContainer as Toolbar;
			if( toolbar == null )
			{
				return;
			}

			// The layout info is initialised first because _layoutInfo is read immediately below.
			InitializeToolbarLayoutInfo();
			// Text the user changed during customisation wins over the model title. An empty model
			// title falls back to the default title.
			if (_layoutInfo.TextChanged)
			{
				Text = _layoutInfo.Text;
			}
			else
			{
				Text = !string.IsNullOrEmpty(toolbar.Title.Text)
					? toolbar.Title.Text
					: GetDefaultTitle();
			}
		}
        #endregion

        #region APILayer event binding

		protected override void ConnectEventHandlers()
		{
			base.ConnectEventHandlers();

            // Custom and tool-window toolbars are not bound to model events here. Disconnect still
            // unsubscribes from any ToolbarImpl, which is harmless because removing a handler that
            // was never added does nothing.
            if (!IsCustomToolbar && !IsToolwindowToolbar)
			{
                var toolbar = _actionContainer as ToolbarImpl;
				if (toolbar != null)
				{
					toolbar.EnabledChanged += new EventHandler(HandleEnabledChanged);
					toolbar.BarHidden += new BarHiddenEventHandler(HandleBarHidden);
					toolbar.BarShown += new BarShownEventHandler(HandleBarShown);
					toolbar.Resize += new Callalor.DDP.DesktopObjects.Windows.ResizeEventHandler(HandleResize);
					toolbar.LocationChanged += new Callalor.DDP.DesktopObjects.Windows.LocationChangedEventHandler(HandleLocationChanged);
					toolbar.ToolbarPositionChanged += new ToolbarPositionChangedEventHandler(HandlePositionChanged);
					toolbar.Title.ResourceItemChanged += new ResourceItemChangedEventHandler(HandleTitleResourceItemChanged);
				}
			}

			// The culture subscription is made for every kind of toolbar. Disconnect must remove
			// it, because GlobalResourceManager is a singleton and would otherwise keep this bar
			// alive.
			GlobalResourceManager.GetInstance().UICultureChanged += HandleUICultureChanged;
		}

		protected override void DisconnectEventHandlers()
		{
			base.DisconnectEventHandlers();
			if (_actionContainer != null)
			{
                ToolbarImpl toolbar = _actionContainer as ToolbarImpl;
				if (toolbar != null)
				{
					toolbar.BarHidden -= new BarHiddenEventHandler(HandleBarHidden);
					toolbar.BarShown -= new BarShownEventHandler(HandleBarShown);
					toolbar.Resize -= new Callalor.DDP.DesktopObjects.Windows.ResizeEventHandler(HandleResize);
					toolbar.EnabledChanged -= new EventHandler(HandleEnabledChanged);
					toolbar.Title.ResourceItemChanged -= new ResourceItemChangedEventHandler(HandleTitleResourceItemChanged);
					toolbar.LocationChanged -= new Callalor.DDP.DesktopObjects.Windows.LocationChangedEventHandler(HandleLocationChanged);
					toolbar.ToolbarPositionChanged -= new ToolbarPositionChangedEventHandler(HandlePositionChanged);
				}
			}

			GlobalResourceManager.GetInstance().UICultureChanged -= HandleUICultureChanged;
		}
        #endregion

        #region UI event binding
		/// <summary>
		/// Called when the parent has changed.
		/// </summary>
		/// <param name="e">Event description.</param>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			// The previous parent is unsubscribed first, so a bar that moves between float and
			// dock never keeps a handler on its old window. _lastParent stays null while the bar
			// is docked.
			if (_lastParent != null)
			{
				_lastParent.LocationChanged -= new EventHandler(OnParentLocationChanged);
				_lastParent = null;
			}
			// A DockSite is excluded, so only a floating host window is watched and clamped.
			// Docked bars are positioned by their dock site.
			if (Parent != null && !(Parent is DockSite))
			{
				Parent.LocationChanged += new EventHandler(OnParentLocationChanged);
				_lastParent = Parent;
			}
		}

        /// <summary>
        /// UserVisible changed event; synchronise with model.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnUserVisibleChanged(object sender, EventArgs e)
        {
            SynchronizeVisibility();
        }

        /// <summary>
        /// Visible changed event; synchronise with model.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            SynchronizeVisibility();
        }

        /// <summary>
        /// Syncronise Visible property with Visible's model Action state.
        /// </summary>
        public override void SynchronizeVisibility()
        {
            base.SynchronizeVisibility();

            if (ProcessUIEvents)
            {
                Toolbar toolBar = _actionContainer as Toolbar;
                if (toolBar != null && toolBar.Visible != Visible)
                {
                    toolBar.Visible = Visible;
                }
            }
        }

        /// <summary>
        /// Called when the size of the toolbarGUI changed
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (ProcessUIEvents)
            {
                Toolbar toolbar = _actionContainer as Toolbar;
                if (toolbar != null)
                {
                    if (toolbar.Size != base.Size)
                    {
                        toolbar.Size = base.Size;
                    }
                }
            }
        }

        /// <summary>
        /// Called if the location of the ToolbarGUI changed
        /// </summary>
        /// <param name="e">Event description</param>
		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);

			if (ProcessUIEvents)
			{
				Toolbar toolBar = _actionContainer as Toolbar;
				if (toolBar != null)
				{
					if (toolBar.Location != base.Location)
					{
						toolBar.Location = base.Location;
						UpdateAPIToolBarPosition();
					}
				}
			}
		}

		/// <summary>
		/// Called if the toolbar-Enabled status has changed
		/// </summary>
		/// <param name="args">empty</param>
		protected override void OnEnabledChanged(EventArgs args)
		{
			base.OnEnabledChanged(args);

			if (ProcessUIEvents)
			{
				Toolbar toolbar = _actionContainer as Toolbar;
				if (toolbar != null)
				{
					if (toolbar.Enabled != base.Enabled)
					{
						toolbar.Enabled = base.Enabled;
					}
				}
			}
		}
        
	    /// <summary>
		/// See <see cref="Control.OnTextChanged"/> for more information.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			// Only text edits made while customising are stored as custom text. Programmatic title
			// updates at other times would otherwise be saved as if the user had changed them.
			if (_barManager != null
				&& _barManager.IsCustomizing
				&& _layoutInfo != null)
			{
				_layoutInfo.SetCustomText(Text);
			}
		}
        #endregion
        #endregion

        #region private helper methods
        #region GUI handling

	    /// <summary>
		/// This method gets the default string to use for the title if there is
		/// no title in the toolbar implementation.
		/// </summary>
		/// <returns></returns>
		private static string GetDefaultTitle()
		{
			return GUIHelper.GetDefaultToolbarTitle();
		}

        #endregion
		#region callback implementations
		/// <summary>
		/// Called if the toolbar position changed.
		/// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="args">Event arguments.</param>
		private void HandlePositionChanged(DesktopObject sender, EventArgs args)
		{
			Toolbar toolbar = _actionContainer as Toolbar;
			if (toolbar == null)
			{
				return;
			}

			// Every case returns early when DockSide already matches. Assigning DockSide re-docks
			// the bar, so a repeated event must not trigger that again.
			switch (toolbar.ToolBarPosition)
			{
				case ToolbarPosition.Floating:
					if (DockSide == eDockSide.None)
					{
						return;
					}
					// For floating, DockSide is set before Size and Location, so those values
					// apply to the floating window rather than to the dock site. RecalcSize then
					// lays out the items for the new size.
					DockSide = eDockSide.None;
					Size = toolbar.Size;
					Location = toolbar.Location;
					RecalcSize();
					break;

				case ToolbarPosition.Top:
					if (DockSide == eDockSide.Top)
					{
						return;
					}
					DockSide = eDockSide.Top;
					break;

				case ToolbarPosition.Left:
					if (DockSide == eDockSide.Left)
					{
						return;
					}
					DockSide = eDockSide.Left;
					break;

                case ToolbarPosition.Right:
                    if (DockSide == eDockSide.Right)
                    {
                        return;
                    }
                    DockSide = eDockSide.Right;
                    break;

                case ToolbarPosition.Bottom:
					if (DockSide == eDockSide.Bottom)
					{
						return;
					}
					DockSide = eDockSide.Bottom;
					break;

				// An unknown position is treated as floating, but size and location are not
				// restored here.
				default:
					DockSide = eDockSide.None;
					break;
			}
		}

		/// <summary>
		/// Called if the size of the toolbar is changed.
		/// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="args">Event arguments.</param>
		private void HandleResize(DesktopObject sender, EventArgs args)
		{
			Toolbar toolbar = _actionContainer as Toolbar;
			if (toolbar == null)
			{
				return;
			}

			if (Size != toolbar.Size)
			{
				SetSize(toolbar.Size);
			}
		}

        /// <summary>
        /// Called if the location of the toolbar is changed.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="args">Event arguments.</param>
		private void HandleLocationChanged(DesktopObject sender, EventArgs args)
		{
			Toolbar toolbar = _actionContainer as Toolbar;
			if (toolbar == null)
			{
				return;
			}

			// Only floating bars are clamped to the screen. When docked, the model location is
			// relative to the dock site and is used as it is.
			Point location = Docked
				? toolbar.Location
				: AdjustToolbarPosition(new Rectangle(toolbar.Location, toolbar.Size));

			if (Location != location)
			{
				Location = location;
			}
			// Refresh runs even when the location is unchanged.
			Refresh();
		}

		/// <summary>
		/// TextResourceItem changed event handler. Set the text of the
		/// toolbar GUI if its the related string resource has changed.
		/// </summary>
		/// <param name="sender">The ResourceItem related to the text.</param>
		/// <param name="args">Event arguments.</param>
		private void HandleTitleResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			Toolbar toolbar = _actionContainer as Toolbar;
			if (toolbar == null)
			{
				return;
			}

			if (Text != toolbar.Title.Text)
			{
				Text = toolbar.Title.Text;
			}
		}

		/// <summary>
		/// Called if the toolbar is shown.
		/// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="args">Event arguments.</param>
		private void HandleBarShown(DesktopObject sender, EventArgs args)
		{
			if (!Visible)
			{
				Visible = true;
			}
		}

		/// <summary>
		/// Called if the toolbar is hidden.
		/// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="args">Event arguments.</param>
		private void HandleBarHidden(DesktopObject sender, EventArgs args)
		{
			if (Visible)
			{
				Visible = false;
				// The dock sites are refreshed after hiding, so a now-empty dock row gives up its
				// space.
				_barManager.RefreshDockSites();
			}
		}

        /// <summary>
        /// Called if the enabled status is changed.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="e">Event arguments.</param>
		private void HandleEnabledChanged( object sender, EventArgs e )
		{
			Toolbar toolBar = _actionContainer as Toolbar;
			if ( toolBar == null )
			{
				return;
			}

			if ( Enabled != toolBar.Enabled )
			{
				Enabled = toolBar.Enabled;
			}
		}
		#endregion

		/// <summary>
		/// Compare the passed toolbarposition with the converted dockside 
		/// (neccessary due to a different enum scaling) and set it if wrong
		/// </summary>
        /// <param name="currentPosition">Current positon of toolbar.</param>
        /// <param name="tbPos">Dockside to be compared.</param>
        /// <param name="apiBar">The toolbar to be affected.</param>
		private static void UpdatePos(ToolbarPosition currentPosition, ToolbarPosition tbPos, Toolbar apiBar)
		{
			if (currentPosition != tbPos)
			{
				apiBar.ToolBarPosition = tbPos;
			}
		}

		/// <summary>
		/// Update the API toolbar position according to the current dockside
		/// </summary>
		private void UpdateAPIToolBarPosition()
		{
			Toolbar toolBar = _actionContainer as Toolbar;
			if (toolBar == null)
			{
				return;
			}
            
            // Compare the current toolbar position with the last dockside and update if neccessary
			ToolbarPosition apiPos = toolBar.ToolBarPosition;

			switch (DockSide)
			{
				case eDockSide.None:
					UpdatePos(apiPos, ToolbarPosition.Floating, toolBar);
					return;
				case eDockSide.Left:
					UpdatePos(apiPos, ToolbarPosition.Left, toolBar);
					return;
                case eDockSide.Right:
                    UpdatePos(apiPos, ToolbarPosition.Right, toolBar);
                    return;
                case eDockSide.Top:
					UpdatePos(apiPos, ToolbarPosition.Top, toolBar);
					return;
				case eDockSide.Bottom:
					UpdatePos(apiPos, ToolbarPosition.Bottom, toolBar);
					return;
				// Any other DockSide value leaves the model position untouched.
				default:
					return;
			}
		}
        #endregion

        #region events

        /// <summary>
        /// When UI culture is changed, update every control that depends on it.
        /// </summary>
        /// <param name="sender">Sender of culture changed event.</param>
        /// <param name="args">The event arguments.</param>
        private void HandleUICultureChanged(object sender, UICultureChangedEventArgs args)
        {
            // The search runs from the end of Items and reloads only the last CustomizeItem it
            // finds. The constructor adds one with the name CustomizeItemId.
            for (int itemIndex = Items.Count - 1; itemIndex >= 0; --itemIndex)
            {
                CustomizeItem item = Items[itemIndex] as CustomizeItem;
                if (item != null)
                {
                    item.ReloadResources();
                    break;
                }
            }
            // The title is recomputed after the reload, so a localised default or model title
            // follows the new culture.
            UpdateText();
        }
        #endregion
	}
	#endregion // Toolbar GUI

	#region Toolbar List
	/// <summary>
	/// This class creates an action for all available toolbars. It is used to allow the
	/// visibility of the toolbars to be changed while the toolbars are visible.
	/// </summary>
	internal class ToolbarList
	{
		#region members

		/// <summary>
		/// This is the registration key in StaticObjectsPool. It makes the list one instance per
		/// process.
		/// </summary>
		private const string ObjectName = "Callalor.DDP.DotNetBarImplementation.GUI.ToolbarList";
		private const string _toolBarMenuPoolGuid = "{55C9339E-9C32-42ea-9679-716EBA2205DC}";
		private DesktopObjectPool _toolBarMenuPool;
		private ActionSubListItem _toolBarsActionSubListItem;

		#endregion

		#region construction

		private ToolbarList()
		{
			BarGUIManager manager = BarGUIManager.GetInstance();
			// The singleton subscribes to the BarGUIManager singleton and never unsubscribes. Its
			// lifetime matches that manager's.
			manager.SynchronizeBarVisibility += HandleSynchronizeBarVisibility;
			manager.ExitCustomize += HandleExitCustomize; 
		}
        
		/// <summary>
		/// Handle ExitCustomize event.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Empty args.</param>
		private void HandleExitCustomize(object sender, EventArgs e)
		{
			Refresh();
			RefreshStates();
		}

		/// <summary>
		/// Get an instance of the ToolbarListAction. Any code which calls
		/// this method will just get the static instance.
		/// </summary>
		/// <returns>The ToolbarList object for handling toolbar menu actions.</returns>
		internal static ToolbarList GetInstance()
		{
			// The instance is built lazily, and its pool is created before registration, so
			// GetInstance never returns an instance without a pool.
			if (!StaticObjectsPool.IsVariableRegistered(ObjectName))
			{
				ToolbarList instance = new ToolbarList();
				instance.CreateDesktopPool();
				StaticObjectsPool.RegisterStaticObject(ObjectName, instance);
			}

			return StaticObjectsPool.GetValue(ObjectName) as ToolbarList;
		}

		#endregion

		#region handling method(s)
		/// <summary>
		/// Synchronize toolbar visibility.
		/// </summary>
		/// <param name="sender">Bar GUI manager.</param>
		/// <param name="args">Synchronized toolbar visibility event arguments.</param>
		private void HandleSynchronizeBarVisibility(BarGUIManager sender, SynchronizeBarVisibilityEventArgs args)
		{
			// Menu states are left alone during customisation. HandleExitCustomize resynchronises
			// everything afterwards.
			if( BarGUIManager.GetInstance().IsCustomizing )
			{
				return;
			}

			ActionViewItem tie = FindViewItem(args.Bar.Name);
			if (tie != null)
			{
				ToggleStateAction tsa = tie.ActionReference.Reference as ToggleStateAction;
				if (tsa != null)
				{
					if (tsa.CurrentState != args.Visibility)
					{
						tsa.CurrentState = args.Visibility;
					}
					// The menu text is replaced only with a non-empty bar title, so an untitled
					// bar keeps its "Untitled" token text.
					if (String.Compare(tsa.Text.Text, args.Bar.Text) != 0 && !string.IsNullOrEmpty(args.Bar.Text))
					{
						tsa.Text.ConstantText = args.Bar.Text;
					}
				}
			}
		}
		#endregion
        #region methods

		/// <summary>
		/// Update our toolbar list from the latest update of the structured layer.
		/// </summary>
		public void Refresh()
		{
			if( BarGUIManager.GetInstance().IsCustomizing )
			{
				return;
			}

			// Every current item name is collected first. Each name still present in the
			// structured layer is removed from this list, and whatever is left is deleted after
			// the loop.
			List<string> oldItems = new List<string>( _toolBarsActionSubListItem.SubItems.Count );
			for( int i = 0; i < _toolBarsActionSubListItem.SubItems.Count; ++i )
			{
				ActionGroupItem sub = _toolBarsActionSubListItem.SubItems[ i ];
				oldItems.Add( sub.Name );
			}

			foreach ( StructuredActionContainer sac in StructuredLayerRoot.GetInstance().ActionContainers.Values )
			{
				// A container with no ActionContainer counts as a custom toolbar only when its key
				// starts with CustomToolbarID. Other keys are skipped.
				if ( sac.ActionContainer == null ) // it's custom toolbar
				{
					if ( sac.Key.StartsWith( StructuredActionContainer.CustomToolbarID ) )
					{
						this.AddItem( sac.Key );
						oldItems.Remove( sac.Key );
					}
				}
				else // it's default or toolwindow toolbar
				{
					Toolbar bar = sac.ActionContainer as Toolbar;
					if (bar != null)
					{
						string key = ActionImplKeyGenerator.GetKeyForDesktopObject(bar);
						this.AddItem(key);
						oldItems.Remove(key);
					}
				}
			}

			// remove not existing items 
			foreach ( string key in oldItems )
			{
				_toolBarsActionSubListItem.SubItems.RemoveByID( key );
				// The StateChanged handler is detached before the action leaves the pool, so the
				// removed action no longer toggles a bar.
				ToggleStateAction oldAction = _toolBarMenuPool.Actions[ key ] as ToggleStateAction;
				if (oldAction != null)
				{
					oldAction.StateChanged -= HandleStateChanged;
				}
				_toolBarMenuPool.Actions.Remove( key );
			}
		}

        
		/// <summary>
		/// Find an action that contains a reference to a specified toolbar.
		/// </summary>
		/// <param name="key">The toolbar key.</param>
		/// <returns>The ActionViewItem if key found otherwise null</returns>
		private ActionViewItem FindViewItem( string key )
		{
			for( int i = 0; i < _toolBarsActionSubListItem.SubItems.Count; ++i )
			{
				ActionViewItem action = _toolBarsActionSubListItem.SubItems.Get( i ) as ActionViewItem;
				if( action != null && String.Compare( action.Name, key ) == 0 )
				{
					return action;
				}
			}

			return null;
		}

		/// <summary>
		/// Refresh the current state of all toolbar menu items.
		/// </summary>
		private void RefreshStates()
		{
			for( int i = 0; i < _toolBarsActionSubListItem.SubItems.Count; ++i )
			{
				ActionViewItem action = _toolBarsActionSubListItem.SubItems.Get( i ) as ActionViewItem;
				if( action != null )
				{
					ToggleStateAction tsa = action.ActionReference.Reference as ToggleStateAction;
					if( tsa != null )
					{
						ToolbarGUI toolbarGUI = BarGUIManager.GetInstance().FindBar<ToolbarGUI>( tsa.Name );
                        if( toolbarGUI != null )
						{
                            tsa.CurrentState = toolbarGUI.Visible;
						}
					}
				}
			}
		}

		/// <summary>
		/// Refreshes texts of all toolbar menu items.
		/// </summary>
		private void RefreshTexts()
		{
			for (int i = 0; i < _toolBarsActionSubListItem.SubItems.Count; ++i)
			{
				ActionViewItem action = _toolBarsActionSubListItem.SubItems.Get(i) as ActionViewItem;
				if (action != null)
				{
					ToggleStateAction tsa = action.ActionReference.Reference as ToggleStateAction;
					if (tsa != null)
					{
						ToolbarGUI toolbarGUI = BarGUIManager.GetInstance().FindBar<ToolbarGUI>(tsa.Name);
						if (toolbarGUI != null && string.Compare(tsa.Text.Text, toolbarGUI.Text) != 0 && !string.IsNullOrEmpty(toolbarGUI.Text))
						{
							tsa.Text.ConstantText = toolbarGUI.Text;
						}
					}
				}
			}
		}

        /// <summary>
		/// Add a new menu item.
		/// </summary>
		/// <param name="key">The key to add or if already existing refresh icon.</param>
		private void AddItem( string key )
		{
			// AddItem is idempotent by key, so Refresh can call it for every existing toolbar on
			// each run without creating duplicates.
			if( FindViewItem( key ) == null )
			{
				// create item not exist in action, create new one
				ToggleStateAction action = _toolBarMenuPool.NewToggleStateAction();
				// The text starts as the "Untitled" resource token. The real bar title replaces it
				// later through ConstantText.
				action.Text.Token = "Untitled";
				action.Name = key;
				action.IsCustomizable = false;
				action.StateChanged += HandleStateChanged;
				this._toolBarMenuPool.Actions.Add( action );

				ActionViewItem action2 = _toolBarMenuPool.NewActionViewItem();
				action2.Name = key;
				action2.ActionReference.SetByObject( action );
				this._toolBarsActionSubListItem.SubItems.Add( action2 );
			}
		}

		/// <summary>
		/// Change the visibility of the toolbar.
		/// </summary>
		/// <param name="sender">The ToggleStateAction.</param>
		/// <param name="e">Empty args.</param>
		private static void HandleStateChanged( object sender, EventArgs e)
		{
			ToggleStateAction action = sender as ToggleStateAction;
			if ( action != null )
			{
				string toolbarID = action.Name;
				ToolbarGUI bar = BarGUIManager.GetInstance().FindBar<ToolbarGUI>( toolbarID );
				// FindBar can return null when no bar with this name exists. Such an entry is
				// ignored.
				if( bar != null && bar.Visible != action.CurrentState )
				{
					bar.Visible = action.CurrentState; 
				}
			}
        }

		/// <summary>
        /// Create a desktop pool which is belonging to this API, containing a list
		/// of toolbars so that the user can show or hide them.
		/// </summary>
		private void CreateDesktopPool()
		{
			_toolBarMenuPool = DesktopObjectPool.NewDesktopObjectPool();
			_toolBarMenuPool.GUID = _toolBarMenuPoolGuid;

			AssemblyResourceDescription toolbarMenuResourceDescription =
				_toolBarMenuPool.NewAssemblyResourceDescription();
			toolbarMenuResourceDescription.Assembly =
				BarGUIManager.GetInstance().ResourceManager.ResourceAssemblyName.Name;
			toolbarMenuResourceDescription.BaseName =
				BarGUIManager.GetInstance().ResourceManager.BaseName;
			_toolBarMenuPool.ResourceDescriptions.Add( toolbarMenuResourceDescription );
			_toolBarMenuPool.DefaultResourceDescription.SetByObject( toolbarMenuResourceDescription );
			
			// create action group (host)
			ActionGroup toolbarsActionGroup = _toolBarMenuPool.NewActionGroup();
			toolbarsActionGroup.Name = "ToolBars";
			_toolBarMenuPool.ActionGroups.Add( toolbarsActionGroup );
			// The host group plugs into the global toolbars slot. The guest group below then fills
			// the slot item that the host group exposes.
			toolbarsActionGroup.ActionGroupSlotItemReference.SetByGUID( Callalor.DDP.DesktopServices.ToolbarManager.ToolbarManagerGUIDs.ToolbarsSlotGUID );

			// create action group item (host)
			ActionGroupSlotItem toolbarsSlotItem = _toolBarMenuPool.NewActionGroupSlotItem();
			toolbarsSlotItem.GUID = "{72961D6E-52FA-4e34-90F8-46747845D45D}";
			toolbarsSlotItem.IsCustomizable = true;
			toolbarsSlotItem.DisplayText.Token = "Toolbars";
            toolbarsActionGroup.SubItems.Add(toolbarsSlotItem);

			// create action group (guest)
			ActionGroup toolbarsGroup = _toolBarMenuPool.NewActionGroup();
			toolbarsGroup.Name = "ToolBars.Internal";
			_toolBarMenuPool.ActionGroups.Add( toolbarsGroup );
			toolbarsGroup.ActionGroupSlotItemReference.SetByObject( toolbarsSlotItem );

			// create sub list item (guest)
			ActionSubListItem toolbarsActionSubListItem = _toolBarMenuPool.NewActionSubListItem();
			toolbarsActionSubListItem.Name = "{D7A0ECF7-C807-4535-9073-0A089697A864}";
            toolbarsActionSubListItem.Text.Token = "Toolbars";
            toolbarsActionSubListItem.BeforeExpandChange += HandleBeforeExpandChange;
            toolbarsGroup.SubItems.Add(toolbarsActionSubListItem);
			_toolBarsActionSubListItem = toolbarsActionSubListItem;

            Callalor.DDP.DesktopServices.DesktopObjectPoolManager.IDesktopObjectPoolManager desktopObjectPoolManager =
				ServiceManager.GetInstance().
				QueryService(Callalor.DDP.DesktopServices.DesktopObjectPoolManager.DesktopObjectPoolManagerService.GUID)
				as Callalor.DDP.DesktopServices.DesktopObjectPoolManager.IDesktopObjectPoolManager;
            // The pool is registered only after it is fully built, so the manager never sees a
            // partial pool. The service lookup result is used without a null check.
            desktopObjectPoolManager.CreateDesktopObjectPool(_toolBarMenuPool);
        }

		/// <summary>
		/// Before expanding the toolbars menu update the subitems - is neccesary for Ribbon.
		/// </summary>
		/// <param name="sender">Sender of event.</param>
		/// <param name="args">Event arguments.</param>
		void HandleBeforeExpandChange(object sender, ExpandChangeEventArgs args)
		{
			// Texts are refreshed lazily when the menu expands, so titles that changed since the
			// last sync are shown.
			RefreshTexts();
		}

        #endregion
	}
	#endregion // Toolbar List
}
