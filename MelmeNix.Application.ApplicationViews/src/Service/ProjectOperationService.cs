/*
 * Opens, imports or creates projects, either from command-line arguments or on direct request, and
 * routes each case to the project-management or base-application actions. Every public method
 * fetches the startup workflow from the service locator and shows the main view. The command-line
 * paths show the main view first, while OpenProject opens the file before showing it. File checks
 * happen here: a missing file produces a localized message box and stops the operation. The
 * matching action runs only after the check, through a wrapper's Command.
 */
namespace MelmeNix.Application.ApplicationViews.Service
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using MelmeNix.Application.FoundationObjects.Actions;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Utility;
    using MelmeNix.Application.Model;
    using MelmeNix.Application.Services;
    using CommonServiceLocator;

    [Export(typeof (IProjectOperationService))]
    public class ProjectOperationService : IProjectOperationService
    {
        #region Constructors

        /// <summary>
        /// All five services come from MEF and are kept for the life of the instance.
        /// </summary>
        [ImportingConstructor]
        public ProjectOperationService(IMessageBoxService messageBoxService,
                                       IProjectManagementActions projectManagementActions,
                                       ICommandLineArgsManager commandLineArgsManager,
                                       IBaseApplicationActions baseApplicationActions,
                                       ILocalizeService localizeService)
        {
            _messageBoxService = messageBoxService;
            _projectManagementActions = projectManagementActions;
            _commandLineArgsManager = commandLineArgsManager;
            _baseApplicationActions = baseApplicationActions;
            _localizeService = localizeService;
        }

        #endregion Constructors

        #region IProjectOperationService 成员

        public void OpenProjectFromCommandLine()
        {
            // The workflow is resolved through the service locator on each call rather than
            // injected.
            var startupWorkflow = ServiceLocator.Current.GetInstance<IStartupWorkflow>();
            startupWorkflow.ShowMainView();
            // An empty path ends silently inside OpenSpecifiedProject, but by then the main view
            // has already been shown.
            string path = _commandLineArgsManager.CommandLineArgs.ProjectFileToBeOpened;
            OpenSpecifiedProject(path);
        }

        public void OpenProject(String projectFile)
        {
            // Here the project is opened before the main view is shown, the reverse of
            // OpenProjectFromCommandLine.
            OpenSpecifiedProject(projectFile);
            var startupWorkflow = ServiceLocator.Current.GetInstance<IStartupWorkflow>();
            startupWorkflow.ShowMainView();
        }

        public void ImportProjectFromCommandLine()
        {
            var startupWorkflow = ServiceLocator.Current.GetInstance<IStartupWorkflow>();
            startupWorkflow.ShowMainView();

            string file = _commandLineArgsManager.CommandLineArgs.XmlFileToBeImported;

            // Unlike opening, an empty file name here is reported with the same not-found message
            // as a missing file. The message box result is not read, so OK and Cancel both just
            // end the import.
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                _messageBoxService.Show(_localizeService.GetLocalizedStringByKey(ResourceCategory.String,
                                                                                 "ImportFileNotFound_Text_Error"),
                                        MessageBoxButtons.OKCancel, MessageBoxIcon.None);
                return;
            }

            var e = new ImportFromXmlEventArgs
                        {
                            ImportXmlFileName = file
                        };
            // The import action is wrapped and run through the wrapper's Command, with the file
            // name carried in the event args.
            var actionWrapper = new ActionWrapper<object>(_baseApplicationActions.ImportFromXml);
            actionWrapper.Command.Execute(e);
        }


        public void CreateNewProjectFromCommandLine()
        {
            var startupWorkflow = ServiceLocator.Current.GetInstance<IStartupWorkflow>();
            startupWorkflow.ShowMainView();
            // The main view is shown whether or not the New flag is set, but the project is
            // created only when it is set.
            if (!_commandLineArgsManager.CommandLineArgs.New)
            {
                return;
            }
            var actionWrapper = new ActionWrapper<object>(_projectManagementActions.CreateNew);
            actionWrapper.Command.Execute(new EventArgs());
        }

        public void CreateNewProject()
        {
            var startupWorkflow = ServiceLocator.Current.GetInstance<IStartupWorkflow>();
            startupWorkflow.ShowMainView();
            // Unconditional counterpart of CreateNewProjectFromCommandLine.
            var actionWrapper = new ActionWrapper<object>(_projectManagementActions.CreateNew);
            actionWrapper.Command.Execute(new EventArgs());
        }

        #endregion

        #region Methods

        private void OpenSpecifiedProject(string projectFile)
        {
            string path = projectFile;
            // A null or empty path opens nothing and shows no message.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // The message box result is ignored, so either button ends the open.
            if (!File.Exists(path))
            {
                _messageBoxService.Show(_localizeService.GetLocalizedStringByKey(ResourceCategory.String,
                                                                                 "InitialFileNotFound_Text_Error"),
                                        MessageBoxButtons.OKCancel, MessageBoxIcon.None);
                return;
            }

            // OpenByCommandLine is true for every call, including calls from OpenProject. The
            // template and old-process flags are always copied from the current command-line
            // arguments.
            var e = new FileOpenEventArgs
                        {
                            FileName = path,
                            OpenByCommandLine = true,
                            IsEditingProjectTemplate = _commandLineArgsManager.CommandLineArgs.
                                                           IsEditingProjectTemplate,
                            IsFromOldProcess = _commandLineArgsManager.CommandLineArgs.IsFromOldProcess,
                        };
            var actionWrapper = new ActionWrapperWithEvent<EventArgs>(_projectManagementActions.Open);
            actionWrapper.Command.Execute(e);
        }

        #endregion Methods

        #region Fields

        private readonly IMessageBoxService _messageBoxService;
        private readonly IProjectManagementActions _projectManagementActions;
        private readonly ICommandLineArgsManager _commandLineArgsManager;
        private readonly IBaseApplicationActions _baseApplicationActions;
        private readonly ILocalizeService _localizeService;

        #endregion Fields
    }
}
