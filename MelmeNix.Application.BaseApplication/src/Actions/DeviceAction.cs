/*
 * Base for actions that work on the active project node. It refreshes action state whenever the
 * active node changes, by subscribing OnUpdateState in the constructor and removing it in Dispose.
 * It also offers two tests on a node's DTM state: IsOnline for the active node and IsBusy for any
 * node. DropAction uses IsBusy to ignore drops of busy devices.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using CommonServiceLocator;

namespace MelmeNix.Application.Actions
{
    public abstract class DeviceAction : BaseAction
    {
        #region constructor

        /// <summary>
        /// RegisterEvents is virtual and called from here. An override therefore runs before the
        /// derived constructor body and cannot rely on fields that body assigns.
        /// </summary>
        public DeviceAction()
            : base(ServiceLocator.Current.GetInstance<IUserAccountService>())
        {
            RegisterEvents();
        }

        #endregion

        #region private fields

        #endregion

        #region public properties

        /// <summary>
        /// True for Communication, BrowseCommunication, Download, Upload and
        /// OnlineConsistencyCalculation; false when there is no active node.
        /// </summary>
        protected bool IsOnline
        {
            get
            {
                IProjectNode networkNode = ProjectService.ActiveNode;
                if (networkNode == null)
                    return false;
                DTMStateEnum state = networkNode.ListItem.DTMState;
                if(state == DTMStateEnum.Communication || state == DTMStateEnum.BrowseCommunication || state == DTMStateEnum.Download || state == DTMStateEnum.Upload || state == DTMStateEnum.OnlineConsistencyCalculation)
                    return true;
                else 
                    return false;
            }
        }

        #endregion

        #region public methods

        public override void Dispose()
        {
            base.Dispose();
            UnregisterEvents();
        }

        #endregion

        #region protected methods

        protected virtual void RegisterEvents()
        {
            ProjectService.Events.ActiveNodeChanged += OnUpdateState;
        }

        protected virtual void UnregisterEvents()
        {
            ProjectService.Events.ActiveNodeChanged -= OnUpdateState;
        }

        protected override void HandleException(Exception e)
        {
            _exceptionHandler.HandleException(e);
        }

        /// <summary>
        /// Covers the IsOnline states plus ServiceExecuting, so a node running a service counts as
        /// busy but not online. networkNode is dereferenced without a check, so it must not be
        /// null.
        /// </summary>
        protected bool IsBusy(IProjectNode networkNode)
        {
            DTMStateEnum state = networkNode.ListItem.DTMState;
            switch (state)
            {
                case DTMStateEnum.Communication:
                case DTMStateEnum.BrowseCommunication:
                case DTMStateEnum.Download:
                case DTMStateEnum.Upload:
                case DTMStateEnum.ServiceExecuting:
                case DTMStateEnum.OnlineConsistencyCalculation:
                    return true;
                default:
                    return false;
            }
        }

        #endregion
    }
}
