using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using CommonServiceLocator;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ProjectManagement.Actions
{
    public class ForceEventArgs : System.EventArgs
    {
        /// <summary>
        /// Defaults to true, so handlers must set false to avoid forcing.
        /// </summary>
        private bool m_force = true;

        /// <summary>
        /// Gets or sets Force
        /// </summary>
        public bool Force
        {
            get
            {
                return m_force;
            }
            set
            {
                m_force = value;
            }
        }
    }

    /// <summary>
    /// A factory class to create all possible actions.
    /// </summary>
    public class ActionFactory : BaseActionFactory
    {
        #region Constants for all actions

        public const string CreateNew = "actionCreateNew";
        public const string Open = "actionOpen";
        public const string Save = "actionSave";
        public const string SaveAs = "actionSaveAs";
        /// <summary>
        /// Historical key names: this id creates the dispose action, not a new project.
        /// </summary>
        public const string DisposeDTMs = "actionCloseNew";
        public const string CloseProject = "actionCloseOpen";
        /// <summary>
        /// Recent has no case in CreateAction, so it yields null.
        /// </summary>
        public const string Recent = "actionRecent";
        /// <summary>
        /// Unlike the others, this id has no "action" prefix.
        /// </summary>
        public const string BrowseProjectTemplate = "browseProjectTemplate";

        #endregion

        #region Private fields

        // Singleton instance of this class
        protected static ActionFactory s_singleton;
        #endregion

        #region Constructors

        /// <summary>
        /// Hide the constructor due to singleton pattern.
        /// </summary>
        protected ActionFactory()
        {
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Creates an action for the specified action ID
        /// </summary>
        /// <param name="actionID">The action ID to create</param>
        /// <returns>An instance of the corresponding action</returns>
        public virtual BaseAction CreateAction(string actionID)
        {
            // Each known id resolves its action from the container.
            BaseAction action;

            // Create a new action due to the given action id
            switch (actionID)
            {
                case CreateNew:
                    action = ServiceLocator.Current.GetInstance<CreateNewAction>();
                    break;

                case Open:
                    action = ServiceLocator.Current.GetInstance<OpenAction>();
                    break;

                case Save:
                    action = ServiceLocator.Current.GetInstance<SaveAction>();
                    break;

                case SaveAs:
                    action = ServiceLocator.Current.GetInstance<SaveAsAction>();
                    break;

                case DisposeDTMs:
                    action = ServiceLocator.Current.GetInstance<DisposeAction>();
                    break;

                case CloseProject:
                    action = ServiceLocator.Current.GetInstance<CloseProjectAction>();
                    break;

                case BrowseProjectTemplate:
                    action = ServiceLocator.Current.GetInstance<BrowseProjectTemplateAction>();
                    break;

                // An unknown id gives null, which is handed to VerifyAction before the state
                // update.
                default:
                    {
                        // Return null
                        action = null;
                    }
                    break;
            }

            // Verify the action...
            VerifyAction(action);
            // Update the enabled status
            action.UpdateState();

            return action;
        }

        /// <summary>
        /// Gets the static singleton instance.
        /// </summary>
        /// <returns>The singleton instance.</returns>
        public static ActionFactory GetInstance()
        {
            // Lazy and without locking; a subclass could preassign s_singleton to supply its own
            // factory.
            return s_singleton ?? (s_singleton = new ActionFactory());
        }


        #endregion
    }
}
