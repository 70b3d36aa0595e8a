/*
 * Serves as the base for device commands that hand their work to an IAction, which a subclass
 * assigns in its constructor. The command is enabled only when that action reports it can execute
 * and IsExecutableFor, a hook that subclasses narrow, accepts the opened DTM.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.Command
{
    public class DeviceActionCommand : OpenDtmNeededCommandBase
    {
        [ImportingConstructor]
        public DeviceActionCommand(IProjectService projectService, IUserAccountService userAccountService, IProjectActiveNodeService projectActiveNodeService, IMarshal marshal)
            : base(projectService, userAccountService, projectActiveNodeService, marshal)
        {
        }

        /// <summary>
        /// Assign this before the base class calls CanEnableCommand or ExecuteCommand, because both
        /// dereference it.
        /// </summary>
        protected IAction Action
        {
            get;
            set;
        }

        protected override void ExecuteCommand(object parameter)
        {
            var e = parameter as EventArgs;
            // A parameter that is not EventArgs, including null, is replaced by a new empty
            // EventArgs.
            Action.ExecuteAction(e ?? new EventArgs());
        }

        protected override bool CanEnableCommand(IDTMProxy dtmProxy)
        {
            return Action.CanExecute(new EventArgs()) && IsExecutableFor(dtmProxy);
        }

        protected virtual bool IsExecutableFor(IDTMProxy dtmProxy)
        {
            return true;
        }

        /// <summary>
        /// Whether a node of the open project has nodes below it.
        /// </summary>
        protected bool ContainsSubNodes()
        {
            var rootNodes = ProjectService.RootNodes;
            return rootNodes != null && rootNodes.Any(node => node.Children != null && node.Children.Length > 0);
        }
    }
}
