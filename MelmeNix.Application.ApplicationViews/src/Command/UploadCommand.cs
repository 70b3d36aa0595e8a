/*
 * Runs the base application's Upload action as an online operation. On top of the
 * DeviceActionCommand checks, the command requires one of two things: the project root is selected
 * in a non-empty project, or the active node's DTM supports uploading.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using Fdt.Dtm;



namespace MelmeNix.Application.ApplicationViews.Command
{
    [Export, Export("UploadCommand", typeof(ICommand))]
    public class UploadCommand : DeviceActionCommand
    {
        [ImportingConstructor]
        public UploadCommand(IProjectService projectService, IUserAccountService userAccountService, IProjectActiveNodeService projectActiveNodeService, IBaseApplicationActions baseApplicationActions, IMarshal marshal)
            : base(projectService, userAccountService, projectActiveNodeService, marshal)
        {
            Action = baseApplicationActions.Upload;
            Operation = UserAccountOperationEnum.OnlineOperation;
        }

        protected override bool IsExecutableFor(IDTMProxy dtmProxy)
        {
            // Root selection is tried first, so a null proxy still passes when no node is active
            // and the topology has nodes.
            return base.IsExecutableFor(dtmProxy) && (IsRootSelectedAndExecutable() || IsExecutableForActiveNode(dtmProxy));
        }

        /// <summary>
        /// Returns false for a missing frame project, a null proxy or a disallowed online
        /// operation, before it looks at the proxy's supported online transfer.
        /// </summary>
        private bool IsExecutableForActiveNode(IDTMProxy dtmProxy)
        {
            if (ProjectService.FrameProject == null)
            {
                return false;
            }

            if (dtmProxy == null || !IsOperationValid())
            {
                return false;
            }

            // Only DownloadUpload and Upload qualify.
            SupportedTransfer onlineTransfer = dtmProxy.SupportedOnlineTransfer;
            return onlineTransfer == SupportedTransfer.DownloadUpload || onlineTransfer == SupportedTransfer.Upload;
        }
    }
}
