namespace MelmeNix.Application.Services
{
    using System.ComponentModel.Composition;

    /// <summary>
    /// The class is used to handle the change event of <see cref="ProjectNode" />.
    /// </summary>
    [Export(typeof(IProjectNodeSelectionManager))]
    public class ProjectNodeSelectionManager : IProjectNodeSelectionManager
    {
        private readonly IProjectService _projectService;
        private bool _isActiveNodeLocked;

        [ImportingConstructor]
        public ProjectNodeSelectionManager(IProjectService projectService)
        {
            _projectService = projectService;
        }
        /// <summary>
        /// Gets a value indicating whether [allow set active node].
        /// </summary>
        /// <value><c>true</c> if [allow set active node]; otherwise, <c>false</c>.</value>
        public bool CanUpdateActiveNodeNow
        {
            get { return !this._isActiveNodeLocked; }
        }

        /// <summary>
        /// The method to unlock the control of <see cref="ProjectNode" /> changed.
        /// </summary>
        public void EnableUpdateActiveNode()
        {
            this._isActiveNodeLocked = false;
        }

        /// <summary>
        /// The method to lock the control of <see cref="ProjectNode" /> changed.
        /// </summary>
        public void DisableUpdateActiveNode()
        {
            this._isActiveNodeLocked = true;
        }

        /// <summary>
        /// The method to set the active node.
        /// </summary>
        /// <param name="projectNode">The project node which will be set.</param>
        /// <param name="isFreezed">if set to <c>true</c> [freeze the changes event].</param>
        public void SetAciveNode(IProjectNode projectNode, bool isFreezed = false)
        {
            // Each call also resets the lock, so passing false unlocks a previous freeze and
            // passing true blocks this very update.
            this._isActiveNodeLocked = isFreezed;
            if (!this._isActiveNodeLocked)
            {
                this._projectService.ActiveNode = projectNode;
            }
        }
    }
}
