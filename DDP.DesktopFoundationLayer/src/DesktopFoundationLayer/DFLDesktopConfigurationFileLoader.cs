#region Using directives

using System.Windows.Forms;
using Callalor.DDP.DesktopFoundationLayer.PersistenceManagerImplementation;

#endregion

namespace Callalor.DDP.DesktopFoundationLayer
{
  /// <summary>
  /// The configuration file loader of a desktop: reads the desktop configuration file
  /// (DDP.Config.xml unless the command line names another) and the loading sequences with
  /// the behaviour of <see cref="DFLConfigurationFileLoader"/>.
  /// </summary>
  public class DFLDesktopConfigurationFileLoader : DFLConfigurationFileLoader
  {
    /// <summary>
    /// c'tor
    /// </summary>
    public DFLDesktopConfigurationFileLoader(DFLPersistenceManager persistenceManager,
                                             string specificLoadingSequenceFile,
                                             string specificLoadingSequenceForFileWildcard,
                                             string defaultConfigXMLFile,
                                             bool processLoadingSequenceFiles,
                                             Form errorDialogsOwner)
      : base(persistenceManager,
             specificLoadingSequenceFile,
             specificLoadingSequenceForFileWildcard,
             defaultConfigXMLFile,
             processLoadingSequenceFiles,
             errorDialogsOwner)
    {
    }

    /// <summary>
    /// The settings used when the desktop configuration file is missing or unreadable: a
    /// desktop that restores its layout, shows its menu bar and does not ask before closing.
    /// </summary>
    protected override string GetDefaultSettingsXML()
    {
      return "<DDPConfiguration>" +
             "<Desktop><AskOnClose>0</AskOnClose><RestoreLayout>1</RestoreLayout><MenubarVisible>1</MenubarVisible></Desktop>" +
             "<FileSettings/>" +
             "</DDPConfiguration>";
    }
  }
}
