/*
 * Shows a list action as a DotNetBar combo box item and keeps the two in step both ways. Changes
 * on the action (items, selection, value, sizing, style, text, visibility) arrive through handlers
 * attached in ConnectEventHandlers and are pushed onto the combo box. User input on the combo box
 * (selection, typed text, clicks, keys, mouse) is written back to the action or raised through its
 * Fire methods. ConnectToStructuredLayer binds the item to its action and view item and loads
 * saved customizations, and ReleaseRefs undoes that binding. User customizations of text and group
 * start are kept in one ActionGUICustomData and handed back as bytes through ICustomDataProvider.
 */
namespace Callalor.DDP.DotNetBarImplementation.GUI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using DevComponents.DotNetBar;

    using Callalor.DDP.BarImplementation;
    using Callalor.DDP.BarImplementation.APILayer;
    using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
    using Callalor.DDP.DesktopObjects.Actions;
    using Callalor.DDP.DesktopObjects.Resources;

    internal class SelectFromListActionGUI : ComboBoxItem, IGuiItem, ICustomDataProvider
    {
        /// <summary>
        /// Extra pixels added to a measured text width in GetMaximalComboBoxSize and in the
        /// selected-item branch of GetComboBoxSize; the drop-down list width gets no such addition.
        /// </summary>
        private const int _comboBoxWidth = 30;
        /// <summary>
        /// Key made by ActionImplKeyGenerator for the action this item was created for; Copy
        /// carries it over to the clone.
        /// </summary>
        private string _customizedItemForAction = string.Empty;
        /// <summary>
        /// Holds the user's customizations (custom text, group start) for this item; it is filled
        /// from the structured item's CustomData and serialized back in GetCustomData.
        /// </summary>
        private readonly ActionGUICustomData _customProperties = new ActionGUICustomData();

        /// <summary>
        /// Created lazily by UpdateVisibility or UpdateEnabledState; both call the same
        /// RefreshItemState.
        /// </summary>
        private ItemStateHelper _itemStateHelper;

        private BarGUIManager _barManager;
        private StructuredItem _structuredItem;
        private SelectFromListActionImpl _apiObject;
        private ActionViewItemImpl _actionViewItem;

        /// <summary>
        /// _entered and _leaved debounce mouse enter/leave, which come from both the item and its
        /// inner combo box, so that the action sees one enter and one leave per real pass of the
        /// pointer.
        /// </summary>
        private bool _entered;
        private bool _leaved;

        /// <summary>
        /// Snapshots of the objects the handlers were actually attached to, so
        /// DisconnectEventHandlers detaches from those same objects even after _apiObject or
        /// _actionViewItem have changed or been cleared.
        /// </summary>
        private ActionViewItem _viewItemEventsConnected;
        private SelectFromListAction _actionEventsConnected;

        /// <summary>
        /// Used by Copy: the clone has no action, so every handler that checks _apiObject returns
        /// early until ConnectToStructuredLayer binds it.
        /// </summary>
        public SelectFromListActionGUI(BarGUIManager barManager)
        {
            _barManager = barManager;
            ConnectInternalEvents();
        }

        public SelectFromListActionGUI(BarGUIManager barManager, SelectFromListActionImpl action)
        {
            _barManager = barManager;

            _customizedItemForAction = ActionImplKeyGenerator.GetKeyForDesktopObject(action);

            // Starts with the temporary item id; ConnectToStructuredLayer later replaces it with
            // the structured item's key.
            Name = BarGUIManager.TEMP_ITEM_ID;

            _apiObject = action;
            UpdateText();
            // Items whose action has no category reference are grouped under ".".
            Category = (action.ActionCategory.Reference != null ? action.ActionCategory.Reference.DisplayText.Text : ".");
            ConnectInternalEvents();
        }

        #region IGuiItem Members

        StructuredItem IGuiItem.GroupItem => _structuredItem;

        /// <summary>
        /// On a bar the owning IGuiParent is the bar's container control; inside a popup or menu it
        /// is the parent item itself. Returns null while the item has no parent.
        /// </summary>
        IGuiParent IGuiItem.Parent
        {
            get
            {
                if (Parent == null)
                    return null;
                if (IsOnBar)
                    return Parent.ContainerControl as IGuiParent;
                return Parent as IGuiParent;
            }
        }

        string IGuiItem.CustomizedItemForAction => _customizedItemForAction;

        /// <summary>
        /// Rebinding to the same view item and action only swaps the structured item and reloads
        /// customizations; any other item causes a full bind that re-reads every property and
        /// reattaches all handlers.
        /// </summary>
        void IGuiItem.ConnectToStructuredLayer(StructuredItem item)
        {
            if (_actionViewItem != null && _actionViewItem == item.GroupItem && _apiObject != null && _apiObject == item.GetReferencedAction<SelectFromListActionImpl>())
            {
                if (_structuredItem != item)
                {
                    // Captures whether the old data had customizations before it is overwritten,
                    // so removing them also triggers a refresh. Example: old data had custom text,
                    // new data has none, so hadCustomizations stays true and
                    // UpdateCustomizableProperties restores the action's text.
                    var hadCustomizations = _customProperties.HasCustomizations;

                    // Detaches this provider from the old structured item before attaching it to
                    // the new one, so only one structured item asks it for custom data.
                    _structuredItem.RegisterCustomDataProvider(null);
                    _structuredItem = item;
                    _structuredItem.RegisterCustomDataProvider(this);

                    _customProperties.GetInfoFromByteArray(_structuredItem.CustomData);

                    hadCustomizations |= _customProperties.HasCustomizations;

                    if (hadCustomizations)
                        UpdateCustomizableProperties();
                }
                return;
            }

            _structuredItem = item;
            _apiObject = item.GetReferencedAction<SelectFromListActionImpl>();
            _actionViewItem = item.GroupItem as ActionViewItemImpl;
            Name = _structuredItem.Key;
            // Registration uses the Name set just above, so the key must be assigned first.
            _barManager.RegisterItem(this);

            _structuredItem.RegisterCustomDataProvider(this);

            _customProperties.GetInfoFromByteArray(_structuredItem.CustomData);

            // Properties are applied before handlers are attached, so the initial sync does not
            // raise action-side handlers.
            UpdateProperties();
            ConnectEventHandlers();
        }

        void IGuiItem.ReleaseRefs()
        {
            // Must run before the fields are cleared; it works from the snapshot fields, so the
            // action and view item stop calling into this released item.
            DisconnectEventHandlers();

            _structuredItem = null;
            _apiObject = null;
            _actionViewItem = null;

            _barManager.UnregisterItem(this);
            _barManager = null;
        }

        void IGuiItem.OnEnterCustomize()
        {
            // Customize mode leaves visibility to GUIHelper; leaving it recomputes visibility and
            // enabled state from the action.
            GUIHelper.SetCustomizeVisibility(this);
        }

        void IGuiItem.OnExitCustomize()
        {
            UpdateVisibility();
            UpdateEnabledState();
        }

        /// <summary>
        /// Clears the custom group start, button style and text, then reapplies the values from the
        /// view item and action and refreshes separators.
        /// </summary>
        void IGuiItem.ResetCustomData()
        {
            if (_customProperties != null)
            {
                _customProperties.ResetBeginGroup();
                _customProperties.ResetButtonStyle();
                _customProperties.ResetText();
            }

            UpdateBeginGroup(true);
            UpdateText();
        }

        #endregion

        #region ActionEventHandlers

        /// <summary>
        /// Action-to-combo selection sync; the inequality check keeps it from looping with
        /// HandleSelectedIndexChanged, which copies the index the other way.
        /// </summary>
        private void HandleActionSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_apiObject == null)
                return;

            if (ComboBoxEx == null || ComboBoxEx.IsDisposed)
                return;

            if (SelectedIndex != _apiObject.SelectedIndex)
                SelectedIndex = _apiObject.SelectedIndex;
        }

        /// <summary>
        /// Selects the action's Value in the combo box when nothing is selected or the selected
        /// item's text differs from it.
        /// </summary>
        private void HandleActionValueChanged(object sender, EventArgs e)
        {
            if (_apiObject == null)
                return;

            ComboBox comboBox = ComboBoxEx;
            if (comboBox == null || comboBox.IsDisposed)
                return;

            if (comboBox.SelectedItem != null)
            {
                if (comboBox.SelectedItem.ToString() != _apiObject.Value)
                    comboBox.SelectedItem = _apiObject.Value;
            }
            else
                comboBox.SelectedItem = _apiObject.Value;
        }

        private void HandleExpandChange(object sender, EventArgs e)
        {
            if (_apiObject == null)
                return;


            _apiObject.FireExpandChangeEvent(Expanded);
        }

        private void HandleComboBoxExClick(object sender, EventArgs e)
        {
            if (_apiObject == null)
                return;


            _apiObject.FireClickEvent();
        }

        private void HandleComboBoxExTextChanged(object sender, EventArgs e)
        {
            // In DropDownList style the text cannot be typed, so text changes come only from
            // selection and are handled by HandleSelectedValueChanged.
            if (DropDownStyle == ComboBoxStyle.DropDownList)
                return;

            if (_apiObject == null)
                return;

            if (ComboBoxEx == null || ComboBoxEx.IsDisposed)
                return;

            // Copies typed text to the action's Value only when it differs, but raises the
            // text-changed event on every change.
            string text = ComboBoxEx.Text;
            if (_apiObject.Value != text)
                _apiObject.Value = text;

            _apiObject.FireTextChangedEvent();
        }

        /// <summary>
        /// Raised when the text of one list item changes; the list is rebuilt and resized so the
        /// new text shows. The tooltip is refreshed from the action as well.
        /// </summary>
        private void ResourceStringResourceItemChanged(ResourceItem sender, EventArgs args)
        {
            if (_apiObject == null)
                return;

            Tooltip = GUIHelper.StripAmpersands(_apiObject.ToolTipText.Text);
            string text = GetCustomisedItemText();
            if (text == string.Empty)
                Text = _apiObject.Text.Text;

            PopulateComboBox();
            ResizeComboBoxWidth();
        }

        private void HandleIsCustomizableChanged(object sender, EventArgs e)
        {
            if (_apiObject == null)
                return;

            CanCustomize = _apiObject.IsCustomizable;
        }

        private void HandleTextChanged(ResourceItem sender, EventArgs args)
        {
            UpdateText();
        }

        private void HandleDescriptionChanged(ResourceItem sender, EventArgs args)
        {
            UpdateText();
        }

        private void HandleBeginGroupChanged(object sender, EventArgs e)
        {
            UpdateBeginGroup(true);
        }

        private void HandleEnabledChanged(object sender, EventArgs e)
        {
            if (_apiObject == null)
                return;

            // Only writes Enabled when it differs, avoiding needless redraws of the item.
            if (Enabled != _apiObject.Enabled)
                Enabled = _apiObject.Enabled;
        }

        private void HandleVisibleChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
        }

        #endregion

        #region LogicalActionEventHandlers

        /// <summary>
        /// Keeps exactly one ResourceItemChanged subscription per list item: removed items are
        /// unhooked here and added ones hooked in HandleListItemsObjectAdded; the list is then
        /// rebuilt from the action.
        /// </summary>
        private void HandleListItemsObjectRemoved(object sender, Callalor.DDP.DesktopObjects.Events.ObjectRemovedEventArgs args)
        {
            var resourceString = args.Object as ResourceString;
            if (resourceString != null)
                resourceString.ResourceItemChanged -= ResourceStringResourceItemChanged;

            PopulateComboBox();
            ResizeComboBoxWidth();
        }

        private void HandleListItemsObjectAdded(object sender, Callalor.DDP.DesktopObjects.Events.ObjectAddedEventArgs args)
        {
            var resourceString = args.Object as ResourceString;
            if (resourceString != null)
                resourceString.ResourceItemChanged += ResourceStringResourceItemChanged;

            PopulateComboBox();
            ResizeComboBoxWidth();
        }

        /// <summary>
        /// Same sizing rule as UpdateAutoSize: AutoSize, or a Width of 0, fits the widest item text
        /// plus _comboBoxWidth. Example: the longest item measures 84.4 px, so ComboWidth becomes
        /// 114; Convert.ToInt16 rounds and throws OverflowException beyond 32767.
        /// </summary>
        private void HandleWidthChanged(object sender, EventArgs e)
        {
            if (_apiObject == null)
                return;

            if (_apiObject.AutoSize)
            {
                SizeF size = GetMaximalComboBoxSize();
                var comboWidth = Convert.ToInt16(size.Width);
                ComboWidth = comboWidth;
            }
            else
            {
                if (_apiObject.Width == 0)
                {
                    var comboWidth = Convert.ToInt16(GetMaximalComboBoxSize().Width);
                    ComboWidth = comboWidth;
                }
                else
                    ComboWidth = _apiObject.Width;
            }
        }

        /// <summary>
        /// Combo-to-action selection sync; the inequality check stops the write from echoing back
        /// through HandleActionSelectedIndexChanged.
        /// </summary>
        private void HandleSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_apiObject == null)
                return;

            if (ComboBoxEx == null || ComboBoxEx.IsDisposed)
                return;

            if (_apiObject.SelectedIndex != SelectedIndex)
                _apiObject.SelectedIndex = SelectedIndex;
        }

        private void HandleSelectedValueChanged(object sender, EventArgs e)
        {
            if (_apiObject == null)
                return;

            if (ComboBoxEx == null || ComboBoxEx.IsDisposed)
                return;

            // A null SelectedItem (no selection) leaves the action's Value untouched.
            if (ComboBoxEx.SelectedItem == null)
                return;

            if (_apiObject.Value != ComboBoxEx.SelectedItem.ToString())
                _apiObject.Value = ComboBoxEx.SelectedItem.ToString();
        }

        private void HandleMouseUp(object sender, MouseEventArgs e)
        {
            if (_apiObject == null)
                return;

            _apiObject.FireMouseUpEvent(e);
        }

        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            if (_apiObject == null)
                return;

            _apiObject.FireMouseMoveEvent(e);
        }

        /// <summary>
        /// Leave is not reported at once: it is deferred to the next Application.Idle. Moving the
        /// pointer from the item onto its inner combo box raises leave and then enter, and the
        /// enter cancels the pending leave, so the action sees no spurious leave/enter pair.
        /// </summary>
        private void HandleMouseLeave(object sender, EventArgs e)
        {
            if (_apiObject == null)
                return;

            _leaved = true;
            // Removing before adding keeps at most one Idle subscription however many leave events
            // arrive.
            Application.Idle -= Application_Idle;
            Application.Idle += Application_Idle;
        }

        /// <summary>
        /// Runs once after a leave was not cancelled by an enter: it unsubscribes itself, raises
        /// the action's leave and resets both flags, so the next enter is reported again.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            Application.Idle -= Application_Idle;

            if (_leaved)
            {
                _apiObject?.FireMouseLeaveEvent();
                _leaved = false;
                _entered = false;
            }
        }

        private void HandleMouseHover(object sender, EventArgs e)
        {
            if (_apiObject == null)
                return;
            _apiObject.FireMouseHoverEvent();
        }

        private void HandleMouseEnter(object sender, EventArgs e)
        {
            if (_apiObject == null)
                return;

            // A leave is pending, so this enter is the pointer crossing between the item and its
            // combo box: the pending leave is cancelled and no enter is raised.
            if (_leaved)
            {
                Application.Idle -= Application_Idle;
                _leaved = false;
                return;
            }

            if (_entered == false)
            {
                _apiObject.FireMouseEnterEvent();
                _entered = true;
            }
        }

        private void HandleMouseDown(object sender, MouseEventArgs e)
        {
            if (_apiObject == null)
                return;

            _apiObject.FireMouseDownEvent(e);
        }

        /// <summary>
        /// ComboBoxEx is read without a null check here, unlike the other handlers.
        /// </summary>
        private void HandleMaxLengthChanged(object sender, EventArgs e)
        {
            if (_apiObject == null || ComboBoxEx.MaxLength == _apiObject.MaxLength)
                return;

            ComboBoxEx.MaxLength = _apiObject.MaxLength;
        }

        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            if (_apiObject == null)
                return;

            _apiObject.FireKeyDownEvent(e);
        }

        private void HandleKeyPress(object sender, KeyPressEventArgs e)
        {
            if (_apiObject == null)
                return;

            _apiObject.FireKeyPressEvent(e);
        }

        private void HandleKeyUp(object sender, KeyEventArgs e)
        {
            if (_apiObject == null)
                return;

            _apiObject.FireKeyUpEvent(e);
        }

        /// <summary>
        /// Besides the drop-down width this also reapplies MaxLength and the selected Value, the
        /// same three steps UpdateProperties runs.
        /// </summary>
        private void HandleDropDownWidthChanged(object sender, EventArgs e)
        {
            if (_apiObject == null)
                return;

            if (ComboBoxEx != null && ComboBoxEx.IsDisposed == false)
            {
                ComboBoxEx.MaxLength = _apiObject.MaxLength;
                ComboBoxEx.SelectedItem = _apiObject.Value;
                // With DropDownAutoSize the width is the widest list item as measured by
                // GetComboBoxSize(true), without the _comboBoxWidth addition; Convert.ToInt16
                // rounds it and throws above 32767.
                ComboBoxEx.DropDownWidth = _apiObject.DropDownAutoSize ? Convert.ToInt16(GetComboBoxSize(true).Width) : _apiObject.DropDownWidth;
            }
        }

        private void HandleDropDownListStyleChanged(object sender, EventArgs e)
        {
            UpdateDropDownListStyle();
        }

        private void UpdateDropDownListStyle()
        {
            if (_apiObject == null)
                return;

            // Maps the action's list style to WinForms: DropDown stays an editable DropDown,
            // DropDownList a fixed list, and Simple an always-open list. Unknown values fall
            // back to the editable DropDown.
            switch (_apiObject.DropDownListStyle)
            {
                case DropDownListStyle.DropDown:
                    DropDownStyle = ComboBoxStyle.DropDown;
                    break;
                case DropDownListStyle.DropDownList:
                    DropDownStyle = ComboBoxStyle.DropDownList;
                    break;
                case DropDownListStyle.Simple:
                    DropDownStyle = ComboBoxStyle.Simple;
                    break;
                default:
                    DropDownStyle = ComboBoxStyle.DropDown;
                    break;
            }
        }

        private void HandleDropDownAutoSizeChanged(object sender, EventArgs e)
        {
            if (_apiObject == null)
                return;

            if (ComboBoxEx != null && ComboBoxEx.IsDisposed == false)
                ComboBoxEx.DropDownWidth = _apiObject.DropDownAutoSize ? Convert.ToInt16(GetComboBoxSize(true).Width) : _apiObject.DropDownWidth;
        }

        private void HandleAutoSizeChanged(object sender, EventArgs e)
        {
            UpdateAutoSize();
        }

        /// <summary>
        /// Called from UpdateProperties and on AutoSizeChanged; a Width of 0 is treated as
        /// auto-size even when AutoSize is off.
        /// </summary>
        private void UpdateAutoSize()
        {
            if (_apiObject == null)
                return;

            if (_apiObject.AutoSize)
            {
                SizeF size = GetMaximalComboBoxSize();
                var comboWidth = Convert.ToInt16(size.Width);
                ComboWidth = comboWidth;
            }
            else
            {
                if (_apiObject.Width == 0)
                {
                    var comboWidth = Convert.ToInt16(GetMaximalComboBoxSize().Width);
                    ComboWidth = comboWidth;
                }
                else
                    ComboWidth = _apiObject.Width;
            }
        }

        /// <summary>
        /// Returns early when the caption flag is already in step, so the layout is not
        /// recalculated for nothing.
        /// </summary>
        private void HandleAlwaysShowCaptionChanged(object sender, EventArgs e)
        {
            if (_apiObject == null || AlwaysShowCaption == _apiObject.AlwaysShowCaption)
                return;
            AlwaysShowCaption = _apiObject.AlwaysShowCaption;

            // Only a container whose type derives from Bar has its layout recalculated, so the
            // caption's space is applied at once.
            if (Parent != null
                && Parent.ContainerControl != null
                && Parent.ContainerControl.GetType().IsSubclassOf(typeof(Bar)))
                ((Bar)Parent.ContainerControl).RecalcLayout();
        }

        private void HandleToolTipTextChanged(ResourceItem sender, EventArgs args)
        {
            if (_apiObject == null)
                return;
            Tooltip = GUIHelper.StripAmpersands(_apiObject.ToolTipText.Text);
        }

        /// <summary>
        /// When the item's text is edited, ActionGUICustomData compares it with the action's own
        /// text, through the bar manager, to record or clear a text customization. Returns early
        /// while no action is bound.
        /// </summary>
        protected override void OnTextChanged()
        {
            base.OnTextChanged();
            if (_apiObject == null || _apiObject.Text == null)
                return;

            _customProperties.UpdateCustomizedText(_barManager, _apiObject.Text.Text, Text);
        }
        #endregion

        #region IGuiItem properties

        /// <summary>
        /// The group start is only recorded as a customization while the bar manager is
        /// customizing; changes made by code at other times are not persisted.
        /// </summary>
        public override bool BeginGroup
        {
            get { return base.BeginGroup; }
            set
            {
                base.BeginGroup = value;
                if ((_barManager != null) && (_barManager.IsCustomizing))
                    _customProperties.SetBeginGroup(value);
            }
        }

        /// <summary>
        /// The clone gets the display values and action key, but no action or structured item,
        /// until it is connected.
        /// </summary>
        public override BaseItem Copy()
        {
            var item = new SelectFromListActionGUI(_barManager)
            {
                Text = Text, Name = Name, Tooltip = Tooltip, Description = Description, 
                _customizedItemForAction = this._customizedItemForAction
            };
            return item;
        }

        #endregion

        #region IGuiItem Members

        /// <summary>
        /// Raises the action's click only when bound to a structured item; IsConnected tests
        /// _structuredItem, not _apiObject.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            if (!IsConnected)
                return;

            _apiObject.FireClickEvent();
        }
        #endregion

        /// <summary>
        /// A custom text wins over the action's text. Requires _apiObject to be set, since it is
        /// dereferenced without a check.
        /// </summary>
        private void UpdateText()
        {
            Text = (_customProperties.TextChanged ? _customProperties.Text : _apiObject.Text.Text);
            Description = _apiObject.Description.Text;
            Tooltip = GUIHelper.StripAmpersands(_apiObject.ToolTipText.Text);
        }

        private void UpdateVisibility()
        {
            if (_itemStateHelper == null)
                _itemStateHelper = new ItemStateHelper(this);
            _itemStateHelper.RefreshItemState();

        }

        /// <summary>
        /// Priority is custom value, then the view item's setting; with neither, BeginGroup stays
        /// as is. informParent also refreshes separators, which UpdateProperties skips by passing
        /// false and then does once at its end.
        /// </summary>
        private void UpdateBeginGroup(bool informParent)
        {
            if (_customProperties.BeginGroupChanged)
                BeginGroup = _customProperties.BeginGroup;
            else if (_actionViewItem != null)
                BeginGroup = _actionViewItem.BeginGroup;

            if (informParent)
            {
                GUISeparatorHelper.RefreshSeparators(this);
            }
        }

        /// <summary>
        /// Refits the width after the list changes, but only in AutoSize mode; a fixed Width is
        /// left alone.
        /// </summary>
        private void ResizeComboBoxWidth()
        {
            if (_apiObject == null)
                return;
            if (_apiObject.AutoSize)
                ComboWidth = Convert.ToInt16(GetMaximalComboBoxSize().Width);
        }

        private bool IsConnected => !(_structuredItem == null);

        /// <summary>
        /// Always returns null, so the text == string.Empty check in
        /// ResourceStringResourceItemChanged never holds.
        /// </summary>
        protected static string GetCustomisedItemText()
        {
            return null;
        }

        /// <summary>
        /// Picks the longest item by character count, not by measured width, measures only that
        /// string and adds _comboBoxWidth. With no items it measures the empty string. Returns
        /// SizeF.Empty when no action is bound or the combo box is gone.
        /// </summary>
        private SizeF GetMaximalComboBoxSize()
        {
            if (_apiObject == null)
                return SizeF.Empty;

            ComboBox comboBox = ComboBoxEx;
            if (comboBox == null || comboBox.IsDisposed)
                return SizeF.Empty;

            // A Graphics from CreateGraphics must be disposed, hence the using block.
            using (Graphics graphics = comboBox.CreateGraphics())
            {
                string biggestString = string.Empty;
                foreach (object item in comboBox.Items)
                {
                    string text = item.ToString();
                    if (text.Length > biggestString.Length)
                        biggestString = text;
                }
                SizeF size = graphics.MeasureString(biggestString, comboBox.Font, PointF.Empty, StringFormat.GenericDefault);
                size.Width += _comboBoxWidth;
                return size;
            }
        }

        /// <summary>
        /// With dropDownSize true it measures every list item of the action and returns the widest,
        /// without padding; otherwise it measures the selected item and adds _comboBoxWidth.
        /// </summary>
        private SizeF GetComboBoxSize(bool dropDownSize)
        {
            if (_apiObject == null)
                return SizeF.Empty;

            ComboBox comboBox = ComboBoxEx;
            if (comboBox == null || comboBox.IsDisposed)
                return SizeF.Empty;

            using (Graphics graphics = comboBox.CreateGraphics())
            {
                long biggestWidth = 0L;
                string biggestString = string.Empty;

                if (dropDownSize)
                {
                    // find size that is needed for the selectables items
                    foreach (ResourceString resourceString in _apiObject.ListItems)
                    {
                        SizeF size = graphics.MeasureString(resourceString.Text, comboBox.Font, PointF.Empty, StringFormat.GenericDefault);
                        if (size.Width > biggestWidth)
                        {
                            biggestWidth = (long)size.Width;
                            biggestString = resourceString.Text;
                        }
                    }

                    // An empty list (or only empty strings) falls back to measuring "A", so the
                    // drop-down never gets a zero width.
                    if (biggestString.Length == 0)
                        biggestString = "A";

                    return graphics.MeasureString(biggestString, comboBox.Font);
                }

                // find size that is needed for the selected item
                string selectedString = comboBox.SelectedItem != null ? comboBox.SelectedItem.ToString() : string.Empty;

                SizeF resultingSize = graphics.MeasureString(selectedString, comboBox.Font, PointF.Empty, StringFormat.GenericDefault);
                resultingSize.Width += _comboBoxWidth;
                return resultingSize;
            }
        }

        /// <summary>
        /// Rebuilds the combo box items from the action's list item texts in order, then selects
        /// the action's index when it is within range.
        /// </summary>
        private void PopulateComboBox()
        {
            if (_apiObject == null)
                return;

            ComboBox comboBox = ComboBoxEx;
            if (comboBox == null || comboBox.IsDisposed)
                return;

            comboBox.Items.Clear();

            for (int i = 0; i < _apiObject.ListItems.Count; i++)
            {
                ResourceString item = _apiObject.ListItems[i];
                comboBox.Items.Add(item.Text);
            }

            int selectedIndex = _apiObject.SelectedIndex;
            int itemCount = comboBox.Items.Count;

            // An index past the end selects nothing. Example: 3 items and SelectedIndex 5 gives
            // -1, while SelectedIndex 2 selects the third item.
            comboBox.SelectedIndex = selectedIndex < itemCount ? selectedIndex : -1;
        }

        /// <summary>
        /// Full sync from the action, run once per binding. The list must be filled first, because
        /// the selected Value, the drop-down width and the auto-size width are all derived from its
        /// items.
        /// </summary>
        private void UpdateProperties()
        {
            // Keeps the popup open when the combo box is clicked, so the user can still pick an
            // entry.
            AutoCollapseOnClick = false;

            PopulateComboBox();
            UpdateText();

            ComboBox comboBox = ComboBoxEx;
            if (comboBox != null && comboBox.IsDisposed == false)
            {
                comboBox.MaxLength = _apiObject.MaxLength;
                comboBox.SelectedItem = _apiObject.Value;
                comboBox.DropDownWidth = _apiObject.DropDownAutoSize ? Convert.ToInt16(GetComboBoxSize(true).Width) : _apiObject.DropDownWidth;
            }

            UpdateAutoSize();
            UpdateDropDownListStyle();
            UpdateVisibility();
            UpdateBeginGroup(false);
            UpdateEnabledState();
            AlwaysShowCaption = _apiObject.AlwaysShowCaption;
            SelectedIndex = _apiObject.SelectedIndex;
            this.CanCustomize = _apiObject.IsCustomizable;

            // Separators are refreshed once here, which is why UpdateBeginGroup was called with
            // false above.
            GUISeparatorHelper.RefreshSeparators(this);
        }

        private void UpdateCustomizableProperties()
        {
            UpdateBeginGroup(true);
            UpdateText();
        }

        private void UpdateEnabledState()
        {
            if (_itemStateHelper == null)
                _itemStateHelper = new ItemStateHelper(this);
            _itemStateHelper.RefreshItemState();

        }

        /// <summary>
        /// Hooked once per instance from both constructors and never removed. Mouse events come
        /// from both the item and its inner combo box and go to the same handlers, which is why
        /// enter/leave needs the Idle debounce.
        /// </summary>
        private void ConnectInternalEvents()
        {
            ComboBoxEx.Click += HandleComboBoxExClick;
            ComboBoxEx.SelectedIndexChanged += HandleSelectedIndexChanged;
            ComboBoxEx.SelectedValueChanged += HandleSelectedValueChanged;
            ComboBoxEx.TextChanged += HandleComboBoxExTextChanged;
            ExpandChange += HandleExpandChange;

            ComboBoxEx.KeyDown += HandleKeyDown;
            ComboBoxEx.KeyPress += HandleKeyPress;
            ComboBoxEx.KeyUp += HandleKeyUp;

            MouseDown += HandleMouseDown;
            MouseEnter += HandleMouseEnter;
            MouseHover += HandleMouseHover;
            MouseLeave += HandleMouseLeave;
            MouseMove += HandleMouseMove;
            MouseUp += HandleMouseUp;

            ComboBoxEx.MouseDown += HandleMouseDown;
            ComboBoxEx.MouseUp += HandleMouseUp;
            ComboBoxEx.MouseEnter += HandleMouseEnter;
            ComboBoxEx.MouseHover += HandleMouseHover;
            ComboBoxEx.MouseLeave += HandleMouseLeave;
            ComboBoxEx.MouseMove += HandleMouseMove;
        }

        /// <summary>
        /// Detaches first, so binding again never adds handlers twice, then records what was
        /// attached for later detachment.
        /// </summary>
        private void ConnectEventHandlers()
        {
            DisconnectEventHandlers();
            if (_apiObject != null)
            {
                _apiObject.ListItems.ObjectAdded += HandleListItemsObjectAdded;
                _apiObject.ListItems.ObjectRemoved += HandleListItemsObjectRemoved;
                // Items already in the list are hooked here; later items are hooked in
                // HandleListItemsObjectAdded.
                foreach (ResourceString resourceString in _apiObject.ListItems)
                {
                    resourceString.ResourceItemChanged += ResourceStringResourceItemChanged;
                }

                _apiObject.VisibleChanged += HandleVisibleChanged;
                _apiObject.EnabledChanged += HandleEnabledChanged;
                _apiObject.Text.ResourceItemChanged += HandleTextChanged;
                _apiObject.ToolTipText.ResourceItemChanged += HandleToolTipTextChanged;
                _apiObject.Description.ResourceItemChanged += HandleDescriptionChanged;
                _apiObject.IsCustomizableChanged += HandleIsCustomizableChanged;

                _apiObject.AlwaysShowCaptionChanged += HandleAlwaysShowCaptionChanged;
                _apiObject.AutoSizeChanged += HandleAutoSizeChanged;
                _apiObject.DropDownAutoSizeChanged += HandleDropDownAutoSizeChanged;
                _apiObject.DropDownListStyleChanged += HandleDropDownListStyleChanged;
                _apiObject.DropDownWidthChanged += HandleDropDownWidthChanged;
                _apiObject.MaxLengthChanged += HandleMaxLengthChanged;
                _apiObject.WidthChanged += HandleWidthChanged;
                _apiObject.SelectedIndexChanged += HandleActionSelectedIndexChanged;
                _apiObject.ValueChanged += HandleActionValueChanged;
            }

            if (_actionViewItem != null)
            {
                _actionViewItem.BeginGroupChanged += HandleBeginGroupChanged;
            }

            _actionEventsConnected = _apiObject;
            _viewItemEventsConnected = _actionViewItem;
        }

        private void DisconnectEventHandlers()
        {
            if (_actionEventsConnected != null)
            {
                _actionEventsConnected.ListItems.ObjectAdded -= HandleListItemsObjectAdded;
                _actionEventsConnected.ListItems.ObjectRemoved -= HandleListItemsObjectRemoved;
                foreach (ResourceString resourceString in _actionEventsConnected.ListItems)
                {
                    resourceString.ResourceItemChanged -= ResourceStringResourceItemChanged;
                }

                _actionEventsConnected.VisibleChanged -= HandleVisibleChanged;
                _actionEventsConnected.EnabledChanged -= HandleEnabledChanged;
                _actionEventsConnected.Text.ResourceItemChanged -= HandleTextChanged;
                _actionEventsConnected.ToolTipText.ResourceItemChanged -= HandleToolTipTextChanged;
                _actionEventsConnected.Description.ResourceItemChanged -= HandleDescriptionChanged;
                _actionEventsConnected.IsCustomizableChanged -= HandleIsCustomizableChanged;

                _actionEventsConnected.AlwaysShowCaptionChanged -= HandleAlwaysShowCaptionChanged;
                _actionEventsConnected.AutoSizeChanged -= HandleAutoSizeChanged;
                _actionEventsConnected.DropDownAutoSizeChanged -= HandleDropDownAutoSizeChanged;
                _actionEventsConnected.DropDownListStyleChanged -= HandleDropDownListStyleChanged;
                _actionEventsConnected.DropDownWidthChanged -= HandleDropDownWidthChanged;
                _actionEventsConnected.MaxLengthChanged -= HandleMaxLengthChanged;
                _actionEventsConnected.WidthChanged -= HandleWidthChanged;
                _actionEventsConnected.SelectedIndexChanged -= HandleActionSelectedIndexChanged;
                _actionEventsConnected.ValueChanged -= HandleActionValueChanged;
            }

            if (_viewItemEventsConnected != null)
            {
                _viewItemEventsConnected.BeginGroupChanged -= HandleBeginGroupChanged;
            }

            _actionEventsConnected = null;
            _viewItemEventsConnected = null;
        }


        #region ICustomDataProvider Members

        /// <summary>
        /// Returns null when there are no customizations, so nothing is stored for an unmodified
        /// item.
        /// </summary>
        byte[] ICustomDataProvider.GetCustomData()
        {
            if (_customProperties.HasCustomizations == false)
                return null;
            return _customProperties.CreateByteArray();
        }

        #endregion
    }
}
