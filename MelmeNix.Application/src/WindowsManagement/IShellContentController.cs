using System.Windows.Controls;
using ActiproSoftware.Docking;

namespace MelmeNix.Application.WindowsManagement {
    /// <summary>
    /// Represents the skeleton of the application.
    /// </summary>
    /// <remarks>
    /// It provides the port to control the main content active or display and visible or not.  
    /// </remarks>
    public interface IShellContentController {
        /// <summary>
        /// Occurs when the main view did shown.
        /// It may be triggered more than one time, if the OEM switch the master views of the shell by a requirement of business.
        /// </summary>
        event System.EventHandler MainViewDisplayed;

        /// <summary>
        /// Gets The container of the main view
        /// </summary>
        ContentControl MainViewContainer { get; }

        /// <summary>
        /// Gets the start view container.
        /// </summary>
        ContentControl StartViewContainer { get; }

        /// <summary>
        /// Registers the containers of main and start views.
        /// </summary>
        /// <param name="startViewContainer">The start view container.</param>
        /// <param name="mainViewContainer">The main view container.</param>
        void RegisterShellContainer(ContentControl startViewContainer, ContentControl mainViewContainer);

        /// <summary>
        /// Hides the main view.
        /// </summary>
        void HideMainView();

        /// <summary>
        /// Hides the start view.
        /// </summary>
        void HideStartView();

        /// <summary>
        /// Shows the main view.
        /// </summary>
        void ShowMainView();

        /// <summary>
        /// Shows the start view.
        /// </summary>
        void ShowStartView();

        /// <summary>
        /// Initializes the main view content.
        /// </summary>
        void InitializeMainViewContent();

        /// <summary>
        /// Initializes the start view content.
        /// </summary>
        void InitializeStartViewContent();
    }
}
