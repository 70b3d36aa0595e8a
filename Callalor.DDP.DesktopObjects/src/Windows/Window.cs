using System;
using System.Drawing;
using System.Xml;

using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DesktopObjects.Windows
{

	// A call-back typical for all the Windows (i.e. Modal Dialogs, Tool dialogs, Document Dialogs, and Windows) events
	// that indicates that either the size of the window has changed or its location has changed.
	public delegate void LocationChangedEventHandler(DesktopObject sender, EventArgs args);

	// A call-back typical for all the Windows (i.e. Modal Dialogs, Tool dialogs, Document Dialogs, and Windows) events
	// that indicates a change in the resizing the window.
	public delegate void ResizeEventHandler(DesktopObject sender, EventArgs args);

	// A call-back typical for all the Windows (i.e. Modal Dialogs, Tool dialogs, Document Dialogs, and Windows) events
	// that indicates a focus received.
	public delegate void GotFocusEventHandler( DesktopObject sender, System.EventArgs args);

	// A call-back typical for all the Windows (i.e. Modal Dialogs, Tool dialogs, Document Dialogs, and Windows) events
	// that indicates a focus lost.
	public delegate void LostFocusEventHandler(DesktopObject sender, System.EventArgs args);
	
	// A call-back handler that may be used to handle a hosted control destruction.
	public delegate void HostedControlDestroyedEventHandler(DesktopObject sender, System.EventArgs args);
	/// <summary>
	/// Raised after a hosted control is created.
	/// </summary>
	public delegate void HostedControlCreatedEventHandler(DesktopObject sender, System.EventArgs args);
	/// <summary>
	/// Raised before a hosted control is destroyed.
	/// </summary>
	public delegate void BeforeHostedControlDestroyEventHandler(DesktopObject sender, System.EventArgs args);
	/// <summary>
	/// Raised before a hosted control is created.
	/// </summary>
	public delegate void BeforeHostedControlCreateEventHandler(DesktopObject sender, System.EventArgs args);

	// Interface for events common to all Windows
	public interface IWindowEvents
	{
		// Raised whenever there is a change in size or position of the DDP Window.
		void LocationChangedEvent(DesktopObject sender, System.EventArgs args);
	
		// Raised whenever there is a change in size size of the DDP Window.
		void ResizeEvent(DesktopObject sender, System.EventArgs args );

		// Raised whenever the DDP Window receives focus.
		void GotFocusEvent(DesktopObject sender, System.EventArgs args);

		// Raised whenever the DDP Window loses focus.
		void LostFocusEvent(DesktopObject sender, System.EventArgs args);

		// Raised whenever hosted control of the DDP Window is about to be created.
		void BeforeHostedControlCreateEvent(DesktopObject sender, System.EventArgs args);

		// Raised whenever hosted control of the DDP Window is created.
		void HostedControlCreatedEvent(DesktopObject sender, System.EventArgs args);

		// Raised whenever  hosted control of the DDP Window  is about to be destroyed.
		void BeforeHostedControlDestroyEvent(DesktopObject sender, System.EventArgs args);

		// Raised whenever hosted control of the DDP Window is destroyed.
		void HostedControlDestroyedEvent(DesktopObject sender, System.EventArgs args);
	}
	// This dialog type indicates whether the tool dialog will be both container for a toolbar (and docakble) or whether it will simply be a window
	public enum ToolWindowState
	{
		// The Fixed Window Simply floats on the Workspace
		Floating = 1,
		// The Tool Window Can be docked to the edge of the screen by the end users.
		Dockable = 2,
		// The names the engineering desktop uses: a window that may dock, and one not shown.
		Normal = Dockable,
		Docked = Dockable,
		Hidden = 0
	}

	/// <summary>
	/// Values are powers of two from Bottom onward, so they can be tested as bits, but the enum has
	/// no [Flags] attribute and Floating = 1 shares the low bit.
	/// </summary>
	public enum ToolWindowDefaultPosition
	{
		// The Fixed Window position is same as what it is specified when the window is created. If it is not specified
		// the window is opened at the center of the workspace
		Floating = 1,

		// The Docakble Tool Window is opened at the default location that is specified in the end user profile.
		DesktopDefault = 2,

		/// <summary>
		/// Docks the window at the bottom.
		/// </summary>
		Bottom = 4,
		/// <summary>
		/// Docks the window at the right.
		/// </summary>
		Right  = 8,
		/// <summary>
		/// Docks the window at the top.
		/// </summary>
		Top = 16,
		/// <summary>
		/// Docks the window at the left.
		/// </summary>
		Left = 32,
		/// <summary>
		/// The default positions the engineering desktop docks a new tool window at.
		/// </summary>
		TopLeft = 64,
		TopRight = 128,
		BottomLeft = 256,
		BottomRight = 512,
		MiddleBottom = 1024,
	}

	/// <summary>
	/// What a tool window docks onto. These are plain values, not flags: ToolWindow = 0x3 equals
	/// Workspace | Frame.
	/// </summary>
	public enum ToolWindowDockTargetType
	{
		/// <summary>
		/// Docks onto the workspace.
		/// </summary>
		Workspace			= 0x1,
		/// <summary>
		/// Docks onto a frame.
		/// </summary>
		Frame				= 0x2,
		/// <summary>
		/// Docks onto another tool window.
		/// </summary>
		ToolWindow			= 0x3,
		/// <summary>
		/// The names the engineering desktop uses: the frame, a tool window's tab group, and
		/// the document area.
		/// </summary>
		Framewindow			= Frame,
		TabGroup			= ToolWindow,
		DocumentWindow		= 0x4,
	}
	
	// Summary:
	//     Specifies the emum values for which modal dialog buttons shown in the specific
	//			Modal dialog style
	public enum ModalDialogLayoutStyle
	{
		// Summary:
		//     The buttons are shown at the bottom bar of the Modal Dialog.
		Bottom = 0,

		// Summary:
		//     The buttons are shown at the Right Side of the Modal Dialog.
		Right = 1
	}
	
	// Specifies that the modal dialog button types used in the Modal Dialog.
	public enum ModalDialogButtons
	{
		// Specifies Abort, Retry, Ignore buttons.
		AbortRetryIgnore,

		// Specifies OK button.
		Ok,

		// Specifies OK and Cancel buttons.
		OkCancel,

		// Specifies Retry and Cancel buttons.
		RetryCancel,

		// Specifies Yes, No buttons.
		YesNo,

		// Specifies Yes, No and Cancel buttons.
		YesNoCancel,

		// Specifies that the user defined buttons are used.
		UserDefined
	}
	

	/// <summary>
	/// The individual buttons a modal dialog can show, including Help, which no ModalDialogButtons
	/// set names.
	/// </summary>
	public enum ButtonTypes
	{
		// Specifies an OK button
		Ok,

		// Specifies a Cancel button
		Cancel,

		// Specifies a Yes button
		Yes,

		// Specifies a No button
		No,

		// Specifies a Retry button
		Retry,

		// Specifies a Abort button
		Abort,

		// Specifies a Ignore button
		Ignore,

		// Specifies a help button
		Help
	}


	//This type defines an event which is fired when the document window is activated
	public delegate void DocumentWindowActivatedEventHandler(DesktopObject sender, EventArgs args);

	//This type defines an event which is fired when the document is closed
	public delegate void DocumentWindowClosedEventHandler(DesktopObject sender, EventArgs args);

	//This type defines an event which is fired when the the document is deactivated
	public delegate void DocumentWindowDeactivatedEventHandler(DesktopObject sender, EventArgs args);

	//This type defines an event which is fired when the document is opened
	public delegate void DocumentWindowOpenedEventHandler(DesktopObject sender, EventArgs args);

	// Defines the events from the DocumentWindow
	public interface IDocumentWindowEvents
	{
		// Defines the event that is raised when the DDP DocumentWindow gets displayed.
		void DocumentWindowOpened(DesktopObject sender, EventArgs args);

		// Defines the event that is raised when the DDP DocumentWindow closed.
		void DocumentWindowClosed(DesktopObject sender, EventArgs args);

		// Provides an extra condition before the document window is to be closed.
		void QueryCloseDocument(DocumentWindow sender, QueryCloseDocumentWindowEventArgs args);

		// Defines the event that is invoked when the document window is activated.
		void DocumentWindowActivated( DocumentWindow sender, System.EventArgs args);

		// Defines the event that is invoked when the document window is deactivated.
		void DocumentWindowDeactivated( DocumentWindow sender, System.EventArgs args);
	}


	// Defines the events from the ToolWindow
	public interface IToolWindowEvents
	{
		// Defines the event invoked when the TooolWindow is shown to the end user.
		void ToolWindowActivatedEvent(DesktopObject sender, EventArgs args);

		// Defines the event that is fired when the ToolWindow is hid from the end user.
		void ToolWindowHiddenEvent(DesktopObject sender, EventArgs args);

		// Define the event for tool window default position changed
		void DefaultPositionChanged(DesktopObject sender, EventArgs args);

		// Define the event for tool window state changed
		void ToolWindowStateChangedEvent(DesktopObject sender, EventArgs args);
	}


	/// <summary>
	/// Raised when a tool window is shown.
	/// </summary>
	public delegate void ToolWindowActivatedEventHandler(DesktopObject sender, EventArgs args);


	/// <summary>
	/// Raised when a tool window is hidden.
	/// </summary>
	public delegate void ToolWindowHiddenEventHandler(DesktopObject sender, EventArgs args);


	/// <summary>
	/// Raised when the ToolWindowState changes.
	/// </summary>
	public delegate void ToolWindowStateChangedEventHandler(DesktopObject sender, EventArgs args);


	/// <summary>
	/// Lets handlers take part in deciding, through the args, whether a document window may close.
	/// </summary>
	public delegate void QueryCloseDocumentWindowEventHandler(DocumentWindow sender, QueryCloseDocumentWindowEventArgs args);


	/// <summary>
	/// Docking of a window. The numbers follow alphabetical order, not those of the Windows Forms
	/// DockStyle, so values cannot be cast between the two.
	/// </summary>
	public enum WindowDockStyle
	{
		/// <summary>
		/// Docks at the bottom edge.
		/// </summary>
		Bottom = 0,
		/// <summary>
		/// Fills the available area.
		/// </summary>
		Fill = 1,
		/// <summary>
		/// Docks at the left edge.
		/// </summary>
		Left = 2,
		/// <summary>
		/// Not docked.
		/// </summary>
		None = 3,
		/// <summary>
		/// Docks at the right edge.
		/// </summary>
		Right = 4,
		/// <summary>
		/// Docks at the top edge.
		/// </summary>
		Top = 5,
		/// <summary>
		/// Docks the window as a tab beside another one.
		/// </summary>
		Tab = 6,
		/// <summary>
		/// No dock style is given.
		/// </summary>
		Undefined = 7,
	}

	/// <summary>
	/// Base of the desktop windows (tool windows, document windows, modal forms): title, icon, tool
	/// tip, the hosted control description, size and location. Until the window is created, size
	/// and location are kept here; once created, the platform implementation is asked through the
	/// Internal* methods.
	/// </summary>
	public abstract class Window : DesktopObject
	{
		/// <summary>
		/// The size of the window as last set or read.
		/// </summary>
		protected Size size;

		/// <summary>
		/// The client size of the window as last set.
		/// </summary>
		protected Size clientSize;

		/// <summary>
		/// The location of the window as last set or read.
		/// </summary>
		protected Point location;

		private readonly ResourceString _title;
		private readonly ResourceIcon _icon;
		private readonly ResourceString _toolTipText;
		private readonly HostedControlDescriptionReference _windowHostedControl;
		private bool _useStoredMDILayoutForCreate = true;

		private LocationChangedEventHandler _locationChanged;
		private ResizeEventHandler _resize;
		private GotFocusEventHandler _gotFocus;
		private LostFocusEventHandler _lostFocus;
		private BeforeHostedControlCreateEventHandler _beforeHostedControlCreate;
		private HostedControlCreatedEventHandler _hostedControlCreated;
		private BeforeHostedControlDestroyEventHandler _beforeHostedControlDestroy;
		private HostedControlDestroyedEventHandler _hostedControlDestroyed;

		/// <summary>
		/// Initializes a new instance of the <see cref="Window"/> class with its title, icon, tool tip
		/// and hosted control description as children.
		/// </summary>
		protected Window()
		{
			_title = new ResourceString(this, "Title");
			_icon = new ResourceIcon(this, "Icon");
			_toolTipText = new ResourceString(this, "ToolTipText");
			_windowHostedControl = new HostedControlDescriptionReference(this, "WindowHostedControl");
		}

		/// <summary>
		/// Gets the title of the window.
		/// </summary>
		public ResourceString Title
		{
			get { return _title; }
		}

		/// <summary>
		/// Gets the icon of the window.
		/// </summary>
		public ResourceIcon Icon
		{
			get { return _icon; }
		}

		/// <summary>
		/// Gets the tool tip text of the window.
		/// </summary>
		public ResourceString ToolTipText
		{
			get { return _toolTipText; }
		}

		/// <summary>
		/// Gets the reference to the description of the control the window hosts.
		/// </summary>
		public HostedControlDescriptionReference WindowHostedControl
		{
			get { return _windowHostedControl; }
		}

		/// <summary>
		/// Gets or sets the size of the window.
		/// </summary>
		public Size Size
		{
			get
			{
				return IsCreated ? InternalGetSize() : size;
			}
			set
			{
				if (IsCreated && !InternalCanChangeSize(value))
				{
					return;
				}

				size = value;
				if (IsCreated)
				{
					InternalSetSize(value);
				}
				OnResize();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the client size of the window.
		/// </summary>
		public Size ClientSize
		{
			get
			{
				return IsCreated ? InternalGetClientSize() : clientSize;
			}
			set
			{
				clientSize = value;
				if (IsCreated)
				{
					InternalSetClientSize(value);
				}
				OnResize();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the location of the window.
		/// </summary>
		public Point Location
		{
			get
			{
				return IsCreated ? InternalGetLocation() : location;
			}
			set
			{
				location = value;
				if (IsCreated)
				{
					InternalSetLocation(value);
				}
				OnLocationChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets whether the window is created with the size and location stored in the
		/// layout of the previous session.
		/// </summary>
		public bool UseStoredMDILayoutForCreate
		{
			get { return _useStoredMDILayoutForCreate; }
			set { _useStoredMDILayoutForCreate = value; }
		}

		/// <summary>
		/// Gets whether the window holds the input focus.
		/// </summary>
		public bool ContainsFocus
		{
			get { return InternalGetContainsFocus(); }
		}

		/// <summary>
		/// Sets the size as reported by the platform, without passing it back to the platform.
		/// </summary>
		protected Size SetSize
		{
			set
			{
				size = value;
				OnResize();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Sets the location as reported by the platform, without passing it back to the platform.
		/// </summary>
		protected Point SetLocation
		{
			set
			{
				location = value;
				OnLocationChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Returns the control the window hosts; the platform classes override it.
		/// </summary>
		public virtual object GetHostedControl()
		{
			return null;
		}

		#region Platform hooks

		/// <summary>Gets the size from the platform.</summary>
		protected virtual Size InternalGetSize()
		{
			return size;
		}

		/// <summary>Passes a new size to the platform.</summary>
		protected virtual void InternalSetSize(Size newSize)
		{
		}

		/// <summary>Tells whether the platform accepts the size.</summary>
		protected virtual bool InternalCanChangeSize(Size newSize)
		{
			return true;
		}

		/// <summary>Gets the client size from the platform.</summary>
		protected virtual Size InternalGetClientSize()
		{
			return clientSize;
		}

		/// <summary>Passes a new client size to the platform.</summary>
		protected virtual void InternalSetClientSize(Size newClientSize)
		{
		}

		/// <summary>Gets the location from the platform.</summary>
		protected virtual Point InternalGetLocation()
		{
			return location;
		}

		/// <summary>Passes a new location to the platform.</summary>
		protected virtual void InternalSetLocation(Point newLocation)
		{
		}

		/// <summary>Tells whether the platform window holds the focus.</summary>
		protected virtual bool InternalGetContainsFocus()
		{
			return false;
		}

		#endregion

		#region Events

		/// <summary>Occurs when the location of the window changed.</summary>
		public event LocationChangedEventHandler LocationChanged
		{
			add { _locationChanged += value; }
			remove { _locationChanged -= value; }
		}

		/// <summary>Occurs when the size of the window changed.</summary>
		public event ResizeEventHandler Resize
		{
			add { _resize += value; }
			remove { _resize -= value; }
		}

		/// <summary>Occurs when the window got the focus.</summary>
		public event GotFocusEventHandler GotFocus
		{
			add { _gotFocus += value; }
			remove { _gotFocus -= value; }
		}

		/// <summary>Occurs when the window lost the focus.</summary>
		public event LostFocusEventHandler LostFocus
		{
			add { _lostFocus += value; }
			remove { _lostFocus -= value; }
		}

		/// <summary>Occurs before the hosted control is created.</summary>
		public event BeforeHostedControlCreateEventHandler BeforeHostedControlCreate
		{
			add { _beforeHostedControlCreate += value; }
			remove { _beforeHostedControlCreate -= value; }
		}

		/// <summary>Occurs when the hosted control has been created.</summary>
		public event HostedControlCreatedEventHandler HostedControlCreated
		{
			add { _hostedControlCreated += value; }
			remove { _hostedControlCreated -= value; }
		}

		/// <summary>Occurs before the hosted control is destroyed.</summary>
		public event BeforeHostedControlDestroyEventHandler BeforeHostedControlDestroy
		{
			add { _beforeHostedControlDestroy += value; }
			remove { _beforeHostedControlDestroy -= value; }
		}

		/// <summary>Occurs when the hosted control has been destroyed.</summary>
		public event HostedControlDestroyedEventHandler HostedControlDestroyed
		{
			add { _hostedControlDestroyed += value; }
			remove { _hostedControlDestroyed -= value; }
		}

		/// <summary>Raises <see cref="LocationChanged"/>.</summary>
		protected virtual void OnLocationChanged()
		{
			if (_locationChanged != null)
			{
				_locationChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>Raises <see cref="Resize"/>.</summary>
		protected virtual void OnResize()
		{
			if (_resize != null)
			{
				_resize(this, EventArgs.Empty);
			}
		}

		/// <summary>Raises <see cref="GotFocus"/>.</summary>
		protected virtual void OnGotFocus()
		{
			if (_gotFocus != null)
			{
				_gotFocus(this, EventArgs.Empty);
			}
		}

		/// <summary>Raises <see cref="LostFocus"/>.</summary>
		protected virtual void OnLostFocus()
		{
			if (_lostFocus != null)
			{
				_lostFocus(this, EventArgs.Empty);
			}
		}

		/// <summary>Raises <see cref="BeforeHostedControlCreate"/>.</summary>
		protected virtual void OnBeforeHostedControlCreate()
		{
			if (_beforeHostedControlCreate != null)
			{
				_beforeHostedControlCreate(this, EventArgs.Empty);
			}
		}

		/// <summary>Raises <see cref="HostedControlCreated"/>.</summary>
		protected virtual void OnHostedControlCreated()
		{
			if (_hostedControlCreated != null)
			{
				_hostedControlCreated(this, EventArgs.Empty);
			}
		}

		/// <summary>Raises <see cref="BeforeHostedControlDestroy"/>.</summary>
		protected virtual void OnBeforeHostedControlDestroy()
		{
			if (_beforeHostedControlDestroy != null)
			{
				_beforeHostedControlDestroy(this, EventArgs.Empty);
			}
		}

		/// <summary>Raises <see cref="HostedControlDestroyed"/>.</summary>
		protected virtual void OnHostedControlDestroyed()
		{
			if (_hostedControlDestroyed != null)
			{
				_hostedControlDestroyed(this, EventArgs.Empty);
			}
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Reads size and location, then the base attributes and the children.
		/// </summary>
		protected internal override void Deserialize(XmlReader reader)
		{
			Size = _xmlHelper.ReadSizeAttribute("Size", reader, Size);
			Location = _xmlHelper.ReadPointAttribute("Location", reader, Location);
			base.Deserialize(reader);
		}

		/// <summary>
		/// Writes the base attributes, size and location, then the children (title, icon, tool tip,
		/// hosted control).
		/// </summary>
		protected internal override void WriteProperties(XmlWriter xmlWriter)
		{
			base.WriteProperties(xmlWriter);
			_xmlHelper.WriteSizeAttribute("Size", xmlWriter, Size);
			_xmlHelper.WritePointAttribute("Location", xmlWriter, Location);
			WriteChildListProperties(xmlWriter);
		}

		/// <summary>
		/// Copies size, client size and location, then the base values and children.
		/// </summary>
		protected internal override void CopyTo(DesktopObject destination)
		{
			Window destinationWindow = destination as Window;
			if (destinationWindow != null)
			{
				destinationWindow.size = size;
				destinationWindow.clientSize = clientSize;
				destinationWindow.location = location;
			}
			base.CopyTo(destination);
		}

		#endregion
	}
}
