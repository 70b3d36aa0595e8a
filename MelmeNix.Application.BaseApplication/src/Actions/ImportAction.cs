/*
 * Imports a topology file under the active project node. PrepareExecute lets the user pick and
 * load the file and choose a communication channel, Execute hands the loaded content to the
 * project's import manager, and FinalizeExecute closes the import and lists the DTMs that reported
 * errors. The instance is non-shared and keeps per-run state in fields: the loaded content, the
 * chosen channel id, the cancel flag and a table of type info objects mapped to the tag they
 * failed with. While Execute runs, the manager's Progress and Error events are routed to this
 * action, so AskUserOnImportError can record errors, offer to suppress further prompts, or cancel
 * the import.
 */
using Fdt.Dtm;
using Fdt.Frame.ImportExport;
using CommonServiceLocator;
using MelmeNix.Application.Actions.Misc;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogs;
using MelmeNix.Application.Infrastructure.OnlineHelp;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Application.Services.Exceptions;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Exceptions;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Text;
using System.Collections;

namespace MelmeNix.Application.Actions
{
    /// <summary>
    /// Action that imports a FDT1.2 topology and all it's DataSets.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImportAction : DeviceProgressAction
    {
        /// <summary>
        /// Resource key for the help button caption in the file dialog; it is resolved through the
        /// localize service, not TokenBundle.
        /// </summary>
        private const string HelpButtonText = "GeneralButton_Text_Help";
        private readonly IUserSettings _projectManagementSettings;
        private readonly IDialogService _dialogService;
        private readonly IFdtProject _fdtProject;
        private readonly ILocalizeService _localizeService;
        
        /// <summary>
        /// Set by Cancel and cleared at the start of Execute; passed to OnImportFinished so
        /// listeners can tell a cancelled import from a finished one.
        /// </summary>
        private bool _isCanceled;
        /// <summary>
        /// PrepareExecute sets this to false on every run, and Execute passes it as the third
        /// argument of Import.
        /// </summary>
        private bool _topologyOnly;
        /// <summary>
        /// Once true, AskUserOnImportError still records errors but shows no more prompts; nothing
        /// in this class sets it back to false.
        /// </summary>
        private bool _importErrorSuppressed;
        /// <summary>
        /// Maps each failing type info object to the tag it reported; PrepareExecute creates a new
        /// table per run and ShowFailedDtMs reads it in FinalizeExecute.
        /// </summary>
        private IDictionary _dtmsWhichReportedErrors;
        private string _channelId;
        /// <summary>
        /// Assigned in Execute; while it is null, Cancel does nothing to an import but still
        /// returns true.
        /// </summary>
        private IImportManager _manager;

        [ImportingConstructor]
        public ImportAction(
            IUserSettings projectManagementSettings,
            IDialogService dialogService,
            IFdtProject fdtProject, 
            ILocalizeService localizeService)
            : base(TokenBundle.ResourceManager.GetString("Import_Text_Title"), string.Empty)
        {
            _projectManagementSettings = projectManagementSettings;
            Operation = UserAccountOperationEnum.DeviceImport;         
            _dialogService = dialogService;
            _fdtProject = fdtProject;
            _localizeService = localizeService;
        }

        /// <summary>
        /// Memorizes if this action shall be executed asynchronously or not.
        /// </summary>
        public override bool IsAsynchronous
        {
            get { return true; }
        }

        /// <summary>
        /// Memorizes the enabled/disabled state of action.
        /// </summary>
        protected override bool IsExecutable
        {
            get
            {
                IProjectService projectService = ProjectService;
                // Outside a project operation context, the action is disabled before any node is
                // looked at.
                if (!projectService.IsValidOperationContext(OperationContextEnum.Project))
                {
                    return false;
                }

                IFrameProject frameProject = projectService.FrameProject;
                // A null frame project passes this check; Execute creates a temporary project in
                // that case.
                if (null != frameProject && DataAccessModeEnum.ReadWrite != frameProject.DataAccessMode)
                {
                    return false;
                }

                if (_fdtProject.ActiveNode == null)
                {
                    return false;
                }

                if (_fdtProject.ActiveNode.IsDtmNotInstalled)
                {
                    return false;
                }

                // With no active project node the action stays enabled and Import later receives a
                // null node; otherwise only Channel or Gateway DTMs qualify.
                IProjectNode node = projectService.ActiveNode;
                if (null == node)
                {
                    return true;
                }
                else
                {
                    DtmCategory dtmType = node.ListItem.DTMTypeInfo.DTMType;
                    return dtmType == DtmCategory.Channel || dtmType == DtmCategory.Gateway;
                }
            }
        }

        /// <summary>
        /// Cancels the operation.
        /// </summary>
        /// <returns>A value indicating whether the cancel operation is possible or not.</returns>
        public override bool Cancel()
        {
            // Returns true in both branches, so callers always see cancel as possible.
            if (_manager != null)
            {
                _manager.CancelImport();
                _isCanceled = true;
            }
            return true;
        }

        protected override bool PrepareExecute()
        {
            // Null when the dialog is dismissed or loading failed; the user has already been told
            // in the latter case.
            _content = GetImportFile();
            if (null == _content)
            {
                // Import aborted immediately, so we don't need to finalize stuff.
                return false;
            }

            // Cleared before asking, so a channel from an earlier run never carries over.
            _channelId = null;
            if (!AskUserForChannel())
            {
                return false;
            }
        
            _topologyOnly = false;

            // A fresh table per run keeps failures from earlier imports out of this run's report.
            _dtmsWhichReportedErrors = new Hashtable();
            return true;
        }

        protected override void FinalizeExecute(bool prepareSucceed)
        {
            base.FinalizeExecute(prepareSucceed);

            // Skipping this after a failed preparation also keeps ShowFailedDtMs away from a table
            // that may not have been created yet.
            if (prepareSucceed)
            {
                // Importing is still true only when Execute left it set, because both catch
                // branches clear it; so OnImportFinished is raised here only for imports that did
                // not hit those exceptions.
                if (_manager != null && _manager.Importing)
                {
                    _manager.Importing = false;
                    _manager.Events.OnImportFinished(_isCanceled);
                }
                ShowFailedDtMs();
            }
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        public override void Execute(EventArgs eventArgs)
        {
            _isCanceled = false;

            // With no project open, one is created in a new folder under the temp path named by a
            // GUID in "D" format (32 hex digits in hyphenated groups).
            if (ProjectService.FrameProject == null)
            {
                ProjectService.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D")));
            }

            // Kept in a field so Cancel and the error handler can reach the manager while Import
            // runs.
            _manager = ProjectService.ImportManager;
            _manager.Events.Progress += OnProgressEvent;
            _manager.Events.Error += AskUserOnImportError;
            try
            {
                // Set before Import so FinalizeExecute can tell that the run still has to be
                // closed.
                _manager.Importing = true;
                _manager.Import(ProjectService.ActiveNode, _channelId, _topologyOnly, _content);
            }
            catch (SchemaValidationException)
            {
                // Importing is cleared before CancelImport, so FinalizeExecute raises no
                // OnImportFinished for this failure.
                _manager.Importing = false;
                string message = TokenBundle.ResourceManager.GetString("Import_Error_IncorrectFileFormat");
                _messageBoxService.Show(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _manager.CancelImport();
            }
            catch (DtmImportPositionException)
            {
                _manager.Importing = false;
                string message = TokenBundle.ResourceManager.GetString("Import_Text_Error");
                _messageBoxService.Show(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _manager.CancelImport();
            }

            // Detached so the next run, which attaches them again, does not receive each event
            // twice.
            _manager.Events.Progress -= OnProgressEvent;
            _manager.Events.Error -= AskUserOnImportError;
        }

        /// <summary>
        /// Handler for the manager's Error event: it collects failing DTMs and decides, with the
        /// user, whether the import goes on.
        /// </summary>
        protected void AskUserOnImportError(object sender, ITypeInfoProvider dtmInfo,
            string tag, Exception exception)
        {
            // A topology validation error aborts the whole import and is not added to the failure
            // list.
            if(exception is TopologyValidateException)
            {
                string message = TokenBundle.ResourceManager.GetString("Import_Text_Error");
                _messageBoxService.Show(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _manager.CancelImport();
                return;
            }
            
            // A second error from the same type info object replaces the tag recorded for it
            // earlier.
            _dtmsWhichReportedErrors[dtmInfo] = tag;

            // Suppressed errors still reach the table above, so they appear in the final report.
            if (_importErrorSuppressed)
            {
                return;
            }

            IDialogViewModel dlg = ServiceLocator.Current.GetInstance<IDialogViewModel>("SuppressImportErrorWindow");
            dlg.Initialize(new object[] { dtmInfo.Name, dtmInfo.Name, dtmInfo.Version, dtmInfo.Vendor });
            _dialogService.ShowDialog(dlg);

            // No result (window closed without a choice) cancels the import; true suppresses later
            // prompts, false keeps asking on each further error.
            if (false == dlg.DialogResult.HasValue)
            {
                _manager.CancelImport();
            }
            else
            {
                _importErrorSuppressed = dlg.DialogResult.Value;
            }
        }

        /// <summary>
        /// Returns the parsed file, or null on a dialog cancel, a wrong format or a missing data
        /// set; errors are logged and shown here, so the caller only has to stop.
        /// </summary>
        protected TopologyImportExport GetImportFile()
        {
            string filePath;
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                StandardResourceManager rs = TokenBundle.ResourceManager;
                string initDir = _projectManagementSettings.ImportExportFileDefaultDirectory;
                var onlineHelpManager = ServiceLocator.Current.GetInstance<IOnlineHelpManager>();
                bool isHelp = onlineHelpManager.IsHelpAvailable;

                dlg.EnsureFileExists = true;
                dlg.Title = rs.GetString("Import_Text_FileDialogTitle");
                dlg.Filters.SetFilters(rs.GetString("Import_Text_Filter"));
                dlg.DefaultExt = rs.GetString("Import_Text_DefaultExtension");
                dlg.RestoreDirectory = true;
                dlg.InitialDirectory = PathHelper.Instance.GetUserDocumentsFolderForOpenFile(initDir);
                if (isHelp)
                {
                    string helpButtonText = _localizeService.GetLocalizedStringByKey(ResourceCategory.String, HelpButtonText);
                    dlg.AddHelpButton(helpButtonText, OnHelpRequest);
                }
                // Any result other than OK ends here without reading a file.
                FileDialogResult result = dlg.ShowDialog(_desktopFrameManager.MainWindow.Window);
                if (FileDialogResult.OK != result)
                {
                    return null;
                }
                filePath = dlg.FileName;
            }
            TopologyImportExport importData = null;
            // Loading runs under a waiting cursor; importData is captured by the lambda and stays
            // null when either exception is handled.
            CursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                FileInfo fi = new FileInfo(filePath);
                // Remembers the folder so the next import dialog opens there.
                if (fi.Exists)
                {
                    _projectManagementSettings.ImportExportFileDefaultDirectory = fi.DirectoryName;
                }
                try
                {
                    importData = ImportExportSerializer.LoadImportData(filePath);
                    if (importData == null)
                    {
                        // A null load result is raised as the wrong-format exception so it shares
                        // the message handling below.
                        throw new ImportFileWrongFormatException("Invalid topology XML file.");
                    }
                }
                catch (ImportFileWrongFormatException)
                {
                    string message = TokenBundle.ResourceManager.GetString("Import_Error_IncorrectFileFormat");
                    if (_loggingService != null)
                    {
                        _loggingService.DtmErrorLogEvent(null, message);
                    }
                    _messageBoxService.Show(message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ImportFileNoDatasetException)
                {
                    string message = TokenBundle.ResourceManager.GetString("Import_Error_IncompleteFileFormat");
                    // The resource text takes the file path as its {0} placeholder.
                    message = string.Format(message, filePath);
                    if (_loggingService != null)
                    {
                        _loggingService.DtmErrorLogEvent(null, message);
                    }
                    _messageBoxService.Show(message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            });
            return importData;
        }

        /// <summary>
        /// Runs the channel selection action through its CommandHandler and reads the outcome back
        /// from the event arguments it was given.
        /// </summary>
        protected bool AskUserForChannel()
        {
            CommChannelSelectionActionEventArgs e = new CommChannelSelectionActionEventArgs(null);
            BaseAction action = ActionFactory.Instance.CreateAction("actionCommChannelSelect");
            action.CommandHandler(this, e);
            if (e.Cancelled)
            {
                return false;
            }
            // A selection that was not cancelled stores the chosen channel, which Execute passes
            // to Import.
            _channelId = e.CommChannel;
            return true;
        }

        protected void ShowFailedDtMs()
        {
            // Each entry adds one line from the format resource, with tag, version, vendor and
            // name as {0} to {3}, ended by CRLF; the dialog opens only when at least one DTM
            // failed.
            if (_dtmsWhichReportedErrors.Count > 0)
            {
                StringBuilder message = new StringBuilder();

                foreach (ITypeInfoProvider dtm in _dtmsWhichReportedErrors.Keys)
                {
                    string tag = _dtmsWhichReportedErrors[dtm].ToString();
                    string version = dtm.Version;
                    string vendor = dtm.Vendor;
                    string name = dtm.Name;

                    message.AppendFormat(
                        TokenBundle.ResourceManager.GetString("Import_Text_ErrorDTMNotStarted"),
                        tag, version, vendor, name)
                        .Append("\r\n");
                }

                IDialogViewModel dlg = ServiceLocator.Current.GetInstance<IDialogViewModel>("ImportFailedListWindow");
                dlg.Initialize(new object[] { message.ToString() });
                _dialogService.ShowDialog(dlg);
            }
        }

        /// <summary>
        /// Opens the topology import help topic when the file dialog's help button is pressed.
        /// </summary>
        private void OnHelpRequest(object sender, EventArgs e)
        {
            IOnlineHelpManager onlineHelpManager = ServiceLocator.Current.GetInstance<IOnlineHelpManager>();
            onlineHelpManager.ShowHelpTopic(HelpTopic.TopologyImport.ToString());
        }
    }
}
