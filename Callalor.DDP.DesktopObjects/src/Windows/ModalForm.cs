namespace Callalor.DDP.DesktopObjects.Windows
{
	using System;
	using System.Xml;
	using System.Windows.Forms;

	/// <summary>
	/// Specifies the display area and behavior of the modal form.
	/// </summary>
	public class ModalForm : Window
	{
		/// <summary>
		/// defines if the modal form has the maximize button on the titlebar.
		/// default is true.
		/// </summary>
		private bool maximiseBox = true;

		/// <summary>
		/// defines if the modal form has the minimize button on the titlebar.
		/// default is true.
		/// </summary>
		private bool minimiseBox = true;

		/// <summary>
		/// defines if the modal form has the control box on the titlebar.
		/// controlBox includes the closebox of the form.
		/// default is true.
		/// </summary>
		private bool controlBox = true;

		/// <summary>
		/// forms buttons to be shown. <see cref ="ModalDialogButtons"/>
		/// default is OK
		/// </summary>
		private ModalDialogButtons modalDialogButtons = ModalDialogButtons.Ok;

		/// <summary>
		/// defines if the modal form is resizeable.
		/// default is true.
		/// </summary>
		private bool resizable = true;

		/// <summary>
		/// defines if the modal form has the help button on the titlebar.
		/// default is false.
		/// </summary>
		private bool helpButton = false;

		/// <summary>
		/// visual layout style of the modal form.
		/// </summary>
		private ModalDialogLayoutStyle layoutStyle;
		
		/// <summary>
		/// Mark form as showed in taskbar or not
		/// </summary>
		private bool showInTaskBar = false;

		/// <summary>
		/// Initializes a new instance of the ModalForm class.
		/// </summary>
		protected internal ModalForm()
		{}

		/// <summary>
		/// Gets or sets a value indicating whether to display the maximise box button in the title bar of the form.
		/// </summary>
		public bool MaximiseBox
		{
			// Returns the stored flag only; the title bar itself is not consulted.
			get
			{
				return this.maximiseBox;
			}
			set
			{
				// Every set raises MaximiseBoxChanged and notifies the parent, even when the value
				// is unchanged, because no equality check is made. The field is written first so
				// handlers and the parent already see the new value.
				this.maximiseBox = value;

				//call virtual method
				this.OnMaximiseBoxChanged();

				//notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to display the minimise box button in the title bar of the form.
		/// </summary>
		public bool MinimiseBox
		{
			get
			{
				return this.minimiseBox;
			}
			set
			{
				// Same order as MaximiseBox: store, then the virtual On method and its event, then
				// notify the parent. This repeats even when the value is unchanged.
				this.minimiseBox = value;

				//call virtual method
				this.OnMinimiseBoxChanged();

				//notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to display the controlbox in the title bar of the form.
		/// </summary>
		public bool ControlBox
		{
			get
			{
				return this.controlBox;
			}
			set
			{
				// Same order as MaximiseBox. A handler reading ControlBox during the event sees
				// the new value.
				this.controlBox = value;

				//call virtual method
				this.OnControlBoxChanged();

				//notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating visual layout style of the modal form.
		/// </summary>
		public ModalDialogLayoutStyle ModalDialogLayoutStyle
		{
			get
			{
				return layoutStyle;
			}
			set
			{
				// Same order as MaximiseBox. Any enum value is accepted, including one with no
				// named member.
				this.layoutStyle = value;

				//call virtual method
				this.OnModalDialogLayoutStyleChanged();

				//notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating visual button style used inside modal form.
		/// </summary>
		public ModalDialogButtons ModalDialogButtons
		{
			get
			{
				return this.modalDialogButtons;
			}
			set
			{
				// Same order as MaximiseBox. Any enum value is accepted without validation.
				this.modalDialogButtons = value;

				//call virtual method
				this.OnModalDialogButtonsChanged();

				//notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to form can be resized.
		/// </summary>
		public bool Resizable
		{
			get
			{
				return this.resizable;
			}
			set
			{
				// Same order as MaximiseBox: store, raise through the virtual method, notify the
				// parent.
				this.resizable = value;

				//call virtual method
				this.OnResizableChanged();

				//notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to display the help button in the title bar of the modal form.
		/// </summary>
		public bool HelpButton
		{
			get
			{
				return this.helpButton;
			}
			set
			{
				// Same order as MaximiseBox: store, raise through the virtual method, notify the
				// parent.
				this.helpButton = value;

				//call virtual method
				this.OnHelpButtonChanged();

				//notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to add modal form to the task bar.
		/// </summary>
		public bool ShowInTaskBar
		{
			get
			{
				return this.showInTaskBar;
			}
			set
			{
				// Same order as MaximiseBox: store, raise through the virtual method, notify the
				// parent.
				this.showInTaskBar = value;

				//call virtual method
				this.OnShowInTaskBarChanged();

				//notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// Occurs when the maximise box property has changed.
		/// </summary>
		public event EventHandler MaximiseBoxChanged;

		/// <summary>
		/// Occurs when the minimise box property has changed.
		/// </summary>
		public event EventHandler MinimiseBoxChanged;

		/// <summary>
		/// Occurs when the controlBox property has changed.
		/// </summary>
		public event EventHandler ControlBoxChanged;

		/// <summary>
		/// Occurs when the ModalDialogLayoutStyle has changed
		/// </summary>
		public event EventHandler ModalDialogLayoutStyleChanged;

		/// <summary>
		/// Occurs when the ModalDialogButtons has changed
		/// </summary>
		public event EventHandler ModalDialogButtonsChanged;

		/// <summary>
		/// Occurs when the resizable property has changed.
		/// </summary>
		public event EventHandler ResizableChanged;

		/// <summary>
		/// Occurs when the HelpButton property has changed.
		/// </summary>
		public event EventHandler HelpButtonChanged;

		/// <summary>
		/// Occurs when the ModalForm has been activated
		/// </summary>
		public event ModalFormActivatedEventHandler ModalFormActivated;

		/// <summary>
		/// Occurs when the ModalForm has been closed
		/// </summary>
		public event ModalFormClosedEventHandler ModalFormClosed;

		/// <summary>
		/// Occurs when the ShowInTaskBar property has changed.
		/// </summary>
		public event EventHandler ShowInTaskBarChanged;

		/// <summary>
		/// runs a modal dialog to receive user input without allowing them to switch to another window in the application until they respond.
		/// </summary>
		/// <returns>result of the executed modal dialog</returns>
		public virtual DialogResult Show()
		{
			// The base form shows nothing and returns None. A derived class must override this to
			// display a dialog.
			return DialogResult.None;
		}

        /// <summary>
        /// Empty in the base class, so calling Close on a plain ModalForm has no effect.
        /// </summary>
        public virtual void Close()
        {
        }

		/// <summary>
		/// Adds one of the standard buttons to the dialog. The base form shows no dialog and adds
		/// nothing; a derived class must override this.
		/// </summary>
		public virtual Button AddStandardButton(ButtonTypes buttonType)
		{
			return null;
		}

		/// <summary>
		/// Adds a button with its own text and click handler to the dialog. The base form shows no
		/// dialog and adds nothing; a derived class must override this.
		/// </summary>
		public virtual Button AddUserButton(string buttonText, ButtonSettings buttonSettings, EventHandler clickEventHandler)
		{
			return null;
		}

		/// <summary>
		/// Removes a button from the dialog. The base form has no buttons and removes nothing.
		/// </summary>
		public virtual bool RemoveButton(Button button)
		{
			return false;
		}

		/// <summary>
		/// Specifies a value indicating whether MaximiseBox changed on GUI site.
		/// - change property Name
		/// - notify parent desktop object
		/// - raise corresponding event.
		/// </summary>
		protected bool SetMaximiseBox
		{
			// Raises MaximiseBoxChanged directly instead of calling OnMaximiseBoxChanged, so a
			// derived override of that method is not run for changes coming from the GUI side. The
			// event is raised before the parent is notified.
			set
			{
				/// store given value in property name
				this.maximiseBox = value;

				/// raise corresponding event
				if (this.MaximiseBoxChanged != null)
					this.MaximiseBoxChanged(this, EventArgs.Empty);

				/// notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// Specifies a value indicating whether MinimiseBox changed on GUI site.
		/// - change property Name
		/// - notify parent desktop object
		/// - raise corresponding event.
		/// </summary>
		protected bool SetMinimiseBox
		{
			// Raises the event directly and skips OnMinimiseBoxChanged, so overrides of that
			// method are not run here.
			set
			{
				/// store given value in property name
				this.minimiseBox = value;

				/// raise corresponding event
				if (this.MinimiseBoxChanged != null)
					this.MinimiseBoxChanged(this, EventArgs.Empty);

				/// notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// Specifies a value indicating whether ControlBox changed on GUI site.
		/// - change property Name
		/// - notify parent desktop object
		/// - raise corresponding event.
		/// </summary>
		protected bool SetControlBox
		{
			// Raises the event directly and skips OnControlBoxChanged, so overrides of that method
			// are not run here.
			set
			{
				/// store given value in property name
				this.controlBox = value;

				/// raise corresponding event
				if (this.ControlBoxChanged != null)
					this.ControlBoxChanged(this, EventArgs.Empty);

				/// notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// This protected access modifier is used, to enable derived classes to setthe LayoutStyle of
		/// the ModalFormProviders.
		/// </summary>
		protected ModalDialogLayoutStyle SetModalDialogLayoutStyle
		{
			// Raises the event directly and skips OnModalDialogLayoutStyleChanged, so overrides of
			// that method are not run here.
			set
			{
				/// store given value in property name
				this.layoutStyle = value;

				/// raise corresponding event
				if (this.ModalDialogLayoutStyleChanged != null)
					this.ModalDialogLayoutStyleChanged(this, EventArgs.Empty);

				/// notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// This protected access modifier is used, to enable derived classes to set the ModalDialogButtons of
		/// the ModalFormProviders.
		/// </summary>
		protected ModalDialogButtons SetModalDialogButtons
		{
			// Raises the event directly and skips OnModalDialogButtonsChanged, so overrides of
			// that method are not run here.
			set
			{
				/// store given value in property name
				this.modalDialogButtons = value;

				/// raise corresponding event
				if (this.ModalDialogButtonsChanged != null)
					this.ModalDialogButtonsChanged(this, EventArgs.Empty);

				/// notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// Specifies a value indicating whether Resizable changed on GUI site.
		/// - change property Name
		/// - notify parent desktop object
		/// - raise corresponding event.
		/// </summary>
		protected bool SetResizable
		{
			// Raises the event directly and skips OnResizableChanged, so overrides of that method
			// are not run here.
			set
			{
				/// store given value in property name
				this.resizable = value;

				/// raise corresponding event
				if (this.ResizableChanged != null)
					this.ResizableChanged(this, EventArgs.Empty);

				/// notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// Specifies a value indicating whether HelpButton changed on GUI site.
		/// - change property Name
		/// - notify parent desktop object
		/// - raise corresponding event.
		/// </summary>
		protected bool SetHelpButton
		{
			// Raises the event directly and skips OnHelpButtonChanged, so overrides of that method
			// are not run here.
			set
			{
				/// store given value in property name
				this.helpButton = value;

				/// raise corresponding event
				if (this.HelpButtonChanged != null)
					this.HelpButtonChanged(this, EventArgs.Empty);

				/// notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// Specifies a value indicating whether showInTaskBar changed on GUI site.
		/// - change property Name
		/// - notify parent desktop object
		/// - raise corresponding event.
		/// </summary>
		protected bool SetShowInTaskBar
		{
			// Raises the event directly and skips OnShowInTaskBarChanged, so overrides of that
			// method are not run here.
			set
			{
				/// store given value in property name
				this.showInTaskBar = value;

				/// raise corresponding event
				if (this.ShowInTaskBarChanged != null)
					this.ShowInTaskBarChanged(this, EventArgs.Empty);

				/// notify parent desktop object
				base.NotifyParent(this);
			}
		}

		/// <summary>
		/// Invokes the MaximiseBoxChanged event.
		/// If overridden by a derived class, the base class version should be called first.
		/// </summary>
		protected virtual void OnMaximiseBoxChanged()
		{
			// The null check skips raising when there are no subscribers.
			if (this.MaximiseBoxChanged != null)
				this.MaximiseBoxChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Invokes the ModalDialogLayoutStyleChanged event.
		/// If overridden by a derived class, the base class version should be called first.
		/// </summary>
		protected virtual void OnModalDialogLayoutStyleChanged()
		{
			if (this.ModalDialogLayoutStyleChanged != null)
				this.ModalDialogLayoutStyleChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Invokes the ModalDialogButtonsChanged event.
		/// If overridden by a derived class, the base class version should be called first.
		/// </summary>
		protected virtual void OnModalDialogButtonsChanged()
		{
			if (this.ModalDialogButtonsChanged != null)
				this.ModalDialogButtonsChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Invokes the MinimiseBoxChanged event.
		/// If overridden by a derived class, the base class version should be called first.
		/// </summary>
		protected virtual void OnMinimiseBoxChanged()
		{
			if (this.MinimiseBoxChanged != null)
				this.MinimiseBoxChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Invokes the ControlBoxChanged event.
		/// If overridden by a derived class, the base class version should be called first.
		/// </summary>
		protected virtual void OnControlBoxChanged()
		{
			if (this.ControlBoxChanged != null)
				this.ControlBoxChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Invokes the HelpButtonChanged event.
		/// If overridden by a derived class, the base class version should be called first.
		/// </summary>
		protected virtual void OnHelpButtonChanged()
		{
			if (this.HelpButtonChanged != null)
				this.HelpButtonChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Invokes the ResizableChanged event.
		/// If overridden by a derived class, the base class version should be called first.
		/// </summary>
		protected virtual void OnResizableChanged()
		{
			if (this.ResizableChanged != null)
				this.ResizableChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Invokes the ModalFormActivated event.
		/// If overridden by a derived class, the base class version should be called first.
		/// </summary>
		protected virtual void OnModalFormActivated()
		{
			// Raised only from here. Nothing in this class calls it, so a derived class decides
			// when activation is reported.
			if (this.ModalFormActivated != null)
				this.ModalFormActivated(this, EventArgs.Empty);
		}

		/// <summary>
		/// Invokes the ModalFormClosed event.
		/// If overridden by a derived class, the base class version should be called first.
		/// </summary>
		protected virtual void OnModalFormClosed()
		{
			// Raised only from here. Nothing in this class calls it, so a derived class decides
			// when closing is reported.
			if (this.ModalFormClosed != null)
				this.ModalFormClosed(this, EventArgs.Empty);
		}

		/// <summary>
		/// Invokes ShowInTaskBar event.
		/// If overridden by a derived class, the base class version should be called first.
		/// </summary>
		protected virtual void OnShowInTaskBarChanged()
		{
			if (this.ShowInTaskBarChanged != null)
				this.ShowInTaskBarChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// This method reads the rest of the desktop object.
		/// caution: before this method will be called, 
		///          parent class MUST call <see cref="M:DesktopObject.Deserialize"/>  
		///          this call should occur after all custom properties were set.
		/// </summary>
		/// <param name="reader">reader to read from</param>
		protected internal override void Deserialize(XmlReader reader)
		{ 
			// Each value is assigned through the public setter, so loading fires one changed event
			// and one parent notification per attribute, eight of each in all. The current value
			// is passed as the default, so a missing attribute keeps the existing setting. The
			// attribute names must stay identical to those in WriteProperties; note the spelling
			// "Maximize", while the property is spelled "Maximise".
			this.MaximiseBox = _xmlHelper.ReadBooleanAttribute("MaximizeBox", reader, this.MaximiseBox);
			this.MinimiseBox = _xmlHelper.ReadBooleanAttribute("MinimizeBox", reader, this.MinimiseBox);
			this.ControlBox = _xmlHelper.ReadBooleanAttribute("ControlBox", reader, this.ControlBox);
			this.HelpButton = _xmlHelper.ReadBooleanAttribute("HelpButton", reader, this.HelpButton);
			this.Resizable = _xmlHelper.ReadBooleanAttribute("Resizable", reader, this.Resizable);
			// The enum readers get the current value as their default, just like the boolean
			// readers.
			this.ModalDialogLayoutStyle= _xmlHelper.ReadModalDialogLayoutStyle("ModalDialogLayoutStyle", reader, this.ModalDialogLayoutStyle);
			this.ModalDialogButtons = _xmlHelper.ReadModalDialogButtons("ModalDialogButtons", reader, this.ModalDialogButtons);
			this.ShowInTaskBar = _xmlHelper.ReadBooleanAttribute("ShowInTaskBar", reader, this.ShowInTaskBar);

			/// call base-class implementation to read rest of the desktopobject
			base.Deserialize(reader);
		}
		
		/// <summary>
		/// Writes the properties of the current desktop object to a file as attributes.
		/// Inheriting classes can override this method to ease serialization of custom properties.
		/// caution: before this method will be called, 
		///          parent calss MUST:
		///			1. call <see cref="M:DesktopObject.WriteProperties"/>
		///			2. call <see cref="M:XmlTextWriter.WriteStartDesktopObject"/> -> to indent the desktopobject correctly
		///		
		///			this call should occur after all custom properties were stored.
		/// </summary>
		/// <param name="xmlWriter">
		/// Writer to write to.
		/// </param>
		protected internal override void WriteProperties(XmlWriter xmlWriter)
		{
			_xmlHelper.WriteBooleanAttribute("MaximizeBox", xmlWriter, this.MaximiseBox);
			_xmlHelper.WriteBooleanAttribute("MinimizeBox", xmlWriter, this.MinimiseBox);
			_xmlHelper.WriteBooleanAttribute("ControlBox", xmlWriter, this.ControlBox);
			_xmlHelper.WriteBooleanAttribute("HelpButton", xmlWriter, this.HelpButton);
			_xmlHelper.WriteBooleanAttribute("Resizable", xmlWriter, this.Resizable);
			// Format "G" writes the member name rather than its number. A value with no named
			// member is written as digits, and a flags combination as a comma-separated list.
			_xmlHelper.WriteAttribute("ModalDialogLayoutStyle", xmlWriter, this.ModalDialogLayoutStyle.ToString("G")); 
			_xmlHelper.WriteAttribute("ModalDialogButtons", xmlWriter, this.ModalDialogButtons.ToString("G"));
			// This attribute is written last to match the read order in Deserialize. The base
			// class writes its own attributes afterwards.
			_xmlHelper.WriteBooleanAttribute("ShowInTaskBar", xmlWriter, this.ShowInTaskBar);

			/// call base class to write following custom properties.
			base.WriteProperties(xmlWriter);
		}

		/// <summary>
		/// Get the name of the element for this desktopobject
		/// override this method to ensure a unique element name for your class
		/// </summary>
		/// <returns>element name as string</returns>
		protected internal override string GetXmlElement()
		{
			// This element name ties the XML element to this class. A derived class that keeps it
			// cannot be told apart from ModalForm by element name.
			return "ModalForm";
		}

		/// <summary>
		/// Copies the current desktop object to the specified desktop object.
		/// caution: before this method will be called, 
		///		     parent object must call <see cref="M:DesktopObject.CopyTo"/> to copy
		///		     custom own properties.
		/// </summary>
		/// <param name="destination">desktop object to take over properties from the current desktop object</param>
		protected internal override void CopyTo(DesktopObject destination)
		{
			// A destination that is not a ModalForm gets none of these fields, but the base copy
			// below still runs.
			ModalForm target = destination as ModalForm;
			if (target != null)
			{
				// Fields are assigned directly, so copying raises no changed events and notifies
				// no parent, unlike the property setters.
				target.maximiseBox = this.maximiseBox;
				target.minimiseBox = this.minimiseBox;
				target.controlBox = this.controlBox;
				target.helpButton = this.helpButton;
				target.resizable = this.resizable;
				target.layoutStyle = this.layoutStyle;
				target.modalDialogButtons = this.modalDialogButtons;
				target.showInTaskBar = this.showInTaskBar;
			}

			// ensure to call base class version of the method at the end
			base.CopyTo(destination);
		}
	}
}
