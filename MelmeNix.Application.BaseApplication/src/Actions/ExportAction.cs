/*
 * Exports the active node's topology, or the whole project when ExportProject is set, to a file
 * the user chooses, with progress and cancel support. PrepareExecute rejects online DTMs, asks for
 * the file name, confirms overwriting protected files and probes write access. Execute then runs
 * the export manager with this action's progress and error handlers attached and saves the result.
 * Errors reported by individual DTMs during the export are collected in _dtmsWhichReportedErrors,
 * and FinalizeExecute lists them to the user once preparation has succeeded.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections;
using System.ComponentModel.Composition;

using Fdt.Frame.ImportExport;

using MelmeNix.Runtime;
using MelmeNix.Runtime.Exceptions;
using MelmeNix.Application.Actions.Misc;
using MelmeNix.Application.Services;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.OnlineHelp;
using MelmeNix.Application.FoundationObjects.Service;
using CommonServiceLocator;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExportAction : DeviceProgressAction
    {
        public bool ExportProject { get; set; }

        #region Private members

        /// <summary>
        /// Passed to the export manager; PrepareExecute resets it to false before each run.
        /// </summary>
        private bool _topologyOnly;
        /// <summary>
        /// Once the user chooses to suppress export errors, AskUserOnExportError still records
        /// later errors but no longer shows the dialog.
        /// </summary>
        private bool _exportErrorSuppressed;
        /// <summary>
        /// Maps each DTM type info that reported an error to its last tag; it is recreated in
        /// PrepareExecute and read by ShowFailedDTMs.
        /// </summary>
        private IDictionary _dtmsWhichReportedErrors;
        private IExportManager _manager;
        private string _filename;
        /// <summary>
        /// Set by Cancel and checked after the export returns, so a cancelled export is not saved.
        /// </summary>
        private bool _canceled;
        private IUserSettings _projectManagementSettings;
        private IFdtProject _fdtProject;
        private IDialogService _dialogService;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public ExportAction(IUserSettings projectManagementSettings, IDialogService dialogService, IFdtProject fdtProject) : base(MelmeNix.Application.Resources.TokenBundle.Export_Text_ProgressTitle, string.Empty)
        {
            _projectManagementSettings = projectManagementSettings;
            _dialogService = dialogService;
            _fdtProject = fdtProject;

            //Note: Security
            this.Operation = UserAccountOperationEnum.ExportImportTopology;
        }

        #endregion

        public override bool IsAsynchronous
        {
            get { return true; }
        }

        /// <summary>
        /// Forwards the request to the export manager only once Execute has assigned _manager; the
        /// return value is true in every case.
        /// </summary>
        public override bool Cancel()
        {
            if (_manager != null)
            {
                _manager.CancelExport();
                _canceled = true;
            }
            return true;
        }

        /// <summary>
        /// Requires an active node whose DTM is installed and an open frame project.
        /// </summary>
        protected override bool IsExecutable
        {
            get
            {
                if (_fdtProject.ActiveNode == null)
                {
                    return false;
                }

                if (_fdtProject.ActiveNode.IsDtmNotInstalled)
                {
                    return false;
                }

                return (ProjectService.FrameProject != null);
            }
        }

        #region Methods

        /// <summary>
        /// The export permission is checked only when a user account service is present. With an
        /// active node the action is allowed. Without one it is allowed when the project topology
        /// has at least one node, and also when no project or topology is available, because b
        /// keeps its initial true.
        /// </summary>
        internal bool IsExecutableFor(IProjectNode activeNode)
        {
            var b = true;

            if ((_userAccountService != null) && (!_userAccountService.IsOperationValid(UserAccountOperationEnum.ExportImportTopology)))
            {
                return false;
            }

            if (activeNode != null)
            {
                return true;
            }

            if ((ProjectService != null) && (ProjectService.FrameProject != null) && (ProjectService.FrameProject.Topology != null))
            {
                var topology = ProjectService.FrameProject.Topology;

                var nodes = topology.AllNodes;
                var nodecount = nodes.Count();

                b = (nodecount > 0);
            }

            return b;
        }

        protected override bool PrepareExecute()
        {
            // initialize the _topologyOnly flag properly. Ensures in the multiple-Export action case no old settings are kept.
           _topologyOnly = false;

            // A fresh table for each run, so DTM errors from an earlier export are not listed
            // again.
            _dtmsWhichReportedErrors = new Hashtable();


            // Only an active node whose DTM is OFFLINE_RUNNING or NOT_RUNNING may be exported; any
            // other state shows a warning and stops before the file dialog opens.
            if (ProjectService.ActiveNode != null)
            {
                DTMStateEnum dtmState = ProjectService.ActiveNode.ListItem.DTMState;
                if (dtmState != DTMStateEnum.OFFLINE_RUNNING && dtmState != DTMStateEnum.NOT_RUNNING)
                {
                    string stringTable = MelmeNix.Application.Resources.TokenBundle.Export_Error_OnlineDTMs;

                    // This distinguished MessageBox type is used in Windows Vista UAC scenario
                    _messageBoxService.Show(stringTable, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            if (!ShowSaveDialog(out _filename))
            {
                return false;
            }

            // .NET 3.0: does not check if the file has any security attributes set
            if (!CanOverwrite(_filename))
            {
                return false;
            }

            if (!CanAccess(_filename))
            {
                return false;
            }

            return true;
        }

        protected override void FinalizeExecute(bool prepareSucceed)
        {
            base.FinalizeExecute(prepareSucceed);
            if (prepareSucceed)
            {
                // Shows messagebox that displays DTMs that failed to provide topology information
                ShowFailedDTMs();
            }
        }

        public override void Execute(EventArgs eventArgs)
        {
            // The handlers are attached for the duration of this export and detached in finally,
            // so a later run on the same manager does not invoke them twice.
            _manager = ProjectService.ExportManager;
            _manager.Events.Progress += OnProgressEvent;
            _manager.Events.Error += AskUserOnExportError;

            try
            {
                _canceled = false;

                // Exporting the project passes null as the root instead of the active node.
                IProjectNode root = this.ExportProject ? null : base.ProjectService.ActiveNode;
                TopologyImportExport parser = _manager.Export(root, this._topologyOnly);
                // The file is written only when the export was not cancelled and returned a
                // parser.
                if (!_canceled && (parser != null))
                {
                    SaveExportedData(parser);
                }
            }
            catch (InvalidDTMStateException)
            {
                string stringTable = MelmeNix.Application.Resources.TokenBundle.Export_Error_OnlineDTMs;

                // This distinguished MessageBox type is used in Windows Vista UAC scenario
                _messageBoxService.Show(stringTable, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                _manager.Events.Progress -= OnProgressEvent;
                _manager.Events.Error -= AskUserOnExportError;
            }
        }

        /// <summary>
        /// Error handler raised by the export manager. An invalid DTM state shows a warning and
        /// cancels the whole export without recording the DTM. Other errors are recorded first.
        /// Unless errors are suppressed, a dialog then asks the user: no result cancels the export,
        /// and any result decides whether later errors are shown.
        /// </summary>
        protected void AskUserOnExportError(object sender, ITypeInfoProvider dtmInfo, string tag, Exception exception)
        {
            if (exception is InvalidDTMStateException)
            {
                string stringTable = MelmeNix.Application.Resources.TokenBundle.Export_Error_OnlineDTMs;

                // This distinguished MessageBox type is used in Windows Vista UAC scenario
                _messageBoxService.Show(stringTable, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Cancel();
                return;
            }

            // A second error from the same dtmInfo object replaces the tag recorded for it
            // earlier.
            _dtmsWhichReportedErrors[dtmInfo] = tag;

            if (_exportErrorSuppressed)
            {
                return;
            }

            var window = ServiceLocator.Current.GetInstance<IDialogViewModel>("SuppressExportErrorWindow");
            window.Initialize(dtmInfo.Name);
            _dialogService.ShowDialog(window);

            if (!window.DialogResult.HasValue)
            {
                Cancel();
            }
            else
            {
                _exportErrorSuppressed = window.DialogResult.Value;
            }
        }

        protected bool ShowSaveDialog(out string filename)
        {
            // The initial folder comes from the remembered import/export directory. An empty or
            // cancelled selection yields an empty filename and false.
            string defaultExportDirectory = _projectManagementSettings.ImportExportFileDefaultDirectory;

            var dialogParameters = new DialogParameters
            {
                Title = MelmeNix.Application.Resources.TokenBundle.Export_Text_FileDialogTitle,
                DefaultExt = MelmeNix.Application.Resources.TokenBundle.Export_Text_DefaultExtension,
                Filter = MelmeNix.Application.Resources.TokenBundle.Export_Text_Filter,
                InitialDirectory = PathHelper.Instance.GetUserDocumentsFolderForSaveFile(defaultExportDirectory),
                ShowHelp = ServiceLocator.Current.GetInstance<IOnlineHelpManager>().IsHelpAvailable,
                HelpTopic = HelpTopic.dialog_downloadandsave.ToString()
            };

            IOpenDialogService openDialogService = ServiceLocator.Current.GetInstance<IOpenDialogService>();
            filename = openDialogService.GetSaveFileName(dialogParameters);
            if (string.IsNullOrEmpty(filename))
            {
                filename = string.Empty;
                return false;
            }

            // When called from PrepareExecute, _filename already holds the chosen name because it
            // is passed as the out argument. The chosen folder becomes the default directory for
            // the next export.
            FileInfo exportedFileInfo = new FileInfo(_filename);
            _projectManagementSettings.ImportExportFileDefaultDirectory = exportedFileInfo.DirectoryName;

            return true;
        }

        /// <summary>
        /// Returns true only when the user answers Yes.
        /// </summary>
        protected bool ConfirmCancel()
        {
            string stringTable = MelmeNix.Application.Resources.TokenBundle.Export_Text_Cancel;

            var result = _messageBoxService.Show(stringTable, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            return (result == MessageBoxResult.Yes);
        }

        /// <summary>
        /// A missing file, or one without the ReadOnly or System attribute, can be written at once.
        /// Otherwise the user must confirm, with No as the default button. Yes resets the
        /// attributes to Normal, and No rejects the file.
        /// </summary>
        protected bool CanOverwrite(string filename)
        {
            if (File.Exists(filename))
            {
                // Check file attributes
                FileAttributes attributes = File.GetAttributes(filename);
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly
                 || (attributes & FileAttributes.System) == FileAttributes.System)
                {
                    string stringTable = MelmeNix.Application.Resources.TokenBundle.Export_Text_ReplaceFile;

                    // This distinguished MessageBox type is used in Windows Vista UAC scenario
                    // .NET 3.0: potential PIN 2 case --> confirm(modify).
                    if (_messageBoxService.Show(stringTable, MessageBoxButtons.YesNo, MessageBoxIcon.Question, DefaultButton.Button2 ) == MessageBoxResult.Yes)
                    {
                        File.SetAttributes(filename, FileAttributes.Normal);
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Probes write access by opening the file for writing and closing it again. A file that
        /// did not exist before is created by the probe, so finally deletes it whether the probe
        /// succeeded or failed. Access or IO failures show an error and return false.
        /// </summary>
        protected bool CanAccess(string filename)
        {
            bool existed = File.Exists(filename);
            try
            {
                using (File.OpenWrite(filename))
                {
                }
                return true;
            }
            catch (Exception exception) when (exception is UnauthorizedAccessException || exception is IOException)
            {
                string stringTable = MelmeNix.Application.Resources.TokenBundle.Export_Error_CantOpenForWriteAccess;
                _messageBoxService.Show(stringTable, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                if (!existed)
                {
                    File.Delete(filename);
                }
            }
        }

        /// <summary>
        /// Repeats the save while it fails and the user picks Retry; Abort or Ignore ends the loop
        /// without a saved file. Any exception thrown by the save or the logging counts as a
        /// failure.
        /// </summary>
        protected void SaveExportedData(TopologyImportExport exportedData)
        {
            bool retry = false;
            do
            {
                retry = false;
                try
                {
                    CursorStateService.ExecuteWithWaitingStateCursor( () =>
                    {
                        ImportExportSerializer.SaveExportedData(exportedData, _filename);

                        if (_loggingService != null)
                        {
                            var msg = String.Format("Succeed to export topology to file {0}.", _filename);
                            _loggingService.FdtLogEvent(LogEventTypeEnum.INFO, String.Empty, msg);
                        }
                    });
                }
                catch
                {
                    string stringTable = MelmeNix.Application.Resources.TokenBundle.Export_Error_CantSaveToDisk;

                    retry = (_messageBoxService.Show(stringTable, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error) == MessageBoxResult.Retry);
                }
            } while (retry);
        }

        /// <summary>
        /// Builds one line per recorded DTM by formatting the resource text with tag, version,
        /// vendor and name as arguments 0 to 3, then shows the lines in a list dialog. Nothing is
        /// shown when no DTM reported an error. The line order follows Hashtable enumeration, which
        /// is not fixed.
        /// </summary>
        protected void ShowFailedDTMs()
        {
            if (_dtmsWhichReportedErrors.Count > 0)
            {
                var sb = new StringBuilder();

                foreach (ITypeInfoProvider dtminfo in _dtmsWhichReportedErrors.Keys)
                {
                    var tag = _dtmsWhichReportedErrors[dtminfo].ToString();

                    var version = dtminfo.Version;
                    var vendor = dtminfo.Vendor;
                    var name = dtminfo.Name;

                    string failedDTMString = MelmeNix.Application.Resources.TokenBundle.Export_Error_DTMNotStarted;

                    sb.AppendFormat(failedDTMString, tag, version, vendor, name).Append("\r\n");
                }

                var window = ServiceLocator.Current.GetInstance<IDialogViewModel>("ExportFailedListWindow");
                window.Initialize(sb.ToString());
                _dialogService.ShowDialog(window);
            }
        }

        #endregion
    }
}
