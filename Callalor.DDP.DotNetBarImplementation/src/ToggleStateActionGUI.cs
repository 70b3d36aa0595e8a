namespace Callalor.DDP.DotNetBarImplementation.GUI
{
    using System;
    using DevComponents.DotNetBar;
    using System.Windows.Forms;
    using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
    using Callalor.DDP.DesktopObjects.Actions;
    using Callalor.DDP.DesktopObjects.Resources;
    using Callalor.DDP.BarImplementation;
    using Callalor.DDP.BarImplementation.APILayer;

    /// <summary>
    /// Classes ToggleStateItemGUI, ToggleStateGroupGUI, DropdownMenuGUI etc. are the 
    /// actual DotNetBar implementations of the respective items.
    /// </summary>
    internal class ToggleStateActionGUI : ButtonItem, IGuiItem, ICustomDataProvider
    {
        #region Instance Data

        private ToggleStateAction _actionEventsConnected;
        private ActionViewItemImpl _actionViewItem;
        private ToggleStateActionImpl _apiObject;
        private BarGUIManager _barManager;
        private string _customizedItemForAction = string.Empty;
        private readonly ActionGUICustomData _customProperties = new ActionGUICustomData();
        private StructuredItem _structuredItem;
        private ActionViewItem _viewItemEventsConnected;
        private IconHelper _iconHelper;
        private ItemStateHelper _itemStateHelper;

        #endregion Instance Data

        #region Constructors

        /// <summary>
        /// Constructor for temporary items that Barmanager needs for customizing:
        /// a minimum item is needed if an ActionViewItem doesn't contain any ComplexAction
        /// together with the corresponding code in ConfigurationCommands
        /// </summary>
        /// <param name="barManager"></param>
        public ToggleStateActionGUI(BarGUIManager barManager)
        {
            _barManager = barManager;            
        }

        /// <summary>
        /// Instance Constructor
        /// </summary>
        internal ToggleStateActionGUI(BarGUIManager barManager, ToggleStateActionImpl action)
        {
            _barManager = barManager;
            // The key identifies the action this GUI was created for. Copy passes it on, and
            // ReleaseRefs clears it.
            _customizedItemForAction = ActionImplKeyGenerator.GetKeyForDesktopObject(action);
            
            // The temporary id is used until ConnectToStructuredLayer replaces it with the
            // structured item's key.
            Name = BarGUIManager.TEMP_ITEM_ID;
            _apiObject = action;
            UpdateText();
            UpdateIcon();
            // When the action has no category, "." is used as the category name.
            this.Category = action.ActionCategory.Reference != null ? action.ActionCategory.Reference.DisplayText.Text : ".";
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets whether the item begins a group. This property begins a new group
        /// of items when adding MenuItems into a GroupBox or ToolStrip. Use of this property
        /// in ButtonItem, ComboBoxItem and on other elements can give you unexpected results.
        /// When this property is changed the Parent will receive OnSubItemsChanged call.
        /// </summary>
        public override bool BeginGroup
        {
            get { return base.BeginGroup; }
            set
            {
                base.BeginGroup = value;
                // The value is kept as a customization only while the bar manager is in customize
                // mode. Changes made by code at other times are not persisted.
                if ((_barManager != null) && (_barManager.IsCustomizing))
                {
                    _customProperties.SetBeginGroup(value);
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
                // Same rule as BeginGroup: only changes made during customization are recorded.
                if ((_barManager != null) && (_barManager.IsCustomizing))
                {
                    _customProperties.SetButtonStyle(value);
                }
            }
        }

        /// <summary>
        /// Returns the customized key of the action for this gui
        /// </summary>
        string IGuiItem.CustomizedItemForAction
        {
            get { return _customizedItemForAction; }
        }

        /// <summary>
        /// Gets the item created in the structured layer
        /// </summary>
        StructuredItem IGuiItem.GroupItem
        {
            get { return _structuredItem; }
        }

        /// <summary>
        /// Gets the parent container of this item 
        /// </summary>
        IGuiParent IGuiItem.Parent
        {
            get
            {
                if (this.Parent == null)
                {
                    return null;
                }

                // On a bar, the item's parent container is the bar control, so the GUI parent is
                // taken from ContainerControl. In a menu, the parent item itself is used.
                if (IsOnBar)
                {
                    return this.Parent.ContainerControl as IGuiParent;
                }
                else
                {
                    return this.Parent as IGuiParent;
                }
            }
        }

        private bool IsConnected
        {
            get { return _structuredItem != null; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Creates a new item wich is a copy of this item.
        /// </summary>
        /// <returns>New copy of the item.</returns>
        public override BaseItem Copy()
        {
            // The copy is built with the manager-only constructor. It holds no action or
            // structured item, so clicks and mouse events on it do nothing until it is connected.
            ToggleStateActionGUI newItem = new ToggleStateActionGUI(_barManager);
            newItem.Text = Text;
            newItem.Icon = Icon;
            newItem.Image = Image;
            newItem.Name = Name;
            newItem.Tooltip = Tooltip;
            newItem.Description = Description;
            newItem._customizedItemForAction = _customizedItemForAction;
            return newItem;
        }

        /// <summary>
        /// Raised after the control is clicked. 
        /// When overriden in base class can be used as replacement for Click event.
        /// The advantage of using this method instead of own Click handler is that 
        /// exact characteristics of DotNetBar control raising event are known and set correctly.
        /// </summary>
        public override void InternalMouseDown(MouseEventArgs objArg)
        {
            base.InternalMouseDown(objArg);
            if (_apiObject != null)
            {
                _apiObject.FireMouseDownEvent(objArg);
            }
        }

        /// <summary>
        /// Called when mouse enters the item.
        /// When overriden in base class can be used as replacement for MouseEnter event.
        /// The advantage of using this method instead of own MouseEnter handler is that 
        /// exact characteristics of DotNetBar control raising event are known and set correctly.
        /// </summary>
        public override void InternalMouseEnter()
        {
            base.InternalMouseEnter();
            if (_apiObject != null)
            {
                _apiObject.FireMouseEnterEvent();
            }
        }

        /// <summary>
        /// Called when MouseHover event occurs.
        /// When overriden in base class can be used as replacement for MouseHover event.
        /// The advantage of using this method instead of own MouseHover handler is that 
        /// exact characteristics of DotNetBar control raising event are known and set correctly.
        /// </summary>
        public override void InternalMouseHover()
        {
            base.InternalMouseHover();
            if (_apiObject != null)
            {
                _apiObject.FireMouseHoverEvent();
            }
        }

        /// <summary>
        /// Raised after mouse leaves the item. 
        /// When overriden in base class can be used as replacement for MouseLeave event.
        /// The advantage of using this method instead of own MouseLeave handler is that 
        /// exact characteristics of DotNetBar control raising event are known and set correctly.
        /// </summary>
        public override void InternalMouseLeave()
        {
            base.InternalMouseLeave();
            if (_apiObject != null)
            {
                _apiObject.FireMouseLeaveEvent();
            }
        }

        /// <summary>
        /// Raised when mouse moves over the item. 
        /// When overriden in base class can be used as replacement for MouseMove event.
        /// The advantage of using this method instead of own MouseMove handler is that 
        /// exact characteristics of DotNetBar control raising event are known and set correctly.
        /// </summary>
        public override void InternalMouseMove(MouseEventArgs objArg)
        {
            base.InternalMouseMove(objArg);
            if (_apiObject != null)
            {
                _apiObject.FireMouseMoveEvent(objArg);
            }
        }

        /// <summary>
        /// Raised after the control is clicked. 
        /// When overriden in base class can be used as replacement for Click event.
        /// The advantage of using this method instead of own MouseUp handler is that 
        /// exact characteristics of DotNetBar control raising event are known and set correctly.
        /// </summary>
        public override void InternalMouseUp(MouseEventArgs objArg)
        {
            base.InternalMouseUp(objArg);
            if (_apiObject != null)
            {
                _apiObject.FireMouseUpEvent(objArg);
            }
        }

        /// <summary>
        /// Shows item tooltip even when if item is sub-item.
        /// </summary>
        public override void ShowToolTip()
        {
            // The tooltip is shown only when the item sits directly on a bar.
            if (IsOnBar)
            {
                base.ShowToolTip();
            }
        }

        protected override void OnCheckedChanged()
        {
            // Text and icon depend on Checked, so both are refreshed after every state change.
            base.OnCheckedChanged();
            UpdateText();
            UpdateIcon();
        }

        /// <summary>
        /// Handle the click event of this item
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();

            // The click is acted on only after ConnectToStructuredLayer has run. Before that,
            // _apiObject may be missing, as in items made by the single-argument constructor or by
            // Copy.
            if (IsConnected && !_apiObject.IgnoreClick)
            {
                // The new state is the inverse of the action's state, not of Checked. The action
                // then raises StateChanged, and HandleStateChanged sets Checked from it.
                bool bState = !_apiObject.CurrentState;
                _apiObject.SetCurrentState(bState);

                // also call the evnet wrapper of _apiObject if the object is still
                // alive, this is done for making the events public to user API
                if (_apiObject != null)
                {
                    _apiObject.FireClickEvent();
                }
            }
        }

        /// <summary>
        /// Collapses the ribbon bar multi-purpose button when Expanded was set to true.
        /// </summary>
        protected override void OnExpandChange()
        {
            // Expansion is reset right away, so this button never stays expanded.
            if (Expanded)
                Expanded = false;
            base.OnExpandChange();
        }

        protected override void OnTextChanged()
        {
            base.OnTextChanged();
            // The action or its text resources may not be set yet, for example for temporary
            // customize items. In that case nothing is compared with the customization.
            if ((_apiObject == null) || (_apiObject.Text == null) || (_apiObject.ToggledText == null))
                return;
            

            string text;
            // ToggledText is used only while the item is checked and the toggled text is not
            // empty. Otherwise the normal text applies.
            if (Checked && !string.IsNullOrEmpty(_apiObject.ToggledText.Text))
            {
                text = _apiObject.ToggledText.Text;
            }
            else
            {
                text = _apiObject.Text.Text;
            }

            // The expected text is the one the action would show for the current Checked state.
            // _customProperties uses it to decide whether the current Text differs from it and
            // should be kept as a customization.
            _customProperties.UpdateCustomizedText(_barManager, text, Text);
        }

        private void ConnectEventHandlers()
        {
            // This detaches from whatever was wired last, so calling this method again never
            // leaves duplicate handlers attached.
            DisconnectEventHandlers();

            if (_apiObject != null)
            {
                _apiObject.StateChanged += new EventHandler(HandleStateChanged);
                _apiObject.Text.ResourceItemChanged += new ResourceItemChangedEventHandler(HandleTextChanged);
                _apiObject.Description.ResourceItemChanged += new ResourceItemChangedEventHandler(HandleTextChanged);
                _apiObject.ToggledText.ResourceItemChanged += new ResourceItemChangedEventHandler(HandleTextChanged);
                _apiObject.ToolTipText.ResourceItemChanged += new ResourceItemChangedEventHandler(HandleTextChanged); 
                
                _apiObject.Icon.ResourceItemChanged += new ResourceItemChangedEventHandler(HandleIconChanged);
                _apiObject.ToggledIcon.ResourceItemChanged += new ResourceItemChangedEventHandler (HandleIconChanged);
                _apiObject.DisabledIcon.ResourceItemChanged += new ResourceItemChangedEventHandler(HandleIconChanged);

                _apiObject.EnabledChanged += new EventHandler(HandleEnabledChanged);
                _apiObject.VisibleChanged += new EventHandler(HandleVisibleChanged);
                _apiObject.Key.KeyChanged += HandleKeyChanged;
            }

            if (_actionViewItem != null)
            {
                _actionViewItem.ActionViewStyleChanged += new EventHandler(HandleActionViewStyleChanged);
                _actionViewItem.BeginGroupChanged += new EventHandler(HandleBeginGroupChanged);
            }

            // These fields remember the exact objects that were subscribed.
            // DisconnectEventHandlers can then unsubscribe from them even after _apiObject or
            // _actionViewItem has been reassigned.
            _actionEventsConnected = _apiObject;
            _viewItemEventsConnected = _actionViewItem;
        }

        private void DisconnectEventHandlers()
        {
            if (_actionEventsConnected != null)
            {
                // Removing a handler with a new delegate works because delegates compare equal
                // when they have the same target and method.
                _actionEventsConnected.StateChanged -= new EventHandler(HandleStateChanged);
                _actionEventsConnected.Text.ResourceItemChanged -= new ResourceItemChangedEventHandler(HandleTextChanged);
                _actionEventsConnected.Description.ResourceItemChanged -= new ResourceItemChangedEventHandler(HandleTextChanged);
                _actionEventsConnected.ToggledText.ResourceItemChanged -= new ResourceItemChangedEventHandler(HandleTextChanged);
                _actionEventsConnected.ToolTipText.ResourceItemChanged -= new ResourceItemChangedEventHandler(HandleTextChanged); 
                
                _actionEventsConnected.Icon.ResourceItemChanged -= new ResourceItemChangedEventHandler(HandleIconChanged);
                _actionEventsConnected.ToggledIcon.ResourceItemChanged -= new ResourceItemChangedEventHandler(HandleIconChanged);
                _actionEventsConnected.DisabledIcon.ResourceItemChanged -= new ResourceItemChangedEventHandler(HandleIconChanged);
                
                _actionEventsConnected.EnabledChanged -= new EventHandler(HandleEnabledChanged);
                _actionEventsConnected.VisibleChanged -= new EventHandler(HandleVisibleChanged);
                _actionEventsConnected.Key.KeyChanged -= HandleKeyChanged;
            }

            if (_viewItemEventsConnected != null)
            {
                _viewItemEventsConnected.ActionViewStyleChanged -= new EventHandler(HandleActionViewStyleChanged);
                _viewItemEventsConnected.BeginGroupChanged -= new EventHandler(HandleBeginGroupChanged);
            }

            // Clearing these fields makes a second disconnect a no-op.
            _actionEventsConnected = null;
            _viewItemEventsConnected = null;
        }
        
        /// <summary>
        /// Handles the ActionViewStyleChanged Event of an ActionViewItem connected 
        /// to this item
        /// </summary>
        private void HandleActionViewStyleChanged(object sender, EventArgs e)
        {
            UpdateButtonStyle();
        }

        /// <summary>
        /// Handles the BeginGroupChanged Event of an ActionViewItem connected 
        /// to this item
        /// </summary>
        private void HandleBeginGroupChanged(object sender, EventArgs e)
        {
            UpdateBeginGroup(true);
        }

        /// <summary>
        /// Handles the EnabledChanged Event of an Action connected to this item
        /// </summary>
        private void HandleEnabledChanged(object sender, EventArgs e)
        {
            UpdateEnabledState();
        }

        /// <summary>
        /// Handles the ResourceChanged Event of an resource connected to this item
        /// </summary>
        private void HandleIconChanged(ResourceItem sender, EventArgs args)
        {
            UpdateIcon();
        }

        private void HandleKeyChanged(object sender, EventArgs e)
        {
            UpdateShortcut();
        }

        /// <summary>
        /// Handles the StateChanged Event of an ToggleAction connected 
        /// to this item
        /// </summary>
        private void HandleStateChanged(object sender, EventArgs e)
        {
            // Setting Checked fires OnCheckedChanged, which refreshes the text and icon.
            if (_apiObject != null)
                Checked = _apiObject.CurrentState;
        }

        /// <summary>
        /// Handles the ResourceChanged Event of a BaseAction or a ActionViewItem
        /// connected to this item
        /// </summary>
        private void HandleTextChanged(ResourceItem sender, EventArgs args)
        {
            UpdateText();
        }

        /// <summary>
        /// Handles the VisibleChanged Event of an Action connected to this item
        /// </summary>
        private void HandleVisibleChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
        }

        /// <summary>
        /// Updates the BeginGroup property of this item to the correct value (dependend
        /// on customizations and action settings)
        /// </summary>
        private void UpdateBeginGroup(bool informParent)
        {
            // A stored customization takes priority over the view item's setting. If there is
            // neither, the current value is kept.
            if (_customProperties.BeginGroupChanged)
            {
                // This assigns base.BeginGroup directly, so the overridden setter is bypassed and
                // the value is not recorded as a user customization.
                base.BeginGroup = _customProperties.BeginGroup;
            }
            else if (_actionViewItem != null)
            {
                base.BeginGroup = _actionViewItem.BeginGroup;
            }

            if (informParent)
            {
                GUISeparatorHelper.RefreshSeparators(this);
            }
        }

        /// <summary>
        /// Updates the ButtonStyle property of this item to the correct value (dependend
        /// on customizations and action settings)
        /// </summary>
        private void UpdateButtonStyle()
        {
            // The priority order matches UpdateBeginGroup: customization first, then the view
            // item's style.
            if (_customProperties.ButtonStyleChanged)
            {
                // This assigns base.ButtonStyle so the value is not recorded again as a
                // customization.
                base.ButtonStyle = _customProperties.ButtonStyle;
            }
            else if (_actionViewItem != null)
            {
                base.ButtonStyle = GUIHelper.GetButtonStyle(_actionViewItem.ActionViewStyle);
            }
        }

        /// <summary>
        /// Updates the Enabled status of this item to the correct value (dependend
        /// on customizations and action settings)
        /// </summary>
        private void UpdateEnabledState()
        {
            // The helper is created lazily and shared with UpdateVisibility. RefreshItemState
            // updates both visibility and enabled state.
            if (_itemStateHelper == null)
            {
                _itemStateHelper = new ItemStateHelper(this);
            }
            _itemStateHelper.RefreshItemState();

            // The icon is refreshed after the enabled state changes, because a disabled icon
            // resource is also watched.
            UpdateIcon();
        }

        /// <summary>
        /// Updates the Icon of this item
        /// </summary>
        private void UpdateIcon()
        {
            // The helper is created on first use, since the constructor already calls this method.
            if (_iconHelper == null)
            {
                _iconHelper = new IconHelper(this);
            }
            _iconHelper.Refresh();
        }

        /// <summary>
        /// Updates the property of an ToggleStateAction
        /// </summary>
        private void UpdateProperties()
        {
            // set the items value
            Checked = _apiObject.CurrentState;

            UpdateText();
            UpdateIcon();
            // The parent is not informed here, because separators are refreshed once at the end of
            // this method.
            UpdateBeginGroup(false);
            UpdateButtonStyle();
            UpdateShortcut();
            UpdateVisibility();
            UpdateEnabledState();
            GUISeparatorHelper.RefreshSeparators(this);
        }

        private void UpdateCustomizableProperties()
        {
            // Passing true refreshes the separators, since a changed BeginGroup can change the
            // grouping.
            UpdateBeginGroup(true);
            UpdateButtonStyle();
            UpdateText();
        }

        private void UpdateShortcut()
        {
            // The list is cleared first so a changed key replaces the old shortcut instead of
            // adding to it. Keys.None leaves the item without a shortcut.
            Shortcuts.Clear();

            if (_apiObject.Key.Key != System.Windows.Forms.Keys.None)
            {
                Shortcuts.Add(_apiObject.Key.Key);
            }
        }

        /// <summary>
        /// Updates the text resource of this item
        /// </summary>
        private void UpdateText()
        {
            // Priority order: customized text, then the toggled text when checked, then the
            // action's text. The tooltip and description always come from the action.
            if (_customProperties.TextChanged)
            {
                // take changed text from customization
                Text = _customProperties.Text;
            }
            // use ToggledText if necessary
            else if (Checked && !string.IsNullOrEmpty(_apiObject.ToggledText.Text))
            {
                Text = _apiObject.ToggledText.Text;
            }
            else
            {
                // take text resource from action
                Text = _apiObject.Text.Text;
            }
            // Ampersands are stripped from the tooltip, since in the caption they mark mnemonics
            // and would otherwise show literally.
            Tooltip = GUIHelper.StripAmpersands(_apiObject.ToolTipText.Text);
            Description = _apiObject.Description.Text;
        }

        /// <summary>
        /// Updates the visibility of this item
        /// </summary>
        private void UpdateVisibility()
        {
            if (_itemStateHelper == null)
            {
                _itemStateHelper = new ItemStateHelper(this);
            }
            _itemStateHelper.RefreshItemState();
        }

        void IGuiItem.ConnectToStructuredLayer(StructuredItem item)
        {
            // This branch runs only when the incoming item refers to the same view item and the
            // same action this GUI already shows. In that case only the custom data link and the
            // user's customizations are re-synchronized, and the event wiring and other displayed
            // values are left as they are.
            if ((_actionViewItem != null) && (_actionViewItem == item.GroupItem) &&
                (_apiObject != null) && (_apiObject == item.GetReferencedAction<ToggleStateActionImpl>()))
            {
                // synchronize with the values of the structured layer item in the database
                // or set the values there
                if (_structuredItem != item)
                {
                    // This records whether customizations existed before the new custom data is
                    // read. If either the old or the new data holds customizations, the
                    // customizable properties are refreshed. That way, dropping back to defaults
                    // also reaches the UI.
                    bool bUpdateCustomizableProperties = _customProperties.HasCustomizations;
                    _structuredItem.RegisterCustomDataProvider(null);

                    _structuredItem = item;
                    // This item becomes the provider that supplies the custom data when the
                    // structured item is saved.
                    _structuredItem.RegisterCustomDataProvider(this);

                    // Loading the stored bytes replaces the customization values currently held in
                    // _customProperties.
                    _customProperties.GetInfoFromByteArray(_structuredItem.CustomData);
                    bUpdateCustomizableProperties |= _customProperties.HasCustomizations;
                    if (bUpdateCustomizableProperties)
                    {
                        UpdateCustomizableProperties();
                    }
                    
                }
                return;
            }

            // synchronize everything with the values of the structured layer item
            // in the database
            _structuredItem = item;
            // The action and the view item always come from the structured item. The values the
            // constructor set are replaced here.
            _apiObject = item.GetReferencedAction<ToggleStateActionImpl>();
            _actionViewItem = item.GroupItem as ActionViewItemImpl;

            // The structured item's key replaces the temporary name given in the constructor.
            Name = _structuredItem.Key; 

            _barManager.RegisterItem(this);
            _structuredItem.RegisterCustomDataProvider(this);           
            // Custom data has to be loaded before UpdateProperties runs, because the Update
            // methods prefer customized values over action values.
            _customProperties.GetInfoFromByteArray(_structuredItem.CustomData);

            // Checked is set inside UpdateProperties before ConnectEventHandlers runs. The initial
            // sync therefore happens without the action's StateChanged handler attached.
            UpdateProperties();
            ConnectEventHandlers();
        }

        void IGuiItem.OnEnterCustomize()
        {
            // While customizing, visibility is set by GUIHelper. On exit, the action's state is
            // applied again.
            GUIHelper.SetCustomizeVisibility(this);
        }

        void IGuiItem.OnExitCustomize()
        {
            UpdateVisibility();
            UpdateEnabledState();
        }

        void IGuiItem.ReleaseRefs()
        {
            // Handlers are removed before the references are cleared, so the action no longer
            // holds this item through its events.
            DisconnectEventHandlers();

            _structuredItem = null;
            _apiObject = null;
            _customizedItemForAction = null;

            // _barManager is used here, so ReleaseRefs can run only once per connected item.
            _barManager.UnregisterItem(this);
            _barManager = null;
        }

        void IGuiItem.ResetCustomData()
        {
            // After the customizations are cleared, each Update call falls back to the view item's
            // or the action's values.
            if (_customProperties != null)
            {
                _customProperties.ResetBeginGroup();
                _customProperties.ResetButtonStyle();
                _customProperties.ResetText();
            }

            UpdateBeginGroup(true);
            UpdateButtonStyle();
            UpdateText();
        }


        #region ICustomDataProvider Members

        byte[] ICustomDataProvider.GetCustomData()
        {
            // Returning null when there are no customizations means nothing is stored for this
            // item.
            if (!_customProperties.HasCustomizations)
            {
                return null;
            }
            return _customProperties.CreateByteArray();
        }

        #endregion ICustomDataProvider Members

        #endregion Methods
    }
}
