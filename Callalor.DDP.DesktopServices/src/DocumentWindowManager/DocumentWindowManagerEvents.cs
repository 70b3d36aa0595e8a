/*
 * Declares the abstract document window events an implementation must supply: opening, closing, a
 * query before closing, activation and deactivation, active window changes, MDI style changes,
 * freezing and MDI container resizing. Two of them use plain System.EventHandler and carry no
 * window; the others use delegate types specific to this manager.
 */
namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
	public abstract class DocumentWindowManagerEvents
	{
		public abstract event DocumentWindowManagerEventHandler DocumentWindowOpened;

		public abstract event DocumentWindowManagerEventHandler DocumentWindowClosed;

		public abstract event DocumentWindowManagerQueryCloseEventHandler DocumentWindowQueryClose;

		public abstract event DocumentWindowManagerActiveDocumentWindowChangedEventHandler ActiveDocumentWindowChanged;

		public abstract event DocumentWindowManagerEventHandler DocumentWindowDeactivated;

		public abstract event DocumentWindowManagerEventHandler DocumentWindowActivated;

		public abstract event DocumentWindowManagerActiveWindowChangedEventHandler WindowActivated;

		public abstract event DocumentWindowManagerEventHandler WindowActiveStateChanged;

		public abstract event System.EventHandler MDIStyleChanged;

		public abstract event DocumentWindowManagerFreezeEventHandler FreezeChanged;

		public abstract event System.EventHandler MDIContainerSizeChanged;
	}
}
