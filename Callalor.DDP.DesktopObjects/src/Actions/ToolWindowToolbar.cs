using System;
using System.Collections.Generic;
using System.Xml;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Actions
{
	/// <summary>
	/// ToolWindowToolbar is used to implement functionality for toolbars that are marked as complex, that is, are not
	/// contained in a connectivity client subsystem action.
	/// </summary>
	public class ToolWindowToolbar: ActionContainer
	{
		/// <summary>
		/// The private data member for maintaining the visible state.
		/// </summary>
		protected bool visible;
		/// <summary>
		/// The private data member for maintaining the enabled state.
		/// </summary>
		protected bool enabled = true;
		/// <summary>
		/// Initializes a new instance of the <see cref="ToolWindowToolbar"/> class.
		/// </summary>
		protected internal ToolWindowToolbar():base()
		{
		}

		/// <summary>
		/// Copies the <see cref="ToolWindowToolbar"/> into another existing <see cref="ToolWindowToolbar"/>.
		/// </summary>
		/// <param name="destination">The destination <see cref="ToolWindowToolbar"/>.</param>
		protected internal override void CopyTo(DesktopObject destination)
		{
			// The cast throws InvalidCastException if the destination is not a ToolWindowToolbar.
			// The fields are copied directly, so no events fire.
			ToolWindowToolbar ToolbarDestination = (ToolWindowToolbar)destination;

			ToolbarDestination.enabled = this.enabled;
			ToolbarDestination.visible = this.visible;			

			base.CopyTo(destination);
		}

		/// <summary>
		/// This method reads all of the internal properties from an XML file associated with this <see cref="ToolWindowToolbar"/>' 
		/// creator.  
		/// </summary>
		/// <param name="reader">Well-formed XML.</param>
		/// <exception cref="DeserializeDesktopObjectException">
		/// If any exception occurs.
		/// </exception>
		protected internal override void Deserialize(XmlReader reader)
		{			
			// A missing attribute defaults to true for both values, although a new instance starts
			// with visible set to false. Each assignment raises the matching event and notifies
			// the parent.
			this.Visible = _xmlHelper.ReadBooleanAttribute("Visible", reader, true);
			this.Enabled = _xmlHelper.ReadBooleanAttribute("Enabled", reader, true);
			base.Deserialize(reader);
		}

		/// <summary>
		/// Should be overridden by derived classes to write all of the property values that they define to the 
		/// XML writer because they are saved between instances of the application.  
		/// </summary>
		/// <param name="xmlWriter">Well-formed XML.</param>
		protected internal override void WriteProperties(XmlWriter xmlWriter)
		{
			// The base properties come first, then these attributes, then the child lists after
			// all attributes.
			base.WriteProperties(xmlWriter);
			_xmlHelper.WriteBooleanAttribute("Visible", xmlWriter, this.Visible);
			_xmlHelper.WriteBooleanAttribute("Enabled", xmlWriter, this.Enabled);	
			WriteChildListProperties(xmlWriter);
		}
		
		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="ToolWindowToolbar"/> is enabled.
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
		/// Gets or sets a value indicating whether this <see cref="ToolWindowToolbar"/> is visible.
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
				// True raises ToolWindowToolbarShown and false raises ToolWindowToolbarHidden on
				// every assignment, even when the value does not change.
				if (visible)
				{
					OnToolWindowToolbarShown();
				}
				else
				{
					OnToolWindowToolbarHidden();
				}
				NotifyParent(this);
			}
		}
	
		#endregion

		#region Events

		/// <summary>
		/// Occurs when the <see cref="ToolWindowToolbar"/> is enabled or disabled.
		/// </summary>
		public event EventHandler EnabledChanged;

		/// <summary>
		/// Occurs when the <see cref="ToolWindowToolbar"/> is shown.
		/// </summary>
		public event ToolWindowToolbarShownEventHandler ToolWindowToolbarShown;

		/// <summary>
		/// Occurs when the <see cref="ToolWindowToolbar"/> is hidden.
		/// </summary>
		public event ToolWindowToolbarHiddenEventHandler ToolWindowToolbarHidden;

		#endregion

		#region Setter/Getters

		/// <summary>
		/// Sets the enabled state of the <see cref="ToolWindowToolbar"/>.
		/// </summary>
		protected bool SetEnabled
		{
			set
			{
				enabled = value;
				if (EnabledChanged != null)
				{
					EnabledChanged(this, EventArgs.Empty);
				}
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Sets the visible state of the <see cref="ToolWindowToolbar"/>.
		/// </summary>
		protected bool SetVisible
		{
			set
			{
				visible = value;

				if (visible)
				{
					if (ToolWindowToolbarShown != null)
					{
						ToolWindowToolbarShown(this, EventArgs.Empty);
					}
				}
				else if (ToolWindowToolbarHidden != null)
				{
					ToolWindowToolbarHidden(this, EventArgs.Empty);
				}
				NotifyParent(this);
			}
		}		

		#endregion

		#region Virtual Methods
			
		/// <summary>
		/// Called when the enabled status of the <see cref="ToolWindowToolbar"/> has changed.
		/// </summary>
		protected virtual void OnEnabledChanged()
		{
			if (EnabledChanged != null)
			{
				EnabledChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called when the <see cref="ToolWindowToolbar"/> is shown.
		/// </summary>
		protected virtual void OnToolWindowToolbarShown()
		{
			if (ToolWindowToolbarShown != null)
			{
				ToolWindowToolbarShown(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called when the <see cref="ToolWindowToolbar"/> is hidden.
		/// </summary>
		protected virtual void OnToolWindowToolbarHidden()
		{
			if (ToolWindowToolbarHidden != null)
			{
				ToolWindowToolbarHidden(this, EventArgs.Empty);
			}
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolWindowToolbar"/> class.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="name">The name.</param>
		protected internal ToolWindowToolbar(DesktopObject parent, string name)
			: base(parent, name)
		{
		}
	}
}
