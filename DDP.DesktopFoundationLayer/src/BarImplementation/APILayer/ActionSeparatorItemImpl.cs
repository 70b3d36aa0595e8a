/*
 * Separator item that passes its lifecycle to ActionImplCreateHelper, using the bar GUI manager of
 * the frame manager service, which is resolved on first use and cached.
 */
namespace Callalor.DDP.BarImplementation.APILayer
{
  using System;

  using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
  using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
  using Callalor.DDP.DesktopObjects.Actions;
  using Callalor.DDP.DesktopServices.DesktopFrameManager;
  using Callalor.DDP.FoundationObjects.Services;

  public class ActionSeparatorItemImpl : ActionSeparatorItem
  {
    private DFLDesktopFrameManager _desktopFrameManager;
    /// <summary>
    /// Throws NullReferenceException if the service is missing or is not a DFLDesktopFrameManager;
    /// after success the cached value skips the query.
    /// </summary>
    private void GetDesktopFrameManager()
    {
      if (null == _desktopFrameManager)
      {
        _desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as DFLDesktopFrameManager;
        if (null == _desktopFrameManager)
        {
          throw new System.NullReferenceException("The Desktop frame manager service is null.");
        }
      }
    }

    protected override void PostCreate()
    {
      base.PostCreate();
      GetDesktopFrameManager();
      ActionImplCreateHelper.PostCreate(this, _desktopFrameManager.FrameWindow.GuiBarManager);
    }

    /// <summary>
    /// The helper's teardown runs after base.PostDestroy, so the item is unregistered and
    /// disconnected only once the base teardown has finished.
    /// </summary>
    protected override void PostDestroy()
    {
      base.PostDestroy();
      GetDesktopFrameManager();
      ActionImplCreateHelper.PreDestroy(this, _desktopFrameManager.FrameWindow.GuiBarManager);
    }
  };
}
