/*
 * Action that downloads parameters into every device of the open project. It relies on
 * UploadDownloadAction: Execute passes the root nodes to ExecuteMultipleProxyOperation,
 * IsOperationSupported picks proxies whose SupportedOnlineTransfer allows download, and
 * ExecuteOperation calls DownloadParameters on each. DTMDownloadFinished is routed to
 * OnOperationFinished through the event registration overrides. PrepareExecute resets the cancel
 * flag and error list before a run, and FinalizeExecute removes the progress bar and clears errors
 * afterwards.
 */
using System;
using System.ComponentModel.Composition;
using Fdt.Dtm;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Actions
{
    /// <summary>
    /// Under NonShared creation, MEF builds a new instance for each import.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DownloadAllDevicesAction : UploadDownloadAction
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DownloadAllDevicesAction()
            : base("Download_Text_ProgressTitle", "Download_Text_ProgressLabel", "Download_Error_CantOpenDTM",
                "Download_Error_Failed", ProgressEventArgs.ProgressType.Download)
        {
            // Operation identifies this action for user account checks as a parameter download.
            Operation = UserAccountOperationEnum.DownloadParameters;
        }

        #region Properties

        /// <summary>
        /// Enabled only for an opened project whose state also passes the base IsExecutableFor
        /// check.
        /// </summary>
        protected override bool IsExecutable => ProjectService.IsValidOperationContext(OperationContextEnum.ProjectOpened) && IsExecutableFor();

        protected override bool IsOperationSupported(IDTMProxy proxy)
        {
            var supportedTransfer = proxy.SupportedOnlineTransfer;
            // A device that supports both directions also accepts download.
            return supportedTransfer == SupportedTransfer.Download ||
                supportedTransfer == SupportedTransfer.DownloadUpload;
        }

        #endregion

        #region UploadDownloadAction implementation

        protected override void ExecuteOperation(IDTMProxy proxy)
        {
            proxy.DownloadParameters();
        }

        #endregion

        #region ProgressAction overrides

        protected override bool PrepareExecute()
        {
            // Clearing the cancel flag stops a cancel from an earlier run from ending this one.
            m_canceled = false;
            m_errorList.Clear();

            return true;
        }

        protected override void FinalizeExecute(bool prepareSucceed)
        {
            CleanupProgressBar();

            // Errors are cleared again after the run, so none carry over to the next execution.
            m_errorList.Clear();
        }

        public override void Execute(EventArgs eventArgs)
        {
            var rootProjectNodes = ProjectService.RootNodes;
            ExecuteMultipleProxyOperation(rootProjectNodes);
        }
        #endregion

        #region Methods

        protected override void RegisterDTMEvents(IDTMProxy dtmProxy)
        {
            base.RegisterDTMEvents(dtmProxy);
            // The download-finished event is added after the base registrations and removed in the
            // mirror override.
            dtmProxy.Events.DTMDownloadFinished += OnOperationFinished;
        }

        protected override void UnregisterDTMEvents(IDTMProxy dtmProxy)
        {
            base.UnregisterDTMEvents(dtmProxy);
            // Only the download event is guarded by the null check; the base call receives the
            // proxy as given.
            if (dtmProxy != null)
                dtmProxy.Events.DTMDownloadFinished -= OnOperationFinished;
        }
        #endregion
    }
}
