using System;
using System.Windows.Forms;
using System.Xml;

using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Events;

namespace Callalor.DDP.DesktopObjects.Actions
{
  /// <summary>
  /// An object that is rendered as a expandable action list within action lists.
  /// </summary>
  public class ActionSubListItem : ActionGroupItem
  {
    #region protected member variables

    private bool enabled = true;
    private bool visible = true;

    private ActionViewStyle actionViewStyle;
    private bool beginGroup;
    protected ResourceString description;
    protected ResourceIcon disabledIcon;
    protected ResourceIcon icon;
    protected ActionGroupItemList subItems;
    protected ResourceString text;
    protected ResourceString toolTipText;

    #endregion //protected member variables

    #region constructors

    /// <summary>
    /// Every resource and child list object is created here with this item as owner, so the
    /// accessors below never return null.
    /// </summary>
    protected internal ActionSubListItem()
    {
      // create child list obecjts
      subItems = new ActionGroupItemList(this, "SubItems");

      // create resource objects
      description = new ResourceString(this, "Description");
      icon = new ResourceIcon(this, "Icon");
      disabledIcon = new ResourceIcon(this, "DisabledIcon");
      text = new ResourceString(this, "Text");
      toolTipText = new ResourceString(this, "ToolTipText");
    }
    #endregion // constructors

    #region properties

    public ActionGroupItemList SubItems
    {
      get
      {
        return subItems;
      }
    }

    /// <summary>
    /// Access to the resource string object of this object.
    /// </summary>
    public ResourceString Description
    {
      get
      {
        return description;
      }
    }

    /// <summary>
    /// Access to the reference string object of this object.
    /// </summary>
    public ResourceString ToolTipText
    {
      get
      {
        return toolTipText;
      }
    }

    /// <summary>
    /// Access to the reference string object of this object.
    /// </summary>
    public ResourceString Text
    {
      get
      {
        return text;
      }
    }

    /// <summary>
    /// Access to the icon object of this object.
    /// </summary>
    public ResourceIcon Icon
    {
      get
      {
        return icon;
      }
    }

    /// <summary>
    /// Access to the icon object of this object.
    /// </summary>
    public ResourceIcon DisabledIcon
    {
      get
      {
        return disabledIcon;
      }
    }

    /// <summary>
    /// Enabled state.
    /// </summary>
    public bool Enabled
    {
      get
      {
        return enabled;
      }
      // Unlike the separator's Visible, this setter fires and notifies even when the value is
      // unchanged.
      set
      {
        enabled = value;
        // raise event
        OnEnabledChanged();
        NotifyParent(this);
      }
    }

    /// <summary>
    /// Raises EnabledChanged directly instead of through OnEnabledChanged, so a subclass override
    /// of that method is bypassed.
    /// </summary>
    protected bool SetEnabled
    {
      set
      {
        enabled = value;
        // raise event
        if(EnabledChanged!=null)
          EnabledChanged(this, System.EventArgs.Empty);
        NotifyParent(this);
      }
    }

    /// <summary>
    /// BeginGroup state.
    /// </summary>
    public bool BeginGroup
    {
      get
      {
        return beginGroup;
      }
      set
      {
        beginGroup = value;
        // raise event
        OnBeginGroupChanged();
        NotifyParent(this);
      }
    }

    /// <summary>
    /// ActionViewStyle state.
    /// </summary>
    public ActionViewStyle ActionViewStyle
    {
      get
      {
        return actionViewStyle;
      }
      set
      {
        actionViewStyle = value;
        // raise event
        OnActionViewStyleChanged();
        NotifyParent(this);
      }
    }

    /// <summary>
    /// Bypasses the virtual OnActionViewStyleChanged; the field, event and parent notification
    /// still change as with the public setter.
    /// </summary>
    protected ActionViewStyle SetActionViewStyle
    {
      set
      {
        actionViewStyle = value;
        // raise event
        if(ActionViewStyleChanged!=null)
          ActionViewStyleChanged(this, System.EventArgs.Empty);
        NotifyParent(this);
      }
    }

