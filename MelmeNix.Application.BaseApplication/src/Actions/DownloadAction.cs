/*
 * Adapts the upload/download base to downloads. The constructor passes the resource keys for
 * progress and error texts and the Transfer progress type. ExecuteOperation starts the parameter
 * download on the proxy, and completion arrives through the DTMDownloadFinished event, which is
 * wired to the base OnOperationFinished.
 */
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using Fdt.Dtm;
using System.ComponentModel.Composition;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DownloadAction : UploadDownloadAction
    {
        public DownloadAction()
            : base("Download_Text_ProgressTitle", "Download_Text_ProgressLabel", "Download_Error_CantOpenDTM", "Download_Error_Failed", ProgressEventArgs.ProgressType.Transfer)
        {
            Operation = UserAccountOperationEnum.Download;
        }

        /// <summary>
        /// Only Download and DownloadUpload allow a download; any other value rejects it.
        /// </summary>
        protected override bool IsOperationSupported(IDTMProxy proxy)
        {
            SupportedTransfer supportedTransfer = proxy.SupportedOnlineTransfer;
            return supportedTransfer == SupportedTransfer.Download || supportedTransfer == SupportedTransfer.DownloadUpload;
        }

        protected override void ExecuteOperation(IDTMProxy proxy)
        {
            proxy.DownloadParameters();
        }

        /// <summary>
        /// Registering and unregistering are paired, so the finish handler added here is removed
        /// again. Unregistering tolerates a null proxy.
        /// </summary>
        protected override void RegisterDTMEvents(IDTMProxy dtmProxy)
        {
            base.RegisterDTMEvents(dtmProxy);
            dtmProxy.Events.DTMDownloadFinished += OnOperationFinished;
        }

        protected override void UnregisterDTMEvents(IDTMProxy dtmProxy)
        {
            base.UnregisterDTMEvents(dtmProxy);
            var e = dtmProxy;
            if (e != null)
                e.Events.DTMDownloadFinished -= OnOperationFinished;
        }
    }
}
