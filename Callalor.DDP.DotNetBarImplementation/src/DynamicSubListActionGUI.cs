using System;
using System.Linq;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using Callalor.DDP.BarImplementation;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DotNetBarImplementation.GUI;
using Callalor.DDP.FoundationObjects;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
    #region DynamicSubItem
    /// <summary>
    /// Represents the GUI implementation of the item of a dynamic subitem sublist.
    /// </summary>
    internal class DynamicSubItemGUI : ButtonItem
    {
        /// <summary>
        /// The name prefix.
        /// </summary>
        private const string NAME_PREFIX = "DynamicSubItem_";

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>
        /// The ID.
        /// </value>
        private static long Id
        {
            // The counter lives in StaticObjectsPool under a name based on the type, rather than
            // in a static field. It is registered lazily with 0 on first read or write.
            get
            {
                if (!StaticObjectsPool.IsVariableRegistered(typeof(DynamicSubItemGUI).FullName + @".Id"))
                {
                    StaticObjectsPool.RegisterStaticObject(typeof(DynamicSubItemGUI).FullName + @".Id", (Int64)0);
                }

                // Falls back to 0 if the stored value is not an Int64.
                return StaticObjectsPool.GetValue(typeof(DynamicSubItemGUI).FullName + @".Id") as Int64? ?? 0;
            }

            set
            {
                if (!StaticObjectsPool.IsVariableRegistered(typeof(DynamicSubItemGUI).FullName + @".Id"))
                {
                    StaticObjectsPool.RegisterStaticObject(typeof(DynamicSubItemGUI).FullName + @".Id", (Int64)0);
                }

                StaticObjectsPool.SetValue(typeof(DynamicSubItemGUI).FullName + @".Id", value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicSubItemGUI"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        internal DynamicSubItemGUI(string text)
        {
            Text = text;
            // The name is taken before incrementing, so the first item is named DynamicSubItem_0,
            // the next DynamicSubItem_1, and so on. Names stay unique across every list that is
            // rebuilt.
            Name = string.Format("{0}{1}", NAME_PREFIX, Id);
            Id++;

            // Generated entries are rebuilt on every open, so they cannot be customized.
            CanCustomize = false;
        }

        /// <summary>
        /// Called when [click].
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();

            if (Parent == null)
            {
                return;
            }

            var dynamicSubListActionGui = Parent as DynamicSubListActionGUI;

            if (dynamicSubListActionGui != null)
            {
                // The index equals the position in SubItemsList, because the list is rebuilt in
                // that order when it opens.
                dynamicSubListActionGui.OnSubItemClick(Parent.SubItems.IndexOf(this));
            }
        }
    }
    #endregion

    /// <summary>
    /// Represents the GUI implementation of a dynamic sub list action.
    /// </summary>
    internal class DynamicSubListActionGUI : ButtonItem, IGuiItem, ICustomDataProvider
    {
        #region Fields

        /// <summary>
        /// The name of the placeholder sub item
        /// </summary>
        private const string DUMMY_ID = "DUMMY_ITEM";

        /// <summary>
        /// Key of the action this item is customized for
        /// </summary>
        private string _customizedItemForAction = string.Empty;

        /// <summary>
        /// The customized properties of this item
        /// </summary>
        private readonly ActionGUICustomData _customProperties = new ActionGUICustomData();

        /// <summary>
        /// The API layer implementation
        /// </summary>
        private DynamicSubListActionImpl _apiObject;

        
        /// <summary>
        /// The _bar manager
        /// </summary>
        private BarGUIManager _barManager;

        /// <summary>
        /// Structured layer item this GUI item presents
        /// </summary>
        private StructuredItem _structuredItem;

        /// <summary>
        /// Item view item this GUI item presents
        /// </summary>
        private ActionViewItemImpl _actionViewItem = null;

        /// <summary>
        /// Connected events
        /// </summary>
        private ActionViewItem _viewItemEventsConnected;

        /// <summary>
        /// Connected events
        /// </summary>
        private DynamicSubListAction _actionEventsConnected;

        /// <summary>
        /// The _icon helper
        /// </summary>
        private IconHelper _iconHelper;

        /// <summary>
        /// The _item state helper
        /// </summary>
        private ItemStateHelper _itemStateHelper;

        #endregion
        #region Constructors

        public DynamicSubListActionGUI(BarGUIManager barManager)
        {
            _barManager = barManager;
            ConnectInternalEvents();
            ManageDummyItem();
        }

        /// <summary>
        /// Manages the dummy item.
        /// </summary>
        private void ManageDummyItem()
        {
            // A button item with no sub items does not show a drop-down. The placeholder keeps the
            // arrow visible until the real entries are loaded when the list opens.
            if (SubItems.Count == 0)
            {
                SubItems.Add(CreateDummyItem());
            }

            // The placeholder is removed once any real sub item exists, so it never appears
            // alongside real entries.
            if (SubItems.Count > 1 && SubItems.Contains(DUMMY_ID))
            {
                SubItems.Remove(DUMMY_ID);
            }
        }

        /// <summary>
        /// Creates the dummy item.
        /// </summary>
        /// <returns></returns>
        private static BaseItem CreateDummyItem()
        {
            var dummyItem = new ButtonItem(DUMMY_ID);

            return dummyItem;
        }

        /// <summary>
        /// Initializes a new instance for the given action.
        /// </summary>
        public DynamicSubListActionGUI(BarGUIManager barManager, DynamicSubListActionImpl action)
        {
            _barManager = barManager;
            _customizedItemForAction = ActionImplKeyGenerator.GetKeyForDesktopObject(action);

            Name = BarGUIManager.TEMP_ITEM_ID;
            _apiObject = action;
            UpdateText();
            UpdateIcon();

            // Items whose action has no category are grouped under ".".
            Category = action.ActionCategory.Reference != null
                           ? action.ActionCategory.Reference.DisplayText.Text
                           : ".";

            ConnectInternalEvents();
            ManageDummyItem();
        }

        #endregion

        #region Overriden Members/Properties

        /// <summary>
        /// Called when the text changes.
        /// </summary>
        protected override void OnTextChanged()
        {
            base.OnTextChanged();

            if (_apiObject == null || _apiObject.Text == null)
            {
                return;
            }

            // Stores the new caption as a customization relative to the API text, so it can be
            // written to the layout.
            _customProperties.UpdateCustomizedText(_barManager, _apiObject.Text.Text, Text);
        }

        protected override void OnClick()
        {
            base.OnClick();

            if (_apiObject != null)
            {
                _apiObject.FireClickEvent();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this item begins a menu group.
        /// </summary>
        /// <value></value>
        /// <returns>true if item begins a group; otherwise, false.</returns>
        public override bool BeginGroup
        {
            get
            {
                return base.BeginGroup;
            }

            set
            {
                base.BeginGroup = value;

                // Only changes made while customizing are recorded. Programmatic updates from
                // UpdateBeginGroup assign to base.BeginGroup and bypass this setter entirely.
                if (_barManager != null && _barManager.IsCustomizing)
                {
                    _customProperties.SetBeginGroup(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the button style.
        /// </summary>
        /// <value>The button style.</value>
        public override eButtonStyle ButtonStyle
        {
            get
            {
                return base.ButtonStyle;
            }

            set
            {
                base.ButtonStyle = value;

                // The same rule applies here as for BeginGroup: only edits made during
                // customization become stored customizations.
                if (_barManager != null && _barManager.IsCustomizing)
                {
                    _customProperties.SetButtonStyle(value);
                }
            }
        }

        /// <summary>
        /// Makes copy of this Item
        /// </summary>
        /// <returns></returns>
        public override BaseItem Copy()
        {
            // The copy is made with only the manager, so it has no API object, structured item or
            // view item until ConnectToStructuredLayer is called on it; its click and mouse
            // handlers do nothing until then.
            var m = new DynamicSubListActionGUI(_barManager)
                        {
                            Text = Text,
                            Name = Name,
                            Tooltip = Tooltip,
                            Description = Description,
                            _customizedItemForAction = _customizedItemForAction
                        };

            return m;
        }

        /// <summary>
        /// Called when the item expand changed.
        /// </summary>
        protected override void OnExpandChange()
        {
            // Customization mode forces the drop-down closed before the base class handles the
            // change.
            if (_barManager != null && _barManager.IsCustomizing)
            {
                if (Expanded)
                {
                    Expanded = false;
                }
            }

            base.OnExpandChange();
        }

        /// <summary>
        /// Called when the item is removed.
        /// </summary>
        /// <param name="objItem">The object item.</param>
        protected override void OnAfterItemRemoved(BaseItem objItem)
        {
            base.OnAfterItemRemoved(objItem);
            ManageDummyItem();
        }

        /// <summary>
        /// Called when the item is added.
        /// </summary>
        /// <param name="item">The item.</param>
        protected override void OnItemAdded(BaseItem item)
        {
            base.OnItemAdded(item);
            ManageDummyItem();
        }

        /// <summary>
        /// Called before the item expand changes.
        /// </summary>
        protected override void OnBeforeExpandChange()
        {
            // The list is rebuilt only on opening and outside customization mode. During
            // customization the base handler is skipped, which keeps the list from expanding while
            // items are being arranged.
            if (_barManager != null && _barManager.IsCustomizing == false)
            {
                if (!Expanded && _apiObject != null)
                {
                    // Raised first, so handlers can fill SubItemsList before it is read.
                    _apiObject.FireBeforeItemExpand();

                    // Clearing causes OnAfterItemRemoved to add the placeholder again. Adding the
                    // first real entry then makes the count exceed one, which removes it again.
                    SubItems.Clear();

                    for (int i = 0; i < _apiObject.SubItemsList.Count; i++)
                    {
                        var subItem = new DynamicSubItemGUI(_apiObject.SubItemsList[i].Text);
                        SubItems.Add(subItem);
                    }
                }

                base.OnBeforeExpandChange();
            }
        }

        #endregion

        #region Interface Implementation

        StructuredItem IGuiItem.GroupItem
        {
            get { return _structuredItem; }
        }

        IGuiParent IGuiItem.Parent
        {
            get
            {
                // On a bar, the container control acts as the GUI parent. In a menu, the parent
                // item acts as the GUI parent.
                return Parent == null
                    ? null
                    : (IsOnBar ? Parent.ContainerControl as IGuiParent : Parent as IGuiParent);
            }
        }

        string IGuiItem.CustomizedItemForAction
        {
            get { return _customizedItemForAction; }
        }

        void IGuiItem.ConnectToStructuredLayer(StructuredItem item)
        {
            // When the item is re-bound to a new structured item for the same action and view
            // item, custom data is re-read from the new item, and the customizable properties are
            // refreshed if either the old or the new data held customizations. This ensures that a
            // reset or change of stored customizations is applied.
            if (_actionViewItem != null && _actionViewItem == item.GroupItem && _apiObject != null &&
                _apiObject == item.GetReferencedAction<DynamicSubListActionImpl>() && _structuredItem != item)
            {
                // The value is captured before the new byte array overwrites the current
                // customizations, so that dropping back to no customizations still triggers a
                // refresh.
                bool changedProperties = _customProperties.HasCustomizations;

                // Detaches this provider from the previous structured item, so that it no longer
                // asks this item for custom data.
                _structuredItem.RegisterCustomDataProvider(null);
                _structuredItem = item;
                _structuredItem.RegisterCustomDataProvider(this);
                _customProperties.GetInfoFromByteArray(_structuredItem.CustomData);

                changedProperties |= _customProperties.HasCustomizations;

                if (changedProperties)
                {
                    UpdateCustomizableProperties();
                }
            }
 
            // This runs in every case, including after the re-binding branch above, so
            // registration, custom data loading and the property refresh are always performed.
            _structuredItem = item;
            _apiObject = item.GetReferencedAction<DynamicSubListActionImpl>();
            _actionViewItem = item.GroupItem as ActionViewItemImpl;
            // The item name follows the structured item key and replaces the temporary identifier
            // assigned in the action constructor.
            Name = _structuredItem.Key;

            _barManager.RegisterItem(this);
            _structuredItem.RegisterCustomDataProvider(this);
            _customProperties.GetInfoFromByteArray(_structuredItem.CustomData);

            UpdateProperties();
            // ConnectEventHandlers disconnects first, so repeated connects never subscribe a
            // handler twice.
            ConnectEventHandlers();
        }

        /// <summary>
        /// Handlers are disconnected before the references are cleared, because
        /// DisconnectEventHandlers uses its own stored copies.
        /// </summary>
        void IGuiItem.ReleaseRefs()
        {
            DisconnectEventHandlers();
            _structuredItem = null;
            _apiObject = null;
            _actionViewItem = null;

            _barManager.UnregisterItem(this);
            // The manager reference is cleared after unregistering. Any later call that uses
            // _barManager, such as RegisterItem, would then fail.
            _barManager = null;
        }

        void IGuiItem.OnEnterCustomize()
        {
            GUIHelper.SetCustomizeVisibility(this);
        }

        void IGuiItem.OnExitCustomize()
        {
            UpdateVisibility();
            UpdateEnabledState();
        }

        void IGuiItem.ResetCustomData()
        {
            if (_customProperties != null)
            {
                _customProperties.ResetBeginGroup();
                _customProperties.ResetButtonStyle();
                _customProperties.ResetText();
            }

            // Clearing all three customizations makes the values fall back to those of the action
            // and view item. The separators are refreshed for the new grouping.
            UpdateBeginGroup(true);
            UpdateButtonStyle();
            UpdateText();
        }

        #endregion

        #region Event Implementation

        /// <summary>
        /// Handles the MouseLeave event of the DynamicSubListActionGUI control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleMouseLeave(object sender, EventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireMouseLeaveEvent();
        }

        /// <summary>
        /// Handles the MouseHover event of the DynamicSubListActionGUI control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleMouseHover(object sender, EventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireMouseHoverEvent();
        }

        /// <summary>
        /// Handles the MouseEnter event of the DynamicSubListActionGUI control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleMouseEnter(object sender, EventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireMouseEnterEvent();
        }

        /// <summary>
        /// Called when [sub item click].
        /// </summary>
        /// <param name="subItemIndex">Index of the sub item.</param>
        internal void OnSubItemClick(int subItemIndex)
        {
            // There is no null check on _apiObject, unlike the mouse handlers.
            _apiObject.FireSubItemClicked(subItemIndex);
        }

        /// <summary>
        /// Handles the MouseDown event of the DynamicSubListActionGUI control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void HandleMouseDown(object sender, MouseEventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireMouseDownEvent(e);
        }

        /// <summary>
        /// Handles the MouseUp event of the DynamicSubListActionGUI control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void HandleMouseUp(object sender, MouseEventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireMouseUpEvent(e);
        }

        /// <summary>
        /// Handles the MouseMove event of the DynamicSubListActionGUI control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireMouseMoveEvent(e);
        }

        /// <summary>
        /// Handles the ResourceItemChanged event of the _apiObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleTextResourceItemChanged(Callalor.DDP.DesktopObjects.Resources.ResourceItem sender,
                                                   EventArgs args)
        {
            UpdateText();
        }

        /// <summary>
        /// Handles the ResourceItemChanged event of the _apiObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ToolTipTextResourceItemChanged(Callalor.DDP.DesktopObjects.Resources.ResourceItem sender,
                                                    EventArgs args)
        {
            if (_apiObject == null)
            {
                return;
            }

            Tooltip = GUIHelper.StripAmpersands(_apiObject.ToolTipText.Text);
        }

        /// <summary>
        /// Handles the ResourceItemChanged event of the _apiObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleIconChanged(Callalor.DDP.DesktopObjects.Resources.ResourceItem sender, EventArgs args)
        {
            if (_apiObject == null)
            {
                return;
            }

            UpdateIcon();
        }

        /// <summary>
        /// Handles event fired by button item.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleExpandChange(object sender, EventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireExpandChangedEvent(Expanded);
        }

        /// <summary>
        /// Handles the IsCustomizableChanged event of the _apiObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleIsCustomizableChanged(object sender, EventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            _apiObject.FireIsCustomizableChangedEvent();
        }

        /// <summary>
        /// Handles the DisplayTextChanged event of the _apiObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleDisplayTextChanged(object sender, EventArgs e)
        {
            if (_apiObject == null)
            {
                return;
            }

            // The comparison avoids assigning the same text again, which would raise OnTextChanged
            // and record it as a customization.
            if (Text != _apiObject.Text.Text)
            {
                Text = _apiObject.Text.Text;
            }
        }

        /// <summary>
        /// Handles the EnabledChanged event of the _apiObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleEnabledChanged(object sender, EventArgs e)
        {
            UpdateEnabledState();
            UpdateIcon();
        }


        /// <summary>
        /// Handles the VisibleChanged event of the _apiObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleVisibleChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
        }

        /// <summary>
        /// Handles the ActionViewStyleChanged event of the _actionViewItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleActionViewStyleChanged(object sender, EventArgs e)
        {
            UpdateButtonStyle();
        }

        /// <summary>
        /// Handles the BeginGroupChanged event of the _actionViewItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void HandleBeginGroupChanged(object sender, EventArgs e)
        {
            UpdateBeginGroup(true);
        }
        #endregion

        #region helpers
        /// <summary>
        /// Updates item properties
        /// </summary>
        private void UpdateProperties()
        {
            // Adds an empty sub item, which makes the count exceed the single placeholder.
            // ManageDummyItem then removes the placeholder.
            SubItems.Add(new ButtonItem());

            UpdateText();
            UpdateBeginGroup(false);
            UpdateButtonStyle();
            UpdateIcon();
            UpdateVisibility();
            UpdateEnabledState();
            GUISeparatorHelper.RefreshSeparators(this);
        }

        private void UpdateCustomizableProperties()
        {
            UpdateBeginGroup(true);
            UpdateButtonStyle();
            UpdateText();
        }

        /// <summary>
        /// Updates enabled state and rerenders the icon
        /// </summary>
        private void UpdateEnabledState()
        {
            if (_itemStateHelper == null)
            {
                _itemStateHelper = new ItemStateHelper(this);
            }

            _itemStateHelper.RefreshItemState();
            UpdateIcon();
        }

        /// <summary>
        /// Updates visibility
        /// </summary>
        private void UpdateVisibility()
        {
            if (_itemStateHelper == null)
            {
                _itemStateHelper = new ItemStateHelper(this);
            }

            _itemStateHelper.RefreshItemState();
        }

        /// <summary>
        /// Updates whether item is in new group
        /// </summary>
        /// <param name="informParent">Set to true for updating item parent</param>
        private void UpdateBeginGroup(bool informParent)
        {
            // A customized value takes precedence over the view item's setting. If there is
            // neither, the current value is left unchanged.
            if (_customProperties.BeginGroupChanged)
            {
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
        /// Updates button style
        /// </summary>
        private void UpdateButtonStyle()
        {
            // The custom style takes precedence, and the view item's style is mapped to a
            // DotNetBar style only when no customization exists.
            if (_customProperties.ButtonStyleChanged)
            {
                base.ButtonStyle = _customProperties.ButtonStyle;
                return;
            }

            if (_actionViewItem != null)
            {
                base.ButtonStyle = GUIHelper.GetButtonStyle(_actionViewItem.ActionViewStyle);
            }
        }

        /// <summary>
        /// Updates item text
        /// </summary>
        private void UpdateText()
        {
            // This requires _apiObject to be set. Both constructors and callers reach it only
            // after an action has been assigned.
            Text = _customProperties.TextChanged ? _customProperties.Text : _apiObject.Text.Text;
            Description = _apiObject.Description.Text;
            Tooltip = GUIHelper.StripAmpersands(_apiObject.ToolTipText.Text);
        }

        /// <summary>
        /// Updates the icon.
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
        /// Connects the internal events.
        /// </summary>
        private void ConnectInternalEvents()
        {
            ExpandChange += HandleExpandChange;
            MouseDown += HandleMouseDown;
            MouseUp += HandleMouseUp;
            MouseEnter += HandleMouseEnter;
            MouseHover += HandleMouseHover;
            MouseLeave += HandleMouseLeave;
            MouseMove += HandleMouseMove;
        }

        /// <summary>
        /// Connects the event handlers.
        /// </summary>
        private void ConnectEventHandlers()
        {
            DisconnectEventHandlers();

            if (_apiObject != null)
            {
                _apiObject.DisplayTextChanged += HandleDisplayTextChanged;
                _apiObject.Text.ResourceItemChanged += HandleTextResourceItemChanged;
                _apiObject.ToolTipText.ResourceItemChanged += ToolTipTextResourceItemChanged;
                _apiObject.IsCustomizableChanged += HandleIsCustomizableChanged;
                _apiObject.Icon.ResourceItemChanged += HandleIconChanged;
                _apiObject.DisabledIcon.ResourceItemChanged += HandleIconChanged;
                _apiObject.VisibleChanged += HandleVisibleChanged;
                _apiObject.EnabledChanged += HandleEnabledChanged;
            }

            if (_actionViewItem != null)
            {
                _actionViewItem.BeginGroupChanged += HandleBeginGroupChanged;
                _actionViewItem.ActionViewStyleChanged += HandleActionViewStyleChanged;
            }

            // The stored objects are the ones that were actually subscribed. This lets the
            // disconnect step unsubscribe them even after _apiObject or _actionViewItem is
            // replaced.
            _actionEventsConnected = _apiObject;
            _viewItemEventsConnected = _actionViewItem;
        }

        /// <summary>
        /// Disconnects the event handlers.
        /// </summary>
        private void DisconnectEventHandlers()
        {
            if (_actionEventsConnected != null)
            {
                _actionEventsConnected.DisplayTextChanged -= HandleDisplayTextChanged;
                _actionEventsConnected.Text.ResourceItemChanged -= HandleTextResourceItemChanged;
                _actionEventsConnected.ToolTipText.ResourceItemChanged -= ToolTipTextResourceItemChanged;
                _actionEventsConnected.IsCustomizableChanged -= HandleIsCustomizableChanged;
                _actionEventsConnected.Icon.ResourceItemChanged -= HandleIconChanged;
                _actionEventsConnected.DisabledIcon.ResourceItemChanged -= HandleIconChanged;
                _actionEventsConnected.VisibleChanged -= HandleVisibleChanged;
                _actionEventsConnected.EnabledChanged -= HandleEnabledChanged;
            }

            if (_viewItemEventsConnected != null)
            {
                _viewItemEventsConnected.BeginGroupChanged -= HandleBeginGroupChanged;
                _viewItemEventsConnected.ActionViewStyleChanged -= HandleActionViewStyleChanged;
            }

            _actionEventsConnected = null;
            _viewItemEventsConnected = null;
        }

        #region ICustomDataProvider Members

        byte[] ICustomDataProvider.GetCustomData()
        {
            // Null means there is nothing to store for this item in the layout.
            if (_customProperties.HasCustomizations == false)
            {
                return null;
            }

            return _customProperties.CreateByteArray();
        }

        #endregion

        #endregion
    }
}
