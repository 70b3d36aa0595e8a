/*
 * Going online is offered for the active DTM node, and the work is handed to the shared
 * "actionGoOnlineOffline" action with Toggle set to true. IsExecutable decides whether the action
 * is enabled. It checks the DtmNode operation context, the active node in ProjectService, whether
 * the active node in IFdtProject has an installed DTM, and whether the DTM state is below
 * AUTODETECT_RUNNING. While events are registered, each DTM state change for a node known to the
 * project re-evaluates that state.
 */
using System.ComponentModel.Composition;

using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Services;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Runtime;
using Fdt.Communication;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GoOnlineAction : DeviceAction
    {
        /// <summary>
        /// A second source for the active node; within this class it is read only to check whether
        /// the node's DTM is installed.
        /// </summary>
        private IFdtProject _fdtProject;

        [ImportingConstructor]
        public GoOnlineAction(IFdtProject fdtProject)
        {
            //Note: Security
            base.Operation = UserAccountOperationEnum.Online;
            _fdtProject = fdtProject;
        }
        
        #region Overrides
        
        protected override bool IsExecutable
        {
            get
            {
                var projects = ProjectService;
                if (!projects.IsValidOperationContext(OperationContextEnum.DtmNode))
                {
                    return false;
                }

                var node = projects.ActiveNode;
                if (node == null)
                {
                    return false;
                }

                // Two active nodes are checked: the ProjectService one for the DTM state and the
                // IFdtProject one for installation. If either is missing, the action is disabled.
                if (_fdtProject.ActiveNode == null)
                {
                    return false;
                }

                if (_fdtProject.ActiveNode.IsDtmNotInstalled)
                {
                    return false;
                }

                // Online is allowed only below AUTODETECT_RUNNING, the exact complement of
                // GoOfflineAction's range apart from DTM_BUSY, so a DTM busy state blocks offline
                // but not online.
                return node.ListItem.DTMState < DTMStateEnum.AUTODETECT_RUNNING;
            }
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            ProjectService.Events.DTMStateChanged += OnDTMStateChanged;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            var projects = ProjectService;
            // The project service may already be gone at unregister time, so the handler is only
            // removed when the service still exists.
            if (projects != null)
            {
                projects.Events.DTMStateChanged -= OnDTMStateChanged;
            }
        }

        public override void Execute(System.EventArgs eventArgs)
        {
            BaseAction action = ActionFactory.Instance.CreateAction("actionGoOnlineOffline");
            // Toggle true selects the online direction of the shared online/offline action.
            action.Toggle = true;
            // No event args are passed; this action itself is the sender.
            action.CommandHandler(this, null);

        }

        private void OnDTMStateChanged(object sender, string dtmId, DTMStateEnum dtmState, CommunicationError error)
        {
            // Refreshes the enabled state only for DTMs the project knows.
            IProjectNode changedNode = ProjectService.GetProjectNode(dtmId);
            if (changedNode != null)
            {
                this.OnUpdateState(this, null);
            }
        }

        #endregion
    }
}
