using System.Windows.Forms;

namespace MelmeNix.Application.Services {
    /// <summary>
    /// Represents the port to manage the window size and position.
    /// </summary>
    public interface IWindowPositionService {
        /// <summary>
        /// invoke this method before exit to persist the window size and postion for next start.
        /// </summary>
        void SavePostionToUserSetting();

        /// <summary>
        /// Set the window position and state when starting.
        /// </summary>
        void SetMainWindowStartupPosition();

        /// <summary>
        /// Set the window size and state when starting.
        /// </summary>
        void SetMainWindowStartupSize();

        /// <summary>
        /// Get the current working screen of the window
        /// </summary>
        /// <returns>current working screen from System.Windows.Forms.Screen</returns>
        Screen GetWindowWorksScreen();
    }
}
