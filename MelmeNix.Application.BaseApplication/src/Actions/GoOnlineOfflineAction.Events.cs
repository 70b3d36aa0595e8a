namespace MelmeNix.Application.Actions
{
    public partial class GoOnlineOfflineAction
    {
        /// <summary>
        /// Updates the action's state and toggle when another node becomes active or a DTM's state changes.
        /// </summary>
        private void RegisterEvents()
        {
            ProjectService.Events.ActiveNodeChanged += OnUpdateState;
            ProjectService.Events.DTMStateChanged += OnDTMStateChanged;
        }

        private void UnregisterEvents()
        {
            ProjectService.Events.ActiveNodeChanged -= OnUpdateState;
            ProjectService.Events.DTMStateChanged -= OnDTMStateChanged;
        }
    }
}
