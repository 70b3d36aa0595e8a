using System;
using System.Xml;

using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DesktopObjects.Windows
{
	/// <summary>
	/// A document window of the desktop: a <see cref="Window"/> that is opened and closed and brings
	/// its own menu, which is shown in the main menu while the document is active. The platform
	/// classes derive from it and show it.
	/// </summary>
	public class DocumentWindow : Window
	{
		private readonly ActionGroup _menu;
		private bool _opened;
		private bool _keepHostedControlAlive;

		private DocumentWindowOpenedEventHandler _documentWindowOpened;
		private DocumentWindowClosedEventHandler _documentWindowClosed;
		private DocumentWindowActivatedEventHandler _documentWindowActivated;
		private DocumentWindowDeactivatedEventHandler _documentWindowDeactivated;
		private QueryCloseDocumentWindowEventHandler _queryCloseDocument;

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentWindow"/> class.
		/// </summary>
		protected internal DocumentWindow()
		{
			_menu = new ActionGroup(this, "Menu");
		}

		/// <summary>
		/// Gets whether the document window is open.
		/// </summary>
		public bool Opened
		{
			get { return _opened; }
		}

		/// <summary>
		/// Gets or sets whether the hosted control is kept when the window closes, so that it comes
		/// back when the window opens again.
		/// </summary>
		public bool KeepHostedControlAlive
		{
			get { return _keepHostedControlAlive; }
			set
			{
				_keepHostedControlAlive = value;
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets the menu the document window brings to the main menu while it is active.
		/// </summary>
		public ActionGroup Menu
		{
			get { return _menu; }
		}

		/// <summary>
		/// Gets whether this is the active document window.
		/// </summary>
		public bool IsActiveDocumentWindow
		{
			get { return InternalGetIsActiveDocumentWindow(); }
		}

		/// <summary>
		/// Sets the open state without showing or closing anything.
		/// </summary>
		protected void SetOpen(bool opened)
		{
			_opened = opened;
			NotifyParent(this);
		}

		/// <summary>
		/// Opens the document window; before creation it is only marked to be opened.
		/// </summary>
		public virtual void Open()
		{
			SetOpen(true);
			if (IsCreated)
			{
				OnDocumentWindowOpened();
			}
		}

		/// <summary>
		/// Closes the document window unless a handler of <see cref="QueryCloseDocument"/> cancels.
		/// </summary>
		/// <returns>True when the window was closed.</returns>
		public virtual bool Close()
		{
			if (IsCreated && !OnQueryCloseDocumentWindow(false))
			{
				return false;
			}

			SetOpen(false);
			if (IsCreated)
			{
				OnDocumentWindowClosed();
			}
			return true;
		}

		/// <summary>
		/// Tells whether the platform shows this window as the active one.
		/// </summary>
		protected virtual bool InternalGetIsActiveDocumentWindow()
		{
			return false;
		}

		#region Events

		/// <summary>Occurs when the document window has been opened.</summary>
		public event DocumentWindowOpenedEventHandler DocumentWindowOpened
		{
			add { _documentWindowOpened += value; }
			remove { _documentWindowOpened -= value; }
		}

		/// <summary>Occurs when the document window has been closed.</summary>
		public event DocumentWindowClosedEventHandler DocumentWindowClosed
		{
			add { _documentWindowClosed += value; }
			remove { _documentWindowClosed -= value; }
		}

		/// <summary>Occurs when the document window has been activated.</summary>
		public event DocumentWindowActivatedEventHandler DocumentWindowActivated
		{
			add { _documentWindowActivated += value; }
			remove { _documentWindowActivated -= value; }
		}

		/// <summary>Occurs when the document window has been deactivated.</summary>
		public event DocumentWindowDeactivatedEventHandler DocumentWindowDeactivated
		{
			add { _documentWindowDeactivated += value; }
			remove { _documentWindowDeactivated -= value; }
		}

		/// <summary>Occurs before the document window closes; a handler can cancel the close.</summary>
		public event QueryCloseDocumentWindowEventHandler QueryCloseDocument
		{
			add { _queryCloseDocument += value; }
			remove { _queryCloseDocument -= value; }
		}

		/// <summary>Raises <see cref="DocumentWindowOpened"/>.</summary>
		protected virtual void OnDocumentWindowOpened()
		{
			if (_documentWindowOpened != null)
			{
				_documentWindowOpened(this, EventArgs.Empty);
			}
		}

		/// <summary>Raises <see cref="DocumentWindowClosed"/>.</summary>
		protected virtual void OnDocumentWindowClosed()
		{
			if (_documentWindowClosed != null)
			{
				_documentWindowClosed(this, EventArgs.Empty);
			}
		}

		/// <summary>Raises <see cref="DocumentWindowActivated"/>.</summary>
		protected virtual void OnDocumentWindowActivated()
		{
			if (_documentWindowActivated != null)
			{
				_documentWindowActivated(this, EventArgs.Empty);
			}
		}

		/// <summary>Raises <see cref="DocumentWindowDeactivated"/>.</summary>
		protected virtual void OnDocumentWindowDeactivated()
		{
			if (_documentWindowDeactivated != null)
			{
				_documentWindowDeactivated(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises <see cref="QueryCloseDocument"/>.
		/// </summary>
		/// <param name="shutdown">True when the desktop shuts down.</param>
		/// <returns>True when no handler cancelled the close.</returns>
		protected virtual bool OnQueryCloseDocumentWindow(bool shutdown)
		{
			QueryCloseDocumentWindowEventArgs args = new QueryCloseDocumentWindowEventArgs(shutdown);
			if (_queryCloseDocument != null)
			{
				_queryCloseDocument(this, args);
			}
			return !args.CancelClose;
		}

		#endregion

		#region Serialization

		protected internal override void Deserialize(XmlReader reader)
		{
			_opened = _xmlHelper.ReadBooleanAttribute("Opened", reader, _opened);
			KeepHostedControlAlive = _xmlHelper.ReadBooleanAttribute("KeepHostedControlAlive", reader, KeepHostedControlAlive);
			base.Deserialize(reader);
		}

		protected internal override void WriteProperties(XmlWriter xmlWriter)
		{
			_xmlHelper.WriteBooleanAttribute("Opened", xmlWriter, Opened);
			_xmlHelper.WriteBooleanAttribute("KeepHostedControlAlive", xmlWriter, KeepHostedControlAlive);
			base.WriteProperties(xmlWriter);
		}

		protected internal override string GetXmlElement()
		{
			return "DocumentWindow";
		}

		protected internal override void CopyTo(DesktopObject destination)
		{
			DocumentWindow destinationWindow = destination as DocumentWindow;
			if (destinationWindow != null)
			{
				destinationWindow._opened = _opened;
				destinationWindow._keepHostedControlAlive = _keepHostedControlAlive;
			}
			base.CopyTo(destination);
		}

		#endregion
	}
}
