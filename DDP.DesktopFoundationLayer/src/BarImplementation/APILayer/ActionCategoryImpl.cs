/*
 * Concrete action category for the bar implementation; it only chains to the base constructor and
 * adds no behavior of its own.
 */
namespace Callalor.DDP.BarImplementation.APILayer
{
  using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
  using Callalor.DDP.FoundationObjects;
  using Callalor.DDP.DesktopObjects.Actions;
  
  public class ActionCategoryImpl : ActionCategory
  {
    #region Constructor
    public ActionCategoryImpl() : base()
    {
    }    
    #endregion
  }
}
