using System;

using Callalor.DDP.DesktopObjects.Contexts;

namespace Callalor.DDP.DesktopObjects.Actions
{
  /// <summary>
  /// A context-sensitive action implementation used in context with keys only. The context is kind of
  /// dynamic, i.e. it can be changed during the lifetime of this object.
  /// </summary>
  public class KeyStrokedAction : Action
  {
    #region constructors

    /// <summary>
    /// protected, 'cause this is a factory object base class
    /// </summary>
    protected internal KeyStrokedAction()
    {
      // Both parts are created with this action as owner, so Key and KeyStrokeContext are never
      // null.
      _keyStroke = new KeyStroke(this, "Key");
      _keystrokeContextReference = new ContextReference(this, "ContextReference");
    }

    #endregion // constructors

    #region private properties member variables

    // the object that represents the keystroke, that will call this action
    private readonly KeyStroke _keyStroke;
    private readonly ContextReference _keystrokeContextReference;

    #endregion // private properties member variables

    #region properties

    /// <summary>
    /// Access to the enry object instance of the action. The enry
    /// object supports access to a keystroke enty instance.
    /// </summary>
    public KeyStroke Key
    {
      get
      {
        return _keyStroke;
      }
    }

    public ContextReference KeyStrokeContext
    {
      get
      {
        return _keystrokeContextReference;
      }
    }

    #endregion // properties

    #region framework methods (overridden)

    protected internal override string GetXmlElement()
    {
      return "KeyStrokedAction";
    }

    #endregion // framework methods (overridden)
  }
}
