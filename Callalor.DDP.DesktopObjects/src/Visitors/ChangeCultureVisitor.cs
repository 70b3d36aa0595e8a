namespace Callalor.DDP.DesktopObjects.Visitors
{
  /// <summary>
  /// Visitor that tells desktop objects to change their culture.
  /// </summary>
  public class ChangeCultureVisitor : IDesktopObjectVisitor
  {
    #region constructors

    protected internal ChangeCultureVisitor()
    {
    }

    #endregion // constructors

    #region methods

    /// <summary>
    /// Culture changes parent first and walks children first to last, unlike activation, which
    /// walks them in reverse.
    /// </summary>
    public void Visit(DesktopObject desktopObject)
    {
      // change the culture
      desktopObject.ChangeCulture();

      // go deeper in the structure
      desktopObject.Iterate(this, false);
    }

    #endregion // methods
  }
}
