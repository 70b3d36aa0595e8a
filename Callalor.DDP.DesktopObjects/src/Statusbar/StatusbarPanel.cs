/*
 * Holds the layout and look of one status bar panel (widths, auto-size mode, alignment, colors and
 * border) and announces every change to them. Each public setter stores its value, raises the
 * matching event through its virtual On...Changed method and then calls NotifyParent, and the
 * protected Set... properties do the same but raise the event inline. CopyTo, Deserialize and
 * WriteProperties move the same nine settings between panels and XML. Width is the only setter
 * that does nothing when given its current value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Callalor.DDP.XmlHelper;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DesktopObjects.Statusbar
{
	/// <summary>
	/// Summary description for StatusbarPanel.
	/// </summary>
	public class StatusbarPanel : DesktopObject, IDisposable
	{
		/// <summary>
		/// _alignment and _borderStyle have no initializer, so they start at their enum's zero
		/// value; for System.Windows.Forms.BorderStyle that is None.
		/// </summary>
		private StatusbarPanelAlignment _alignment;
		private BorderStyle _borderStyle;
		private StatusbarPanelAutoSize _autoSize = StatusbarPanelAutoSize.None;
		private Color _backColor = Color.FromKnownColor(KnownColor.Control);
		private Color _borderColor = SystemColors.ControlDark;
		private Color _foreColor = Color.FromKnownColor(KnownColor.ControlText);
		/// <summary>
		/// These widths start at -1, 20 and 100. They are protected, so a subclass that assigns
		/// them directly skips the change events and NotifyParent that the public properties raise.
		/// </summary>
		protected int maxWidth = -1;
		protected int minWidth = 20;
		protected int width = 100;

		/// <summary>
		/// Both are created once in the constructor with this panel as owner and are readonly, so
		/// Description and ToolTipText always return the same instance.
		/// </summary>
		private readonly StatusbarPanelDescriptionReference _description;
		private readonly ResourceString _toolTipText;

		#region Event declarations
		/// <summary>
		/// Private backing delegates for the public events further down. Each is null while nothing
		/// is subscribed, which is why every raise checks for null first.
		/// </summary>
		event EventHandler AutoSizeChangedEvent;
		event EventHandler AlignmentChangedEvent;
		event EventHandler WidthChangedEvent;
		event EventHandler MinWidthChangedEvent;
		event EventHandler MaxWidthChangedEvent;
		event EventHandler BackColorChangedEvent;
		event EventHandler ForeColorChangedEvent;
		event EventHandler BorderStyleChangedEvent;
		event EventHandler BorderColorChangedEvent;
		#endregion

		protected internal StatusbarPanel()
		{
			_description = new StatusbarPanelDescriptionReference(this, "Description");
			_toolTipText = new ResourceString(this, "ToolTipText");
		}

		[NotSerializable]
		public int CurrentIndex
		{
			get
			{
				// Finds this panel's position by walking the parent list from the start, or
				// returns -1 if there is no parent or no match. The loop does not stop at a match,
				// so a panel listed twice reports its last index; for a parent holding [a, b,
				// this] the result is 2. The cast throws InvalidCastException if Parent is not a
				// StatusbarPanelList.
				int result = - 1;
				int currentIndex = - 1;
				if(Parent != null)
				{
					foreach (StatusbarPanel statusbarPanel in (StatusbarPanelList)Parent)
					{
						currentIndex ++;
						if (statusbarPanel.Equals(this))
						{
							result = currentIndex;
						}
					}
				}
				return result;
			}
		}

		public StatusbarPanelDescriptionReference Description
		{
			get
			{
				return _description;
			}
		}

		/// <summary>
		/// These write-only setters store the value, raise the event inline and then call
		/// NotifyParent. Because they do not go through the virtual On...Changed methods, an
		/// override of those methods is not called when one of them is used.
		/// </summary>
		protected StatusbarPanelAlignment SetAlignment
		{
			set
			{
				this._alignment = value;
				if (AlignmentChangedEvent != null)
				{
					AlignmentChangedEvent(this, EventArgs.Empty);
				}

				NotifyParent(this);
			}
		}

		protected StatusbarPanelAutoSize SetAutoSize
		{
			set
			{
				this._autoSize = value;
				if (AutoSizeChangedEvent != null)
				{
					AutoSizeChangedEvent(this, EventArgs.Empty);
				}

				NotifyParent(this);
			}
		}

		protected int SetMinWidth
		{
			set
			{
				this.minWidth = value;
				if (MinWidthChangedEvent != null)
				{
					MinWidthChangedEvent(this, EventArgs.Empty);
				}

				NotifyParent(this);
			}
		}

		protected int SetMaxWidth
		{
			set
			{
				this.maxWidth = value;
				if (MaxWidthChangedEvent != null)
				{
					MaxWidthChangedEvent(this, EventArgs.Empty);
				}

				NotifyParent(this);
			}
		}

		protected int SetWidth
		{
			set
			{
				this.width = value;
				if (WidthChangedEvent != null)
				{
					WidthChangedEvent(this, EventArgs.Empty);
				}

				NotifyParent(this);
			}
		}

		protected Color SetBackColor
		{
			set
			{
				this._backColor = value;
				if (BackColorChangedEvent != null)
				{
					BackColorChangedEvent(this, EventArgs.Empty);
				}

				NotifyParent(this);
			}
		}

		protected Color SetForeColor
		{
			set
			{
				this._foreColor = value;
				if (ForeColorChangedEvent != null)
				{
					ForeColorChangedEvent(this, EventArgs.Empty);
				}

				NotifyParent(this);
			}
		}

		protected BorderStyle SetBorderStyle
		{
			set
			{
				this._borderStyle = value;
				if (BorderStyleChangedEvent != null)
				{
					BorderStyleChangedEvent(this, EventArgs.Empty);
				}

				NotifyParent(this);
			}
		}

		protected Color SetBorderColor
		{
			set
			{
				this._borderColor = value;
				if (BorderColorChangedEvent != null)
				{
					BorderColorChangedEvent(this, EventArgs.Empty);
				}

				NotifyParent(this);
			}
		}

		/// <summary>
		/// Each On...Changed method raises only its event. NotifyParent is left to the calling
		/// setter, so an override that leaves out the base call stops subscribers from being told,
		/// while the parent is still notified.
		/// </summary>
		protected virtual void OnAutoSizeChanged()
		{
			if (AutoSizeChangedEvent != null)
			{
				AutoSizeChangedEvent(this, EventArgs.Empty);
			}
		}

		protected virtual void OnAlignmentChanged()
		{
			if (AlignmentChangedEvent != null)
			{
				AlignmentChangedEvent(this, EventArgs.Empty);
			}
		}

		protected virtual void OnMinWidthChanged()
		{
			if (MinWidthChangedEvent != null)
			{
				MinWidthChangedEvent(this, EventArgs.Empty);
			}
		}

		protected virtual void OnMaxWidthChanged()
		{
			if (MaxWidthChangedEvent != null)
			{
				MaxWidthChangedEvent(this, EventArgs.Empty);
			}
		}

		protected virtual void OnWidthChanged()
		{
			if (WidthChangedEvent != null)
			{
				WidthChangedEvent(this, EventArgs.Empty);
			}
		}

		protected virtual void OnBackColorChanged()
		{
			if (BackColorChangedEvent != null)
			{
				BackColorChangedEvent(this, EventArgs.Empty);
			}
		}

		protected virtual void OnForeColorChanged()
		{
			if (ForeColorChangedEvent != null)
			{
				ForeColorChangedEvent(this, EventArgs.Empty);
			}
		}

		protected virtual void OnBorderStyleChanged()
		{
			if (BorderStyleChangedEvent != null)
			{
				BorderStyleChangedEvent(this, EventArgs.Empty);
			}
		}

		protected virtual void OnBorderColorChanged()
		{
			if (BorderColorChangedEvent != null)
			{
				BorderColorChangedEvent(this, EventArgs.Empty);
			}
		}

		protected internal override void CopyTo(DesktopObject destination)
		{
			// The cast throws InvalidCastException for a destination that is not a StatusbarPanel.
			// The fields are assigned directly, so the destination raises no change events and no
			// NotifyParent while copying.
			StatusbarPanel panel = (StatusbarPanel)destination;
			panel.width = width;
			panel.minWidth = minWidth;
			panel.maxWidth = maxWidth;
			panel._autoSize = _autoSize;
			panel._alignment = _alignment;
			panel._backColor = _backColor;
			panel._foreColor = _foreColor;
			panel._borderStyle = _borderStyle;
			panel._borderColor = _borderColor;
			base.CopyTo (destination);
		}

		protected internal override void Deserialize(XmlReader reader)
		{
			// Every value goes through its public setter, so each read raises that property's
			// event and NotifyParent; Width does so only if the value read differs. The current
			// value is passed to each read, and MinWidth and MaxWidth are set before Width.
			MinWidth = _xmlHelper.ReadIntegerAttribute("MinWidth", reader, MinWidth);
			MaxWidth = _xmlHelper.ReadIntegerAttribute("MaxWidth", reader, MaxWidth);
			Width = _xmlHelper.ReadIntegerAttribute("Width", reader, Width);
			BackColor = _xmlHelper.ReadColorAttribute("BackColor", reader, BackColor);
			ForeColor = _xmlHelper.ReadColorAttribute("ForeColor", reader, ForeColor);
			BorderColor = _xmlHelper.ReadColorAttribute("BorderColor", reader, BorderColor);
			BorderStyle = _xmlHelper.ReadBorderStyleAttribute("BorderStyle", reader, BorderStyle);
			AutoSize = _xmlHelper.ReadStatusbarAutosizeAttribute("AutoSize", reader, AutoSize);
			Alignment = _xmlHelper.ReadAlignmentAttribute("Alignment", reader, Alignment);

			base.Deserialize(reader);
		}

		protected internal override void WriteProperties(XmlWriter xmlWriter)
		{
			// The base attributes are written first and the child lists last, because an XmlWriter
			// must have written all attributes of an element before any child content. The
			// attribute names match those read in Deserialize.
			base.WriteProperties (xmlWriter);
			// XmlConvert formats the integers independently of culture. Enums use the "G" format,
			// which writes the member name, or the number if the value matches no member.
			_xmlHelper.WriteAttribute("MinWidth", xmlWriter, XmlConvert.ToString(MinWidth));
			_xmlHelper.WriteAttribute("MaxWidth", xmlWriter, XmlConvert.ToString(MaxWidth));
			_xmlHelper.WriteAttribute("Width", xmlWriter, XmlConvert.ToString(Width));
			_xmlHelper.WriteColorAttribute("BackColor", xmlWriter, BackColor);
			_xmlHelper.WriteColorAttribute("ForeColor", xmlWriter, ForeColor);
			_xmlHelper.WriteColorAttribute("BorderColor", xmlWriter, BorderColor);
			_xmlHelper.WriteAttribute("BorderStyle", xmlWriter, BorderStyle.ToString("G"));
			_xmlHelper.WriteAttribute("AutoSize", xmlWriter, AutoSize.ToString("G"));
			_xmlHelper.WriteAttribute("Alignment", xmlWriter, Alignment.ToString("G"));
			base.WriteChildListProperties (xmlWriter);
		}

		protected internal override string GetXmlElement()
		{
			return "StatusbarPanel";
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the panel's size is determined by its contents.
		/// </summary>
		public StatusbarPanelAutoSize AutoSize
		{
			get
			{
				return _autoSize;
			}
			set
			{
				_autoSize = value;
				OnAutoSizeChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the text-alignment for the panel's contents.
		/// </summary>
		public StatusbarPanelAlignment Alignment
		{
			get
			{
				return _alignment;
			}
			set
			{
				_alignment = value;
				OnAlignmentChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the minimum width,in pixels, of a panel in the status bar.
		/// </summary>
		public int MinWidth
		{
			get
			{
				return minWidth;
			}
			set
			{
				minWidth = value;
				OnMinWidthChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the maximum width,in pixels, of a panel in the status bar.
		/// </summary>
		public int MaxWidth
		{
			get
			{
				return maxWidth;
			}
			set
			{
				maxWidth = value;
				OnMaxWidthChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the width, in pixels, of a panel in the status bar.
		/// </summary>
		public int Width
		{
			get
			{
				return width;
			}

			set
			{
				// The equal-value check means assigning the current width raises nothing, unlike
				// the other setters, which notify on every assignment. No setter checks Width
				// against MinWidth or MaxWidth; any int is stored.
				if (width != value)
				{
					width = value;
					OnWidthChanged();
					NotifyParent(this);
				}
			}
		}
	
		public ResourceString ToolTipText
		{
			get
			{
				return _toolTipText;
			}
		}

		/// <summary>
		/// Gets or sets the background color for the panel's text.
		/// </summary>
		public Color BackColor
		{
			get
			{
				return _backColor;
			}
			set
			{
				_backColor = value;
				OnBackColorChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the foreground color for the panel's text.
		/// </summary>
		public Color ForeColor
		{
			get
			{
				return _foreColor;
			}
			set
			{
				_foreColor = value;
				OnForeColorChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the border for a panel in the control.
		/// </summary>
		public BorderStyle BorderStyle
		{
			get
			{
				return _borderStyle;
			}
			set
			{
				_borderStyle = value;
				OnBorderStyleChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the border color for a panel in the Statusbar control.
		/// </summary>
		public Color BorderColor
		{
			get
			{
				return _borderColor;
			}
			set
			{
				_borderColor = value;
				OnBorderColorChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// The base panel hosts no control and returns null. Subclasses may override this, so
		/// callers must handle a null result.
		/// </summary>
		public virtual object GetHostedControl()
		{
			return null;
		}

		#region Eventse implementaion
		/// <summary>
		/// Each public event only adds or removes handlers on its private delegate. Subscribing has
		/// no other effect.
		/// </summary>
		public event EventHandler AutoSizeChanged
		{
			add
			{
				AutoSizeChangedEvent += value;
			}
			remove
			{
				AutoSizeChangedEvent -= value;
			}
		}

		public event EventHandler AlignmentChanged
		{
			add
			{
				AlignmentChangedEvent += value;
			}
			remove
			{
				AlignmentChangedEvent -= value;
			}
		}

		public event EventHandler WidthChanged
		{
			add
			{
				WidthChangedEvent += value;
			}
			remove
			{
				WidthChangedEvent -= value;
			}
		}

		public event EventHandler MinWidthChanged
		{
			add
			{
				MinWidthChangedEvent += value;
			}
			remove
			{
				MinWidthChangedEvent -= value;
			}
		}

		public event EventHandler MaxWidthChanged
		{
			add
			{
				MaxWidthChangedEvent += value;
			}
			remove
			{
				MaxWidthChangedEvent -= value;
			}
		}

		public event EventHandler BackColorChanged
		{
			add
			{
				BackColorChangedEvent += value;
			}
			remove
			{
				BackColorChangedEvent -= value;
			}
		}

		public event EventHandler ForeColorChanged
		{
			add
			{
				ForeColorChangedEvent += value;
			}
			remove
			{
				ForeColorChangedEvent -= value;
			}
		}

		public event EventHandler BorderStyleChanged
		{
			add
			{
				BorderStyleChangedEvent += value;
			}
			remove
			{
				BorderStyleChangedEvent -= value;
			}
		}

		public event EventHandler BorderColorChanged
		{
			add
			{
				BorderColorChangedEvent += value;
			}
			remove
			{
				BorderColorChangedEvent -= value;
			}
		}
		#endregion
		#region IDisposable implemenation
		/// <summary>
		/// Dispose only calls Destroy. With no finalizer here, Destroy runs only when Dispose is
		/// called explicitly.
		/// </summary>
		public void Dispose()
		{
			this.Destroy();
		}
		#endregion
	}
}
