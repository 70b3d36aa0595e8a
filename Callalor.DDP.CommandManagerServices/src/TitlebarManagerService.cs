namespace Callalor.DDP.CommandManagerServices
{
  using System;
  using Callalor.DDP.FoundationObjects.Services;

  /// <summary>
  /// Service to handle titlebar.
  /// </summary>
  public class TitlebarManagerService : IServiceInfo
  {
    /// <summary>
    /// GUID of the titlebar manager service
    /// </summary>
    public static readonly string GUID = "{34FD823A-3A95-4979-B834-C752149526FE}";  // DDP.CommandManagerServices.TitlebarManagerService
  }

  /// <summary>
  /// Titlebar manager interface.
  /// </summary>
  public interface ITitlebarManager
  {
    /// <summary>
    /// Return true and set if dirty
    /// </summary>
    Boolean IsDirty { get; set; }
  }
}
