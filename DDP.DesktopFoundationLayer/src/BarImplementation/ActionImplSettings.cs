/*
 * Two process-wide boolean switches stored in StaticObjectsPool under fixed string keys. Both the
 * getter and the setter register the default true when the key is missing, so a read before any
 * write yields true and a write never fails for lack of registration. A value that has been set is
 * returned by every later read through the pool.
 */
namespace Callalor.DDP.BarImplementation
{
  using Callalor.DDP.FoundationObjects;

  public class ActionImplSettings
  {
    #region Properties
    /// <summary>
    /// toggle toolbar support.
    /// </summary>
    public static bool SupportToolbars
    {
      get
      {
        // First read registers true, so an unset flag reads as true.
        if (!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.BarImplementation.ActionImplSettings.SupportToolbars"))
        {
          StaticObjectsPool.RegisterStaticObject("Callalor.DDP.BarImplementation.ActionImplSettings.SupportToolbars", true);
        }
        return (bool)StaticObjectsPool.GetValue("Callalor.DDP.BarImplementation.ActionImplSettings.SupportToolbars");
      }
      set
      {
        // Registers the default first, so SetValue always finds the key even if nothing has read
        // it yet.
        if (!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.BarImplementation.ActionImplSettings.SupportToolbars"))
        {
          StaticObjectsPool.RegisterStaticObject("Callalor.DDP.BarImplementation.ActionImplSettings.SupportToolbars", true);
        }
        StaticObjectsPool.SetValue("Callalor.DDP.BarImplementation.ActionImplSettings.SupportToolbars", value);
      }
    }
    /// <summary>
    /// toggle persistence support.
    /// </summary>
    public static bool SupportPersistence
    {
      get
      {
        // Same pattern as SupportToolbars with its own key, so the two flags never share storage.
        if (!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.BarImplementation.ActionImplSettings.SupportPersistence"))
        {
          StaticObjectsPool.RegisterStaticObject("Callalor.DDP.BarImplementation.ActionImplSettings.SupportPersistence", true);
        }
        return (bool)StaticObjectsPool.GetValue("Callalor.DDP.BarImplementation.ActionImplSettings.SupportPersistence");
      }
      set
      {
        if (!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.BarImplementation.ActionImplSettings.SupportPersistence"))
        {
          StaticObjectsPool.RegisterStaticObject("Callalor.DDP.BarImplementation.ActionImplSettings.SupportPersistence", true);
        }
        StaticObjectsPool.SetValue("Callalor.DDP.BarImplementation.ActionImplSettings.SupportPersistence", value);
      }
    }
    #endregion
  }
}
