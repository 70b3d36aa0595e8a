using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Windows
{
	/// <summary>
	/// ToolWindow is the specific class that defines the specific platform, .NET function to implemement the <see cref="Window"/>
	/// object according to the storyboard in specific platform. More complex implementation is required for the .NET platform since
	/// it can be floatable , dockable and auto-hideable.
	/// </summary>
	public class ToolWindow : Window
	{
		/// <summary>
		/// Notifies subscribing objects that a <see cref="ToolWindow"/> has been activated.
		/// </summary>
		private ToolWindowActivatedEventHandler toolWindowActivated;

		/// <summary>
		/// Notifies subscribing objects that a <see cref="ToolWindow"/> has been hidden.
		/// </summary>
		private ToolWindowHiddenEventHandler toolWindowHidden;
		/// <summary>
		/// Notifies subscribing objects that the toolwindow state  for a <see cref="ToolWindow"/> has been changed.
		/// </summary>
		private ToolWindowStateChangedEventHandler toolWindowStateChanged;

		/// <summary>
		/// Notifies subscribing objects that the toolwindow default positin for a <see cref="ToolWindow"/> has been changed.
		/// </summary>
		private EventHandler defaultPositionChanged;


	
		/// <summary>
		/// The private data member to maintain whether or not the <see cref="ToolWindow"/> is active.
		/// </summary>
		protected bool active;

		/// <summary>
		/// The private data member to maintain the default positon of the <see cref="ToolWindow"/>.
		/// </summary>
		protected ToolWindowDefaultPosition defaultPosition;
	
		/// <summary>
		///  Defines the type of location to be docked.
		/// </summary>
		protected ToolWindowDockTargetType dockTargetType;

		/// <summary>
		/// The private data member to maintain all of the toolbars for this <see cref="ToolWindow"/>.
		/// </summary>
		protected ToolWindowToolbar toolWindowToolBar = null;

		/// <summary>
		/// The private data member to maintain <see cref="WindowState"/> defined in ToolWindowStates.cs
		/// </summary>
		protected ToolWindowState windowState;

		/// <summary>
		/// The keystroke that shows the <see cref="ToolWindow"/>.
		/// </summary>
		private readonly KeyStroke _keyStroke;

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolWindow"/> class.
		/// </summary>
		protected internal ToolWindow()
		{
			// A new tool window starts active and at DesktopDefault until deserialization or a
			// setter changes it.
			this.defaultPosition = ToolWindowDefaultPosition.DesktopDefault;
			this.active = true;
			_keyStroke = new KeyStroke(this, "Key");
		}

		/// <summary>
		/// Gets the keystroke that shows this <see cref="ToolWindow"/>.
		/// </summary>
		public KeyStroke Key
		{
			get
			{
				return _keyStroke;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether this <see cref="ToolWindow"/> is active or not.
		/// </summary>
		/// <value>
		/// if we are setting to false, the setter call <see cref="Hide"/>.
		/// </value>
		public bool Active
		{
			get
			{
				return InternalGetActive();
			}
			set
			{
				// Activate or Hide runs only when the cached active flag actually changes. Both
				// the base Activate and Hide also rewrite active, so an override of either should
				// keep that field in step.
				if (active != value)
				{
					active = value;
					if (active)
					{
						this.Activate();
					}
					else
					{
						this.Hide();
					}
				}
			}
		}

		/// <summary>
		/// Gets a value that indicates whether this <see cref="ToolWindow"/> is currently docked or not.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if this <see cref="ToolWindow"/> is currently docked, otherwise <see langword="false"/>.
		/// </value>
		public bool Docked
		{
			get
			{
				return InternalGetDocked();
			}
		}
		/// <summary>
		/// Gets or sets a value that indicates whether this <see cref="ToolWindow"/> is visible or not.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if this <see cref="ToolWindow"/> is visible, otherwise <see langword="false"/>.
		/// </value>
		public bool Visible
		{
			get
			{
				return InternalGetVisible();
			}
			set
			{
				// This compares against InternalGetVisible, which returns false in this base
				// class. Setting true therefore always calls Activate here, and setting false
				// never calls Hide unless a derived class reports visibility.
				if (value && (!InternalGetVisible()))
				{
					this.Activate();
				}
				else if (!value && InternalGetVisible())
				{
					this.Hide();
				}
			}
		}

		/// <summary>
		/// Gets or sets the default position of this <see cref="ToolWindow"/>.
		/// </summary>
		public ToolWindowDefaultPosition DefaultPosition
		{
			get
			{
				return defaultPosition;
			}
			set
			{
				// Unlike the Toolbar setters, assigning the same value raises no event and does
				// not notify the parent.
				if (defaultPosition != value)
				{
					defaultPosition = value;
					OnDefaultPositionChanged();
					NotifyParent(this);
				}
			}
		}

		/// <summary>
		/// Gets or sets the window state of this <see cref="ToolWindow"/>.
		/// </summary>
		public ToolWindowState WindowState
		{
			get
			{
				// Once the window is created, the state comes from the platform implementation;
				// before that, the cached field is returned.
				if (IsCreated)
				{
					return InternalGetWindowState();
				}
				else
				{
					return windowState;
				}
			}
			set
			{
				// The field is cached first so the value survives until creation; it is pushed to
				// the platform only if the window already exists.
				windowState = value;
				if (IsCreated)
				{
					InternalSetWindowState(value);
				}
				OnToolWindowStateChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Sets the default toolwindow position value.
		/// </summary>
		protected ToolWindowDefaultPosition SetDefaultPosition
		{
			set
			{
				this.defaultPosition = value;
				if (defaultPositionChanged != null)
				{
					defaultPositionChanged(this, EventArgs.Empty);
				}
				NotifyParent(this);
			}
		}
		/// <summary>
		/// Sets the tool window dock target.
		/// </summary>
		protected ToolWindowDockTargetType SetDockTargetType
		{
			set
			{
				// This raises no event; only the parent is notified.
				dockTargetType = value;
				NotifyParent(this);
			}
		}
		/// <summary>
		/// Sets the toolWindow  state.
		/// </summary>
		protected ToolWindowState SetWindowState
		{
			set
			{
				windowState = value;
				if (toolWindowStateChanged != null)
				{
					toolWindowStateChanged(this, EventArgs.Empty);
				}
				NotifyParent(this);
			}
		}
		/// <summary>
		/// Gets the toolbar of this < see cref="ToolWindow"/>
		/// </summary>
		public ToolWindowToolbar ToolWindowToolBar
		{
			get
			{
				return toolWindowToolBar;
			}
		}

		/// <summary>
		/// Called when the < see cref="ToolWindow"/> is activated.
		/// </summary>
		/// <remarks>
		/// This method must be overridden by the derived platform classes.
		/// </remarks>
		public virtual void Activate()
		{
			this.active = true;
		}

		/// <summary>
		/// Called when the < see cref="ToolWindow"/> is shown.
		/// </summary>
		/// <remarks>
		/// This method must be overridden by the derived platform classes.
		/// </remarks>
		public virtual void Show()
		{
		}

		/// <summary>
		/// Called when the <see cref="ToolWindow" /> is hidden.
		/// </summary>
		/// <remarks>
		/// This method must be overridden by derived platform classes.
		/// </remarks>
		public virtual void Hide()
		{
			this.active = false;
		}

		/// <summary>
		/// This method docks current <see cref="ToolWindow"/> inside the target tool window.
		/// </summary>
		/// <param name="target">The target <see cref="ToolWindow"/> into which the current 
		/// tool window will be attached.</param>
		/// <remarks>
		/// This method must be overridden by a derived platform class.
		/// </remarks>
		public virtual void Attach(ToolWindow target)
		{
		}

		/// <summary>
		/// This method does the actual work of docking the current window on the screen by deciding the 
		/// position where the dock will take place.
		/// </summary>
		/// <param name="type">Specifies whether the target is global, top level or just another window.</param>
		/// <param name="dockStyle">Indicates how the dockWindow will be docked.</param>
		/// <param name="target">Depends on the value of type.If type is Top/Global, expects 
		/// a <see cref="MainWindow"/> object and if type is window, expects a <see cref="ToolWindow"/> object.</param>
		/// <param name="preferredSize">Specifies the width and height of this toolWindow.</param>
		/// <remarks>
		/// This method must be overridden by a derived class.</remarks>
		public virtual void Dock(ToolWindowDockTargetType type, WindowDockStyle dockStyle, DesktopObject target, Size preferredSize)
		{
		}

		/// <summary>
		/// This method undocks the current window.
		/// </summary>
		/// <remarks>
		/// This method must be overridden by a derived class.</remarks>
		public virtual void Undock()
		{
		}

		/// <summary>
		/// Gets whether or not this <see cref="ToolWindow" /> is visible or not.
		/// Must be overriden by the derive class in order the correct value is returned
		/// </summary>
		protected virtual bool InternalGetVisible()
		{
			return false;
		}

		/// <summary>
		/// Gets whether or not this <see cref="ToolWindow" /> is active or not.
		/// </summary>
		protected virtual bool InternalGetActive()
		{
			return this.active;
		}

		/// <summary>
		/// Gets whether or not this <see cref="ToolWindow" /> is currently docked or not.
		/// </summary>

		protected virtual bool InternalGetDocked()
		{
			return false;		
		}

		/// <summary>
		/// Gets the Docking state of this <see cref="ToolWindow" />.
		/// </summary>
		protected virtual ToolWindowState InternalGetWindowState()
		{
			return this.windowState;	
	
		}

		/// <summary>
		/// Sets the Docking state of this <see cref="ToolWindow" />.
		/// </summary>
		/// <param name="newState">new toolwindow state.</param>

		protected virtual void InternalSetWindowState(ToolWindowState newState)
		{
					
		}

		/// <summary>
		/// This method reads all of the internal properties from an XML file associated with this <see cref="ToolWindow"/>' 
		/// creator.  It is expected that this method will be overridden by deriving classes, however deriving classes should call 
		/// this method to get the base implementation
		/// </summary>
		/// <param name="reader">Well-formed XML.</param>
		/// <exception cref="DeserializeDesktopObjectException">
		/// If any exception occurs.
		/// </exception>
		protected internal override void Deserialize(XmlReader reader)
		{
			// A missing attribute keeps the current value, because the current value is passed as
			// the default. Assigning Active can call Activate or Hide.
			this.Active = _xmlHelper.ReadBooleanAttribute("Active", reader, this.Active);
			this.WindowState = _xmlHelper.ReadToolWindowState("WindowState", reader, this.WindowState);
			this.DefaultPosition = _xmlHelper.ReadToolWindowDefaultPosition("DefaultPosition", reader, this.DefaultPosition);
			base.Deserialize(reader);
		}

		/// <summary>
		/// Should be overridden by derived classes to write all of the property values that they define to the 
		/// XML writer because they are saved between instances of the application.  Value types that are not 
		/// properties should not be written here.  This method is overridden here to write the property values 
		/// that are defined by this class.
		/// </summary>
		/// <param name="xmlWriter">Well-formed XML.</param>
		protected internal override void WriteProperties(XmlWriter xmlWriter)
		{
			// Each property defined by this class must be written to the XML file to be persisted between instances.
			_xmlHelper.WriteBooleanAttribute("Active", xmlWriter, this.Active);
			// Both enums are written with the "G" format, as their member names. A value with no
			// named member, or a combination of flags, comes out as a number or as a
			// comma-separated list.
			_xmlHelper.WriteAttribute("WindowState", xmlWriter, this.WindowState.ToString("G"));
			_xmlHelper.WriteAttribute("DefaultPosition", xmlWriter, this.DefaultPosition.ToString("G"));
			base.WriteProperties(xmlWriter);
		}

		/// <summary>
		/// Gets the local name of the xml element for this <see cref="DesktopObject"/>
		/// </summary>
		/// <returns>An xml element indicating the type of this object</returns>
		protected internal override string GetXmlElement()
		{
			return "ToolWindow";
		}

		/// <summary>
		/// This is called to copy values one item to another item in clone case.
		/// </summary>
		/// <param name="destination">clone target</param>
		protected internal override void CopyTo(DesktopObject destination)
		{
			// Because of the "as" cast, a destination that is not a ToolWindow gets only the base
			// copy, without an error.
			ToolWindow destinationTool = destination as ToolWindow;
			if (destinationTool != null)
			{
				destinationTool.active = this.active;
				destinationTool.windowState = this.windowState;
				destinationTool.defaultPosition = this.defaultPosition;
			}
			base.CopyTo(destination);
		}
		#region Event Handlers
		/// <summary>
		/// Occurs when the <see cref="ToolWindow" /> has been activated.
		/// </summary>
		public event ToolWindowActivatedEventHandler ToolWindowActivated
		{
			add
			{
				lock (this)
				{
					toolWindowActivated += value;
				}
			}
			remove
			{
				lock (this)
				{
					toolWindowActivated -= value;
				}
			}
		}

		/// <summary>
		/// Occurs when the <see cref="ToolWindow" /> has been hidden.
		/// </summary>
		public event ToolWindowHiddenEventHandler ToolWindowHidden
		{
			add
			{
				lock (this)
				{
					toolWindowHidden += value;
				}
			}
			remove
			{
				lock (this)
				{
					toolWindowHidden -= value;
				}
			}
		}
		/// <summary>
		/// Occurs when the toolWindow state is changed
		/// </summary>
		public event ToolWindowStateChangedEventHandler ToolWindowStateChanged
		{
			add
			{
				lock (this)
				{
					toolWindowStateChanged += value;
				}
			}
			remove
			{
				lock (this)
				{
					toolWindowStateChanged -= value;
				}
			}
		}

		/// <summary>
		/// Occurs when the toolWindow default position is changed
		/// </summary>
		public event EventHandler DefaultPositionChanged
		{
			add
			{
				lock (this)
				{
					defaultPositionChanged += value;
				}
			}
			remove
			{
				lock (this)
				{
					defaultPositionChanged -= value;
				}
			}
		}
		#endregion

		#region Virtual Methods
		/// <summary>
		/// Called when the toolwindow has been activated.
		/// </summary>
		protected virtual void OnToolWindowActivated()
		{
			if (toolWindowActivated != null)
			{
				toolWindowActivated(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called when the toolwindow has been hidden.
		/// </summary>
		protected virtual void OnToolWindowHidden()
		{
			if (toolWindowHidden != null)
			{
				toolWindowHidden(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Called when the toolwindow  state has been changed.
		/// </summary>
		protected virtual void OnToolWindowStateChanged()
		{
			if (toolWindowStateChanged != null)
			{
				toolWindowStateChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Called when the toolwindow default position is changed
		/// </summary>
		protected virtual void OnDefaultPositionChanged()
		{
			if (defaultPositionChanged != null)
			{
				defaultPositionChanged(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
