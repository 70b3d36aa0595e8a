/*
 * General document window manager handler: sender plus DocumentWindowManagerEventArgs.
 */
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
	public delegate void DocumentWindowManagerEventHandler(object sender, DocumentWindowManagerEventArgs args);
}
