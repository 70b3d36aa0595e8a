/*
 * Action that uploads parameters from every device of the open project. It uses
 * UploadDownloadAction in the same way as the download action. Execute hands the root nodes to
 * ExecuteMultipleProxyOperation, IsOperationSupported keeps proxies whose SupportedOnlineTransfer
 * allows upload, and ExecuteOperation calls UploadParameters. DTMUploadFinished is routed to
 * OnOperationFinished. PrepareExecute resets the cancel flag and error list before a run, and
 * FinalizeExecute removes the progress bar and clears errors afterwards.
 */
using System;
using System.ComponentModel.Composition;
using Fdt.Dtm;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class UploadAllDevicesAction : UploadDownloadAction
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public UploadAllDevicesAction()
            : base("Upload_Text_ProgressTitle", "Upload_Text_ProgressLabel", "Upload_Error_CantOpenDTM",
                "Upload_Error_Failed", ProgressEventArgs.ProgressType.Upload)
        {
            // Operation identifies this action for user account checks as a parameter upload.
            Operation = UserAccountOperationEnum.UploadParameters;
        }

        #region Properties

        /// <summary>
        /// Requires an opened project plus the base IsExecutableFor check.
        /// </summary>
        protected override bool IsExecutable => ProjectService.IsValidOperationContext(OperationContextEnum.ProjectOpened) && IsExecutableFor();

        protected override bool IsOperationSupported(IDTMProxy proxy)
        {
            var supportedTransfer = proxy.SupportedOnlineTransfer;
            // A device that supports both directions also accepts upload.
            return supportedTransfer == SupportedTransfer.Upload ||
                   supportedTransfer == SupportedTransfer.DownloadUpload;
        }

        #endregion

        #region UploadDownloadAction implementation

        protected override void ExecuteOperation(IDTMProxy proxy)
        {
            proxy.UploadParameters();
        }

        #endregion

        #region ProgressAction overrides

        protected override bool PrepareExecute()
        {
            // Resetting the cancel flag keeps a cancel from an earlier run from ending this one.
            m_canceled = false;
            m_errorList.Clear();
            return true;
        }

        protected override void FinalizeExecute(bool prepareSucceed)
        {
            CleanupProgressBar();
            // Errors are cleared after the run as well, so none carry over to the next execution.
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
            // The upload-finished event is added after the base registrations and removed again in
            // UnregisterDTMEvents.
            dtmProxy.Events.DTMUploadFinished += OnOperationFinished;
        }

        protected override void UnregisterDTMEvents(IDTMProxy dtmProxy)
        {
            base.UnregisterDTMEvents(dtmProxy);
            // The null check guards only the upload event; the base call receives the proxy
            // unchanged.
            if (dtmProxy != null)
                dtmProxy.Events.DTMUploadFinished -= OnOperationFinished;
        }
        #endregion
    }
}
