/*
 * Shows a text-entry action as a DotNetBar text box item on a bar and keeps the box and the action
 * object in step. ConnectToStructuredLayer binds the item to a structured item and its referenced
 * action, loads that item's saved customization bytes, pushes the action's properties into the
 * control and then subscribes to the action's change events. Edits in the box are written back to
 * the action's Value, and the box's key and mouse events are forwarded to the action. Customized
 * text and begin-group settings live in _customProperties and are handed back as bytes through
 * GetCustomData. ReleaseRefs detaches every subscription and reference again.
 */
namespace Callalor.DDP.DotNetBarImplementation.GUI
{
  using System;
  using System.Diagnostics;
  using System.Drawing;
  using System.Windows.Forms;

  using DevComponents.DotNetBar;
  using Callalor.DDP.BarImplementation;
  using Callalor.DDP.BarImplementation.APILayer;
  using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
  using Callalor.DDP.DesktopObjects.Actions;
  using Callalor.DDP.DesktopObjects.Resources;
  using Callalor.DDP.FoundationObjects;

  /// <summary>
  /// This class offers all interface to the calling client to display text entry actions
  /// inside the bar subsystem.
  /// </summary>
  internal class EnterTextActionGUI : TextBoxItem, IGuiItem, ICustomDataProvider
  {
    #region Nested Types

    #endregion

    #region Constants

    /// <summary>
    /// The default width of the empty text box in pixels.
    /// </summary>
    private const int DEFAULT_WIDTH = 64;
    /// <summary>
    /// Pixels added to every computed non-default text box width in UpdateTextBoxWidth.
    /// </summary>
    private const int WIDTH_CORRECTION = 6;
    
    #endregion

    #region Fields

    /// <summary>
    /// Reference to the GUI bar manager.
    /// </summary>
    private BarGUIManager _barManager;

    /// <summary>
    /// The corresponding grouped action item.
    /// </summary>
    private StructuredItem _structuredItem;
    /// <summary>
    /// Action being displayed; most handlers return early while it is null, so events that arrive
    /// before connection or after ReleaseRefs are ignored.
    /// </summary>
    private EnterTextActionImpl _apiObject;
    private ActionViewItemImpl _actionViewItem;

    /// <summary>
    /// Set once MouseEnter has been forwarded, so repeated enters from the item and its inner
    /// TextBox are reported only once until a leave is forwarded.
    /// </summary>
    private bool _entered;
    /// <summary>
    /// Set by a mouse leave that is waiting for the next Application.Idle before being forwarded; a
    /// new enter before then cancels it.
    /// </summary>
    private bool _leaved;
    /// <summary>
    /// Last Width copied from the action, compared in HandleWidthChanged so the layout is redone
    /// only on a real change.
    /// </summary>
    private int _textBoxWidth;
    private bool _autoSize;

    /// <summary>
    /// The reference of the ActionViewItem hosting this control.
    /// </summary>
    ActionViewItem _viewItemEventsConnected;

    /// <summary>
    /// The reference of the EnterTextAction.
    /// </summary>
    EnterTextAction _actionEventsConnected;

    /// <summary>
    /// Created on first use by UpdateVisibility or UpdateEnabledState and then reused.
    /// </summary>
    private ItemStateHelper _itemStateHelper;
    /// <summary>
    /// Average character width of the box font, -1 until UpdateTextBoxWidth first measures it;
    /// after that it is kept and not measured again.
    /// </summary>
    private float _fontUnit = -1;

    /// <summary>
    /// Holds the user's customizations (text, begin group, button style) for this item, filled from
    /// and saved to the structured item's CustomData bytes.
    /// </summary>
    private readonly ActionGUICustomData _customProperties = new ActionGUICustomData();

    /// <summary>
    /// The customized item key for which this item is present (used for mobile mode).
    /// </summary>
    private string _customizedItemForAction = String.Empty;

    #endregion

    #region Constructors

    /// <summary>
    /// Used by Copy; this creates an item with no action, so until it is connected every handler
    /// that checks _apiObject does nothing.
    /// </summary>
    public EnterTextActionGUI(BarGUIManager barManager)
    {
      _barManager = barManager;
      ConnectInternalEvents();
    }

