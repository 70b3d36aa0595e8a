using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using System;
namespace MelmeNix.Application.Actions
{
    /// <summary>
    /// Base class for device Actions that contain a progress view.
    /// </summary>
    public abstract partial class DeviceProgressAction : ProgressAction
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceProgressAction"/> class.
        /// </summary>
        /// <param name="title">The action title.</param>
        /// <param name="label">The action label.</param>
        public DeviceProgressAction(string title, string label)
            : base(title, label)
        {
            // Event registration happens here and is undone in Dispose.
            RegisterEvents();
        }
        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this action is cancelable.
        /// </summary>
        public override bool IsCancelable
        {
            get
            {
                return true;
            }
        }

        #endregion Public Properties

        #region Protected Properties

        /// <summary>
        /// Gets a value indicating whether current node is online.
        /// </summary>
        protected bool IsOnline
        {
            get
            {
                // False when there is no active node; true only for the four online states.
                IProjectNode eNode = this.ProjectService.ActiveNode;
                if (eNode != null)
                {
                    DTMStateEnum eState = eNode.ListItem.DTMState;
                    if (eState == DTMStateEnum.OnlineAssigned ||
                        eState == DTMStateEnum.OnlineChanged ||
                        eState == DTMStateEnum.OnlineConfigConsistent ||
                        eState == DTMStateEnum.OnlineConfigFaulty)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion Protected Properties

        #region Destructor Operations

        /// <summary>
        /// Performs additional custom clean-up when the BaseApplicationAction is being disposed.
        /// </summary>
        public override void Dispose()
        {
            // Unregisters before the base class disposes.
            UnregisterEvents();

            base.Dispose();
        }
        #endregion Destructor Operations 

        #region Event Handling

        /// <summary>
        /// Updates the progress bar
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="ProgressEventArgs"/> instance containing the event data.</param>
        protected virtual void OnProgressEvent(object sender, ProgressEventArgs args)
        {
            // Events with Show set to false are dropped.
            if (args.Show)
            {
                // As ProgressAction.Progress does not handle keys, always use string.Empty
                this.Progress(string.Empty, args.Progress, args.Message);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Determines whether the specified node is busy.
        /// </summary>
        /// <param name="node">The node.</param>
        protected bool IsBusy(IProjectNode node)
        {
            // Uses numeric comparison, so it depends on the enum's order: every state from
            // OnlineAssigned up to one past OnlineConfigFaulty counts as busy. The node must not
            // be null.
            var nodeState = node.ListItem.DTMState;
            return nodeState >= DTMStateEnum.OnlineAssigned && nodeState <= DTMStateEnum.OnlineConfigFaulty + 1;
        }
        #endregion Private Methods
    }
}
