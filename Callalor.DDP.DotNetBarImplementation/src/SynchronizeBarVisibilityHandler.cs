/*
 * Declares the handler signature for bar-visibility synchronization events, receiving the
 * BarGUIManager sender and a SynchronizeBarVisibilityEventArgs payload.
 */
using DevComponents.DotNetBar;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
    public delegate void SynchronizeBarVisibilityHandler(BarGUIManager sender, SynchronizeBarVisibilityEventArgs args);
}
