using Callalor.DDP.DesktopServices.DesktopFrameManager;

namespace Callalor.DDP.BarInterface
{
    /// <summary>
    /// The bar GUI manager of the frame window: creates and styles its bars.
    /// </summary>
    public interface IBarGUIManager : IActionCreator
    {
        /// <summary>
        /// Deletes the context menu with the given key.
        /// </summary>
        void DeleteContextMenu(string key);

        /// <summary>
        /// Reloads the texts after a change of the UI culture.
        /// </summary>
        void ResetResourceManager();

        /// <summary>
        /// Gives the bars the look of the frame style.
        /// </summary>
        void ApplyBarStyle(DesktopFrameStyle frameStyle);

        /// <summary>
        /// Tells whether one of the bars has the focus.
        /// </summary>
        bool HasFocusedBar();

        /// <summary>
        /// Gets whether a popup menu is open.
        /// </summary>
        bool IsPopupMenuActive { get; }

        /// <summary>
        /// Gets or sets whether the bar layout is suspended.
        /// </summary>
        bool SuspendLayout { get; set; }
    }
}
