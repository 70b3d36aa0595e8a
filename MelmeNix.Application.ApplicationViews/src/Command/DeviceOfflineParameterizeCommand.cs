/*
 * Defines a MEF-exported device command that inherits all its behaviour from DeviceCommandBase and
 * differs from its siblings only in the ApplicationId it sets, here OfflineParameter. It is
 * exported under its own type and as an ICommand named "DeviceOfflineParameterizeCommand".
 * NonShared creation hands each importer its own instance.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.Command
{
    #region DeviceOfflineParameterizeCommand
    /// <summary>
    /// This class is used to start the 'offline edit' functionality.
    /// </summary>
    [Export]
    [Export("DeviceOfflineParameterizeCommand", typeof(ICommand))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public class DeviceOfflineParameterizeCommand : DeviceCommandBase
    {
        /// <summary>
        /// MEF supplies all five services, and they are forwarded unchanged to the base class.
        /// </summary>
        [ImportingConstructor]
        public DeviceOfflineParameterizeCommand(IProjectService projectService, IEnvironmentWindowManager baseAppEnvironmentGui, IUserAccountService userAccountService, IProjectActiveNodeService projectActiveNodeService, IMarshal marshal)
            : base(projectService, baseAppEnvironmentGui, userAccountService, projectActiveNodeService, marshal)
        {
            // This assignment happens after the base constructor, so only base code that runs
            // later sees OfflineParameter.
            ApplicationId = Fdt.ApplicationId.OfflineParameter;
        }
    }

    #endregion
}
