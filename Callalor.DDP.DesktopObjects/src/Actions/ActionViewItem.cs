using System;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.Actions
{
  /// <summary>
  /// An object that hosts an Action object that can be viewed within an panel, a toolbar or
  /// attached to a key.
  /// </summary>
  public class ActionViewItem : ActionGroupItem
  {
    #region protected member variables

    protected ActionReference actionReference;
    private bool _beginGroup;
    private ActionViewStyle _actionViewStyle;

    #endregion // protected member variables

    #region constructors

    /// <summary>
    /// The action reference is created with this item as owner, so ActionReference is never null.
    /// </summary>
    protected internal ActionViewItem()
    {
      actionReference = new ActionReference(this, "ActionReference");
    }

    #endregion // constructors

    #region properties

    /// <summary>
    /// BeginGroup state.
    /// </summary>
    public bool BeginGroup
    {
      get
      {
        return _beginGroup;
      }
      // Fires the event and parent notification on every assignment, including unchanged values.
      set
      {
        _beginGroup = value;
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
        return _actionViewStyle;
      }
      set
      {
        _actionViewStyle = value;
        OnActionViewStyleChanged();
        NotifyParent(this);
      }
    }

    /// <summary>
    /// Raises the event directly, skipping the virtual OnActionViewStyleChanged.
    /// </summary>
    protected ActionViewStyle SetActionViewStyle
    {
      set
      {
        _actionViewStyle = value;
        // raise event
        if(ActionViewStyleChanged!=null)
          ActionViewStyleChanged(this, System.EventArgs.Empty);
        NotifyParent(this);
      }
    }

    /// <summary>
    /// Raises the event directly, skipping the virtual OnBeginGroupChanged.
    /// </summary>
    protected bool SetBeginGroup
    {
      set
      {
        _beginGroup = value;
        // raise event
        if(BeginGroupChanged!=null)
          BeginGroupChanged(this, System.EventArgs.Empty);
        // notify parent
        NotifyParent(this);
      }
    }

    /// <summary>
    /// Access to the action reference object of this object.
    /// </summary>
    public ActionReference ActionReference
    {
      get
      {
        return actionReference;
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

    #endregion // events

    #region methods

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

    #endregion // methods

    #region framework methods

    /// <summary>
    /// Fields are copied without raising events; the action reference is left to the base copy.
    /// </summary>
    protected internal override void CopyTo(DesktopObject destination)
    {
      ActionViewItem destinationActionViewItem = (ActionViewItem) destination;
      destinationActionViewItem._beginGroup = _beginGroup;
      destinationActionViewItem._actionViewStyle = _actionViewStyle;
      base.CopyTo(destination);
    }

    /// <summary>
    /// Missing attributes fall back to ActionViewStyle.Default and BeginGroup false; both go
    /// through setters and raise events.
    /// </summary>
    protected internal override void Deserialize(XmlReader reader)
    {
      ActionViewStyle = _xmlHelper.ReadActionViewStyle("ActionViewStyle", reader, ActionViewStyle.Default);
      BeginGroup = _xmlHelper.ReadBooleanAttribute("BeginGroup", reader, false);

      base.Deserialize(reader);
    }

    /// <summary>
    /// Attributes go out before the child lists written by WriteChildListProperties.
    /// </summary>
    protected internal override void WriteProperties(XmlWriter xmlWriter)
    {
      base.WriteProperties(xmlWriter);

      _xmlHelper.WriteBooleanAttribute("BeginGroup", xmlWriter, BeginGroup);

      _xmlHelper.WriteActionViewStyleAttribute("ActionViewStyle", xmlWriter, ActionViewStyle);

      base.WriteChildListProperties(xmlWriter);
    }

    protected internal override string GetXmlElement()
    {
      return "ActionViewItem";
    }
    #endregion // framework methods
  }
}
