using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Visitors;

namespace Callalor.DDP.DesktopObjects.Statusbar {

	/// <summary>
	/// Status bar settings; every public setter raises its own event and then notifies the parent.
	/// </summary>
	public class Statusbar : DesktopObject {
	
		#region Member variables
		protected BorderStyle borderStyle;

		protected Color borderColor = SystemColors.ControlDark;

		protected bool m_freeze;

		protected StatusbarPanelList panels;

		private readonly ResourceString _toolTipText;

		protected bool visible;

		/// <summary>
		/// Defaults used when a saved document omits the attribute, since Deserialize reads with
		/// the current value as fallback.
		/// </summary>
		private int _height = 24;
		private int _horizontalPadding = 2;
		private int _verticalPadding = 2;
		#endregion

		#region Events
		public event EventHandler HeightChanged;

		public event EventHandler BorderStyleChanged;

		public event EventHandler BorderColorChanged;

		public event EventHandler VerticalPaddingchanged;

		public event EventHandler HorizontalPaddingChanged;

		public event EventHandler VisibleChanged;

		public event EventHandler FreezeChanged;
		#endregion

		#region Constructors
		/// <summary>
		///		Constructs an instance of <see cref="Statusbar"/>.

		/// </summary>
		protected internal Statusbar() {
			_toolTipText = new ResourceString(this, "ToolTipText");
			panels = new StatusbarPanelList(this, "Panels");
		}
		#endregion

		#region Public properties
		public StatusbarPanelList Panels {
			get { return panels; }
		}

		public ResourceString ToolTipText {
			get { return _toolTipText; }
		}

		public int Height {
			get {
				return _height;
			}
			set {
				_height = value;

				OnHeightChanged();

				// Notyfy; the parent that my current properties where changed.
				NotifyParent(this);
			}
		}

		public BorderStyle BorderStyle {
			get {
				return borderStyle;
			}
			set {
				borderStyle = value;

				OnBorderStyleChanged();

				// Notyfy; the parent that my current properties where changed.
				NotifyParent(this);
			}
		}

		public Color BorderColor {
			get {
				return borderColor;
			}
			set {
				borderColor = value;

				OnBorderColorChanged();

				// Notyfy; the parent that my current properties where changed.
				NotifyParent(this);
			}
		}

		public int VerticalPadding {
			get {
				return _verticalPadding;
			}
			set {
				_verticalPadding = value;
				// Zero is raised to one, but negative values are kept as given.
				if(_verticalPadding == 0) {
					_verticalPadding = 1;
				}

				OnVerticalPaddingChanged();

				// Notyfy; the parent that my current properties where changed.
				NotifyParent(this);
			}
		}

		public int HorizontalPadding {
			get {
				return _horizontalPadding;
			}
			set {
				_horizontalPadding = value;
				// Zero is raised to one, but negative values are kept as given.
				if(_horizontalPadding == 0) {
					_horizontalPadding = 1;
				}

				OnHorizontalPaddingChanged();

				// Notyfy; the parent that my current properties where changed.
				NotifyParent(this);
			}
		}

		[NotSerializable]
		public bool IsVisible {
			get {
				return visible;
			}
		}

