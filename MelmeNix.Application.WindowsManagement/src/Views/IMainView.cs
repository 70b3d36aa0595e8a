namespace MelmeNix.Application.WindowsManagement.Views
{
    /// <summary>
    /// The main view of the shell: the ribbon and the docking workspace that a project opens in.
    /// </summary>
    public interface IMainView
    {
        /// <summary>
        /// Whether the ribbon shows only its tab headers.
        /// </summary>
        bool IsRibbonMinimized { get; set; }

        /// <summary>
        /// Shows the ribbon's contextual tab groups.
        /// </summary>
        void ShowContextualRibbonTabGroups();

        /// <summary>
        /// Hides the ribbon's contextual tab groups.
        /// </summary>
        void HideContextualRibbonTabGroups();
    }
}