    /// <summary>
    /// Bypasses the virtual OnVisibleChanged; subclasses that override it will not see changes made
    /// through this setter.
    /// </summary>
    protected bool SetVisible
    {
      set
      {
        visible = value;
        // raise event
        if(VisibleChanged!=null)
          VisibleChanged(this, System.EventArgs.Empty);
        NotifyParent(this);
      }
    }

    /// <summary>
    /// Bypasses the virtual OnBeginGroupChanged, in the same way as the other Set properties.
    /// </summary>
    protected bool SetBeginGroup
    {
      set
      {
        beginGroup = value;
        // raise event
        if(BeginGroupChanged!=null)
          BeginGroupChanged(this, System.EventArgs.Empty);
        NotifyParent(this);
      }
    }

    /// <summary>
    /// Visible state.
    /// </summary>
    public bool Visible
    {
      get
      {
        return visible;
      }
      set
      {
        visible = value;
        // raise event
        OnVisibleChanged();
        NotifyParent(this);
      }
    }
    #endregion // properties

    #region events

    /// <summary>
    /// This event is fired when the BeginGroup state has been changed.
    /// </summary>
    public event EventHandler BeginGroupChanged;

    /// <summary>
    /// This event is fired when the ActionViewStyle state has been changed.
    /// </summary>
    public event EventHandler ActionViewStyleChanged;

    /// <summary>
    /// This event is fired when the enabled state has been changed.
    /// </summary>
    public event EventHandler EnabledChanged;

    /// <summary>
    /// This event is fired when the visible state has been changed.
    /// </summary>
    public event EventHandler VisibleChanged;

    /// <summary>
    /// This event is fired when a mouse button up message is received.
    /// </summary>
    public event MouseEventHandler MouseUp;

    /// <summary>
    /// This event is fired when a mouse move message is received.
    /// </summary>
    public event MouseEventHandler MouseMove;

    /// <summary>
    /// This event is fired when a certain
    /// action cell instance gets the mouse cursor.
    /// </summary>
    public event EventHandler MouseEnter;

    /// <summary>
    /// This event is fired when a mouse button down message is received.
    /// </summary>
    public event MouseEventHandler MouseDown;

    /// <summary>
    /// This event is fired when a certain
    /// action cell instance loses the mouse cursor.
    /// </summary>
    public event EventHandler MouseLeave;

    /// <summary>
    /// This event is fired when a mouse hover message is received.
    /// </summary>
    public event EventHandler MouseHover;

    /// <summary>
    /// This event is invoked before the action list has been expanded or
    /// collapsed. The event is only used when the view style is set to
    /// ActionViewStyle.ExpandableList or ActionViewStyle.ActionExpandableList.
    /// </summary>
    public event ExpandChangeEventHandler BeforeExpandChange;

    /// <summary>
    /// This event is invoked after the action list has been expanded or
    /// collapsed. The event is only used when the view style is set to
    /// ActionViewStyle.ExpandableList or ActionViewStyle.ActionExpandableList.
    /// </summary>
    public event ExpandChangeEventHandler ExpandChange;

    #endregion // events

    #region methods

