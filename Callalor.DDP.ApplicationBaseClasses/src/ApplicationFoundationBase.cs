/*
 * Runs a desktop application's lifetime around an object pool inherited from the base helper.
 * Create calls the pre-create hook, prepares the pool if none exists, sets a fixed or generated
 * GUID, runs the basic and main create hooks, subscribes to pool failures, creates the pool, then
 * runs the post-create hook. Destroy runs its hook, tears down the pool, unsubscribes and clears
 * ObjectTable.
 */
using System;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.ApplicationBaseClasses
{
  public abstract class ApplicationFoundationBase : DesktopObjectPoolHelperFoundation, IDesktopApplication2
  {
    /// <summary>
    /// When true, OnHandleFailure passes each failure's exception to ExceptionReport; the false
    /// default leaves failures unreported.
    /// </summary>
    protected bool _showExceptionInCaseOfFailure = false;

    /// <summary>
    /// Left empty, Create generates a new pool GUID; any other value is assigned as the GUID.
    /// </summary>
    protected string fixedGUID = string.Empty;

    #region IDesktopApplication Members

    protected ApplicationFoundationBase(string resourceType) : base(resourceType) { }
    protected ApplicationFoundationBase(string resourceType, string category) : base(resourceType, category) { }

    void IDesktopApplication.Create(IDesktopApplicationCreateInfo createInfo)
    {
      DoPreCreate(createInfo);

      // DoPreCreate may already have prepared the pool; otherwise one is prepared here so the GUID
      // steps below have a pool.
      if (desktopObjectPool == null)
      {
        PrepareDesktopObjectPool(string.Empty);
      }

      if (!string.IsNullOrEmpty(this.fixedGUID))
      {
        this.desktopObjectPool.GUID = this.fixedGUID;
      }
      else
      {
        this.desktopObjectPool.GenerateGuid();
      }

      DoBasicApplicationCreate();

      DoCreate(createInfo);

      // The handler is attached just before CreateDesktopObjectPool, so failures raised during
      // pool creation can reach OnHandleFailure.
      this.desktopObjectPool.HandleFailureEvent += new HandleFailure(desktopObjectPool_HandleFailureEvent);
      CreateDesktopObjectPool();

      DoPostCreate();
    }

    void desktopObjectPool_HandleFailureEvent(FailureStructure failureStructure)
    {
      OnHandleFailure(failureStructure);
    }

    protected virtual void OnHandleFailure(FailureStructure structure)
    {
      // A null failure structure is ignored.
      if (structure == null)
      {
        return;
      }

      if (_showExceptionInCaseOfFailure)
      {
        ExceptionReport.DoReport(structure.Exception);
      }
    }

    void IDesktopApplication.Destroy(IDesktopApplicationDestroyInfo destroyInfo)
    {
      DoDestroy(destroyInfo);

      DestroyDesktopObjectPool();
      // The check avoids a null dereference when no pool was ever prepared.
      if (desktopObjectPool != null)
      {
        this.desktopObjectPool.HandleFailureEvent -= new HandleFailure(desktopObjectPool_HandleFailureEvent);
      }
      ObjectTable.Clear();
    }

    #endregion

    /// <summary>
    /// Create all actions of the object pool.
    /// </summary>
    public void CreateActions()
    {
      // Prepares the pool on demand so actions can be created before Create has run.
      if (desktopObjectPool == null)
      {
        PrepareDesktopObjectPool(string.Empty);
      }

      DoCreateActions();
    }

    protected virtual void DoPreCreate(IDesktopApplicationCreateInfo createInfo)
    { }

    protected virtual void DoCreate(IDesktopApplicationCreateInfo createInfo)
    { }

    protected virtual void DoPostCreate()
    { }

    protected virtual void DoBasicApplicationCreate()
    { }


    protected virtual void DoDestroy(IDesktopApplicationDestroyInfo destroyInfo)
    { }

    protected override void DoQueryClose(ref DesktopQueryCloseEventArgs args)
    { }

    protected override void DoDesktopStarted()
    { }

    protected virtual void DoCreateActions()
    { }
  }

  /// <summary>
  /// Adds only constructors, for use where no hook needs overriding.
  /// </summary>
  public class ApplicationFoundation : ApplicationFoundationBase
  {
    public ApplicationFoundation(string resourceType) : base(resourceType) { }
    public ApplicationFoundation(string resourceType, string category) : base(resourceType, category) { }
  }
}
