using System;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.BarImplementation;
using Callalor.DDP.BarImplementation.APILayer;
using System.Drawing;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
    /// <summary>
    /// The HostControlActionGUI is a DotNetBar ButtonItem which will be hosted within ToolBars.
    /// It has different Constructors for initialisation, at the moment these constructors does not differ from each other.
    /// It refreshes itself on particulare update calls from the BarGuiManger (ItemsHaveChanged).
    /// It handles GUIEvents and fires them to the APIEvents.
    /// It can be customized by the user.
    /// </summary>
    internal class HostControlActionGUI : ButtonItem, IGuiItem, ICustomDataProvider
    {
        #region Private Member

        #region Action and ViewItem Event Connect
        /// <summary>
        /// This field holds a reference to that instance to which an internal event
        /// fire method is bound. Since we need to be able to disconnect before this
        /// instance changes, we need to hold that reference. 
        /// We can not just read it from _apiObject, since that field might have been changed
        /// already, when we want to disconnect.
        /// </summary>
        private HostControlAction _actionEventsConnected;
        /// <summary>
        /// This field holds a reference to that instance to which an internal event
        /// fire method is bound. Since we need to be able to disconnect before this
        /// instance changes, we need to hold that reference.
        /// We can not just read it from _actionViewItem, since that field might have been changed
        /// already, when we want to disconnect.
        /// </summary>
        private ActionViewItem _viewItemEventsConnected;

        #endregion
        #region Action and ViewItem 
        /// <summary>
        /// Link to the ActionViewItem.
        /// </summary>
        private ActionViewItemImpl _actionViewItem;
        /// <summary>
        /// Link to the ActionImpl.
        /// </summary>
        private HostControlActionImpl _apiObject;
        #endregion
        #region GUI Variables

        /// <summary>
        /// Link to the BarGUIManager.
        /// </summary>
        private BarGUIManager _barManager;
        /// <summary>
        /// Link to the StructuredItem.
        /// </summary>
        private StructuredItem _structuredItem;
        /// <summary>
        /// Holds all properties that are customizeable.
        /// </summary>
        private readonly ActionGUICustomData _customProperties = new ActionGUICustomData();
        #endregion
        #region Helper
        private IconHelper _iconHelper;
        private ItemStateHelper _itemStateHelper;
        #endregion
        #endregion

        /// <summary>
        /// In this var the customized item key status is saved.
        /// </summary>
        private string _customizedItemForAction = String.Empty;

        /// <summary>
        /// Creates a copy of this button item.
        /// </summary>
        /// <returns>A copy of this button item.</returns>
        public override BaseItem Copy()
        {
            // Only display data and the customization key are copied; the copy has no action, view
            // item or structured item until it is connected.
            HostControlActionGUI copy = new HostControlActionGUI(_barManager);
            copy.Text = Text;
            copy.Name = Name;
            copy.Image = Image;
            copy.Icon = Icon;
            copy.Tooltip = Tooltip;
            copy.Description = Description;
            copy._customizedItemForAction = _customizedItemForAction;

            return copy;
        }

        #region constructors

        /// <summary>
        /// Initializes a new instance of the HostControlActionGUI class.
        /// </summary>
        /// <param name="barManager">Instance of BarGUIManager.</param>
        public HostControlActionGUI(BarGUIManager barManager)
        {
            _barManager = barManager;
            // Button events are wired at construction, while action events are wired later in
            // ConnectToStructuredLayer.
            ConnectInternalEvents();
        }

        /// <summary>
        /// Initializes a new instance of the HostControlActionGUI class.
        /// </summary>
        /// <param name="barManager">Instance of BarGUIManager.</param>
        /// <param name="action">Instance of ActionImpl.</param>
        public HostControlActionGUI(BarGUIManager barManager, HostControlActionImpl action)
        {
            _barManager = barManager;
            // The key is taken from the action so the customized item can be matched to it through
            // IGuiItem.CustomizedItemForAction.
            _customizedItemForAction = ActionImplKeyGenerator.GetKeyForDesktopObject(action);

            // A temporary name is used until ConnectToStructuredLayer replaces it with the
            // structured item's key.
            Name = BarGUIManager.TEMP_ITEM_ID;
            _apiObject = action;
            // needed, because of error after event ondemand (WD updateText)
            UpdateText();
            UpdateIcon();
            // UT 416513
            // If the current .NET-localization language is not in the DSF, then the DSF localization is set to CultureInfo.InvariantCulture
            //-> if the category is "" the category node in the Tree of the Selection Dialog is not created on the fly
            Category = (_apiObject.ActionCategory.Reference != null ? _apiObject.ActionCategory.Reference.DisplayText.Text : ".");

            ConnectInternalEvents();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Connects to the ApiObject ActionEvents 
        /// Connects this object to the ActionViewItem
        /// </summary>
        private void ConnectEventHandlers()
        {
            // Disconnecting first keeps handlers from being attached twice when this is called
            // again.
            DisconnectEventHandlers();

            if (_apiObject != null)
            {
                _apiObject.VisibleChanged += HandleVisibleChanged;
                _apiObject.EnabledChanged += HandleEnabledChanged;
                _apiObject.Text.ResourceItemChanged += HandleTextChanged;
                _apiObject.Icon.ResourceItemChanged += HandleIconChanged;
                _apiObject.DisabledIcon.ResourceItemChanged += HandleIconChanged;
                _apiObject.IsCustomizableChanged += HandleIsCustomizableChanged;
                _apiObject.ToolTipText.ResourceItemChanged += HandleToolTipChanged;
                _apiObject.Description.ResourceItemChanged += HandleDescriptionChanged;
            }

            if (_actionViewItem != null)
            {
                _actionViewItem.BeginGroupChanged += HandleBeginGroupChanged;
                _actionViewItem.ActionViewStyleChanged += HandleActionViewStyleChanged;
            }

            //we need to remember the exact instances to which we bind, so that we can disconnect no matter whether
            //the fields have changed in the meantime
            _actionEventsConnected = _apiObject;
            _viewItemEventsConnected = _actionViewItem;
        }

        /// <summary>
        /// Connects the internal events of the buttonitem.
        /// </summary>
        private void ConnectInternalEvents()
        {
            // These subscriptions go to this item's own events and are never removed.
            PopupContainerLoad += OnPopupContainerLoad;
            ExpandChange += HandleExpandChanged;
            MouseDown += HandleMouseDown;
            MouseUp += HandleMouseUp;
            MouseEnter += HandleMouseEnter;
            MouseHover += HandleMouseHover;
            MouseLeave += HandleMouseLeave;
            MouseMove += HandleMouseMove;

            PopupContainerUnload += HandlePopupContainerUnload;
        }

        /// <summary>
        /// Disconnectes the internal, self defined eventhandlers.
        /// </summary>
        private void DisconnectEventHandlers()
        {
            // The stored instances are used instead of the current fields, which may already point
            // to other objects.
            if (_actionEventsConnected != null)
            {
                //use the field, not the property because the props might already have changed even though
                //we are still bound!
                _actionEventsConnected.VisibleChanged -= HandleVisibleChanged;
                _actionEventsConnected.EnabledChanged -= HandleEnabledChanged;
                _actionEventsConnected.IsCustomizableChanged -= HandleIsCustomizableChanged;
                _actionEventsConnected.Text.ResourceItemChanged -= HandleTextChanged;
                _actionEventsConnected.ToolTipText.ResourceItemChanged -= HandleToolTipChanged;
                _actionEventsConnected.Icon.ResourceItemChanged -= HandleIconChanged;
                _actionEventsConnected.DisabledIcon.ResourceItemChanged -= HandleIconChanged;
                _actionEventsConnected.Description.ResourceItemChanged -= HandleDescriptionChanged;
            }

            if (_viewItemEventsConnected != null)
            {
                _viewItemEventsConnected.BeginGroupChanged -= HandleBeginGroupChanged;
                _viewItemEventsConnected.ActionViewStyleChanged -= HandleActionViewStyleChanged;
            }

            //after disconnecting we reset the variables to the default state
            _actionEventsConnected = null;
            _viewItemEventsConnected = null;
        }

        private void HandleActionViewStyleChanged(object sender, EventArgs e)
        {
            UpdateButtonStyle();
        }

        private void HandleBeginGroupChanged(object sender, EventArgs e)
        {
            UpdateBeginGroup(true);
        }

        private void HandleDescriptionChanged(ResourceItem sender, EventArgs args)
        {
            UpdateText();
        }

        private void HandleEnabledChanged(object sender, EventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            // The icon is refreshed only on a real change, since the enabled state decides whether
            // the normal or disabled icon is shown.
            if (Enabled != _apiObject.Enabled)
            {
                Enabled = _apiObject.Enabled;
                UpdateIcon();
            }
        }

        private void HandleExpandChanged(object sender, EventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireExpandChangedEvent(Expanded);
        }

        private void HandleIconChanged(ResourceItem sender, EventArgs args)
        {
            UpdateIcon();
        }

        private static void HandleIsCustomizableChanged(object sender, EventArgs e)
        {
            //GUI Configurator - not implemented in 45 HOTFIX-1
        }

        private void HandleMouseDown(object sender, MouseEventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireMouseDownEvent(e);
        }

        private void HandleMouseEnter(object sender, EventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireMouseEnterEvent();
        }

        private void HandleMouseHover(object sender, EventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireMouseHoverEvent();
        }

        private void HandleMouseLeave(object sender, EventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireMouseLeaveEvent();
        }

        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireMouseMoveEvent(e);
        }

        private void HandleMouseUp(object sender, MouseEventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireMouseUpEvent(e);
        }

        private void HandlePopupContainerUnload(object sender, EventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            // The action is told the hosted control is gone before a replacement is created.
            _apiObject.FireControlDestroyedEvent();

            //another instance must be created in order to trigger the control being released when
            //the popup was unloaded
            if (_apiObject.ControlDescription.Reference != null)
            {
                _apiObject.ControlDescription.Reference.CreateControl();
            }
        }

        private void HandleTextChanged(ResourceItem sender, EventArgs args)
        {
            UpdateText();
        }

        private void HandleToolTipChanged(ResourceItem sender, EventArgs args)
        {
            UpdateText();
        }

        private void HandleVisibleChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
        }

        byte[] ICustomDataProvider.GetCustomData()
        {
            // Null means there is nothing customized to store.
            return _customProperties.HasCustomizations ? _customProperties.CreateByteArray() : null;
        }

        /// <summary>
        /// Connects this instance to the StructuredItem.
        /// Sets the given structured item, so that the referenced action impl is connected and customizations are applied.
        /// Imports the related custom data of the structured item into the internal property object.
        /// </summary>
        /// <param name="item">The StructuredItem.</param>
        void IGuiItem.ConnectToStructuredLayer(StructuredItem item)
        {
            // The same view item and action are already connected; only the structured item
            // instance may differ.
            if (_actionViewItem != null && _actionViewItem == item.GroupItem && _apiObject != null && _apiObject == item.GetReferencedAction<HostControlActionImpl>())
            {
                // we already have it,
                //check if it is the same instance we already know, if it is, then
                //do nothing. if it is another instance, then assign it and unregister 
                //the old one
                if (_structuredItem != item)
                {
                    // check if anything changed
                    bool customizedPropertiesChanged = _customProperties.HasCustomizations;

                    // The old structured item must stop asking this instance for custom data
                    // before the new one is registered.
                    _structuredItem.RegisterCustomDataProvider(null);

                    _structuredItem = item;
                    _structuredItem.RegisterCustomDataProvider(this);
                    _customProperties.GetInfoFromByteArray(_structuredItem.CustomData);

                    customizedPropertiesChanged |= _customProperties.HasCustomizations;
                    if (customizedPropertiesChanged)
                    {
                        UpdateCustomizableProperties();
                    }
                }
                // Handlers stay bound, because the action and view item are unchanged.
                return;
            }

            _structuredItem = item;
            _apiObject = item.GetReferencedAction<HostControlActionImpl>();
            _actionViewItem = item.GroupItem as ActionViewItemImpl;

            //use the unique key from the structured item
            Name = _structuredItem.Key;

            _barManager.RegisterItem(this);

            _structuredItem.RegisterCustomDataProvider(this);
            // Custom data is imported before UpdateProperties so that customized text, group and
            // style win over the action's defaults.
            _customProperties.GetInfoFromByteArray(_structuredItem.CustomData);

            UpdateProperties();
            // Handlers are wired last so no change events arrive while properties are still being
            // applied.
            ConnectEventHandlers();
        }

        /// <summary>
        /// Called to signal that the Bar has been switched to Customization Mode.
        /// Implements IGuiItem.OnEnterCustomize
        /// </summary>
        void IGuiItem.OnEnterCustomize()
        {
            // In customize mode visibility is set by GUIHelper instead of by the action state.
            GUIHelper.SetCustomizeVisibility(this);
        }

        /// <summary>
        /// Called to signal that the Bar is switching back to normal in-use-Mode.
        /// Implements IGuiItem.OnExitCustomize
        /// </summary>
        void IGuiItem.OnExitCustomize()
        {
            // Leaving customize mode brings back the visibility and enabled state taken from the
            // action.
            UpdateVisibility();
            UpdateEnabledState();
        }

        /// <summary>
        /// Releases the references to the stuctured layer.
        /// </summary>
        void IGuiItem.ReleaseRefs()
        {
            // Handlers are removed before the fields are cleared, since disconnecting relies on
            // the separately stored instances.
            DisconnectEventHandlers();

            _structuredItem = null;
            _apiObject = null;
            _actionViewItem = null; // - may be null, but will be still assigned if previously not null
            // Unregistering needs _barManager, so it must run before the field is cleared.
            _barManager.UnregisterItem(this);
            _barManager = null;
        }

        /// <summary>
        /// Resets the customizable stuff to its default.
        /// </summary>
        void IGuiItem.ResetCustomData()
        {
            // to be safe
            if (_customProperties != null)
            {
                // Custom values are reset first so the following updates take the action and view
                // item values instead.
                _customProperties.ResetBeginGroup();
                _customProperties.ResetButtonStyle();
                _customProperties.ResetText();
            }
            UpdateBeginGroup(true);
            UpdateButtonStyle();
            UpdateText();
        }

        /// <summary>
        /// Handles the popup container load event.
        /// Creates container for the hosted content
        /// </summary>
        private void OnPopupContainerLoad(object sender, EventArgs e)
        {
            // Nothing is hosted when the action has no control description; the popup stays empty.
            HostedControlDescription description = _apiObject.ControlDescription.Reference;
            if (description == null)
            {
                return;
            }
            PopupContainerControl popupContainer = PopupContainerControl;
            System.Windows.Forms.Control hostedControl = description.CreateControl();
            // The action is told the control exists before it is added to the container and sized.
            _apiObject.FireControlCreatedEvent();

            // set font in order to be consistent to other desktop clients
            popupContainer.Font = hostedControl.Font;

            // Navigation happens after the control is added to the container.
            popupContainer.Controls.Add(hostedControl);
            //check for HostedURIDescription and call the Browser-Specific Navigate method
            if (description.GetType().IsSubclassOf(typeof(HostedURIDescription)))
            {
                ((DFLHostedURIDescription)description).Navigate();
            }            

            // size the container and create the hosted control
            hostedControl.Location = popupContainer.ClientRectangle.Location;
            // set minimum size of popupContainer and hostedControl according to the current resolution
            Size size = hostedControl.Size;
            // The width is at least the button width and the default width; example: a 40-wide
            // control on a 90-wide button becomes 90 wide.
            size.Width = Math.Max(m_Rect.Width, Math.Max(_defaultSize.Width, size.Width));
            size.Height = Math.Max(m_Rect.Height, Math.Max(_defaultSize.Height, size.Height));
            hostedControl.Size = size;          
            // The container's client area gets the same size as the control, so the control fills
            // it.
            popupContainer.ClientSize = size;

            //now that the control is loaded and visible the user has a chance to set the height and width properties.
            _apiObject.FireControlVisibleEvent();
        }

        private void UpdateBeginGroup(bool informParent)
        {
            // A user-customized group line wins over the view item's setting.
            if (_customProperties.BeginGroupChanged)
            {
                BeginGroup = _customProperties.BeginGroup;
            }
            else if (_actionViewItem != null)
            {
                BeginGroup = _actionViewItem.BeginGroup;
            }
            // A change in BeginGroup can move the group line borrowed from a separator, so
            // siblings are refreshed when asked.
            if (informParent)
            {
                GUISeparatorHelper.RefreshSeparators(this);
            }
        }

        private void UpdateButtonStyle()
        {
            // A user-customized style wins over the style taken from the view item.
            if (_customProperties.ButtonStyleChanged)
            {
                ButtonStyle = _customProperties.ButtonStyle;
            }
            else if (_actionViewItem != null)
            {
                ButtonStyle = GUIHelper.GetButtonStyle(_actionViewItem.ActionViewStyle);
            }
        }

        private void UpdateEnabledState()
        {
            // The helper is created on first use; UpdateVisibility shares the same instance.
            if (_itemStateHelper == null)
            {
                _itemStateHelper = new ItemStateHelper(this);
            }
            _itemStateHelper.RefreshItemState();
            // The icon depends on the enabled state, so it is refreshed after the state.
            UpdateIcon();
        }

        private void UpdateIcon()
        {
            if(_iconHelper == null)
            {
                _iconHelper = new IconHelper(this);
            }
            _iconHelper.Refresh();
        }

        /// <summary>
        /// Updates the items properties in regard to the current Action.
        /// </summary>
        private void UpdateProperties()
        {
            // The container popup type is what makes the PopupContainerLoad and
            // PopupContainerUnload events fire.
            PopupType = ePopupType.Container;

            UpdateText();
            // Siblings are not refreshed here; the single refresh runs at the end of this method.
            UpdateBeginGroup(false);
            UpdateButtonStyle();
            UpdateIcon();
            UpdateEnabledState();
            UpdateVisibility();

            // action customization Feature: Customizable-Flag
            CanCustomize = _apiObject.IsCustomizable;

            GUISeparatorHelper.RefreshSeparators(this);
        }

        private void UpdateCustomizableProperties()
        {
            UpdateBeginGroup(true);
            UpdateButtonStyle();
            UpdateText();
        }

        private void UpdateText()
        {
            // Customized text wins over the action text; the description and tooltip always come
            // from the action.
            Text = _customProperties.TextChanged ? _customProperties.Text : _apiObject.Text.Text;
            Description = _apiObject.Description.Text;
            // Ampersands are removed from the tooltip.
            Tooltip = GUIHelper.StripAmpersands(_apiObject.ToolTipText.Text);
        }

        private void UpdateVisibility()
        {
            if (_itemStateHelper == null)
            {
                _itemStateHelper = new ItemStateHelper(this);
            }
            _itemStateHelper.RefreshItemState();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns the customised item text.
        /// </summary>
        /// <returns>Always null.</returns>
        protected static string GetCustomisedItemText()
        {
            // different keyvalue for each language - this is done in the StructuredLayer - see DefaultGUIModelBuilder.cs
            return null;
        }

        /// <summary>
        /// Overrides the default OnClick Method.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            // The click is passed on to the action only once a structured item is connected.
            if (!IsConnected)
            {
                return;
            }

            _apiObject.FireClickEvent();
        }

        /// <summary>
        /// Raised when the expanded state changes.
        /// We override it here to collapse the buttonitem if we leave customize mode.
        /// </summary>
        protected override void OnExpandChange()
        {
            // Keeps the popup from opening while the bar is in customize mode.
            if (_barManager != null && _barManager.IsCustomizing && Expanded)
            {
                Expanded = false;
            }
            base.OnExpandChange();
        }

        protected override void OnTextChanged()
        {
            base.OnTextChanged();

            // Before an action is connected, text changes, such as the temporary text, are not
            // recorded as customizations.
            if (_apiObject == null || _apiObject.Text == null)
            {
                return;
            }

            // The bar manager and the action's text are passed along so the new text can be
            // compared with the default.
            _customProperties.UpdateCustomizedText(_barManager, _apiObject.Text.Text, this.Text);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether to begin a new group.
        /// </summary>
        public override bool BeginGroup
        {
            get
            {
                return base.BeginGroup;
            }
            set
            {
                // Only changes made while customizing are recorded; changes made by code are not
                // saved as user data.
                base.BeginGroup = value;
                if (_barManager != null && _barManager.IsCustomizing)
                {
                    _customProperties.SetBeginGroup(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Button Style of the BaseItem.
        /// </summary>
        public override eButtonStyle ButtonStyle
        {
            get
            {
                return base.ButtonStyle;

            }
            set
            {
                base.ButtonStyle = value;
                // As with BeginGroup, only style changes made while customizing are saved.
                if (_barManager != null && _barManager.IsCustomizing)
                {
                    _customProperties.SetButtonStyle(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the customized item for action.
        /// </summary>
        string IGuiItem.CustomizedItemForAction
        {
            get { return _customizedItemForAction; }
        }

        /// <summary>
        /// Gets the structured item of this guiitem.
        /// </summary>
        StructuredItem IGuiItem.GroupItem
        {
            get { return _structuredItem; }
        }

        /// <summary>
        /// Gets the IGuiParent.
        /// </summary>
        IGuiParent IGuiItem.Parent
        {
            get
            {
                // Items on a bar report the bar control as their parent, matching the lookup in
                // GUISeparatorHelper.
                if (Parent == null)
                {
                    return null;
                }
                else if (IsOnBar)
                {
                    return Parent.ContainerControl as IGuiParent;
                }
                else
                {
                    return Parent as IGuiParent;
                }
            }
        }

        /// <summary>
        /// Returns, whether this instance is connected to an ApiObject (ActionImpl).
        /// </summary>
        private bool IsConnected
        {
            get
            {
                // Connected means a structured item has been assigned; ReleaseRefs clears it
                // again.
                return _structuredItem != null;
            }
        }

        #endregion

        /// <summary>
        /// Own given default size.
        /// </summary>
        private static Size _defaultSize = new Size(64, 64);
    }
}
