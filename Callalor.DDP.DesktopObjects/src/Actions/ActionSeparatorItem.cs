/*
 * Models a separator entry in action lists whose only state is a visible flag, true by default.
 * Setting the flag to a new value raises VisibleStateChanged and then notifies the parent. Copying
 * and XML reading and writing carry the flag along with the base class state.
 */
using System;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.Actions
{
  /// <summary>
  /// An object that is rendered as a separator within action lists.
  /// </summary>
  public class ActionSeparatorItem : ActionGroupItem
  {
    #region protected member variable

    private bool _visible = true;

    #endregion // protected member variable

    #region properties

    /// <summary>
    /// Visible state.
    /// </summary>
    public bool Visible
    {
      get
      {
        return _visible;
      }
      set
      {
        // Only a real change raises the event and notifies the parent, so assigning the current
        // value does nothing.
        if(_visible!=value)
        {
          _visible = value;
          // raise event
          OnVisibleStateChanged();
          // notify parent
          NotifyParent(this);
        }
      }
    }

    #endregion // properties

    #region events

    public event EventHandler VisibleStateChanged;

    #endregion // events

    #region methods

    protected virtual void OnVisibleStateChanged()
    {
      if(VisibleStateChanged!=null)
        VisibleStateChanged(this, System.EventArgs.Empty);
    }

    #endregion // methods

    #region framework methods

    protected internal override void CopyTo(DesktopObject destination)
    {
      ActionSeparatorItem destinationActionSeparatorItem = (ActionSeparatorItem) destination;
      // Sets the field directly, so the copy raises no event and does not notify its parent.
      destinationActionSeparatorItem._visible = _visible;
      base.CopyTo(destination);
    }

    protected internal override void Deserialize(XmlReader reader)
    {
      // A missing attribute reads as true. Going through the property means a stored false on a
      // new item raises the event and notifies the parent.
      Visible = _xmlHelper.ReadBooleanAttribute("Visible", reader, true);
      base.Deserialize(reader);
    }

    protected internal override string GetXmlElement()
    {
      return "ActionSeparatorItem";
    }

    protected internal override void WriteProperties(XmlWriter xmlWriter)
    {
      base.WriteProperties(xmlWriter);

      _xmlHelper.WriteBooleanAttribute("Visible", xmlWriter, Visible);

      base.WriteChildListProperties(xmlWriter);
    }
    #endregion // framework methods
  }
}
