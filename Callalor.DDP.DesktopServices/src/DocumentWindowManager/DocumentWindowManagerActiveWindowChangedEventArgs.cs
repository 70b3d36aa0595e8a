/*
 * Handler shape for active window changes: the sender plus
 * DocumentWindowManagerActiveWindowChangedEventArgs.
 */
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
	public delegate void DocumentWindowManagerActiveWindowChangedEventHandler(object sender, DocumentWindowManagerActiveWindowChangedEventArgs args);
}
