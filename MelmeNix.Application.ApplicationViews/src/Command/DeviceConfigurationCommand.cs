/*
 * Defines a MEF-exported device command whose behaviour comes entirely from DeviceCommandBase and
 * differs from its sibling commands only in the ApplicationId it sets, here Configuration. It is
 * exported under its own type and as an ICommand with the contract name
 * "DeviceConfigurationCommand". The NonShared policy gives each importer its own instance.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.Command
{
    #region DeviceConfigureCommmand
    /// <summary>
    /// This class is used to configure a selected device in the topology in a network structure.
    /// </summary>
    [Export]
    [Export("DeviceConfigurationCommand", typeof(ICommand))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public class DeviceConfigurationCommand : DeviceCommandBase
    {
        /// <summary>
        /// MEF supplies all five services and they go unchanged to the base constructor.
        /// </summary>
        [ImportingConstructor]
        public DeviceConfigurationCommand(IProjectService projectService, IEnvironmentWindowManager baseAppEnvironmentGui, IUserAccountService userAccountService, IProjectActiveNodeService projectActiveNodeService, IMarshal marshal)
            : base(projectService, baseAppEnvironmentGui, userAccountService, projectActiveNodeService, marshal)
        {
            // This runs after the base constructor has finished, so that constructor cannot see
            // the value; only base code that runs later reads Configuration.
            ApplicationId = Fdt.ApplicationId.Configuration;
        }
    }

    #endregion
}
