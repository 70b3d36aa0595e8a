using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.Command
{
    /// <summary>
    /// Context command to download all devices in a project
    /// </summary>
    [Export]
    [Export("DownloadAllDevicesCommand", typeof(System.Windows.Input.ICommand))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DownloadAllDevicesCommand : DeviceActionCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="projectService"> IProjectService object </param>
        /// <param name="userAccountService"> IUserAccountService object </param>
        /// <param name="projectActiveNodeService"> IProjectActiveNodeService object </param>
        /// <param name="baseApplicationActions">IBaseApplicationActions object</param>
        /// <param name="marshal">IMarshal object</param>
        [ImportingConstructor]
        public DownloadAllDevicesCommand(
            IProjectService projectService, IUserAccountService userAccountService,
            IProjectActiveNodeService projectActiveNodeService, IBaseApplicationActions baseApplicationActions,
            IMarshal marshal)
            : base(projectService, userAccountService, projectActiveNodeService, marshal)
        {
            // Action is bound to the injected actions object's method, so each execution goes
            // through that same instance.
            Action = baseApplicationActions.DownloadAllDevices;
            // Operation names the user-account right tied to this command, so download rights can
            // be granted apart from upload rights.
            Operation = UserAccountOperationEnum.DownloadAllDevices;
        }

        /// <summary>
        /// Command is executable if project contains sub-nodes to be downloaded
        /// </summary>
        /// <param name="dtmProxy">IDTMProxy to be tested</param>
        /// <returns>Boolean indicating whether the Download All Devices command is executable for the supplied DTM Proxy</returns>
        protected override bool IsExecutableFor(IDTMProxy dtmProxy)
        {
            // Both conditions must hold: the base test comes first, and a project with no
            // sub-nodes is never executable, because there are no devices to download.
            return base.IsExecutableFor(dtmProxy) && ContainsSubNodes();
        }
    }
}
