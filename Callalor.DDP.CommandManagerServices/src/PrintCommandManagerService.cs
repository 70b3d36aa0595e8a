namespace Callalor.DDP.CommandManagerServices
{
  using System;
  using Callalor.DDP.DesktopObjects.Windows;
  using Callalor.DDP.FoundationObjects.Services;

  /// <summary>
  /// Service to handle print commands.
  /// </summary>
  public class PrintCommandManagerService : IServiceInfo
  {
    /// <summary>
    /// GUID of the print command manager service
    /// </summary>
    public static readonly string GUID = "{F1FE2EF4-FE56-4dd0-BD4F-BD1C32DE1FF8}";  // DDP.CommandManagerServices.PrintCommandManagerService

  }

  /// <summary>
  /// Application level print commands information.
  /// </summary>
	public interface IApplicationPrintCommandsInfo
	{
		/// <summary>
		/// Return supported print commands.
		/// </summary>
		ISupportedPrintCommands GetSupportedPrintCommands(Window window);
	}

  /// <summary>
  /// Print command manager interface.
  /// </summary>
  public interface IPrintCommandManager
  {
    /// <summary>
    /// Print the current document.
    /// </summary>
    void Print();

    /// <summary>
    /// Print all the documents handled by this handler
    /// </summary>
    void PrintAll();

    /// <summary>
    /// Enable the print command.
    /// </summary>
    void EnablePrint(ISupportedPrintCommands supportedPrintCommands);

    /// <summary>
    /// Disable the print command.
    /// </summary>
    void DisablePrint(ISupportedPrintCommands supportedPrintCommands);
    /// <summary>
    /// Register the supported print commands for print all.
    /// </summary>
    void RegisterForPrintAll(ISupportedPrintCommands supportedPrintCommands);

    /// <summary>
    /// Unregister the supported print commands from the Print All manager.
    /// </summary>
    void UnregisterForPrintAll(ISupportedPrintCommands supportedPrintCommands);

  }

  /// <summary>
  /// Supported print commands interface.
  /// </summary>
  public interface ISupportedPrintCommands
  {
    /// <summary>
    /// Print the current document or all the documents handled by this handler.
    /// </summary>
    void Print(Boolean all);
  }
}
