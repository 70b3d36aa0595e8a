namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
    /// <summary>
    /// This interface defines the methods used by the MultiDesktop support of the desktop.
    /// </summary>
    public interface IMultiDesktopFrameManager
    {
        /// <summary>
        /// Starts a new DDP frame window.
        /// </summary>
        /// <returns>Returns the id of the new desktop.</returns>
        string StartNewDDPFrameWindow();

        /// <summary>
        /// Starts a new DDP frame window with the given perspective.
        /// </summary>
        /// <param name="perspectiveGUID">The guid of the perspective.</param>
        /// <returns>Returns the id of the new desktop.</returns>
        string StartNewDDPFrameWindowWithPerspective(string perspectiveGUID);

        /// <summary>
        /// Activates the mainframe indicated by the given desktopId.
        /// </summary>
        void ActivateDDPMainWindow(string desktopId);

        /// <summary>
        /// Closes the DDP Frame window indicated by the given id.
        /// </summary>
        /// <returns>True for successful close, false otherwise.</returns>
        bool CloseDDPMainWindow(string desktopId);
    }
}
