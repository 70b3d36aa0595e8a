/*
 * Handler shape for freeze notifications: sender plus DocumentWindowManagerFreezeEventArgs.
 */
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
	public delegate void DocumentWindowManagerFreezeEventHandler(object sender, DocumentWindowManagerFreezeEventArgs args);
}
