/*
 * Registers a device command bound to the Diagnosis application ID, under its own type and under
 * the contract name DeviceDiagnosisCommand as ICommand. The NonShared policy gives each import its
 * own instance. Everything beyond setting ApplicationId is inherited from DeviceCommandBase.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using Fdt;
using ApplicationId = Fdt.ApplicationId;


namespace MelmeNix.Application.ApplicationViews.Command
{
    [Export, Export("DeviceDiagnosisCommand", typeof(ICommand))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceDiagnosisCommand : DeviceCommandBase
    {
        #region Constructors

        [ImportingConstructor]
        public DeviceDiagnosisCommand(IProjectService projectService, IEnvironmentWindowManager baseAppEnvironmentGui, IUserAccountService userAccountService, IProjectActiveNodeService projectActiveNodeService, IMarshal marshal)
            : base(projectService, baseAppEnvironmentGui, userAccountService, projectActiveNodeService, marshal)
        {
            ApplicationId = ApplicationId.Diagnosis;
        }

        #endregion
    }
}
