using System.IO;
using System.Windows.Forms;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.HelpFileManager;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopFoundationLayer.HelpFileManagerImplementation
{
    /// <summary>
    /// Shows help files with the help viewer of the system. The desktop's own help file is the one
    /// the configuration names (DesktopHelpFileName); a relative name is taken from the
    /// configuration directory.
    /// </summary>
    public class DFLHelpFileManager : IHelpFileManager
    {
        private readonly DFLConfigurationFileLoader _configurationFileLoader;

        // Registered in the Services store because it is a singleton and needs to be easily found.
        public DFLHelpFileManager(DFLConfigurationFileLoader configurationFileLoader)
        {
            _configurationFileLoader = configurationFileLoader;
            ServiceManager.GetInstance().RegisterService(HelpFileManagerService.GUID, this);
        }

        /// <summary>
        /// Gets the full path of the desktop's help file; empty when the configuration names none.
        /// </summary>
        public string HelpFileName
        {
            get
            {
                string helpFile = _configurationFileLoader.HelpFileName;
                if (string.IsNullOrEmpty(helpFile) || Path.IsPathRooted(helpFile))
                {
                    return helpFile ?? string.Empty;
                }
                IConfigurationFileManager configurationFileManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
                return configurationFileManager != null ? Path.Combine(configurationFileManager.ConfigDirectoryPath, helpFile) : helpFile;
            }
        }

        /// <summary>
        /// Shows the help file at the topic of the key, or at its start when the key is empty.
        /// </summary>
        public void ShowHelp(Control parent, string helpFile, string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                Help.ShowHelp(parent, helpFile);
            }
            else
            {
                Help.ShowHelp(parent, helpFile, key);
            }
        }

        /// <summary>
        /// Shows the desktop's help file at the topic of the key.
        /// </summary>
        public void ShowHelp(Control parent, string key)
        {
            ShowHelp(parent, HelpFileName, key);
        }
    }
}
