/*
 * Runs a DTM setup program and reports whether the installation took effect. It starts the
 * process, waits up to five minutes, then asks the DTM catalogue whether its installation state
 * changed. A setup file that cannot be found or launched shows a localized warning box and makes
 * the result false. The class is exported through MEF as a shared IDtmInstaller.
 */
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using MelmeNix.Application.Services;
using MelmeNix.Application;

namespace MelmeNix.Application.Infrastructure.Utility
{
    [Export(typeof(IDtmInstaller))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DtmInstaller : IDtmInstaller
    {
        #region Fields
        private readonly IDtmCatalogueService _dtmCatalogueService;
        private readonly IMessageBoxService _messageBoxService;
        private ILocalizeService _localizeService;
        #endregion

        #region Ctor
        [ImportingConstructor]
        public DtmInstaller(IDtmCatalogueService dtmCatalogueService, IMessageBoxService messageBoxService, ILocalizeService localizeService)
        {
            _dtmCatalogueService = dtmCatalogueService;
            _messageBoxService = messageBoxService;
            _localizeService = localizeService;
        }
        #endregion

        #region Public Methods
        public bool InstallSetup(string setup)
        {
            var hasError = false;

            //
            // Install a DTM. If the DTM was installed successfully, register it to DTM Catalogue as well. 
            //
            try
            {
                // Process.Start can return null when no new process is started, in which case
                // there is nothing to wait for.
                var process = Process.Start(setup);
                if (process != null)
                {
                    // The wait's return value is ignored, so a setup still running after the
                    // timeout is left running and the catalogue is checked anyway.
                    process.WaitForExit(300000); // 5 minutes
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // File not found
                HandleFileNotFoundException();
                hasError = true;
            }
            catch (FileNotFoundException)
            {
                // File not found
                HandleFileNotFoundException();
                hasError = true;
            }

            var result = _dtmCatalogueService.Catalogue.DTMInstallationChanged && !hasError;

            return result;
        }

        private void HandleFileNotFoundException()
        {
            
            var message = _localizeService.GetLocalizedStringByKey(ResourceCategory.Message, "DtmInstaller_Text_FileNotFound");

            _messageBoxService.Show(message,MessageBoxButtons.OK,MessageBoxIcon.Warning);

        }
        #endregion
    }
}
