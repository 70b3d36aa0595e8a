using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using Fdt.Communication;
using System;
using System.ComponentModel.Composition;
using Fdt.Dtm;
using CommonServiceLocator;

namespace MelmeNix.Application.Actions
{
    /// <summary>
    /// Action to go online/offline a DTM.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class GoOnlineOfflineAction : ProgressAction
    {
        private readonly IProjectActiveNodeService _projectActiveNodeService;
        private readonly ILocalizeService _localizeService;

        /// <summary>
        /// Instantiates the action.
        /// </summary>
        public GoOnlineOfflineAction ()
            : base (string.Empty, string.Empty)
        {
            // The account operation is set before events are registered, so any state update
            // raised during registration already sees the operation this action is checked
            // against.
            Operation = UserAccountOperationEnum.DTMOnlineOffline;
            _projectActiveNodeService = ServiceLocator.Current.GetInstance<IProjectActiveNodeService>();
            _localizeService = ServiceLocator.Current.GetInstance<ILocalizeService>();

            // Events are registered in the constructor and unregistered in Dispose, so each
            // instance must be disposed or it stays subscribed.
            RegisterEvents ();
        }

        /// <summary>
        /// Memorizes the DTM online state.
        /// </summary>
        protected bool IsOnline
        {
            get
            {
                // With no active node the device counts as offline, so Execute would take the
                // go-online branch.
                IProjectNode node = ProjectService.ActiveNode;
                if (null == node)
                {
                    return false;
                }
                DTMStateEnum state = node.ListItem.DTMState;

                // These five states count as online; every other state, including one added to the
                // enum later, counts as offline.
                if (state == DTMStateEnum.BUSSYONLINE ||
                    state == DTMStateEnum.IDLEONLINE ||
                    state == DTMStateEnum.INPROCESSONLINE ||
                    state == DTMStateEnum.OFFLINEWITHDATAONLINE ||
                    state == DTMStateEnum.INMASTERDMODE)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns true, because online/offline operation is a toggle operation.
        /// </summary>
        public override bool IsToggleable
        {
            get 
            { 
                return true; 
            }
        }

        /// <summary>
        /// Memorizes this action's executable state.
        /// </summary>
        protected override bool IsExecutable
        {
            get
            {
                IProjectService projectService = ProjectService;
                // The operation context is checked before the node, so a missing node is never
                // read while the context is invalid.
                if (!projectService.IsValidOperationContext(OperationContextEnum.DeviceOnline))
                {
                    return false;
                }

                IProjectNode node = projectService.ActiveNode;
                if (null == node)
                {
                    return false;
                }

                // A device that is not accessible cannot be toggled in either direction.
                return (node.ListItem.DTMState != DTMStateEnum.NOTACCESSABLE);
            }
        }

        /// <summary>
        /// Executes the operation.
        /// </summary>
        /// <param name="eventArgs">Operation arguments</param>
        public override void Execute(EventArgs eventArgs)
        {
            IProjectNode node = ProjectService.ActiveNode;
            // The active node is read without a null check; IsExecutable returns false when there
            // is no node, which is what keeps this line from failing.
            string deviceTag = node.ListItem.TAG;
            

            // The direction is chosen from the current state at execution time, so a state change
            // between the click and this line decides which way the toggle goes.
            if (IsOnline)
            {
                SetIndeterminateMode(_localizeService.GetLocalizedStringByKey(ResourceCategory.String, "GoOffline_Title_ProgressBar"), _localizeService.GetLocalizedStringByKey(ResourceCategory.String, "GoOffline_Message_ProgressBar") + deviceTag, true);
                
                // Offline is requested as not forced when the user toggles.
                GoOffline(false);
            }
            else
            {
                SetIndeterminateMode(_localizeService.GetLocalizedStringByKey(ResourceCategory.String, "GoOnline_Title_ProgressBar"), _localizeService.GetLocalizedStringByKey(ResourceCategory.String, "GoOnline_Message_ProgressBar") + deviceTag, true);
                
                GoOnline();
            }
        }

        /// <summary>
        /// Goes offline.
        /// </summary>
        /// <param name="forced"><c>true</c> to forced, otherwise <c>false</c>.</param>
        protected void GoOffline (bool forced)
        {
            IProjectNode node = ProjectService.ActiveNode;
            if (node != null)
            {
                // The proxy is disposed right after the single call, so each go-online or
                // go-offline request opens its own proxy.
                using (IDTMProxy dtm = OpenDTMProxy (node))
                {
                    dtm.GoOffline (forced);
                }
            }
        }

        /// <summary>
        /// Goes online.
        /// </summary>
        protected void GoOnline()
        {
            IProjectNode node = ProjectService.ActiveNode;
            if (node != null)
            {
                using (IDTMProxy dtm = OpenDTMProxy (node))
                {
                    dtm.GoOnline (ConnectMode.Automatic);
                }
            }
        }

        /// <summary>
        /// Toggles the button for online/offline indication.
        /// </summary>
        protected void DoToggle()
        {
            // A disabled action keeps its previous toggle state instead of being reset.
            if (Enabled)
            {
                Toggle = IsOnline;
            }
        }

        /// <summary>
        /// Is called when a update state request is done.
        /// <para/>
        /// Forces an update on toggle state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnUpdateState(object sender, EventArgs e)
        {
            base.OnUpdateState (sender, e);
            // The toggle is refreshed after the base update so that it reflects the enabled state
            // the base has just computed.
            DoToggle ();
        }

        /// <summary>
        /// Disposes the action.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            UnregisterEvents();
        }

        /// <summary>
        /// Memorizes if the action is to be executed asynchronously.
        /// </summary>
        public override bool IsAsynchronous
        {
            get { return true; }
        }

        /// <summary>
        /// Informs if cancel is possible or not.
        /// </summary>
        public override bool IsCancelable
        {
            get { return false; }
        }

        /// <summary>
        /// Is called, when the DTM state has changed.
        /// </summary>
        /// <param name="sender">Sender of this event</param>
        /// <param name="dtmId">The DTMs unique key in the list.</param>
        /// <param name="dtmState">The new DTM state</param>
        /// <param name="error">Holds an communication error</param>
        private void OnDTMStateChanged(object sender, string dtmId, DTMStateEnum dtmState, CommunicationError error)
        {
            // State changes that carry a communication error do not refresh the toggle.
            if (null == error)
            {
                IProjectNode node = ProjectService.GetProjectNode(dtmId);
                if (null != node)
                {
                    // Only nodes that are still in the project trigger a refresh; an update for an
                    // unknown id is ignored.
                    OnUpdateState(this, null);
                }
            }
        }

        protected override bool PrepareExecute()
        {
            return true;
        }
    }
}
