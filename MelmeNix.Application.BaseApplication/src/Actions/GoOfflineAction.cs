/*
 * Takes the active DTM node offline by delegating to the online/offline toggle action with Toggle
 * set to false. The action is available only for an active node in a DTM node context whose DTM
 * state is not busy and is at least AUTODETECT_RUNNING in enum order. It refreshes its own state
 * whenever a DTM that maps to a project node changes state.
 */
using System.ComponentModel.Composition;

using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using Fdt.Communication;
using MelmeNix.Application.FoundationObjects.Actions;


namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GoOfflineAction : DeviceAction
    {
        public GoOfflineAction()
        {
            //Note: Security
            Operation = UserAccountOperationEnum.Offline;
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

                DTMStateEnum dtmState = node.ListItem.DTMState;

                return dtmState != DTMStateEnum.DTM_BUSY 
                    && dtmState >= DTMStateEnum.AUTODETECT_RUNNING;
            }
        }

        /// <summary>
        /// Subscribes to DTM state changes so availability follows the DTM. UnregisterEvents
        /// detaches the handler and tolerates a missing project service.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            ProjectService.Events.DTMStateChanged += OnDTMStateChanged;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            var projects = ProjectService;
            if (projects != null)
            {
                projects.Events.DTMStateChanged -= OnDTMStateChanged;
            }
        }

        public override void Execute(System.EventArgs eventArgs)
        {
            BaseAction action = ActionFactory.Instance.CreateAction("actionGoOnlineOffline");
            action.Toggle = false;
            action.CommandHandler(this, null);
        }

        /// <summary>
        /// Only state changes of DTMs that map to a project node trigger a refresh; the new state
        /// itself is not inspected here.
        /// </summary>
        private void OnDTMStateChanged(object sender, string dtmId, DTMStateEnum dtmState, CommunicationError error)
        {
            IProjectNode changedNode = ProjectService.GetProjectNode(dtmId);
            if (changedNode != null)
            {
                this.OnUpdateState(this, null);
            }
        }

        #endregion
    }
}
