using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.Command
{
    /// <summary>
    /// Command for Uploading All Devices in a project
    /// </summary>
    [Export]
    [Export("UploadAllDevicesCommand", typeof(System.Windows.Input.ICommand))]
    public class UploadAllDevicesCommand : DeviceActionCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="projectService">IProjectService object</param>
        /// <param name="userAccountService">UserAccountService object</param>
        /// <param name="projectActiveNodeService">IProjectActiveNodeService object</param>
        /// <param name="baseApplicationActions">IBaseApplicationActions object</param>
        /// <param name="marshal">IMarshal object</param>
        [ImportingConstructor]
        public UploadAllDevicesCommand(IProjectService projectService, IUserAccountService userAccountService,
            IProjectActiveNodeService projectActiveNodeService, IBaseApplicationActions baseApplicationActions,
            IMarshal marshal)
            : base(projectService, userAccountService, projectActiveNodeService, marshal)
        {
            // Action is bound to the injected actions object's method, so each execution goes
            // through that same instance.
            Action = baseApplicationActions.UploadAllDevices;
            // Operation names the user-account right tied to this command, separate from the
            // download right.
            Operation = UserAccountOperationEnum.UploadAllDevices;
        }

        /// <summary>
        /// Command is executable at all times
        /// </summary>
        /// <param name="parameter">Parameter</param>
        /// <returns>Boolean</returns>
        public override bool CanExecute(object parameter)
        {
            // This returns true for any parameter, including null, and does not call
            // IsExecutableFor.
            return true;
        }

        /// <summary>
        /// Test whether this command executable for the supplied DTM proxy
        /// </summary>
        /// <param name="dtmProxy">IDTMProxy to be tested</param>
        /// <returns>Boolean indicating whether the Upload All Devices command is executable for the supplied DTM Proxy</returns>
        protected override bool IsExecutableFor(IDTMProxy dtmProxy)
        {
            // Both conditions must hold: the base test comes first, and a project with no
            // sub-nodes is never executable, because there are no devices to upload from.
            return base.IsExecutableFor(dtmProxy) && ContainsSubNodes();
        }
    }
}
