/*
 * Gives callers one shared entry point to the project commands. Each action property asks the
 * ActionFactory for the action registered under its key on every read, and RecentFiles builds its
 * entries from the RecentFileHandler singleton. Changes reported by the injected RecentFileHandler
 * are raised again as this object's own RecentProjectsChanged event.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.ProjectManagement.Data;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ProjectManagement.Actions
{
    /// <summary>
    /// The shared creation policy gives one instance per composition container, so the
    /// constructor's subscription is made once there.
    /// </summary>
    [Export(typeof( IProjectManagementActions ))]
    [PartCreationPolicy( CreationPolicy.Shared )]
    public class ProjectManagementActions : IProjectManagementActions
    {
        #region Events

        /// <summary>
        /// Notification that the recent projects have changed
        /// </summary>
        public event EventHandler RecentProjectsChanged = delegate { };

        #endregion

        /// <summary>
        /// Subscribing here lets the handler's event keep a reference to this object for as long as
        /// the handler lives.
        /// </summary>
        [ImportingConstructor]
        public ProjectManagementActions( RecentFileHandler recentFileHandler)
        {
            recentFileHandler.RecentProjectsChanged +=
                new EventHandler( ProjectManagementActions_RecentProjectsChanged );
        }

        /// <summary>
        /// Raises the event again with this object as sender. The empty delegate the event starts
        /// with lets the call succeed when nobody is subscribed.
        /// </summary>
        private void ProjectManagementActions_RecentProjectsChanged( object sender, EventArgs e )
        {
            RecentProjectsChanged( this, new EventArgs() );
        }

        public IAction CloseProject
        {
            get
            {
                return ActionFactory.GetInstance().CreateAction( "actionCloseOpen");
            }
        }

        public IAction CreateNew
        {
            get
            {
                return ActionFactory.GetInstance().CreateAction("actionCreateNew");
            }
        }

        public IAction Open
        {
            get
            {
                return ActionFactory.GetInstance().CreateAction("actionOpen");
            }
        }

        public IAction Recent
        {
            get
            {
                return ActionFactory.GetInstance().CreateAction("actionRecent");
            }
        }

        public IAction Save
        {
            get
            {
                return ActionFactory.GetInstance().CreateAction("actionSave");
            }
        }

        public IAction SaveAs
        {
            get
            {
                return ActionFactory.GetInstance().CreateAction("actionSaveAs");
            }
        }

        public IAction BrowseProjectTemplate
        {
            get
            {
                return ActionFactory.GetInstance().CreateAction("browseProjectTemplate");
            }
        }

        /// <summary>
        /// Reads from RecentFileHandler.GetInstance(), not from the handler passed to the
        /// constructor.
        /// </summary>
        public IRecentFile[] RecentFiles
        {
            get
            {
                var recentFileActions = RecentFileHandler.GetInstance().CreateRecentActions();
                return recentFileActions;
            }
        }
    }
}
