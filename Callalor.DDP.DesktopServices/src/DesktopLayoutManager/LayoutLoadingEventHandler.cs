/*
 * Handler shape for LayoutLoading: the sender plus LayoutLoadingEventArgs.
 */
namespace Callalor.DDP.DesktopServices.DesktopLayoutManager
{
	public delegate void LayoutLoadingEventHandler(object sender, LayoutLoadingEventArgs args);
}