    /// <summary>
    /// This event is fired when the enabled state has been changed.
    /// </summary>
    protected virtual void OnEnabledChanged()
    {
      if(EnabledChanged!=null)
        EnabledChanged(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// This event is fired when the visible state has been changed.
    /// </summary>
    protected virtual void OnVisibleChanged()
    {
      if(VisibleChanged!=null)
        VisibleChanged(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// This event is fired when the BeginGroup state has been changed.
    /// </summary>
    protected virtual void OnBeginGroupChanged()
    {
      if(BeginGroupChanged!=null)
        BeginGroupChanged(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// This event is fired when the ActionViewStyle state has been changed.
    /// </summary>
    protected virtual void OnActionViewStyleChanged()
    {
      if(ActionViewStyleChanged!=null)
        ActionViewStyleChanged(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// This event is fired when a mouse button down message is received.
    /// </summary>
    /// <param name="e"></param>
    protected void OnMouseDown(ActionMouseEventArgs e)
    {
      if(MouseDown!=null)
        MouseDown(this, e);
    }

    /// <summary>
    /// This event is fired when a mouse button up message is receivedt.
    /// </summary>
    /// <param name="e"></param>
    protected void OnMouseUp(ActionMouseEventArgs e)
    {
      if(MouseUp!=null)
        MouseUp(this, e);
    }

    /// <summary>
    /// This event is fired when a mouse move message is receivedt.
    /// </summary>
    /// <param name="e"></param>
    protected void OnMouseMove(ActionMouseEventArgs e)
    {
      if(MouseMove!=null)
        MouseMove(this, e);
    }

    /// <summary>
    /// This event is fired when a certain
    /// action cell instance gets the mouse cursor.
    /// </summary>
    protected void OnMouseEnter()
    {
      if(MouseEnter!=null)
        MouseEnter(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// This event is fired when a certain
    /// action cell instance loses the mouse cursor.
    /// </summary>
    protected void OnMouseLeave()
    {
      if(MouseLeave!=null)
        MouseLeave(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// This event is fired when a mouse hover message is receivedt.
    /// </summary>
    protected void OnMouseHover()
    {
      if(MouseHover!=null)
        MouseHover(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// This event is invoked before the action list has been expanded or
    /// collapsed. The event is only used when the view style is set to
    /// ActionViewStyle.ExpandableList or ActionViewStyle.ActionExpandableList.
    /// </summary>
    /// <param name="args"></param>
    protected void OnBeforeExpandChange(ExpandChangeEventArgs args)
    {
      if(BeforeExpandChange!=null)
        BeforeExpandChange(this, args);
    }

    /// <summary>
    /// This event is invoked after the action list has been expanded or
    /// collapsed. The event is only used when the view style is set to
    /// ActionViewStyle.ExpandableList or ActionViewStyle.ActionExpandableList.
    /// </summary>
    /// <param name="args"></param>
    protected void OnExpandChange(ExpandChangeEventArgs args)
    {
      if(ExpandChange!=null)
        ExpandChange(this, args);
    }

    #endregion // methods

    #region framework methods

    /// <summary>
    /// Assigns the fields directly so no change events fire on the destination; the resource
    /// objects and sub-items are left to the base copy.
    /// </summary>
    protected internal override void CopyTo(DesktopObject destination)
    {
      ActionSubListItem destinationActionSubListItem = (ActionSubListItem) destination;
      destinationActionSubListItem.visible = visible;
      destinationActionSubListItem.enabled = enabled;
      destinationActionSubListItem.beginGroup = beginGroup;
      destinationActionSubListItem.actionViewStyle = actionViewStyle;
      base.CopyTo(destination);
    }

    /// <summary>
    /// Each assignment goes through a public setter, so loading raises four change events and four
    /// parent notifications before the base reads the rest.
    /// </summary>
    protected internal override void Deserialize(XmlReader reader)
    {
      // Missing attributes fall back to BeginGroup false, Visible true, Enabled true and
      // ActionViewStyle.Default.
      BeginGroup = _xmlHelper.ReadBooleanAttribute("BeginGroup", reader, false);
      Visible = _xmlHelper.ReadBooleanAttribute("Visible", reader, true);
      Enabled = _xmlHelper.ReadBooleanAttribute("Enabled", reader, true);
      ActionViewStyle = _xmlHelper.ReadActionViewStyle("ActionViewStyle", reader, ActionViewStyle.Default);
      base.Deserialize(reader);
    }

    /// <summary>
    /// Attributes must be written before the child lists, because the base writes child elements
    /// after this.
    /// </summary>
    protected internal override void WriteProperties(XmlWriter xmlWriter)
    {
      base.WriteProperties(xmlWriter);

      _xmlHelper.WriteBooleanAttribute("BeginGroup", xmlWriter, BeginGroup);
      _xmlHelper.WriteBooleanAttribute("Visible", xmlWriter, Visible);
      _xmlHelper.WriteBooleanAttribute("Enabled", xmlWriter, Enabled);

      _xmlHelper.WriteActionViewStyleAttribute("ActionViewStyle", xmlWriter, ActionViewStyle);

      base.WriteChildListProperties(xmlWriter);
    }

    protected internal override string GetXmlElement()
    {
      return "ActionSubListItem";
    }

    #endregion // framework methods
  }
}
