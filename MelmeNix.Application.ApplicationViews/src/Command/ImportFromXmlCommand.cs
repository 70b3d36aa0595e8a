using System;
using System.IO;
using System.Windows.Input;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.OnlineHelp;
using MelmeNix.Application.Model;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationViews.Command
{
    /// <summary>
    /// Command for for importing a DTM using self-defined actions.
    /// </summary>
    public class ImportFromXmlCommand : ICommand
    {
        /// <summary>
        /// The import runs through the shared ImportFromXml action. This command adds the file
        /// dialog, an optional view switch and remembering the folder.
        /// </summary>
        private readonly IBaseApplicationActions _baseApplicationActions;

        private readonly ILocalizeService _localizeService;

        private readonly IOnlineHelpManager _helpManager;

        private readonly IOpenDialogService _openDialogService;

        /// <summary>
        /// The user settings contain the last import file name.
        /// </summary>
        private readonly IUserSettings _projectManagementSettings;

        private readonly ICursorStateService _cursorStateService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportFromXmlCommand" /> class.
        /// </summary>
        /// <param name="projectManagementSettings">The project management settings.</param>
        /// <param name="baseApplicationActions">The base application actions.</param>
        /// <param name="openDialogService">The open dialog service.</param>
        /// <param name="localizeService">The localize service.</param>
        /// <param name="cursorStateService">The cursor state service.</param>
        /// <param name="helpManager">The online help manager.</param>
        public ImportFromXmlCommand(IUserSettings projectManagementSettings, IBaseApplicationActions baseApplicationActions, IOpenDialogService openDialogService, ILocalizeService localizeService, ICursorStateService cursorStateService, IOnlineHelpManager helpManager)
        {
            _projectManagementSettings = projectManagementSettings;
            _baseApplicationActions = baseApplicationActions;
            _openDialogService = openDialogService;
            _localizeService = localizeService;
            _helpManager = helpManager;
            _cursorStateService = cursorStateService;
        }

        /// <summary>
        /// Occurs when changes to the command state occur.
        /// </summary>
        public event EventHandler CanExecuteChanged = delegate { };

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>true if this command can be executed; otherwise, false.</returns>
        public bool CanExecute(object parameter)
        {
            // The parameter is ignored. Availability follows the ImportFromXml action only.
            return _baseApplicationActions.ImportFromXml.CanExecute(null);
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        public void Execute(object parameter)
        {
            // The dialog title, filter and default extension come from localized resources, so
            // they follow the UI language.
            var dialogTitle = _localizeService.GetLocalizedStringByKey(ResourceCategory.CrossApplication, "Import_Text_FileDialogTitle");
            var fileFilter = _localizeService.GetLocalizedStringByKey(ResourceCategory.CrossApplication, "Import_Text_Filter");
            var defaultExtension = _localizeService.GetLocalizedStringByKey(ResourceCategory.CrossApplication, "Import_Text_DefaultExtension");
            var helpAvailable = _helpManager.IsHelpAvailable;
            var startDirectory = _projectManagementSettings.ImportExportFileDefaultDirectory;
            // The dialog opens in the folder of the last import. The stored value is resolved
            // through PathHelper before use.
            var currentDirectory = PathHelper.Instance.GetUserDocumentsFolderForOpenFile(startDirectory);
            var openDialogParameters = new DialogParameters { Title = dialogTitle, Filter = fileFilter, DefaultExt = defaultExtension, InitialDirectory = currentDirectory, ShowHelp = helpAvailable, HelpTopic = HelpTopic.Import.ToString() };
            var fileName = _openDialogService.GetSelectedFileName(openDialogParameters);

            // The dialog returns null when the user cancels. Returning here skips both the view
            // switch and the import.
            if (fileName == null)
            {
                return; // to avoid unnecessary is New or Open Project dialog (when user has canceled import)
            }

            // Only a parameter whose string form parses as true switches to the main view. Null,
            // "false" or unparsable text leave the current view as it is. The switch happens
            // before the import runs.
            bool switchToMain;
            if (parameter != null && bool.TryParse(parameter.ToString(), out switchToMain))
            {
                if (switchToMain)
                {
                    SwitchToMain();
                }
            }

            // The arguments start with IsCanceled set to true, and the flag is not read back here.
            var importEventArgs = new ImportFromXmlEventArgs { ImportXmlFileName = fileName, IsCanceled = true };
            _baseApplicationActions.ImportFromXml.ExecuteAction(importEventArgs);

            // The folder is remembered only if the file still exists after the import. Otherwise
            // the previous default directory stays.
            var fileInfo = new FileInfo(fileName);
            if (fileInfo.Exists)
            {
                _projectManagementSettings.ImportExportFileDefaultDirectory = fileInfo.DirectoryName;
            }
        }
        
        private void SwitchToMain()
        {
            // A wait cursor is shown while the main view starts. The startup workflow is resolved
            // from the service locator at call time, not injected.
            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                var mainStarter = ServiceLocator.Current.GetInstance<IStartupWorkflow>();
                mainStarter.ShowMainView();
            });
        }
    }
}
