using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
    /// <summary>
    /// Base of the window manager of a desktop implementation, which manages its tool and
    /// document windows.
    /// </summary>
    public abstract class DFLWindowManager
    {
        /// <summary>
        /// Asks the document window whether it may be closed.
        /// </summary>
        /// <param name="window">The document window.</param>
        /// <param name="closingFlagSet">True while the desktop is closing all documents.</param>
        /// <returns>True if the window may be closed.</returns>
        public abstract bool CanCloseDocument(DocumentWindow window, bool closingFlagSet);
    }
}
