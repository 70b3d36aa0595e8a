/*
 * Shows one command action as a DotNetBar button and keeps the button in sync with that action.
 * ConnectToStructuredLayer binds the button to a structured item, loads the stored user
 * customizations, refreshes every displayed property and subscribes to change events of the action
 * and its view item. Each of those events then re-runs one Update method. Mouse input is forwarded
 * to the action while one is attached, and clicks run the command while connected. Begin-group,
 * button-style and text changes made during customizing are kept in _customProperties, override
 * the action's own values and are returned as custom data; ReleaseRefs undoes the connection.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;

using DevComponents.DotNetBar;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	internal class CommandActionGUI : ButtonItem, IGuiItem, ICustomDataProvider
	{
		/// <summary>
		/// Key of the action this button was created for; Copy copies it and ReleaseRefs clears it.
		/// </summary>
		private string _customizedItemForAction = string.Empty;
		/// <summary>
		/// User customizations; in the Update methods their values take precedence over those of
		/// the action and view item.
		/// </summary>
		private readonly ActionGUICustomData _customProperties = new ActionGUICustomData();

		private BarGUIManager _barManager;
		private StructuredItem _structuredItem;
		private Callalor.DDP.BarImplementation.APILayer.CommandActionImpl _apiObject;
		private ActionViewItemImpl _actionViewItem;
		/// <summary>
		/// The objects the handlers were actually attached to, so DisconnectEventHandlers detaches
		/// from those same objects even after _apiObject or _actionViewItem has changed.
		/// </summary>
		private CommandAction _actionEventsConnected;
		private ActionViewItem _viewItemEventsConnected;
		private IconHelper _iconHelper;
		private ItemStateHelper _itemStateHelper;

		public CommandActionGUI( BarGUIManager barManager, CommandActionImpl action )
		{
			_barManager = barManager;
			_customizedItemForAction = Callalor.DDP.BarImplementation.ActionImplKeyGenerator.GetKeyForDesktopObject( action );

			// Temporary name, replaced by the structured item's key in ConnectToStructuredLayer.
			this.Name = BarGUIManager.TEMP_ITEM_ID;
			_apiObject = action;
			UpdateText();
			UpdateIcon();
			// Uses "." as the category when the action has no category reference.
			this.Category = (action.ActionCategory.Reference != null ) ? action.ActionCategory.Reference.DisplayText.Text : ".";
		}

		public CommandActionGUI( BarGUIManager barManager )
		{
			_barManager = barManager;
		}

		public override BaseItem Copy()
		{
			// The copy gets only the display properties and the action key, with no action or
			// structured item, so it forwards no mouse events and ignores clicks.
			CommandActionGUI newItem = new CommandActionGUI( _barManager );
			newItem.Text = this.Text;
			newItem.Icon = this.Icon;
			newItem.Image = this.Image;
			newItem.Name = this.Name;
			newItem.Tooltip = this.Tooltip;
			newItem.Description = this.Description;
			newItem._customizedItemForAction = _customizedItemForAction;
			return newItem;
		}

		public override void InternalMouseDown( MouseEventArgs objArg )
		{
			// Base handling runs first, then the event is raised on the action if one is attached;
			// the other mouse overrides follow the same pattern.
			base.InternalMouseDown( objArg );
			if( this._apiObject != null )
			{
				this._apiObject.FireMouseDownEvent( objArg );
			}
		}

		public override void InternalMouseEnter()
		{
			base.InternalMouseEnter();
			if( this._apiObject != null )
			{
				this._apiObject.FireMouseEnterEvent();
			}
		}

		public override void InternalMouseHover()
		{
			base.InternalMouseHover();
			if( _apiObject != null )
			{
				_apiObject.FireMouseHoverEvent();
			}
		}

		public override void InternalMouseLeave()
		{
			base.InternalMouseLeave();
			if( this._apiObject != null )
			{
				this._apiObject.FireMouseLeaveEvent();
			}
		}

		public override void InternalMouseMove( MouseEventArgs objArg )
		{
			base.InternalMouseMove( objArg );
			if( this._apiObject != null )
			{
				this._apiObject.FireMouseMoveEvent( objArg );
			}
		}

		public override void InternalMouseUp( MouseEventArgs objArg )
		{
			base.InternalMouseUp( objArg );
			if( this._apiObject != null )
			{
				this._apiObject.FireMouseUpEvent( objArg );
			}
		}

		public override void ShowToolTip()
		{
			// Tooltips appear only for buttons placed directly on a bar, not for those inside
			// popup menus.
			if( this.IsOnBar )
			{
				base.ShowToolTip();
			}
		}

		public override bool BeginGroup
		{
			get
			{
				return base.BeginGroup;
			}
			set
			{
				base.BeginGroup = value;
				// Only values set while the manager is customizing are stored as customizations;
				// UpdateBeginGroup writes base.BeginGroup directly, so its changes are not
				// recorded.
				if( _barManager != null && _barManager.IsCustomizing )
				{
					this._customProperties.SetBeginGroup( value );
				}
			}
		}

		public override eButtonStyle ButtonStyle
		{
			get
			{
				return base.ButtonStyle;
			}
			set
			{
				base.ButtonStyle = value;
				// As with BeginGroup, a style is recorded only when it is set during customizing.
				if( _barManager != null && _barManager.IsCustomizing )
				{
					this._customProperties.SetButtonStyle( value );
				}
			}
		}

		private bool IsConnected
		{
			get { return _structuredItem != null; }
		}

		protected override void OnClick()
		{
			base.OnClick();
			// Without a structured item, neither the command nor the click event runs;
			// ExecuteCommand runs before FireClickEvent.
			if( !IsConnected )
			{
				return;
			}
			this._apiObject.ExecuteCommand();
			this._apiObject.FireClickEvent();
		}

		protected override void OnExpandChange()
		{
			// Any expansion is undone at once, so the button never stays expanded.
			if( Expanded )
			{
				Expanded = false;
			}
			base.OnExpandChange();
		}

		protected override void OnTextChanged()
		{
			base.OnTextChanged();
			// Passes the manager, the action's own text and the displayed text to
			// _customProperties so it can update the customized caption.
			if( _apiObject == null || _apiObject.Text == null )
			{
				return;
			}
			this._customProperties.UpdateCustomizedText( _barManager, _apiObject.Text.Text, this.Text );
		}

		private void ConnectEventHandlers()
		{
			// Detaching first means a repeated call cannot subscribe the handlers twice.
			DisconnectEventHandlers();
			if( _apiObject != null )
			{
				_apiObject.Text.ResourceItemChanged += new Callalor.DDP.DesktopObjects.Resources.ResourceItemChangedEventHandler( this.HandleTextChanged );
				_apiObject.ToolTipText.ResourceItemChanged += new Callalor.DDP.DesktopObjects.Resources.ResourceItemChangedEventHandler( this.HandleTextChanged );
				_apiObject.Description.ResourceItemChanged += new Callalor.DDP.DesktopObjects.Resources.ResourceItemChangedEventHandler( this.HandleTextChanged );
				_apiObject.Icon.ResourceItemChanged += new Callalor.DDP.DesktopObjects.Resources.ResourceItemChangedEventHandler( this.HandleIconChanged );
				_apiObject.DisabledIcon.ResourceItemChanged += new Callalor.DDP.DesktopObjects.Resources.ResourceItemChangedEventHandler( this.HandleIconChanged );
				_apiObject.EnabledChanged += new EventHandler( this.HandleEnabledChanged );
				_apiObject.VisibleChanged += new EventHandler( this.HandleVisibleChanged );
				_apiObject.Key.KeyChanged += new EventHandler( this.HandleKeyChanged );
			}
			if( _actionViewItem != null )
			{
				_actionViewItem.BeginGroupChanged += new EventHandler( HandleBeginGroupChanged );
				_actionViewItem.ActionViewStyleChanged += new EventHandler( HandleActionViewStyleChanged );
			}
			// Stored even when null, so a later disconnect touches only the objects that were
			// subscribed.
			_actionEventsConnected = _apiObject;
			_viewItemEventsConnected = _actionViewItem;
		}

		private void DisconnectEventHandlers()
		{
			if( _actionEventsConnected != null )
			{
				_actionEventsConnected.Text.ResourceItemChanged -= new                                                                                                   Callalor.DDP.DesktopObjects.Resources.ResourceItemChangedEventHandler( this.HandleTextChanged );
				_actionEventsConnected.ToolTipText.ResourceItemChanged -= new                                                                                                   Callalor.DDP.DesktopObjects.Resources.ResourceItemChangedEventHandler( this.HandleTextChanged );
				_actionEventsConnected.Description.ResourceItemChanged -= new                                                                                                   Callalor.DDP.DesktopObjects.Resources.ResourceItemChangedEventHandler( this.HandleTextChanged );
				_actionEventsConnected.Icon.ResourceItemChanged -= new                                                                                                   Callalor.DDP.DesktopObjects.Resources.ResourceItemChangedEventHandler( this.HandleIconChanged );
				_actionEventsConnected.DisabledIcon.ResourceItemChanged -= new                                                                                                   Callalor.DDP.DesktopObjects.Resources.ResourceItemChangedEventHandler( this.HandleIconChanged );
				_actionEventsConnected.EnabledChanged -= new EventHandler( this.HandleEnabledChanged );
				_actionEventsConnected.VisibleChanged -= new EventHandler( this.HandleVisibleChanged );
				_actionEventsConnected.Key.KeyChanged -= new EventHandler( this.HandleKeyChanged );
				_actionEventsConnected = null;
			}
			if( _viewItemEventsConnected != null )
			{
				_viewItemEventsConnected.BeginGroupChanged -= new EventHandler( HandleBeginGroupChanged );
				_viewItemEventsConnected.ActionViewStyleChanged -= new EventHandler( HandleActionViewStyleChanged );
				_viewItemEventsConnected = null;
			}
		}

		private void HandleActionViewStyleChanged( object sender, EventArgs e )
		{
			UpdateButtonStyle();
		}

		private void HandleBeginGroupChanged( object sender, EventArgs e )
		{
			UpdateBeginGroup( true );
		}

		private void HandleEnabledChanged( object sender, EventArgs e )
		{
			UpdateEnabledState();
		}

		private void HandleIconChanged( ResourceItem sender, EventArgs args )
		{
			UpdateIcon();
		}

		private void HandleKeyChanged( object sender, EventArgs e )
		{
			UpdateShortcut();
		}

		private void HandleTextChanged( ResourceItem sender, EventArgs args )
		{
			UpdateText();
		}

		private void HandleVisibleChanged( object sender, EventArgs e )
		{
			UpdateVisibility();
		}

		private void UpdateBeginGroup( bool informParent )
		{
			// Precedence: the customized value first, then the view item's value; with neither,
			// the current value stays.
			if( _customProperties.BeginGroupChanged )
			{
				base.BeginGroup = _customProperties.BeginGroup;
			}
			else if( _actionViewItem != null )
			{
				base.BeginGroup = _actionViewItem.BeginGroup;
			}
			// Separators are refreshed only on request; UpdateProperties passes false and
			// refreshes them once itself at the end.
			if( informParent )
			{
				GUISeparatorHelper.RefreshSeparators( this );
			}
		}

		private void UpdateButtonStyle()
		{
			if( _customProperties.ButtonStyleChanged )
			{
				base.ButtonStyle = _customProperties.ButtonStyle;
			}
			else
			{
				if( _actionViewItem != null )
				{
					base.ButtonStyle = GUIHelper.GetButtonStyle( _actionViewItem.ActionViewStyle );
				}
			}
		}

		/// <summary>
		/// Refreshes the state through an ItemStateHelper created on first use, then the icon,
		/// since the action has separate Icon and DisabledIcon resources.
		/// </summary>
		private void UpdateEnabledState()
		{
			if( _itemStateHelper == null )
			{
				_itemStateHelper = new ItemStateHelper( this );
			}
			this._itemStateHelper.RefreshItemState();
			this.UpdateIcon();
		}

		private void UpdateIcon()
		{
			if( this._iconHelper == null )
			{
				this._iconHelper = new IconHelper( this );
			}
			this._iconHelper.Refresh();
		}

		/// <summary>
		/// Full refresh after connecting; begin group runs without refreshing separators, which are
		/// refreshed once at the end.
		/// </summary>
		private void UpdateProperties()
		{
			UpdateButtonStyle();
			UpdateText();
			UpdateIcon();
			UpdateShortcut();
			UpdateVisibility();
			UpdateEnabledState();
			UpdateBeginGroup( false );
			GUISeparatorHelper.RefreshSeparators( this );
		}

		/// <summary>
		/// Refreshes only the properties a user can customize.
		/// </summary>
		private void UpdateCustomizableProperties()
		{
			UpdateBeginGroup( true );
			UpdateButtonStyle();
			UpdateText();
		}

		private void UpdateShortcut()
		{
			((CollectionBase)this.Shortcuts).Clear();
			if( _apiObject.Key.Key != Keys.None )
			{
				this.Shortcuts.Add( _apiObject.Key.Key );
			}
		}

		private void UpdateText()
		{
			// A customized caption wins over the action's text; tooltip and description always
			// come from the action, with ampersands removed from the tooltip.
			this.Text = (_customProperties.TextChanged)
							? _customProperties.Text
							: _apiObject.Text.Text;
			this.Tooltip = GUIHelper.StripAmpersands( this._apiObject.ToolTipText.Text );
			this.Description = this._apiObject.Description.Text;
		}

		private void UpdateVisibility()
		{
			if( _itemStateHelper == null )
			{
				_itemStateHelper = new ItemStateHelper( this );
			}
			_itemStateHelper.RefreshItemState();
		}

		string IGuiItem.CustomizedItemForAction
		{
			get { return _customizedItemForAction; }
		}

		StructuredItem IGuiItem.GroupItem
		{
			get { return _structuredItem; }
		}

		IGuiParent IGuiItem.Parent
		{
			get
			{
				if( this.Parent == null )
				{
					return null;
				}
				// On a bar, the parent is the bar control; inside a menu, it is the parent item.
				// Either yields null if it does not implement IGuiParent.
				if( IsOnBar )
				{
					return this.Parent.ContainerControl as IGuiParent;
				}
				else
				{
					return this.Parent as IGuiParent;
				}
			}
		}

		void IGuiItem.ConnectToStructuredLayer( StructuredItem item )
		{
			// Fast path for the same view item and the same action, where only the structured item
			// differs: the custom-data provider registration moves from the old item to the new
			// one, and the new item's data is loaded.
			if ( _actionViewItem != null && _actionViewItem == item.GroupItem && _apiObject != null && _apiObject == item.GetReferencedAction< CommandActionImpl >() ) 
			{
				if ( _structuredItem != item )
				{
					bool hadCustomizations = _customProperties.HasCustomizations;

					_structuredItem.RegisterCustomDataProvider( null );
					
					_structuredItem = item;
					_structuredItem.RegisterCustomDataProvider( this );
					_customProperties.GetInfoFromByteArray( _structuredItem.CustomData );
					
					// Refreshes the customizable properties if either the old or the new data had
					// customizations, so old customized values are replaced as well.
					hadCustomizations = (hadCustomizations) ? hadCustomizations : _customProperties.HasCustomizations;

					if ( hadCustomizations )
					{
						UpdateCustomizableProperties();
					}
				}

				return;
				
			}

			// Full connect: take the action, view item and key from the structured item, register
			// with the manager, and load customizations before UpdateProperties reads them;
			// handlers are attached last.
			_structuredItem = item;
			_apiObject = item.GetReferencedAction< CommandActionImpl >();
			_actionViewItem = item.GroupItem as ActionViewItemImpl;
			this.Name = _structuredItem.Key;
			this._barManager.RegisterItem( this );
			
			_structuredItem.RegisterCustomDataProvider( this );
			_customProperties.GetInfoFromByteArray( _structuredItem.CustomData );

			UpdateProperties();
			ConnectEventHandlers();
		}

		void IGuiItem.OnEnterCustomize()
		{
			GUIHelper.SetCustomizeVisibility( this );
		}

		void IGuiItem.OnExitCustomize()
		{
			UpdateVisibility();
			UpdateEnabledState();
		}

		void IGuiItem.ReleaseRefs()
		{
			// Handlers are detached before the references they depend on are cleared, and the
			// manager is told before its reference is dropped.
			DisconnectEventHandlers();
			this._structuredItem = null;
			this._apiObject = null;
			this._actionViewItem = null;
			this._customizedItemForAction = null;
			_barManager.UnregisterItem( this );
			this._barManager = null;
		}

		/// <summary>
		/// Resets all customized data in this GUI item and updates over all
		/// properties if needed.
		/// </summary>
		void IGuiItem.ResetCustomData()
		{			
			// Clears every customization and reapplies the action's values to the customizable
			// properties.
			if (_customProperties != null)
			{
				_customProperties.ResetAll();
			}
			UpdateBeginGroup( true );
			UpdateButtonStyle();
			UpdateText();
		}

		byte[] ICustomDataProvider.GetCustomData()
		{
			// Returns null when nothing is customized.
			return (!_customProperties.HasCustomizations) ? null : _customProperties.CreateByteArray();
		}
	}
}
