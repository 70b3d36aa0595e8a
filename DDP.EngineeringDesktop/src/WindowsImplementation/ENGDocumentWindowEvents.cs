/*
 * Holds the document window manager's events; each is raised by its internal On* method only when
 * a handler is subscribed. OnActiveDocumentWindowChanged also keeps the last reported active
 * document, so each event carries both the previous document and the new one.
 */
using System;

using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DocumentWindowManager;

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
	/// <summary>
	/// The events of the document window manager; ENGWindowManager raises them through the On*
	/// methods.
	/// </summary>
	internal class ENGDocumentWindowEvents : DocumentWindowManagerEvents
	{
		public override event DocumentWindowManagerEventHandler DocumentWindowOpened;

		public override event DocumentWindowManagerEventHandler DocumentWindowClosed;

		public override event DocumentWindowManagerQueryCloseEventHandler DocumentWindowQueryClose;

		public override event DocumentWindowManagerActiveDocumentWindowChangedEventHandler ActiveDocumentWindowChanged;

		public override event DocumentWindowManagerEventHandler DocumentWindowDeactivated;

		public override event DocumentWindowManagerEventHandler DocumentWindowActivated;

		public override event DocumentWindowManagerActiveWindowChangedEventHandler WindowActivated;

		public override event DocumentWindowManagerEventHandler WindowActiveStateChanged;

		public override event EventHandler MDIStyleChanged;

		public override event DocumentWindowManagerFreezeEventHandler FreezeChanged;

		public override event EventHandler MDIContainerSizeChanged;

		/// <summary>
		/// The document passed to the last OnActiveDocumentWindowChanged call; null before the
		/// first call, so the first event has no previous document.
		/// </summary>
		private Window _activeDocument;

		internal void OnDocumentWindowOpened(object sender, DocumentWindowManagerEventArgs args)
		{
			if (DocumentWindowOpened != null)
			{
				DocumentWindowOpened(sender, args);
			}
		}

		internal void OnDocumentWindowClosed(object sender, DocumentWindowManagerEventArgs args)
		{
			if (DocumentWindowClosed != null)
			{
				DocumentWindowClosed(sender, args);
			}
		}

		internal void OnDocumentWindowQueryClose(object sender, DocumentWindowManagerQueryCloseEventArgs args)
		{
			// Listeners may change args.Close; the caller reads it after this returns, as
			// CanCloseDocument does.
			if (DocumentWindowQueryClose != null)
			{
				DocumentWindowQueryClose(sender, args);
			}
		}

		/// <summary>
		/// The document reported active before goes with the event as the previous one.
		/// </summary>
		internal void OnActiveDocumentWindowChanged(object sender, Window activeDocument)
		{
			Window previousDocument = _activeDocument;
			// Updated even when nobody is subscribed, so a later event still gets the right
			// previous document.
			_activeDocument = activeDocument;
			if (ActiveDocumentWindowChanged != null)
			{
				ActiveDocumentWindowChanged(sender, new DocumentWindowManagerActiveDocumentChangedEventArgs(previousDocument, activeDocument));
			}
		}

		internal void OnWindowActivated(object sender, Window window)
		{
			if (WindowActivated != null)
			{
				WindowActivated(sender, new DocumentWindowManagerActiveWindowChangedEventArgs(window));
			}
		}

		internal void OnMDIStyleChanged(object sender)
		{
			if (MDIStyleChanged != null)
			{
				// These events carry no data, so EventArgs.Empty is passed.
				MDIStyleChanged(sender, EventArgs.Empty);
			}
		}

		internal void OnFreezeChanged(object sender, DocumentWindowManagerFreezeEventArgs args)
		{
			if (FreezeChanged != null)
			{
				FreezeChanged(sender, args);
			}
		}

		internal void OnMDIContainerSizeChanged(object sender)
		{
			if (MDIContainerSizeChanged != null)
			{
				MDIContainerSizeChanged(sender, EventArgs.Empty);
			}
		}
	}
}
