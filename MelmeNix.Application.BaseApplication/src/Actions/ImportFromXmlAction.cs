/*
 * Imports a topology XML file into the project tree as a progress action. PrepareExecute loads the
 * file. If a project is already open or has unsaved changes, it hands the file to a new
 * application process and stops; otherwise it resets the per-run state. Execute creates a
 * temporary project when none exists, attaches handlers to the import manager's progress and error
 * events, runs the import and detaches them. AskUserOnImportError gathers per-DTM errors into one
 * table, which FinalizeExecute shows in a single dialog through ShowFailedDtMs. Cancel forwards to
 * the import manager and sets the flag that Execute copies back to the caller's event args.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel.Composition;
using CommonServiceLocator;
using MelmeNix.Application.Actions.Misc;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.OEMInterfaces.Project;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Application.Services.Exceptions;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Exceptions;
using System.Text;

using Fdt.Datatypes;
using Fdt.Frame.ImportExport;

namespace MelmeNix.Application.Actions
{
    /// <summary>
    /// This action handles the import of a postioned XML file into a new tree (project).
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ImportFromXmlAction : DeviceProgressAction
    {
        #region Fields

        /// <summary>
        /// Passed to Import as its topology-only switch; PrepareExecute sets it to false on every
        /// successful run, and nothing in this class sets it to true.
        /// </summary>
        private bool _topologyOnly;
        /// <summary>
        /// Once the user answers the suppress dialog with true, later DTM errors are still recorded
        /// but no further dialog appears. PrepareExecute does not reset it, so on this shared
        /// instance the choice carries over to later imports.
        /// </summary>
        private bool _importErrorSuppressed;
        /// <summary>
        /// Keyed by the DTM type info, so a second error from the same DTM replaces the tag
        /// stored for it; replaced with a fresh table on every successful prepare.
        /// </summary>
        private IDictionary _dtmsWhichReportedErrors;

        /// <summary>
        /// Taken from ProjectService.ImportManager at the start of Execute and null before the
        /// first Execute, which is why Cancel and FinalizeExecute check it first.
        /// </summary>
        private IImportManager _manager;
        private readonly ICommandLineArgsManager _commandLineArgsManager;
        /// <summary>
        /// Set to FailingToImportProject when PrepareExecute passes the import to another process.
        /// </summary>
        private ExitCode _exitCode = new ExitCode();
        private IDialogService _dialogService;

        /// <summary>
        /// Cleared in PrepareExecute and set by Cancel or by the hand-off to another process. It is
        /// reported to OnImportFinished and copied into the caller's ImportFromXmlEventArgs.
        /// </summary>
        public bool _isCanceled;

        #endregion

        /// <summary>
        /// Supplies the progress title from the "Import_Text_Title" resource. It tags the action
        /// with the DtmImport operation, the value checked against the user's rights (as
        /// ReplaceDtmAction's CanExecute does with IsOperationValid).
        /// </summary>
        [ImportingConstructor]
        public ImportFromXmlAction(ICommandLineArgsManager commandLineArgsManager, IUserAccountService userAccountService, IDialogService dialogService)
            : base(TokenBundle.ResourceManager.GetString("Import_Text_Title"), string.Empty)
        {
            Operation = UserAccountOperationEnum.DtmImport;
            _commandLineArgsManager = commandLineArgsManager;
            _userAccountService = userAccountService;
            _dialogService = dialogService;
        }

        #region Properties

        /// <summary>
        /// Determines whether the associated <see cref="T:System.Windows.Input.ICommand" />
        /// should be executed asynchronously.
        /// </summary>
        /// <remarks>
        /// If this method returns true then this command 
        /// will be executed on a different thread.
        /// </remarks>
        public override Boolean IsAsynchronous
        {
            get { return true; }
        }

        /// <summary>
        /// Determines whether this import-action is executable.
        /// </summary>
        protected override Boolean IsExecutable
        {
            get
            {
                var projectService = ProjectService;
                // The import is offered only while the project service reports the FrameProject
                // operation context as valid.
                if (!projectService.IsValidOperationContext(OperationContextEnum.FrameProject))
                {
                    return false;
                }
                return true;
            }
        }

        #endregion

        #region IAction Members

        /// <summary>
        /// Stops a running import through the manager if Execute has already fetched one, marks the
        /// run as cancelled and always reports success.
        /// </summary>
        public override Boolean Cancel()
        {
            if (_manager != null)
                _manager.CancelImport();

            _isCanceled = true;
            return true;
        }

        /// <summary>
        /// Prepare the execute of the action.
        /// </summary>
        /// <returns>true, if the execute should be performed, otherwise false.</returns>
        protected override bool PrepareExecute()
        {
            _isCanceled = false;
            // The current role is passed to a newly started process so it opens under the same
            // role; the password passed along is empty.
            var currentUserRole = _userAccountService.CurrentUser.UserRole;
            var password = string.Empty;
            // When the action is not given ImportFromXmlEventArgs, no file is loaded or handed off
            // here; only the reset of the per-run state below happens.
            var info = ImportFromXmlEventArgs as ImportFromXmlEventArgs;
            if (info != null)
            {
                var importXmlFilePath = info.ImportXmlFileName;
                // A null result means loading failed and GetImportXmlContent has already logged
                // and shown the reason, so the action stops without importing.
                _content = GetImportXmlContent(importXmlFilePath);
                if (_content == null)
                    return false;

                // A set project path or unsaved changes send the file to a new application process
                // rather than into the open project. This run is then marked as a failure and
                // cancelled, and returning false ends it.
                if (!string.IsNullOrEmpty(ProjectService.CurrentProject) || ProjectService.IsDirty)
                {
                    var processService = new ProcessService(_commandLineArgsManager);

                    var startApplicationArguments = new StartApplicationArguments()
                    {
                        UserRole = currentUserRole,
                        Password = password,
                        ProjectPath = null,
                        ImportingFilePath = importXmlFilePath,
                        NewProject = false,
                        IsFromOldProcess = false
                    };

                    // The new process receives the file in ImportingFilePath, with no project path
                    // and NewProject false.
                    processService.StartApplicationForProject(startApplicationArguments);
                    _exitCode.Failure = Failure.FailingToImportProject;
                    _isCanceled = true;
                    return false;
                }
            }

            _topologyOnly = false;
            // A fresh table for every run keeps DTM failures from an earlier import out of this
            // run's report.
            _dtmsWhichReportedErrors = new Hashtable();

            return true;
        }

        /// <summary>
        /// Finalize the execute of the action.
        /// </summary>
        /// <param name="prepareSucceed">
        /// true, if the prepare of the action was sucessful, otherwise false.
        /// </param>
        protected override void FinalizeExecute(bool prepareSucceed)
        {
            // The manager and the failed-DTM dialog are touched only when prepare succeeded. Only
            // that path has created the error table that ShowFailedDtMs reads.
            base.FinalizeExecute(prepareSucceed);
            if (prepareSucceed)
            {
                if (_manager != null)
                {
                    _manager.Importing = false;
                    // Tells listeners that the import is over and whether it was cancelled;
                    // Importing is cleared first.
                    _manager.Events.OnImportFinished(_isCanceled);
                }
                ShowFailedDtMs();
            }
        }

        #endregion

        #region IProjectAction Members

        /// <summary>
        /// Executes the <see cref="ICommand" />.
        /// </summary>
        public override void Execute(System.EventArgs eventArgs)
        {
            // Execute: the manager is fetched on every run, so Cancel acts on the one used by the
            // current import.
            _manager = ProjectService.ImportManager;

            if (ProjectService.FrameProject == null)
            {
                // Without an open frame project, a project is created in a new folder under the
                // temp path, named by a GUID in "D" format (hyphen-separated hex digits).
                ProjectService.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D")));
            }

            // The handlers are attached before Import so that progress and per-DTM errors raised
            // during the import reach this action; they are detached again after the try block.
            _manager.Events.Progress += OnProgressEvent;
            _manager.Events.Error += AskUserOnImportError;
            
            try
            {
                _manager.Importing = true;
                // The two leading arguments are passed as null; the parsed content and the
                // topology-only switch come from PrepareExecute.
                _manager.Import(null, null, _topologyOnly, _content);
            }
            catch (SchemaValidationException)
            {
                // A schema validation failure shows the incorrect-file-format message and cancels
                // the import through the manager.
                string message = TokenBundle.ResourceManager.GetString("Import_Error_IncorrectFileFormat");
                _messageBoxService.Show(message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _manager.CancelImport();
            }
            catch(DtmImportPositionException)
            {
                // A DTM position error shows the general import error message and cancels the
                // import.
                string message = TokenBundle.ResourceManager.GetString("Import_Text_Error");
                _messageBoxService.Show(message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _manager.CancelImport();
            }

            _manager.Events.Progress -= OnProgressEvent;
            _manager.Events.Error -= AskUserOnImportError;

            // Reports cancellation back to the caller through its own event args.
            var importFromXmlEventArgs = eventArgs as ImportFromXmlEventArgs;
            if (importFromXmlEventArgs != null)
            {
                importFromXmlEventArgs.IsCanceled = _isCanceled;
            }

            // The OEM post-import steps run whether or not the import was cancelled. They run
            // through the OEM executor, which receives the message for a failing step.
            SafeRunOemLogic(RunOemStepsAfterProjectImported, "Failed to run OEM steps after project imported from XML.");
        }

        /// <summary>
        /// Handler for the import manager's Error event. A topology validation error cancels the
        /// whole import and is not recorded. Every other error is stored under its DTM type info
        /// and, unless suppressed, asks the user. Closing the dialog without a result cancels the
        /// import. A result of true suppresses further dialogs, and false asks again on the next
        /// error.
        /// </summary>
        protected void AskUserOnImportError(object sender, ITypeInfoProvider dtmInfo, string tag, Exception exception)
        {
            if (exception is TopologyValidateException)
            {
                var message = TokenBundle.ResourceManager.GetString("Import_Text_Error");
                _messageBoxService.Show(message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _manager.CancelImport();
                return;
            }

            //To collect all failed DTMs for containment in 1 dialog.
            _dtmsWhichReportedErrors[dtmInfo] = tag;
            if (_importErrorSuppressed)
                return;

            var suppressImportErrorWindow = ServiceLocator.Current.GetInstance<IDialogViewModel>("SuppressImportErrorWindow");
            // The dialog receives the DTM name twice, then its version and vendor.
            suppressImportErrorWindow.Initialize(new object[] { dtmInfo.Name, dtmInfo.Name, dtmInfo.Version, dtmInfo.Vendor });
            _dialogService.ShowDialog(suppressImportErrorWindow);
            if (!suppressImportErrorWindow.DialogResult.HasValue)
            {
                _manager.CancelImport();
                return;
            }
            _importErrorSuppressed = suppressImportErrorWindow.DialogResult.Value;
        }

        /// <summary>
        /// Loads and parses the file while the waiting cursor is shown and returns null on a
        /// handled failure. A null from the loader is turned into the wrong-format exception so
        /// both cases share one message. The log entry and message box appear only when a logging
        /// service is present. Exceptions other than the two caught here leave the method.
        /// </summary>
        protected TopologyImportExport GetImportXmlContent(string filePath)
        {
            TopologyImportExport importData = null;
            CursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                try
                {
                    importData = ImportExportSerializer.LoadImportData(filePath);
                    if (importData == null)
                        throw new ImportFileWrongFormatException("Invalid topology XML file.");
                }
                catch (ImportFileWrongFormatException)
                {
                    if (_loggingService != null)
                    {
                        String message = TokenBundle.ResourceManager.GetString("Import_Error_IncorrectFileFormat");
                        _loggingService.DtmErrorLogEvent(null, message);
                        _messageBoxService.Show(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                catch (ImportFileNoDatasetException)
                {
                    if (_loggingService != null)
                    {
                        String message = TokenBundle.ResourceManager.GetString("Import_Error_IncompleteFileFormat");
                        // Inserts the file path into the incomplete-file message.
                        message = String.Format(message, filePath);
                        _loggingService.DtmErrorLogEvent(null, message);
                        _messageBoxService.Show(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            });
            return importData;
        }

        /// <summary>
        /// Asks a yes/no question with No as the default button and returns true only for Yes.
        /// </summary>
        protected Boolean ConfirmCancel()
        {
            return _messageBoxService.Show
            (
                TokenBundle.ResourceManager.GetString("Export_Text_Cancel"),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                DefaultButton.Button2
            ) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Builds one line per recorded DTM, each ended by CRLF, and shows them all in one dialog;
        /// with no recorded errors nothing is shown. The first value is the stored tag, or the DTM
        /// name when the tag is null, followed by version, vendor and DTM name. Two errors from the
        /// same DTM give one line with the later tag.
        /// </summary>
        protected void ShowFailedDtMs()
        {
            if (_dtmsWhichReportedErrors.Count > 0)
            {
                var builder = new StringBuilder();

                foreach (ITypeInfoProvider provider in _dtmsWhichReportedErrors.Keys)
                {
                    var name = _dtmsWhichReportedErrors[provider] != null ? _dtmsWhichReportedErrors[provider].ToString() : provider.Name;
                    var version = provider.Version;
                    var vendor = provider.Vendor;
                    var device = provider.Name;
                    builder.AppendFormat(TokenBundle.ResourceManager.GetString("Import_Text_ErrorDTMNotStarted"), name, version, vendor, device).Append("\r\n");
                }

                var importFailedListWindowViewModel = ServiceLocator.Current.GetInstance<IDialogViewModel>("ImportFailedListWindow");
                importFailedListWindowViewModel.Initialize(new object[] { builder.ToString() });
                _dialogService.ShowDialog(importFailedListWindowViewModel);
            }
        }

        #endregion

        #region event-handlers

        private void OnHelpRequest(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The custom steps are optional: when the service locator returns no implementation,
        /// nothing runs.
        /// </summary>
        private void RunOemStepsAfterProjectImported()
        {
            var customSteps = ServiceLocator.Current.GetInstance<IImportProjectCustomSteps>();

            if (customSteps != null)
            {
                customSteps.RunCustomStepsAfterImported();
            }
        }

        /// <summary>
        /// Hands the delegate and its error message to the OEM logic executor; without an executor
        /// the delegate is not run at all.
        /// </summary>
        private void SafeRunOemLogic(Action customLogic, string errorMessage)
        {
            var oemLogicExecutor = ServiceLocator.Current.GetInstance<IOemLogicExecutor>();

            if (oemLogicExecutor != null)
            {
                oemLogicExecutor.SafeRunOemLogic(customLogic, errorMessage);
            }
        }
        #endregion
    }
}
