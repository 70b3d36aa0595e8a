namespace Callalor.DDP.CommandManagerServices
{
  using System;
  using Callalor.DDP.DesktopObjects.Windows;
  using Callalor.DDP.FoundationObjects.Services;

  /// <summary>
  /// Service to handle save commands
  /// </summary>
  public class SaveCommandManagerService : IServiceInfo
  {
    /// <summary>
    /// GUID of the save command manager service
    /// </summary>
    public static readonly string GUID = "{05555479-DC38-43cd-9841-068AD1AAED40}";  // DDP.CommandManagerServices.SaveCommandManagerService

    /// <summary>
    /// Commonly used GUIDs.
    /// </summary>
    public class Guids
    {
      /// <summary>
      /// GUID of menu slot that contains the save/saveall/saveas commands.
      /// </summary>
      public static readonly string SaveCommandMenuSlotGUID = "{7781A6E5-5F76-11d7-AE3A-00065B2D6A68}";
    }
  }

  /// <summary>
  /// Application level save commands information.
  /// </summary>
  public interface IApplicationSaveCommandsInfo
  {
    /// <summary>
    /// Return supported save commands.
    /// </summary>
    ISupportedSaveCommands GetSupportedSaveCommands(Window window);
  }

  /// <summary>
  /// Save command manager interface.
  /// </summary>
  public interface ISaveCommandManager
  {
    /// <summary>
    /// Enable the Save command.
    /// </summary>
    void EnableSave(ISupportedSaveCommands supportedSaveCommands);

    /// <summary>
    /// Disable the Save command.
    /// </summary>
    void DisableSave(ISupportedSaveCommands supportedSaveCommands);
    /// <summary>
    /// Register the supported save commands for save all.
    /// </summary>
    void RegisterForSaveAll(ISupportedSaveCommands supportedSaveCommands);

    /// <summary>
    /// Unregister the supported save commands from the Save All manager.
    /// </summary>
    void UnregisterForSaveAll(ISupportedSaveCommands supportedSaveCommands);
  }

  /// <summary>
  /// Supported save commands interface.
  /// </summary>
  public interface ISupportedSaveCommands
  {
    /// <summary>
    /// Save the current document or all the documents handled by this handler
    /// </summary>
    void Save(Boolean all);

    /// <summary>
    /// Return true if Save As is supported by this document handler
    /// </summary>
    Boolean IsSupportedSaveAs();

    /// <summary>
    /// SaveAs
    /// </summary>
    void SaveAs();

    /// <summary>
    /// Return true if the document have been modified
    /// </summary>
    Boolean IsDirty();
  }
}
