namespace Callalor.DDP.DesktopObjects.Visitors
{
  /// <summary>
  /// Visitor that changes the active state of desktop objects.
  /// </summary>
  public class ActivateVisitor : IDesktopObjectVisitor
  {
    #region member variables

    private readonly bool _activate;

    #endregion

    #region constructors

    /// <summary>
    /// True marks the objects active, false inactive.
    /// </summary>
    public ActivateVisitor(bool activate)
    {
      _activate = activate;
    }

    #endregion // constructors

    #region methods

    /// <summary>
    /// Children are walked last to first, so a parent changes state before its children, which are
    /// handled in reverse order.
    /// </summary>
    public void Visit(DesktopObject desktopObject)
    {
      // change the state to activated or not-activated
      desktopObject.SetActiveState(_activate);

      // go deeper in the structure
      desktopObject.Iterate(this, true);
    }

    #endregion // methods
  }
}
