using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.Command
{
    /// <summary>
    /// Command for for download using self-defined actions.
    /// </summary>
    [Export]
    [Export("DownloadCommand", typeof(ICommand))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public class DownloadCommand : DeviceActionCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadCommand"/> class.
        /// </summary>
        /// <param name="projectService">The project service.</param>
        /// <param name="userAccountService">The user account service.</param>
        /// <param name="projectActiveNodeService">The project active node service.</param>
        /// <param name="baseApplicationActions">The base application actions.</param>
        /// <param name="marshal">The marshal interface.</param>
        [ImportingConstructor]
        public DownloadCommand(IProjectService projectService, IUserAccountService userAccountService, IProjectActiveNodeService projectActiveNodeService, IBaseApplicationActions baseApplicationActions, IMarshal marshal)
            : base(projectService, userAccountService, projectActiveNodeService, marshal)
        {
             // The action decides what runs, and the operation decides which user permission is
             // checked.
             Action = baseApplicationActions.Download;
             Operation = UserAccountOperationEnum.DownloadHardware;
        }


        /// <summary>
        /// Determines whether the download is possible for the specified device.
        /// </summary>
        /// <param name="dtmProxy">The DTM proxy.</param>
        /// <returns>
        /// 	<value>true</value> if the download is possible; otherwise, <value>false</value>.
        /// </returns>
        protected override bool IsExecutableFor(IDTMProxy dtmProxy)
        {
            // A download needs the base checks to pass and also needs either an executable root
            // selection or an active node that can be written to.
            return base.IsExecutableFor(dtmProxy) && (IsRootSelectedAndExecutable() || IsExecutableForActiveNode(dtmProxy));
        }

        /// <summary>
        /// Returns false when no project is loaded, no proxy is given, or the operation is not
        /// valid. Otherwise the device must support online writing: Download or DownloadUpload qualify,
        /// and read-only devices do not.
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

            var supportedOnlineTransfer = dtmProxy.SupportedOnlineTransfer;
            return (supportedOnlineTransfer == Fdt.Dtm.SupportedTransfer.Download) || (supportedOnlineTransfer == Fdt.Dtm.SupportedTransfer.DownloadUpload);
        }

    }
}