    public EnterTextActionGUI(BarGUIManager barManager, EnterTextActionImpl action)
    {
      _barManager = barManager;
      // The key is stored so IGuiItem.CustomizedItemForAction is non-empty, which
      // SetCustomizeVisibility treats as a reason to show the item while customizing.
      _customizedItemForAction = ActionImplKeyGenerator.GetKeyForDesktopObject(action);

      Name = BarGUIManager.TEMP_ITEM_ID;
      _apiObject = action;
      UpdateText();
      // An action with no category reference is filed under ".".
      Category =
        action.ActionCategory.Reference != null ? action.ActionCategory.Reference.DisplayText.Text : ".";

      ConnectInternalEvents();
    }

    #endregion

    #region IGuiItem Members

    /// <summary>
    /// Returns the corrsponding <see cref="StructuredItem"/> object.
    /// </summary>
    StructuredItem IGuiItem.GroupItem
    {
      get
      {
        return _structuredItem;
      }
    }

    /// <summary>
    /// Returns the GUI parent of the current GUI item.
    /// </summary>
    IGuiParent IGuiItem.Parent
    {
      get
      {
        if (Parent == null)
        {
          return null;
        }

        // Items placed on a bar report the bar's container control as their GUI parent, not the
        // DotNetBar parent item.
        if (IsOnBar == true)
        {
          return Parent.ContainerControl as IGuiParent;
        }

        return Parent as IGuiParent;
      }
    }

    /// <summary>
    /// Gets the customized item key if the item is replaced in mobile mode.
    /// </summary>
    string IGuiItem.CustomizedItemForAction
    {
      get
      {
        return _customizedItemForAction;
      }
    }

    /// <summary>
    /// Connects the item to the specified structured layer item.
    /// </summary>
    void IGuiItem.ConnectToStructuredLayer(StructuredItem item)
    {
      //If the new object is exactly the same as the old, it's just a refresh so we don't have to do anything
      if (_actionViewItem != null
        && _actionViewItem == item.GroupItem
        && _apiObject != null
        && _apiObject == item.GetReferencedAction<EnterTextActionImpl>())
      {
        //unless, the global databag has changed
        if (_structuredItem != item)
        {
          // Remember whether customizations existed before the swap, so that losing them also
          // triggers a refresh.
          bool changed = _customProperties.HasCustomizations;

          // The old structured item must stop asking this item for custom data before the new one
          // is registered.
          _structuredItem.RegisterCustomDataProvider(null);

          _structuredItem = item;
          _structuredItem.RegisterCustomDataProvider(this);

          _customProperties.GetInfoFromByteArray(_structuredItem.CustomData);
          changed |= _customProperties.HasCustomizations;
          if (changed)
          {
            UpdateCustomizableProperties();
          }
        }
        return;
      }

      // The same structured item, view item and action are already connected, so a repeated call
      // does no work.
      if (_structuredItem != null && _structuredItem == item && _actionViewItem == item.GroupItem && _apiObject == item.GetReferencedAction<EnterTextActionImpl>())
      {
        return;
      }

      _structuredItem = item;
      _apiObject = item.GetReferencedAction<EnterTextActionImpl>();
      _actionViewItem = item.GroupItem as ActionViewItemImpl;

      // Renaming to the structured key before RegisterItem replaces the temporary name the action
      // constructor gave.
      Name = _structuredItem.Key;
      _barManager.RegisterItem(this);

      _structuredItem.RegisterCustomDataProvider(this);
      // Custom data has to be loaded before UpdateProperties, because UpdateText and
      // UpdateBeginGroup prefer the customized values.
      _customProperties.GetInfoFromByteArray(_structuredItem.CustomData);

      UpdateProperties();
      // Subscribes last; ConnectEventHandlers first detaches from the previously connected action
      // and view item.
      ConnectEventHandlers();
    }

