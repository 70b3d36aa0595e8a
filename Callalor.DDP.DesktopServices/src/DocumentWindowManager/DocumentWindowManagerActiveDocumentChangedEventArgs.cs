/*
 * Handler shape for active document window changes: sender plus ActiveDocumentChanged args.
 */
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
	public delegate void DocumentWindowManagerActiveDocumentWindowChangedEventHandler(object sender, DocumentWindowManagerActiveDocumentChangedEventArgs args);
}
