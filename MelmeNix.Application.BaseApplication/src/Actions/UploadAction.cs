/*
 * Supplies the upload-specific parts of the shared upload/download action: the resource tokens,
 * the upload progress type and the account operation required. A DTM qualifies when its online
 * transfer mode allows upload, and the operation calls UploadParameters on the proxy. Completion
 * comes from the DTMUploadFinished event, which is attached and detached together with the base
 * handlers. Each importer gets its own instance.
 */
using Fdt.Dtm;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using System.ComponentModel.Composition;

namespace MelmeNix.Application.Actions
{
    /// <summary>
    /// Implements an action for uploading parameters from a device
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class UploadAction : UploadDownloadAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UploadAction"/> class.
        /// </summary>
        public UploadAction()
            : base("Upload_Text_ProgressTitle", "Upload_Text_ProgressLabel", "Upload_Error_CantOpenDTM", "Upload_Error_Failed", ProgressEventArgs.ProgressType.UploadProgress)
        {
            Operation = UserAccountOperationEnum.MakeOnlineChanges;
        }

        protected override bool IsOperationSupported(IDTMProxy proxy)
        {
            var transfer = proxy.SupportedOnlineTransfer;
            // Proxies that support only download, or no transfer, make the action unavailable.
            return transfer == SupportedTransfer.Upload ||
                   transfer == SupportedTransfer.DownloadUpload;
        }

        protected override void ExecuteOperation(IDTMProxy proxy)
        {
            proxy.UploadParameters();
        }

        protected override void RegisterDTMEvents(IDTMProxy dtmProxy)
        {
            base.RegisterDTMEvents(dtmProxy);

            dtmProxy.Events.DTMUploadFinished += OnOperationFinished;
        }

        protected override void UnregisterDTMEvents(IDTMProxy dtmProxy)
        {
            base.UnregisterDTMEvents(dtmProxy);

            if (dtmProxy != null)
            {
                // The null check matches the base method, which also tolerates a null proxy.
                dtmProxy.Events.DTMUploadFinished -= OnOperationFinished;
            }
        }
    }
}
