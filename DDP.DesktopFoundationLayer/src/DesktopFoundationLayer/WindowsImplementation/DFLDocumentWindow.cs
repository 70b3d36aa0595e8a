using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
    /// <summary>
    /// Base of the document windows of a desktop implementation; it adds nothing to DocumentWindow.
    /// </summary>
    public class DFLDocumentWindow : DocumentWindow
    {
        public DFLDocumentWindow() : base()
        {
        }
    }
}
