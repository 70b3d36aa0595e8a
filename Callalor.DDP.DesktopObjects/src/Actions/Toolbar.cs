using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopObjects.Actions
{
	/// <summary>
	/// Toolbar is used to implement functionality for toolbars that are marked as complex, that is, are not
	/// contained in a connectivity client subsystem action.
	/// </summary>
	public class Toolbar : ActionContainer
	{
		/// <summary>
		/// The private delegate for the location changed event.
		/// </summary>
		private LocationChangedEventHandler locationChanged;
		/// <summary>
		/// The private delegate for the enabled changed event.
		/// </summary>
		private EventHandler enabledChanged;
		/// <summary>
		/// The private delegate for the resize event.
		/// </summary>
		private ResizeEventHandler resize;
		/// <summary>
		/// The private delegate for the bar shown event.
		/// </summary>
		private BarShownEventHandler barShown;
		/// <summary>
		/// The private delegate for the bar hidden event.
		/// </summary>
		private BarHiddenEventHandler barHidden;
		/// <summary>
		/// The private delegate for the toolbar position changed event.
		/// </summary>
		private ToolbarPositionChangedEventHandler toolbarPositionChanged;

		/// <summary>
		/// The private data member for the location of the top, left corner of the toolbar.
		/// </summary>
		protected Point location;
		/// <summary>
		/// The private data member for the current size, both width and height, of the toolbar.
		/// </summary>
		protected Size size;

		/// <summary>
		/// The private data member for maintaining a resource string title.
		/// </summary>
		private readonly ResourceString _title;

		/// <summary>
		/// The private data member for maintaining the toolbar position relative to the top-level window.
		/// </summary>
		protected ToolbarPosition toolBarPosition;

		/// <summary>
		/// The private data member for maintaining the enabled state.
		/// </summary>
		protected bool enabled = true;
		/// <summary>
		/// The private data member for maintaining the visible state.
		/// </summary>
		protected bool visible = true;


		/// <summary>
		/// Initializes a new instance of the <see cref="Toolbar"/> class.
		/// </summary>
		protected internal Toolbar()
		{
			// The title is a resource string owned by this toolbar under the key "Title"; it is
			// created once here and the reference never changes afterwards.
			_title = new ResourceString(this, "Title");
		}

		/// <summary>
		/// Gets or sets the toolbar position value.
		/// </summary>
		public ToolbarPosition ToolBarPosition
		{
			get
			{
				return toolBarPosition;
			}
			set
			{
				// The public setters always store the value, raise the matching event and notify
				// the parent, even when the new value equals the old one, so every assignment
				// produces a notification.
				toolBarPosition = value;
				OnToolbarPositionChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Toolbar"/> is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
				OnEnabledChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Toolbar"/> is visible.
		/// </summary>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
				// Visibility has no single changed event: true raises BarShown and false raises
				// BarHidden, so a subscriber that needs both states must handle both events.
				if (visible)
				{
					OnBarShown();
				}
				else
				{
					OnBarHidden();
				}
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the location of the top, left corner of the toolbar.
		/// </summary>
		public Point Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
				OnLocationChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the overall size, both width and height, of the toolbar.
		/// </summary>
		public Size Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
				OnResize();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets the resource string title for the toolbar.
		/// </summary>
		/// <value>The resource string title for the toolbar.</value>
		public ResourceString Title
		{
			get
			{
				return _title;
			}
		}

		/// <summary>
		/// Occurs when the toolbar's location is changed.
		/// </summary>
		public event LocationChangedEventHandler LocationChanged
		{
			add
			{
				lock (this)
				{
					locationChanged += value;
				}
			}
			remove
			{
				lock (this)
				{
					locationChanged -= value;
				}
			}
		}

		/// <summary>
		/// Occurs when the toolbar is enabled or disabled.
		/// </summary>
		public event EventHandler EnabledChanged
		{
			add
			{
				lock (this)
				{
					enabledChanged += value;
				}
			}
			remove
			{
				lock (this)
				{
					enabledChanged -= value;
				}
			}
		}

		/// <summary>
		/// Occurs when the toolbar's size changes.
		/// </summary>
		public event ResizeEventHandler Resize
		{
			add
			{
				lock (this)
				{
					resize += value;
				}
			}
			remove
			{
				lock (this)
				{
					resize -= value;
				}
			}
		}

		/// <summary>
		/// Occurs when the toolbar is shown.
		/// </summary>
		public event BarShownEventHandler BarShown
		{
			add
			{
				lock (this)
				{
					barShown += value;
				}
			}
			remove
			{
				lock (this)
				{
					barShown -= value;
				}
			}
		}

		/// <summary>
		/// Occurs when the toolbar is hidden.
		/// </summary>
		public event BarHiddenEventHandler BarHidden
		{
			add
			{
				lock (this)
				{
					barHidden += value;
				}
			}
			remove
			{
				lock (this)
				{
					barHidden -= value;
				}
			}
		}

		/// <summary>
		/// Occurs when the toolbar's position value is changed.
		/// </summary>
		public event ToolbarPositionChangedEventHandler ToolbarPositionChanged
		{
			add
			{
				lock (this)
				{
					toolbarPositionChanged += value;
				}
			}
			remove
			{
				lock (this)
				{
					toolbarPositionChanged -= value;
				}
			}
		}

		/// <summary>
		/// Sets the toolbar position value.
		/// </summary>
		protected ToolbarPosition SetToolBarPosition
		{
			// The protected Set* properties raise the event delegates directly instead of going
			// through the virtual On* methods, so an override of an On* method does not run when
			// one of these setters is used.
			set
			{
				toolBarPosition = value;
				if (toolbarPositionChanged != null)
				{
					toolbarPositionChanged(this, EventArgs.Empty);
				}
				NotifyParent(this);
			}
		}
		
		/// <summary>
		/// Sets the enabled state of the toolbar.
		/// </summary>
		protected bool SetEnabled
		{
			set
			{
				enabled = value;
				if (enabledChanged != null)
				{
					enabledChanged(this, EventArgs.Empty);
				}
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Sets the visible state of the toolbar.
		/// </summary>
		protected bool SetVisible
		{
			set
			{
				visible = value;

				if (visible)
				{
					if (barShown != null)
					{
						barShown(this, EventArgs.Empty);
					}
				}
				else if (barHidden != null)
				{
					barHidden(this, EventArgs.Empty);
				}
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Sets the toolbar location.
		/// </summary>
		protected Point SetLocation
		{
			set
			{
				location = value;
				if (locationChanged != null)
				{
					locationChanged(this, EventArgs.Empty);
				}
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Sets the toolbar size.
		/// </summary>
		protected Size SetSize
		{
			set
			{
				size = value;
				if (resize != null)
				{
					resize(this, EventArgs.Empty);
				}
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Called when the enabled status of the <see cref="Toolbar"/> has changed.
		/// </summary>
		protected virtual void OnEnabledChanged()
		{
			if (enabledChanged != null)
			{
				enabledChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called when the toolbar position for the <see cref="Toolbar"/> has changed.
		/// </summary>
		protected virtual void OnToolbarPositionChanged()
		{
			if (toolbarPositionChanged != null)
			{
				toolbarPositionChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called when the location of the <see cref="Toolbar"/> has changed.
		/// </summary>
		protected virtual void OnLocationChanged()
		{
			if (locationChanged != null)
			{
				locationChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called when the size of the <see cref="Toolbar"/> has changed.
		/// </summary>
		protected virtual void OnResize()
		{
			if (resize != null)
			{
				resize(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called when the <see cref="Toolbar"/> is shown.
		/// </summary>
		protected virtual void OnBarShown()
		{
			if (barShown != null)
			{
				barShown(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called when the <see cref="Toolbar"/> is hidden.
		/// </summary>
		protected virtual void OnBarHidden()
		{
			if (barHidden != null)
			{
				barHidden(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Copies the <see cref="Toolbar"/> into another existing <see cref="Toolbar"/>.
		/// </summary>
		/// <param name="destination">The destination <see cref="Toolbar"/>.</param>
		protected internal override void CopyTo(DesktopObject destination)
		{
			// The cast throws InvalidCastException if the destination is not a Toolbar, so copies
			// only work between toolbars.
			Toolbar ToolbarDestination = (Toolbar) destination;
			
			// The fields are written directly, so no events fire for these values on the
			// destination.
			ToolbarDestination.enabled = this.enabled;
			ToolbarDestination.visible = this.visible;
			ToolbarDestination.location = this.location;
			ToolbarDestination.size = this.size;
			// This goes through the public setter, so the destination raises
			// ToolbarPositionChanged and notifies its parent, unlike the field copies above.
			ToolbarDestination.ToolBarPosition = this.ToolBarPosition;

			base.CopyTo(destination);
		}

		/// <summary>
		/// This method reads all of the internal properties from an XML file associated with this <see cref="Toolbar"/>' 
		/// creator.  
		/// </summary>
		/// <param name="reader">Well-formed XML.</param>
		/// <exception cref="DeserializeDesktopObjectException">
		/// If any exception occurs.
		/// </exception>
		protected internal override void Deserialize(XmlReader reader)
		{
			// A missing attribute falls back to a fixed default (Top, visible, enabled, point 0,0,
			// size 0,0), not to the current value. Each assignment goes through a public setter,
			// so restoring a layout raises one event and one parent notification per property.
			this.ToolBarPosition = _xmlHelper.ReadToolbarPosition("ToolbarPosition", reader, ToolbarPosition.Top);
			this.Visible = _xmlHelper.ReadBooleanAttribute("Visible", reader, true);
			this.Enabled = _xmlHelper.ReadBooleanAttribute("Enabled", reader, true);
			// new Point(0) builds the point from a packed integer; with 0 both X and Y are 0.
			this.Location = _xmlHelper.ReadPointAttribute("Location", reader, new Point(0));
			this.Size = _xmlHelper.ReadSizeAttribute("Size", reader, new Size(0, 0));
			base.Deserialize(reader);
		}

		/// <summary>
		/// Should be overridden by derived classes to write all of the property values that they define to the 
		/// XML writer because they are saved between instances of the application.  
		/// </summary>
		/// <param name="xmlWriter">Well-formed XML.</param>
		protected internal override void WriteProperties(XmlWriter xmlWriter)
		{
			// The base properties are written before this class's own attributes, and the child
			// lists are written last, after all attributes of this element.
			base.WriteProperties(xmlWriter);			

			_xmlHelper.WriteToolbarPositionAttribute("ToolbarPosition", xmlWriter, this.ToolBarPosition);
			_xmlHelper.WriteBooleanAttribute("Visible", xmlWriter, this.Visible);
			_xmlHelper.WriteBooleanAttribute("Enabled", xmlWriter, this.Enabled);
			_xmlHelper.WritePointAttribute("Location", xmlWriter, this.Location);
			_xmlHelper.WriteSizeAttribute("Size", xmlWriter, this.Size);

			WriteChildListProperties(xmlWriter);
		}
		#region IDesktopObjectSerialize Members

		/// <summary>
		/// Returns the xml element of this <see cref="Toolbar"/>
		/// </summary>
		/// <returns>An xml element indicating the type of this object.</returns>
		protected internal override string GetXmlElement()
		{
			return "Toolbar";
		}
		#endregion
	}
}
