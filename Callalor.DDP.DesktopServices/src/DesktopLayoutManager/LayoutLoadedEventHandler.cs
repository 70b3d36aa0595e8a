/*
 * Two layout-loaded delegates: one with event args, one sender-only.
 */
namespace Callalor.DDP.DesktopServices.DesktopLayoutManager
{
	public delegate void LayoutLoaded2EventHandler(object sender, LayoutLoadedEventArgs args);
	public delegate void LayoutLoadedEventHandler(object sender);
}