		[NotSerializable]
		public virtual bool Freeze {
			get {
				return m_freeze;
			}
			set {
				m_freeze = value;

				OnFreezeChanged();

				// Notyfy; the parent that my current properties where changed.
				NotifyParent(this);
			}
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Internal setters skip the virtual On... hooks, so overrides see no call, and they apply
		/// no zero-to-one padding rule.
		/// </summary>
		internal int SetHeight {
			set {
				_height = value;

				// Notyfy; siblings.
				if(HeightChanged != null) {
					HeightChanged(this, EventArgs.Empty);
				}

				// Notyfy; the parent that my current properties where changed.
				NotifyParent(this);
			}
		}

		internal BorderStyle SetBorderStyle {
			set {
				borderStyle = value;

				// Notyfy; siblings.
				if(BorderStyleChanged != null) {
					BorderStyleChanged(this, EventArgs.Empty);
				}

				// Notyfy; the parent that my current properties where changed.
				NotifyParent(this);
			}
		}

		internal Color SetBorderColor {
			set {
				borderColor = value;

				// Notyfy; siblings.
				if(BorderColorChanged != null) {
					BorderColorChanged(this, EventArgs.Empty);
				}

				// Notyfy; the parent that my current properties where changed.
				NotifyParent(this);
			}
		}

		internal int SetVerticalPadding {
			set {
				// Unlike VerticalPadding, zero is stored as is.
				_verticalPadding = value;

				// Notyfy; siblings.
				if(VerticalPaddingchanged != null) {
					VerticalPaddingchanged(this, EventArgs.Empty);
				}

				// Notyfy; the parent that my current properties where changed.
				NotifyParent(this);
			}
		}

		internal int SetHorizontalPadding {
			set {
				_horizontalPadding = value;

				// Notyfy; siblings.
				if(HorizontalPaddingChanged != null) {
					HorizontalPaddingChanged(this, EventArgs.Empty);
				}

				// Notyfy; the parent that my current properties where changed.
				NotifyParent(this);
			}
		}

		/// <summary>
		/// This is the only setter that raises VisibleChanged; OnVisibleChanged is never called in
		/// this class.
		/// </summary>
		internal bool SetVisible {
			set {
				visible = value;

				// Notyfy; siblings.
				if(VisibleChanged != null) {
					VisibleChanged(this, EventArgs.Empty);
				}

				// Notyfy; the parent that my current properties where changed.
				NotifyParent(this);
			}
		}

		protected virtual void OnHeightChanged () {
			// Notyfy; siblings.
			if(HeightChanged != null) {
				HeightChanged(this, EventArgs.Empty);
			}
		}

		protected virtual void OnBorderStyleChanged() {
			// Notyfy; siblings.
			if(BorderStyleChanged != null) {
				BorderStyleChanged(this, EventArgs.Empty);
			}
		}

		protected virtual void OnBorderColorChanged () {
			// Notyfy; siblings.
			if(BorderColorChanged != null) {
				BorderColorChanged(this, EventArgs.Empty);
			}
		}

		protected virtual void OnVerticalPaddingChanged () {
			// Notyfy; siblings.
			if(VerticalPaddingchanged != null) {
				VerticalPaddingchanged(this, EventArgs.Empty);
			}
		}

		protected virtual void OnHorizontalPaddingChanged () {
			// Notyfy; siblings.
			if(HorizontalPaddingChanged != null) {
				HorizontalPaddingChanged(this, EventArgs.Empty);
			}
		}

		protected virtual void OnVisibleChanged () {
			// Notyfy; siblings.
			if(VisibleChanged != null) {
				VisibleChanged(this, EventArgs.Empty);
			}
		}

		protected virtual void OnFreezeChanged () {
			// Notyfy; siblings.
			if(FreezeChanged != null) {
				FreezeChanged(this, EventArgs.Empty);
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Fields are copied directly, so the destination raises no events and no parent
		/// notification; panels and tooltip are left to the base copy.
		/// </summary>
		protected internal override void CopyTo(DesktopObject destination) {

			// Throws InvalidCastException if the destination is not a Statusbar.
			Statusbar destinationStatusbar = (Statusbar) destination;

			destinationStatusbar._height = _height;
			destinationStatusbar.borderStyle = borderStyle;
			destinationStatusbar.borderColor = borderColor;
			destinationStatusbar._horizontalPadding = _horizontalPadding;
			destinationStatusbar._verticalPadding = _verticalPadding;
			destinationStatusbar.visible = visible;

			base.CopyTo(destination);
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Goes through the public setters, so each attribute read fires its event and a parent
		/// notification, and a saved zero padding loads as one.
		/// </summary>
		protected internal override void Deserialize(XmlReader reader) {
			Height = _xmlHelper.ReadIntegerAttribute("Height", reader, Height);
			VerticalPadding = _xmlHelper.ReadIntegerAttribute("VerticalPadding", reader, VerticalPadding);
			HorizontalPadding = _xmlHelper.ReadIntegerAttribute("HorizontalPadding", reader, HorizontalPadding);
			BorderColor = _xmlHelper.ReadColorAttribute("BorderColor", reader, BorderColor);
			BorderStyle = _xmlHelper.ReadBorderStyleAttribute("BorderStyle", reader, BorderStyle);

			base.Deserialize(reader);
		}

		protected internal override void WriteProperties(XmlWriter xmlWriter) {

			// Base properties are written first and the child lists last, after these attributes.
			base.WriteProperties(xmlWriter);

			_xmlHelper.WriteAttribute("Height", xmlWriter, XmlConvert.ToString(Height));
			_xmlHelper.WriteAttribute("VerticalPadding", xmlWriter, XmlConvert.ToString(VerticalPadding));
			_xmlHelper.WriteAttribute("HorizontalPadding", xmlWriter, XmlConvert.ToString(HorizontalPadding));
			_xmlHelper.WriteColorAttribute("BorderColor", xmlWriter, BorderColor);
			_xmlHelper.WriteAttribute("BorderStyle", xmlWriter, BorderStyle.ToString("G"));

			base.WriteChildListProperties(xmlWriter);
		}

		protected internal override string GetXmlElement() {
			return typeof(Statusbar).Name;
		}
		#endregion
	}
}