    /// <summary>
    /// Disconnects the current GUI item from its
    /// <see cref="Callalor.DDP.BarImplementation.APILayer.ApplicationBarImpl"/>
    /// object. This method will release all references, that will allow the garbage
    /// collector to remove unused objects.
    /// </summary>
    void IGuiItem.ReleaseRefs()
    {
      // Must run before the fields are cleared, although DisconnectEventHandlers works from its
      // own remembered references.
      DisconnectEventHandlers();

      _structuredItem = null;
      _apiObject = null;
      _actionViewItem = null;

      _barManager.UnregisterItem(this);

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
      // With the customizations reset, begin-group falls back to the view item and the text falls
      // back to the action's text.
      UpdateBeginGroup(true);
      UpdateText();
    }
    #endregion

    #region Event Handlers

    private void HandleDescriptionChanged(ResourceItem sender, EventArgs args)
    {
      UpdateText();
    }

    private void HandleExpandChange(object sender, EventArgs e)
    {
    }
    private void HandleTextResourceItemChanged(ResourceItem sender, EventArgs args)
    {
      UpdateText();
    }

    /// <summary>
    /// If a leave is still waiting for idle, the enter cancels it and neither event reaches the
    /// action; otherwise MouseEnter is fired only if not already entered.
    /// </summary>
    private void HandleMouseEnter(object sender, EventArgs e)
    {
      if (_apiObject == null)
        return;

      if (_leaved)
      {
        Application.Idle -= new EventHandler(Application_Idle);
        _leaved = false;
      }
      else
        if (!_entered)
        {
          _apiObject.FireMouseEnterEvent();
          _entered = true;
        }
    }

    private void HandleMouseHover(object sender, EventArgs e)
    {
      if (_apiObject == null)
        return;

      _apiObject.FireMouseHoverEvent();
    }

    private void HandleCustomizableChanged(object sender, EventArgs e)
    {
      if (_apiObject == null)
        return;

      // Compares first so CanCustomize is written only when the action's value differs.
      if (CanCustomize != _apiObject.IsCustomizable)
        CanCustomize = _apiObject.IsCustomizable;
    }

    private void HandleToolTipChanged(ResourceItem sender, EventArgs args)
    {
      UpdateText();
    }

    private void HandleActionValueChanged(object sender, EventArgs e)
    {
      if (_apiObject == null)
        return;

      // The inequality check keeps this handler and HandleValueChanged from writing the same value
      // back and forth: setting TextBox.Text raises TextChanged, which then finds the values
      // equal.
      if (TextBox.Text != _apiObject.Value)
        TextBox.Text = _apiObject.Value;
    }

    /// <summary>
    /// Runs on every TextBox.TextChanged, so the action's Value follows each keystroke, not only
    /// confirmed input.
    /// </summary>
    private void HandleValueChanged(object sender, EventArgs e)
    {
      if (_apiObject == null)
        return;

      string newVal = TextBox.Text;
      if (newVal != _apiObject.Value)
      {
        _apiObject.Value = newVal;
      }
    }

    private void HandleMouseMove(object sender, MouseEventArgs e)
    {
      if (_apiObject == null)
        return;

      _apiObject.FireMouseMoveEvent(e);
    }

    private void HandleMouseLeave(object sender, EventArgs e)
    {
      if (_apiObject == null)
        return;

      // The leave is not fired yet; moving between the item and its inner TextBox can raise a
      // leave followed at once by an enter, and deferring to idle lets that enter cancel it.
      _leaved = true;
      Application.Idle += new EventHandler(Application_Idle);
    }

    private void HandleMouseDown(object sender, MouseEventArgs e)
    {
      if (_apiObject == null)
        return;

      _apiObject.FireMouseDownEvent(e);
    }

    private void HandleMouseUp(object sender, MouseEventArgs e)
    {
      if (_apiObject == null)
        return;

      _apiObject.FireMouseUpEvent(e);
    }

    private void HandleKeyUp(object sender, KeyEventArgs e)
    {
      if (_apiObject == null)
        return;

      _apiObject.FireKeyUpEvent(e);
    }

    private void HandleKeyPress(object sender, KeyPressEventArgs e)
    {
      if (_apiObject == null)
        return;

      _apiObject.FireKeyPressEvent(e);
    }

    private void HandleKeyDown(object sender, KeyEventArgs e)
    {
      if (_apiObject == null)
        return;

      _apiObject.FireKeyDownEvent(e);
    }

