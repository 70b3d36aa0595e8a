using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
	/// <summary>
	/// The event handler delegate for the DocumentWindow wanting to close down
	/// </summary>
	public delegate void DocumentWindowManagerQueryCloseEventHandler(object sender, DocumentWindowManagerQueryCloseEventArgs args);
}
