using Callalor.DDP.BarInterface;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
    /// <summary>
    /// Base of the tool windows of a desktop implementation: a tool window that can carry its
    /// own toolbar, built by its own bar manager.
    /// </summary>
    public class DFLToolWindow : ToolWindow
    {
        public DFLToolWindow()
        {
        }

        /// <summary>
        /// Gets the bar manager that builds the toolbar of this tool window; null if the window
        /// has none.
        /// </summary>
        public virtual IBarGUIManager GetToolWindowToolbarManager()
        {
            return null;
        }
    }
}
