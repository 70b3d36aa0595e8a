using System;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using DevComponents.DotNetBar;

using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopObjects.Actions;

using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	#region Class BarGUI

	/// <summary>
	/// Base class for GUI bars.
	/// </summary>
	internal class BarGUI : DevComponents.DotNetBar.Bar, ICustomDataProvider, IGuiParent, IGuiContainer
	{
		StructuredItemParent IGuiParent.GroupItemParent { get { return this._item; } }
		
		/// <summary>
		/// Ref to the bar manager.
		/// </summary>
		protected BarGUIManager	_barManager;

		/// <summary>
		/// Ref to our custom action.
		/// This one is aggregated only to hold custom data.
		/// </summary>
		protected StructuredActionContainer _item;

		/// <summary>
		/// Ref the action container, shared from the item.
		/// </summary>
		protected DesktopObjects.Actions.ActionContainer _actionContainer;

		/// <summary>
		/// Info about the position of the bar of the last layout change
		/// </summary>
		protected BarLayoutInfo _layoutInfo;

		/// <summary>
		/// Ref the desktop frame manager service.
		/// </summary>
		private DesktopFoundationLayer.DesktopFrameManagerImplementation.DFLDesktopFrameManager _desktopFrameManager;

		/// <summary>
		/// The bars dock line after the last layout change
		/// </summary>
		private int _dockLineAfterLastRestore = -1;

		/// <summary>
		/// Ctor.
		/// </summary>
		public BarGUI()
		{
			// Create layout info class
			this._layoutInfo = new BarLayoutInfo(this);

            // Customizing is enabled only when the layout manager service is present; otherwise
            // the bar's default CanCustomize stays.
            IDesktopLayoutManager lm = ServiceManager.GetInstance().QueryService(DesktopLayoutManagerService.GUID) as IDesktopLayoutManager;
            if (lm != null)
            {
                this.CanCustomize = lm.EnableCustomizing;
            }

			// Obtain ref to desktop frame manager
			this.GetDesktopFrameManager();
		}

		/// <summary>
		/// Sets a ref to the bar manager.
		/// </summary>
		/// <param name="barManager">BarGUIManager.</param>
		public void SetBarManager(BarGUIManager barManager)
		{
			this._barManager = barManager;

            // Sets item wrapping to match the manager's current customize mode, so a bar created
            // during customization wraps straight away. A null manager counts as not customizing.
            if (this._barManager != null && this._barManager.IsCustomizing)
            {
                ((IGuiContainer)this).OnEnterCustomize();
            }
            else
            {
                ((IGuiContainer)this).OnExitCustomize();
            }
		}

		/// <summary>
		/// Ref to our custom action.
		/// </summary>
		public StructuredActionContainer StructuredActionContainer
		{
			get
			{
				return this._item;
			}
		}

		#region virtual methods
		/// <summary>
		/// Sets up event handlers.
		/// </summary>
		protected virtual void ConnectEventHandlers()
		{
            // Event handlers for toolbus item changes.
            this.Items.ItemAdded += new DevComponents.DotNetBar.ItemAdded(this.Items_ItemAdded);
            this.Items.ItemRemoved += new DevComponents.DotNetBar.ItemRemoved(this.Items_ItemRemoved);

			// Event handler for style change
			IDesktopFrameManager dfm = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			// Throws if the frame manager service is missing, since the query result is used
			// without a null check.
			dfm.Events.DesktopFrameStyleChanged += new DesktopFrameStyleChangedEventHandler(DesktopFrameStyleChanged);

			// Apply current style
			this.ApplyStyle();
		}

		/// <summary>
		/// Disconnects event handles.
		/// </summary>
		protected virtual void DisconnectEventHandlers()
		{
			// Removing a new delegate works because delegate equality compares target and method,
			// so this removes the handler added in ConnectEventHandlers.
			this.Items.ItemAdded -= new DevComponents.DotNetBar.ItemAdded(this.Items_ItemAdded);
			this.Items.ItemRemoved -= new DevComponents.DotNetBar.ItemRemoved(this.Items_ItemRemoved);

			// remove event handler for style change
			IDesktopFrameManager dfm = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			dfm.Events.DesktopFrameStyleChanged -= new DesktopFrameStyleChangedEventHandler(DesktopFrameStyleChanged);
		}

		/// <summary>
		/// Updates bar gui properties.
		/// </summary>
		protected virtual void UpdateProperties()
		{
		}
		#endregion

		/// <summary>
		/// Sets _desktopFrameManager if it is null.
		/// </summary>
		private void GetDesktopFrameManager()
		{
			if (this._desktopFrameManager == null)
			{
				this._desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as DesktopFoundationLayer.DesktopFrameManagerImplementation.DFLDesktopFrameManager;

				if (this._desktopFrameManager == null)
				{
					// The constructor fails if the frame manager service is missing or is not the
					// DFL implementation. ProcessUIEvents depends on this field being set.
					throw new System.NullReferenceException("The Desktop frame manager service is null.");
				}
			}
		}

		/// <summary>
		/// Is this toolbar a customized one (does not belong to actioncontainer)?
		/// </summary>
		internal bool IsCustomToolbar
		{ 
			get
			{ 
                if (this._item == null)
                {
                    return false;
                }
                // Custom toolbars are recognised only by their key starting with CustomToolbarID.
                return this._item.Key.StartsWith(StructuredActionContainer.CustomToolbarID);
			} 
		}

		/// <summary>
		/// Is this bar a tool window toolbar?
		/// </summary>
		internal bool IsToolwindowToolbar
		{
			get
			{
				if (_item == null || this._item.ActionContainer == null)
					return false;

				return (_item.ActionContainer is DesktopObjects.Actions.ToolWindowToolbar);
			}
		}

		/// <summary>
		/// Are we a DDP menu bar?
		/// </summary>
		internal bool IsMenubar
		{
			get
			{
				if (_item == null || this._item.ActionContainer == null)
					return false;

				return (_item.ActionContainer is DesktopObjects.Actions.Menubar);
			}
		}

		/// <summary>
		/// Connects this BarGui with the given structured action container.
		/// </summary>
		/// <param name="container">A structured action container</param>
		public void ConnectToStructuredLayer(StructuredActionContainer container)
		{
            // Is this called during the layout restoration?
            if (this._item != null && this._item.ActionContainer == container.ActionContainer)
            {
                // Only update the item if it is not the same anymore
                if (this._item != container)
                {
                    // The old item is unregistered before the swap, so it no longer calls back
                    // into this bar for custom data.
                    this._item.RegisterCustomDataProvider(null);
                    this._item = container;
                    this._item.RegisterCustomDataProvider(this); // refresh the zombie custom data provider
                }
                return;
            }

            // Switching to a different container: the old item and handlers are detached first, so
            // events are not delivered twice after ConnectEventHandlers runs again.
            if (this._item != null)
            {
                this._item.RegisterCustomDataProvider(null);
                this.DisconnectEventHandlers();
            }

			// Store ref
			this._item = container;
			
			// Update ref to api object
			this._actionContainer = this._item.ActionContainer;

			// Set gui name to action id
			this.Name = this._item.Key;
			
			// The bar must be in the manager's Bars collection before UpdateProperties or
			// CustomBar is set. This needs SetBarManager to have been called first, or _barManager
			// is null here.
			if (!this._barManager.Bars.Contains(this))
			{
				//Must be done before updating properties!
				this._barManager.Bars.Add(this);
			}
			// sets our properties
            if (!IsCustomToolbar)
            {
                this.UpdateProperties();
            }
            else
            {
                // Custom toolbars get no properties from an action container; they are only marked
                // as user-made bars.
                this.CustomBar = true;
            }

            this.ConnectEventHandlers();

			// Connect to custom data provider
			this._item.RegisterCustomDataProvider(this);
		}

		/// <summary>
		/// Syncronizes visibility.
		/// </summary>
		public virtual void SynchronizeVisibility()
		{
			// Menu bars do not pass on their visibility while menu bars are hidden globally, so
			// hiding them does not change the action group's state.
			if (this.IsMenubar && !Menubar.ShowMenuBars)
			{
				return;
			}

			// Propagate visibility property
			if (this._barManager != null)
			{
				this._barManager.OnSynchronizeBarVisibility(this, this.Visible);
			}
		}

		/// <summary>
		/// Updates item state.
		/// </summary>
		internal void UpdateItemState()
		{
			// For Mac-like menubar updates
			GUISeparatorHelper.RefreshSeparators(base.Items);

			// For item moves
			this.RecalcLayout();
		}

		#region style
		/// <summary>
		/// Changes the bar's appearance.
		/// </summary>
		private void ApplyStyle()
		{
			ActionGUIStyle currentStyle = GUIHelper.GetCurrentStyle();

			// Set style if it does not equal our current one
			if (this.Style != currentStyle.BarStyle)
				this.Style = currentStyle.BarStyle;

			// set status bar themes aware
			if (this.ThemeAware != currentStyle.ThemeAware)
				this.ThemeAware = currentStyle.ThemeAware;

			// Not for menu bars and not for toolwindow toolbars they should stay as they are
			if (!this.MenuBar && !this.IsToolwindowToolbar)
			{
				// update GrabHandle style
				if (this.GrabHandleStyle != currentStyle.GrabHandleStyle)
					this.GrabHandleStyle = currentStyle.GrabHandleStyle;
			}
		}

		/// <summary>
		/// Desktop frame enforced an appearance change through a ripple effect if you will.
		/// </summary>
		/// <param name="sender">Object sending this message.</param>
		/// <param name="args">Arguments passed to the event handler.</param>
		private void DesktopFrameStyleChanged(object sender, DesktopFrameStyleChangedEventArgs args)
		{
			// Apply the style
			this.ApplyStyle();
		}
		#endregion

		#region API_calls
		/// <summary>
		/// Sets API object
		/// </summary>
		/// <param name="visible">bool.</param>
		internal void SetAPIObjectVisibility(bool visible)
		{
			// Only Toolbar and Menubar containers carry visibility; any other container type is
			// left unchanged.
			if(typeof(DesktopObjects.Actions.Toolbar).IsInstanceOfType(_actionContainer))
			{
				((DesktopObjects.Actions.Toolbar)_actionContainer).Visible = visible; 
			}
			else if(typeof(DesktopObjects.Actions.Menubar).IsInstanceOfType(_actionContainer))
			{
				((DesktopObjects.Actions.Menubar)_actionContainer).Visible = visible; 
			}
		}
		#endregion

		/// <summary>
		/// Creats DotNetBar layout info 
		/// </summary>
		internal virtual BarLayoutInfo InitializeToolbarLayoutInfo()
        {
            // Saved custom data wins over everything else. Without it, a container-defined toolbar
            // takes its layout from the action container, and a custom toolbar takes its layout
            // from the bar's current state.
            if (this._item.CustomData != null)
            {
                this._layoutInfo.GetInfoFromByteArray(this._item.CustomData);
            }
            else if (!IsCustomToolbar)
            {
                this._layoutInfo.GetInfoFromActionContainer(this._actionContainer);
            }
            else
            {
				this._layoutInfo.GetInfoFromDotNetBar(this);
            }

            return this._layoutInfo;
		}

		/// <summary>
		/// Returns true if this bar should process window message events.
		/// </summary>
		protected bool ProcessUIEvents
		{
			get
			{
				// No events are handled during frame start-up, before the window handle exists, or
				// while the bar is not connected to an item and container.
				if (this._desktopFrameManager.FrameWindow.IsInStartUpSequence || !this.IsHandleCreated || this._item == null || this._actionContainer == null)
				{
					return false;
				}

				return true;
			}
		}


		#region EventHandlers
		/// <summary>
		/// Item removed event handler.
		/// </summary>
		/// <param name="item">BaseItem.</param>
		private void Items_ItemRemoved(DevComponents.DotNetBar.BaseItem item)
        {
            // refresh separators
            GUISeparatorHelper.RefreshSeparators(this.Items);
        }

		/// <summary>
		/// Item addition event handler.
		/// </summary>
		/// <param name="item">BaseItem.</param>
		private void Items_ItemAdded(DevComponents.DotNetBar.BaseItem item)
        {
            // refresh separators
            GUISeparatorHelper.RefreshSeparators(this.Items);
        }
		#endregion
        /// <summary>
        /// Retrieves custom data for this item.
        /// </summary>
        byte[] ICustomDataProvider.GetCustomData()
        {
			// Read before GetInfoFromDotNetBar, because that call overwrites RowIndex with the
			// value taken from the bar.
			int rowIndex = this._layoutInfo.RowIndex;

			// Update layout info
			this._layoutInfo.GetInfoFromDotNetBar(this);

			// Was there a layout change?
			if (this._dockLineAfterLastRestore == this.DockLine && rowIndex >= 0)
			{
				// Restore row index
				this._layoutInfo.RowIndex = rowIndex;
			}

			// Always save the custom text for custom toolbars
			// Because the structured layer does not notify us about text changes
			if (this.IsCustomToolbar)
			{
				// Custom toolbar titles are written on every save, because no text change is
				// reported to this bar.
				this._layoutInfo.SetCustomText(this.Text);
			}

            return this._layoutInfo.CreateByteArray();
        }

		/// <summary>
		/// Drops refs to objects held to prevent circular references.
		/// </summary>
		void IGuiContainer.ReleaseRefs()
		{
			// Unregister for events
			this.DisconnectEventHandlers();

			// Drop object refs to prevent memory leaks
			this._actionContainer = null;
			// Once this is cleared, custom data, InitializeToolbarLayoutInfo and
			// ConnectToStructuredLayer's reattach path must not run until a new container is
			// connected.
			this._item = null;
		}

		#region Customization

        void IGuiContainer.OnEnterCustomize()
        {
            // During customization, items wrap while docked, so dragged items stay reachable.
            // Wrapping is turned off again when customizing ends.
            this.WrapItemsDock = true;
        }

        void IGuiContainer.OnExitCustomize()
        {
            this.WrapItemsDock = false;
        }
		#endregion

		/// <summary>
		/// Stores the info from the last layout restoration to get the correct row index in GetInfoFromDotNetBar
		/// </summary>
		internal void OnLayoutDone()
		{
			// Must be called after layout restoration, because GetCustomData uses this value to
			// tell a restored position from a user move.
			this._dockLineAfterLastRestore = this.DockLine;
		}
	}

	#endregion
}