    /// <summary>
    /// True once ConnectToStructuredLayer has run and until ReleaseRefs clears _structuredItem.
    /// </summary>
    private bool IsConnected
    {
      get
      {
        return _structuredItem == null ? false : true;
      }
    }

    private void HandleWidthChanged(object sender, EventArgs e)
    {
      if (_apiObject == null)
        return;

      if (_textBoxWidth != _apiObject.Width)
      {
        _textBoxWidth = _apiObject.Width;
        UpdateTextBoxWidth();
      }
    }

    private void HandleMaxLengthChanged(object sender, EventArgs e)
    {
      if (_apiObject == null)
        return;

      // Setting MaxLength also recomputes the width, because in auto-size mode the width is
      // derived from MaxLength.
      if (TextBox.MaxLength != _apiObject.MaxLength)
      {
        TextBox.MaxLength = _apiObject.MaxLength;
        UpdateTextBoxWidth();
      }
    }

    private void HandleAutoSizeChanged(object sender, EventArgs e)
    {
      if (_apiObject == null)
        return;

      if (_autoSize != _apiObject.AutoSize)
      {
        _autoSize = _apiObject.AutoSize;
        UpdateTextBoxWidth();
      }
    }

    private void HandleBeginGroupChanged(object sender, EventArgs e)
    {
      UpdateBeginGroup(true);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Chooses the box width from MaxLength when auto-sizing and from the action's Width otherwise;
    /// a zero in the relevant value gives 70 pixels, and the owning bar is re-laid out afterwards.
    /// </summary>
    private void UpdateTextBoxWidth()
    {
      if (_autoSize)
      {
        // The width of the 26 capital letters divided by 26 gives an average per-character width
        // for the box font.
        if (_fontUnit == -1)
        {
          using (Graphics graphics = TextBox.CreateGraphics())
          {
            SizeF sizeF = graphics.MeasureString("ABCDEFGHIJKLMNOPQRSTUVWXYZ", TextBox.Font);
            _fontUnit = sizeF.Width / "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Length;
          }
        }

        if (_apiObject.MaxLength == 0)
        {
          TextBoxWidth = 70;
        }
        else
        {
          // Example: MaxLength 10 and a font unit of 7.5 give 75 + 0.9 + 6 = 81.9, which the cast
          // truncates to 81 pixels.
          TextBoxWidth = (int)((_apiObject.MaxLength * _fontUnit) + 0.9f + WIDTH_CORRECTION);
        }
      }
      else
      {
        if (_apiObject.Width == 0)
        {
          TextBoxWidth = 70;
        }
        else
        {
          TextBoxWidth = _apiObject.Width + WIDTH_CORRECTION;
        }
      }

      // The item's own size is recalculated first, then the containing BarGUI, if any, so the new
      // width takes effect in the bar layout.
      RecalcSize();

      if (Parent != null)
      {
        BarGUI barGUI = Parent.ContainerControl as BarGUI;
        if (barGUI != null)
        {
          barGUI.RecalcSize();
          barGUI.RecalcLayout();
        }
      }
    }

    private void HandleEnabledChanged(object sender, EventArgs e)
    {
      if (_apiObject == null)
        return;

      if (Enabled != _apiObject.Enabled)
      {
        Enabled = _apiObject.Enabled;
      }
    }

    private void HandleVisibleChanged(object sender, EventArgs e)
    {
      UpdateVisibility();
    }

    protected override void OnTextChanged()
    {
      base.OnTextChanged();

      if (_apiObject == null || _apiObject.Text == null) return;

      // Passes both the action's own text and the displayed text, so the custom data can tell
      // whether the user changed the label.
      _customProperties.UpdateCustomizedText(_barManager, _apiObject.Text.Text, Text);
    }

    public override bool BeginGroup
    {
      get
      {
        return base.BeginGroup;
      }
      set
      {
        // Only changes made while the bar manager is customizing are stored as customizations;
        // UpdateBeginGroup writes base.BeginGroup directly so programmatic updates are never
        // recorded.
        base.BeginGroup = value;
        if (_barManager != null && _barManager.IsCustomizing)
          _customProperties.SetBeginGroup(value);
      }
    }

    #endregion

    #region Overrided Methods
    protected override void OnLostFocus()
    {
      base.OnLostFocus();

      if (_apiObject == null)
        return;

      // Losing focus is what the action receives as "text entered"; no separate Enter-key handling
      // exists in this class.
      _apiObject.FireTextEnteredEvent();
    }
    protected override void OnClick()
    {
      base.OnClick();

      // Clicks are ignored until a structured item is connected.
      if (!IsConnected)
        return;

      _apiObject.FireClickEvent();
    }

    /// <summary>
    /// Copies this item and any child item it may have.  This is needed for customization
    /// </summary>
    /// <returns>The newly created BaseItem</returns>
    public override BaseItem Copy()
    {
      // The copy is built without an action, so it carries only display strings, name and
      // customized key, not the action binding.
      EnterTextActionGUI copy = new EnterTextActionGUI(_barManager);
      copy.Text = this.Text;
      copy.Name = Name;
      copy.Tooltip = Tooltip;
      copy.Description = Description;
      copy._customizedItemForAction = _customizedItemForAction;
      return copy;
    }


    private void UpdateVisibility()
    {
      if (_itemStateHelper == null)
      {
        _itemStateHelper = new ItemStateHelper(this);
      }
      _itemStateHelper.RefreshItemState();
    }

    private void UpdateBeginGroup(bool informParent)
    {
      // A begin-group value the user customized wins over the view item's value; without either
      // the current setting is kept.
      if (_customProperties.BeginGroupChanged)
      {
        base.BeginGroup = _customProperties.BeginGroup;
      }
      else if (_actionViewItem != null)
      {
        base.BeginGroup = _actionViewItem.BeginGroup;
      }

      // Passing false lets callers such as UpdateProperties refresh separators once after all
      // updates.
      if (informParent == true)
      {
        GUISeparatorHelper.RefreshSeparators(this);
      }
    }

    private void UpdateText()
    {
      // Customized text wins over the action's text; the tooltip has mnemonic ampersands removed.
      Text = _customProperties.TextChanged ? _customProperties.Text : _apiObject.Text.Text;
      Description = _apiObject.Description.Text;
      Tooltip = GUIHelper.StripAmpersands(_apiObject.ToolTipText.Text);
    }

    private void UpdateProperties()
    {
      UpdateText();

      // Setting TextBox.Text here raises TextChanged, but HandleValueChanged then finds the value
      // equal and writes nothing back.
      TextBox.Text = _apiObject.Value;
      TextBox.MaxLength = _apiObject.MaxLength;
      _textBoxWidth = _apiObject.Width;
      _autoSize = _apiObject.AutoSize;

      // Uses the MaxLength, width and auto-size values just copied above, so it must run after
      // them.
      UpdateTextBoxWidth();
      UpdateVisibility();
      UpdateBeginGroup(false);
      UpdateEnabledState();

      CanCustomize = _apiObject.IsCustomizable;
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
      {
        _itemStateHelper = new ItemStateHelper(this);
      }
      _itemStateHelper.RefreshItemState();
    }

    /// <summary>
    /// Returns null in every case.
    /// </summary>
    protected static string GetCustomisedItemText()
    {
      return null;
    }
    #endregion

    /// <summary>
    /// Connects the internal event handlers.
    /// </summary>
    private void ConnectInternalEvents()
    {
      TextBox.KeyDown += new KeyEventHandler(HandleKeyDown);
      TextBox.KeyPress += new KeyPressEventHandler(HandleKeyPress);
      TextBox.KeyUp += new KeyEventHandler(HandleKeyUp);
      TextBox.MouseDown += new MouseEventHandler(HandleMouseDown);
      TextBox.MouseUp += new MouseEventHandler(HandleMouseUp);
      TextBox.MouseHover += new EventHandler(HandleMouseHover);
      TextBox.MouseMove += new MouseEventHandler(HandleMouseMove);
      TextBox.TextChanged += new EventHandler(HandleValueChanged);
      TextBox.MouseEnter += new EventHandler(HandleMouseEnter);
      TextBox.MouseLeave += new EventHandler(HandleMouseLeave);

      MouseDown += new MouseEventHandler(HandleMouseDown);
      MouseUp += new MouseEventHandler(HandleMouseUp);
      MouseHover += new EventHandler(HandleMouseHover);
      MouseEnter += new EventHandler(HandleMouseEnter);
      MouseLeave += new EventHandler(HandleMouseLeave);
      MouseMove += new MouseEventHandler(HandleMouseMove);
    }

    /// <summary>
    /// Runs once per deferred leave: it unsubscribes itself first, then forwards MouseLeave and
    /// clears both flags if no enter cancelled the leave.
    /// </summary>
    private void Application_Idle(object sender, EventArgs e)
    {
      Trace.WriteLine("Idle");
      Application.Idle -= new EventHandler(Application_Idle);
      if (_leaved)
      {
        _apiObject.FireMouseLeaveEvent();
        _leaved = false;
        _entered = false;
      }
    }

    /// <summary>
    /// Connects the event handlers.
    /// </summary>
    private void ConnectEventHandlers()
    {
      // Detaching first means a reconnect never leaves a double subscription or one still attached
      // to the old action.
      DisconnectEventHandlers();

      if (_apiObject != null)
      {
        _apiObject.VisibleChanged += new EventHandler(HandleVisibleChanged);
        _apiObject.EnabledChanged += new EventHandler(HandleEnabledChanged);
        _apiObject.AutoSizeChanged += new EventHandler(HandleAutoSizeChanged);
        _apiObject.MaxLengthChanged += new EventHandler(HandleMaxLengthChanged);
        _apiObject.WidthChanged += new EventHandler(HandleWidthChanged);
        _apiObject.Text.ResourceItemChanged += new ResourceItemChangedEventHandler(HandleTextResourceItemChanged);
        _apiObject.IsCustomizableChanged += new EventHandler(HandleCustomizableChanged);
        _apiObject.ExpandChange += new ExpandChangeEventHandler(HandleExpandChange);
        _apiObject.Description.ResourceItemChanged += new ResourceItemChangedEventHandler(HandleDescriptionChanged);
        _apiObject.ValueChanged += new EventHandler(HandleActionValueChanged);
        _apiObject.ToolTipText.ResourceItemChanged += new ResourceItemChangedEventHandler(HandleToolTipChanged);
      }

      if (_actionViewItem != null)
      {
        _actionViewItem.BeginGroupChanged += HandleBeginGroupChanged;
      }

      // Remember which objects the events are conected to.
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
        // New delegates work for removal because delegates are compared by target and method.
        _actionEventsConnected.VisibleChanged -= new EventHandler(HandleVisibleChanged);
        _actionEventsConnected.EnabledChanged -= new EventHandler(HandleEnabledChanged);
        _actionEventsConnected.AutoSizeChanged -= new EventHandler(HandleAutoSizeChanged);
        _actionEventsConnected.MaxLengthChanged -= new EventHandler(HandleMaxLengthChanged);
        _actionEventsConnected.WidthChanged -= new EventHandler(HandleWidthChanged);
        _actionEventsConnected.Text.ResourceItemChanged -= new ResourceItemChangedEventHandler(HandleTextResourceItemChanged);
        _actionEventsConnected.IsCustomizableChanged -= new EventHandler(HandleCustomizableChanged);
        _actionEventsConnected.ExpandChange -= new ExpandChangeEventHandler(HandleExpandChange);
        _actionEventsConnected.Description.ResourceItemChanged -= new ResourceItemChangedEventHandler(HandleDescriptionChanged);
        _actionEventsConnected.ValueChanged -= new EventHandler(HandleActionValueChanged);
        _actionEventsConnected.ToolTipText.ResourceItemChanged -= new ResourceItemChangedEventHandler(HandleToolTipChanged);
      }

      if (_viewItemEventsConnected != null)
      {
        _viewItemEventsConnected.BeginGroupChanged -= HandleBeginGroupChanged;
      }

      _actionEventsConnected = null;
      _viewItemEventsConnected = null;
    }
    
    
    #region ICustomDataProvider Members

    byte[] ICustomDataProvider.GetCustomData()
    {
      // Null tells the structured item there is nothing to store when the user has made no
      // customizations.
      if (!_customProperties.HasCustomizations) return null;

      return _customProperties.CreateByteArray();
    }

    #endregion
  }
}
