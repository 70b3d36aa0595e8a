namespace Callalor.DDP.DotNetBarImplementation.GUI
{
    using Callalor.DDP.BarImplementation.APILayer;
    using Callalor.DDP.BarInterface;
    using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
    using Callalor.DDP.DesktopObjects.Actions;
    using Callalor.DDP.DesktopObjects.Resources;
    using DevComponents.DotNetBar;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// This Class handles a <see cref="DevComponents.DotNetBar.ButtonItem" /> hereafter called item.
    /// Items of style buttonDropDown or split button are just rendered differently.
    /// </summary>
    internal class SublistGUI : DevComponents.DotNetBar.ButtonItem, IGuiItem, IGuiParent, ICustomDataProvider
    {
        #region Constants

        private const string DUMMY_ID = "DUMMY_ITEM";

        #endregion


        #region Fields

        private ActionSubListItem _actionEventsConnected;
        private ActionSubListItemImpl _apiObject;
        private BarGUIManager _barManager;
        private bool _customized;
        private StructuredItem _structuredItem;

        private readonly ActionGUICustomData _customProperties = new ActionGUICustomData();

        /// Handles the icon.
        private IconHelper _iconHelper;

        /// Handles the item state.
        private ItemStateHelper _itemStateHelper;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SublistGUI" /> class.
        /// </summary>
        /// <param name="barManager">Reference to the <see cref="BarGUIManager" /> for global communication</param>
        public SublistGUI(BarGUIManager barManager)
        {
            _barManager = barManager;

            // Every sublist starts with a disabled placeholder entry, so an empty list still has
            // something to show while the user customizes.
            this.SubItems.Add(CreateDummyItem());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SublistGUI" /> class.
        /// </summary>
        /// <param name="barManager">Reference to the <see cref="BarGUIManager" /> for global communication</param>
        /// <param name="customized">true if the item is a customized sublist</param>
        internal SublistGUI(BarGUIManager barManager, bool customized)
        {
            _barManager = barManager;
            _customized = customized;

            if (_customized)
            {
                // A customized sublist starts under the manager's temporary id until
                // ConnectToStructuredLayer gives it the structured item's key.
                base.Name = BarGUIManager.TEMP_ITEM_ID;
            }

            this.SubItems.Add(CreateDummyItem());
        }
        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the item begins a group or not.
        /// </summary>
        /// <value>true if the item begins a group.</value>
        public override bool BeginGroup
        {
            get { return base.BeginGroup; }
            set
            {
                base.BeginGroup = value;

                // Only changes made while the user customizes are recorded as customizations;
                // programmatic changes just update the widget.
                if ( (_barManager != null) && _barManager.IsCustomizing)
                {
                    _customProperties.SetBeginGroup(value);
                }
            }
        }

        public override eButtonStyle ButtonStyle
        {
            get { return base.ButtonStyle; }
            set
            {
                base.ButtonStyle = value;
                // Unlike BeginGroup, this has no null check, so it must not be set after
                // ReleaseRefs has cleared the manager.
                if (_barManager.IsCustomizing)
                {
                    _customProperties.SetButtonStyle(value);
                }
            }
        }
        #endregion


        #region ICustomDataProvider interface implementation
        byte[] ICustomDataProvider.GetCustomData()
        {
            // Null rather than an empty array means there is nothing to store for this entry.
            return _customProperties.HasCustomizations ? _customProperties.CreateByteArray() : null;
        }

        #endregion


        #region Reqired overridden methods

        #region Public Methods and Operators

        /// <summary>
        /// Creates a copy of this item. A copy reuses as many properties as possible.
        /// </summary>
        /// <returns>
        /// A new item which is an exact copy of this item.
        /// </returns>
        public override BaseItem Copy()
        {
            SublistGUI newSublistGUI = new SublistGUI(_barManager);
            // A copy is always flagged as customized, so CustomizedItemForAction reports the
            // custom sublist key for it.
            newSublistGUI._customized = true;
            newSublistGUI.Name = this.Name;
            newSublistGUI.Text = this.Text;
            newSublistGUI.Icon = this.Icon;
            return newSublistGUI;
        }

        /// <summary>
        /// Is called if a mouse button is pressed on this item.
        /// </summary>
        /// <param name="objArg">Instance containing the event data.</param>
        public override void InternalMouseDown(MouseEventArgs objArg)
        {
            base.InternalMouseDown(objArg);

            if (_apiObject != null)
            {
                _apiObject.FireMouseDownEvent(objArg);
            }
        }

        /// <summary>
        /// Is called when the mouse cursor has entered the item.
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
        /// Is called when the mouse cursor hovers over the item.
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
        /// Is called when the mouse cursor has left the item.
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
        /// Is called if the mouse cursor moves while over the item.
        /// </summary>
        /// <param name="objArg">Instance containing the event data.</param>
        public override void InternalMouseMove(MouseEventArgs objArg)
        {
            base.InternalMouseMove(objArg);

            if (_apiObject != null)
            {
                _apiObject.FireMouseMoveEvent(objArg);
            }
        }

        /// <summary>
        /// Is called if a mouse button is released over the item.
        /// </summary>
        /// <param name="objArg">Instance containing the event data.</param>
        public override void InternalMouseUp(MouseEventArgs objArg)
        {
            base.InternalMouseUp(objArg);

            if (_apiObject != null)
            {
                _apiObject.FireMouseUpEvent(objArg);
            }
        }

        /// <summary>
        /// Shows the tool tip.
        /// </summary>
        public override void ShowToolTip()
        {
            // Tooltips are shown only while the entry sits directly on a bar, not inside a popup
            // menu.
            if (this.IsOnBar)
            {
                base.ShowToolTip();
            }
        }

        #endregion


        #region Methods

        private void ConnectEventHandlers()
        {
            // Unhook any previously connected object first, so reconnecting never subscribes the
            // handlers twice.
            DisconnectEventHandlers();

            if (_apiObject != null)
            {
                _apiObject.Text.ResourceItemChanged += HandleTextChanged;
                _apiObject.ToolTipText.ResourceItemChanged += HandleTextChanged;
                _apiObject.Description.ResourceItemChanged += HandleTextChanged;
                _apiObject.Icon.ResourceItemChanged += HandleIconChanged;
                _apiObject.DisabledIcon.ResourceItemChanged += HandleIconChanged;
                _apiObject.EnabledChanged += HandleEnabledChanged;
                _apiObject.VisibleChanged += HandleVisibleChanged;
                _apiObject.BeginGroupChanged += HandleBeginGroupChanged;
                _apiObject.ActionViewStyleChanged += HandleActionViewStyleChanged;
            }

            // Remember exactly which object was subscribed, so DisconnectEventHandlers unhooks
            // that one even after _apiObject has been replaced or cleared.
            _actionEventsConnected = _apiObject;
        }

        private  DevComponents.DotNetBar.ButtonItem CreateDummyItem()
        {
           DevComponents.DotNetBar.ButtonItem item = new  DevComponents.DotNetBar.ButtonItem(DUMMY_ID);
            // The placeholder is visible only in customization mode; OnEnterCustomize and
            // OnExitCustomize toggle it later.
            item.Visible = _barManager.IsCustomizing;
            item.Enabled = false;
            return item;
        }

        private void DisconnectEventHandlers()
        {
            if (_actionEventsConnected != null)
            {
                _actionEventsConnected.Text.ResourceItemChanged -= HandleTextChanged;
                _actionEventsConnected.ToolTipText.ResourceItemChanged -= HandleTextChanged;
                _actionEventsConnected.Description.ResourceItemChanged -= HandleTextChanged;
                _actionEventsConnected.Icon.ResourceItemChanged -= HandleIconChanged;
                _actionEventsConnected.DisabledIcon.ResourceItemChanged -= HandleIconChanged;
                _actionEventsConnected.EnabledChanged -= HandleEnabledChanged;
                _actionEventsConnected.VisibleChanged -= HandleVisibleChanged;
                _actionEventsConnected.BeginGroupChanged -= HandleBeginGroupChanged;
                _actionEventsConnected.ActionViewStyleChanged -= HandleActionViewStyleChanged;
            }

            // Cleared even when nothing was connected, so a second call does nothing.
            _actionEventsConnected = null;
        }

        protected static string GetCustomisedItemText()
        {
            return null;
        }

        /// <summary>
        /// Handles changes of the ActionViewStyle property of the API object.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Additional event arguments</param>
        private void HandleActionViewStyleChanged(object sender, EventArgs e)
        {
            // Goes through the public setter, so a style change arriving during customization is
            // also recorded as a customization.
            ButtonStyle = GUIHelper.GetButtonStyle(_apiObject.ActionViewStyle);
        }


        private void HandleBeginGroupChanged(Object sender, System.EventArgs eventArgs)
        {
            // The separator request always follows the API object; BeginGroup itself is changed
            // only when no separator was set explicitly.
            this.SeparatorBeginGroup = _apiObject.BeginGroup;
            if (BeginGroup != _apiObject.BeginGroup && !SeparatorSet)
            {
                BeginGroup = _apiObject.BeginGroup;
            }
            GUISeparatorHelper.RefreshSeparators(this);
        }

        /// <summary>
        /// Is called immediately after the given item was removed from the parent's <see cref="BaseItem.SubItems"/> collection.
        /// </summary>
        /// <param name="objItem">Item that was removed</param>
        /// <remarks>
        /// This function can be called as a result of <see cref="M:DevComponents.DotNetBar.BaseItem.Remove(DevComponents.DotNetBar.BaseItem)"/> or <see cref="M:DevComponents.DotNetBar.BaseItem.RemoveAt(System.Int32)"/>
        /// methods on parent's <see cref="BaseItem.SubItems"/> <see cref="BaseItemCollection"/>.
        /// </remarks>
        protected override void OnAfterItemRemoved(BaseItem objItem)
        {
            base.OnAfterItemRemoved(objItem);

            // After ReleaseRefs the manager is null; then no placeholder is re-added and no state
            // is refreshed.
            if (this._barManager == null)
            {
                return;
            }

            // The last real entry was removed, so the placeholder comes back to keep the list from
            // being empty.
            if (this.SubItems.Count == 0)
            {
                this.SubItems.Add(CreateDummyItem());
            }

            UpdateItemState();
            GUISeparatorHelper.RefreshSeparators(this.SubItems);
        }

        /// <summary>
        /// Handles changes of the Enabled property of the API object.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Additional event arguments</param>
        private void HandleEnabledChanged(object sender, EventArgs e)
        {
            UpdateItemState();
        }

        private void HandleIconChanged(ResourceItem sender, EventArgs args)
        {
            UpdateIcon();
        }

        private void HandleTextChanged(ResourceItem sender, EventArgs args)
        {
            UpdateText();
        }

        /// <summary>
        /// Handles changes of the Visible property of the API object.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Additional event arguments</param>
        private void HandleVisibleChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
        }

        /// <summary>
        /// Connects this object to the passed structured item.
        /// </summary>
        /// <param name="item">Instance representing the tool bar item</param>
        /// <see cref="IGuiItem.ConnectToStructuredLayer(StructuredItem)"/>
        void IGuiItem.ConnectToStructuredLayer(StructuredItem item)
        {
            // The same API object arriving again with a new structured item happens on entering
            // customization mode; only the custom-data registration moves over, and events, name
            // and manager registration stay as they are.
            if (_apiObject != null && _apiObject == item.GroupItem)
            {
                // This method is called when entering customization mode

                if (_structuredItem != item)
                {
                    // Remember whether customizations existed before the reload, because
                    // GetInfoFromByteArray may replace them; the widget is refreshed if either the
                    // old or the newly loaded data carries customizations.
                    var hasCustomizations = _customProperties.HasCustomizations;
                    // Detach the old structured item from this provider before attaching the new
                    // one, so only one structured item asks this entry for its custom data.
                    _structuredItem.RegisterCustomDataProvider(null);
                    _structuredItem = item;
                    _structuredItem.RegisterCustomDataProvider(this);
                    _customProperties.GetInfoFromByteArray(_structuredItem.CustomData);
                    hasCustomizations |= _customProperties.HasCustomizations;
                    if (hasCustomizations)
                    {
                        UpdateCustomizableProperties();
                    }
                }

                return;
            }

            // First connection: the structured item's key becomes the item name, so the manager
            // can find this entry by that key once it is registered.
            _structuredItem = item;
            this.Name = _structuredItem.Key;

            _barManager.RegisterItem(this);

            _structuredItem.RegisterCustomDataProvider(this);
            // Custom data must be loaded before the properties are applied, since every Update
            // method prefers a customized value over the API object's value.
            _customProperties.GetInfoFromByteArray(_structuredItem.CustomData);

            // A customized sublist has no ActionSubListItemImpl behind it, so it takes its text
            // and grouping from custom data only and never connects events; the cast below would
            // not hold for it.
            if (typeof (CustomizedSublistItem).IsInstanceOfType(_structuredItem.GroupItem))
            {
                InitializeCustomSublistProperties();
                return;
            }

            _apiObject = (ActionSubListItemImpl) item.GroupItem;

            UpdateProperties();
            ConnectEventHandlers();
        }

        private void UpdateCustomizableProperties()
        {
            UpdateBeginGroup(true);
            UpdateButtonStyle();
            UpdateText();
        }

        /// <summary>
        /// If the underlying API object is a customized item, it must set the corresponding action so
        /// the bar interface can handle this item properly. This <b>DOES NOT</b> include items using a
        /// customized (system) action.
        /// </summary>
        string IGuiItem.CustomizedItemForAction
        {
            get
            {
                // Only customized sublists report a key; all others return an empty string.
                return _customized ? CustomizedSublistItem.CUSTOM_SUBLIST_KEY : string.Empty;
            }
        }

        /// <summary>
        /// Implements the GroupItem property of <see cref="IGuiItem" />.
        /// </summary>
        StructuredItem IGuiItem.GroupItem
        {
            get { return _structuredItem; }
        }

        /// <summary>
        /// OnEnterCustomize.
        /// </summary>
        void IGuiItem.OnEnterCustomize()
        {
            if (SubItems.Contains(DUMMY_ID))
            {
                var dummyItem = SubItems[DUMMY_ID] as DevComponents.DotNetBar.ButtonItem;
                if (dummyItem != null)
                {
                    dummyItem.Visible = true;
                }
            }
            GUIHelper.SetCustomizeVisibility(this);

        }

        /// <summary>
        /// OnExitCustomize.
        /// </summary>
        void IGuiItem.OnExitCustomize()
        {
            if (SubItems.Contains(DUMMY_ID))
            {
                var dummyItem = SubItems[DUMMY_ID] as DevComponents.DotNetBar.ButtonItem;
                if (dummyItem != null)
                {
                    dummyItem.Visible = false;
                }
            }
            UpdateItemState();
        }

        /// <summary>
        /// <see cref="IGuiItem.Parent"/>
        /// </summary>
        IGuiParent IGuiItem.Parent
        {
            get
            {
                if (Parent == null)
                {
                    return null;
                }
                // On a bar the GUI parent is the bar control; inside a menu it is the parent item.
                if (IsOnBar)
                {
                    return Parent.ContainerControl as IGuiParent;
                }

                return Parent as IGuiParent;
            }
        }

        /// <summary>
        /// Releases all references before this interface instance becomes invalid
        /// </summary>
        void IGuiItem.ReleaseRefs()
        {
            DisconnectEventHandlers();

            this._structuredItem = null;
            this._apiObject = null;
            // The manager is used once more here before it is cleared, so this step must stay
            // ahead of the null assignment.
            this._barManager.UnregisterItem(this);
            this._barManager = null;
        }

        void IGuiItem.ResetCustomData()
        {
            if (_customProperties != null)
            {
                _customProperties.ResetBeginGroup();
                _customProperties.ResetButtonStyle();
                _customProperties.ResetText();
            }
            // After the reset the API object's values apply again, because the Update methods fall
            // back to them once nothing is marked changed.
            UpdateCustomizableProperties();
        }

        /// <summary>
        /// <see cref="IGuiParent.GroupItemParent"/>
        /// </summary>
        StructuredItemParent IGuiParent.GroupItemParent
        {
            get { return _structuredItem; }
        }

        private void InitializeCustomSublistProperties()
        {
            _customized = true;

            // Without customized text a new custom sublist shows the localized default label.
            Text = _customProperties.TextChanged ? _customProperties.Text : _barManager.ResourceManager.GetString("New Menu Item");

            if (_customProperties.BeginGroupChanged)
            {
                base.BeginGroup = _customProperties.BeginGroup;
            }

            UpdateItemState();
        }

        /// <summary>
        /// OnBeforeExpandChange event.
        /// </summary>
        protected override void OnBeforeExpandChange()
        {
            base.OnBeforeExpandChange();

            if (_apiObject != null)
            {
                // Freeze is set around the before-expand event so actions created or changed by
                // its handlers are held back until the event returns; if the handler throws,
                // Freeze stays true.
                IActionCreator actionFactory = BarGUIManager.GetInstance();

                actionFactory.Freeze = true;
                _apiObject.FireBeforeExpandChangeEvent(this.Expanded);
                actionFactory.Freeze = false;
            }
        }

        /// <summary>
        /// OnExpandChange event.
        /// </summary>
        protected override void OnExpandChange()
        {
            base.OnExpandChange();

            if (_apiObject != null)
            {
                _apiObject.FireExpandChangeEvent(this.Expanded);
            }
        }

        /// <summary>
        /// Is called immediately after an item is added to the popup subitem container.
        /// </summary>
        /// <param name="item">Instance that is being added</param>
        protected override void OnItemAdded(DevComponents.DotNetBar.BaseItem item)
        {
            // A newly added real entry displaces the placeholder; the Count > 1 check keeps the
            // placeholder when it is itself the only entry, and removing it here triggers
            // OnAfterItemRemoved, which re-adds it only if the list became empty.
            if ((item.Name != DUMMY_ID) && (this.SubItems.Count > 1) && this.SubItems.Contains(DUMMY_ID))
            {
                this.SubItems.Remove(DUMMY_ID);
            }

            base.OnItemAdded(item);
            UpdateItemState();
            GUISeparatorHelper.RefreshSeparators(this.SubItems);
        }

        /// <summary>
        /// OnTextChanged event.
        /// </summary>
        protected override void OnTextChanged()
        {
            base.OnTextChanged();

            // A customized sublist has no API object, so its text edits are not compared against
            // any action text here.
            if ((_apiObject == null) || (_apiObject.Text == null))
            {
                return;
            }

            // The customized text is kept only where it differs from the action's own text, as
            // decided by UpdateCustomizedText.
            _customProperties.UpdateCustomizedText(_barManager, this._apiObject.Text.Text, this.Text);
        }

        /// <summary>
        /// Updates BeginGroup
        /// </summary>
        /// <param name="informParent">true if the parent has to be informed</param>
        private void UpdateBeginGroup(bool informParent)
        {
            // Customized grouping wins over the action's value; with neither, the current value is
            // kept.
            if (_customProperties.BeginGroupChanged)
            {
                base.BeginGroup = _customProperties.BeginGroup;
            }
            else if (_apiObject != null)
            {
                base.BeginGroup = _apiObject.BeginGroup;
            }

            if (informParent)
            {
                GUISeparatorHelper.RefreshSeparators(this);
            }
        }

        private void UpdateButtonStyle()
        {
            if (_customProperties.ButtonStyleChanged)
            {
                base.ButtonStyle = _customProperties.ButtonStyle;
            }
            else if (_apiObject != null)
            {
                base.ButtonStyle = GUIHelper.GetButtonStyle(_apiObject.ActionViewStyle);
            }
        }

        /// <summary>
        /// The helper is created lazily on first use and then reused.
        /// </summary>
        private void UpdateIcon()
        {
            if (_iconHelper == null)
            {
                _iconHelper = new IconHelper(this);
            }

            _iconHelper.Refresh();
        }

        /// <summary>
        /// Updates item state based on the state of the underlying API object and its
        /// current customization mode.
        /// </summary>
        internal void UpdateItemState()
        {
            if (_itemStateHelper == null)
            {
                _itemStateHelper = new ItemStateHelper(this);
            }

            _itemStateHelper.RefreshItemState();

            UpdateIcon();
        }

        private void UpdateProperties()
        {
            UpdateButtonStyle();
            UpdateBeginGroup(false);
            UpdateText();
            UpdateIcon();
            UpdateVisibility();
            UpdateItemState();

            // Replays the enabled handler once so the initial state matches what a later Enabled
            // change would produce.
            HandleEnabledChanged(this, EventArgs.Empty);

            GUISeparatorHelper.RefreshSeparators(this);
        }

        private void UpdateText()
        {
            // A customized sublist has no API object; it takes its text from custom data or the
            // localized default label.
            if (_apiObject == null)
            {
                Text = _customProperties.TextChanged ? _customProperties.Text : _barManager.ResourceManager.GetString("New Menu Item");
                return;
            }

            this.Text = _customProperties.TextChanged ? _customProperties.Text : _apiObject.Text.Text;
            // Line breaks are stripped so a multi-line action text fits on one menu line; for
            // example "Open\nFile" becomes "OpenFile".
            Text = Text.Replace("\n", "");

            this.Description = _apiObject.Description.Text;
            // Ampersands are stripped from the tooltip, since they mark mnemonics only in menu
            // text.
            this.Tooltip = GUIHelper.StripAmpersands(_apiObject.ToolTipText.Text);
        }

        private void UpdateVisibility()
        {
            UpdateItemState();
        }

        #endregion

        #endregion
    }
}
