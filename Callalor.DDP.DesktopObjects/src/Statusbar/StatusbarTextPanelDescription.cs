using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Callalor.DDP.XmlHelper;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DesktopObjects.Statusbar
{
	/// <summary>
	/// Summary description for StatusbarTextPanelDescription.
	/// </summary>
	public class StatusbarTextPanelDescription : StatusbarPanelDescription
	{
		private Font font;
		private readonly ResourceString text;

		#region Event declarations
		event EventHandler FontChangedEvent;
		#endregion

		protected internal StatusbarTextPanelDescription()
		{
			// A throwaway StatusBar supplies the platform's default status bar font. The control
			// itself is not disposed here.
			StatusBar bar = new StatusBar();
			font = bar.Font;
			text = new ResourceString(this, "Text");
		}

		protected Font SetFont
		{
			set
			{
				this.font = value;
				if (FontChangedEvent != null)
				{
					FontChangedEvent(this, EventArgs.Empty);
				}

				NotifyParent(this);
			}
		}

		protected virtual void OnFontChanged()
		{
			if (FontChangedEvent != null)
			{
				FontChangedEvent(this, EventArgs.Empty);
			}
		}

		protected internal override void Deserialize(XmlReader reader)
		{
			// Passes false so the base reads attributes without also reading the children, because
			// the Font element must be consumed first.
			base.Deserialize (reader, false);

			// Skips nodes until the Font element. If this element has no Font element, reading
			// stops at its end and the current font is kept.
			if (reader.IsEmptyElement)
				return;
			while(reader.Name.Equals("Font") == false && reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals(GetXmlElement()))
					return;
			}

			// currently only a proprietary deserialize method is used
			if (reader.Name.Equals("Font"))
				Font = _xmlHelper.ReadFont(reader, "Font", Font); 

			// deserialize child elements
			DeserializeChildren(reader);
		}

		protected internal override void WriteProperties(XmlWriter xmlWriter)
		{
			base.WriteProperties (xmlWriter);

			// currently only a proprietary serialize method is used
			xmlWriter.WriteStartElement("Font");
			// XmlConvert writes culture-invariant numbers, so a size like 8.25 reads back the same
			// under any locale.
			xmlWriter.WriteAttributeString("Size", XmlConvert.ToString(Font.Size));
			xmlWriter.WriteAttributeString("FontStyleBold", XmlConvert.ToString(Font.Bold));
			xmlWriter.WriteAttributeString("FontStyleItalic", XmlConvert.ToString(Font.Italic));
			xmlWriter.WriteAttributeString("FontStyleUnderline", XmlConvert.ToString(Font.Underline));
			xmlWriter.WriteAttributeString("FontStyleStrikeout", XmlConvert.ToString(Font.Strikeout));
			xmlWriter.WriteAttributeString("FontFamily", Font.FontFamily.Name);
			xmlWriter.WriteEndElement();

			base.WriteChildListProperties(xmlWriter);
		}

		protected internal override bool HasPropertiesToWrite()
		{
			return (Font != null);
		}

		protected internal override string GetXmlElement()
		{
			return "StatusbarTextPanelDescription";
		}

		/// <summary>
		/// Gets or sets the font for the text in the StatusBarPanel.
		/// </summary>
		public Font Font
		{
			get
			{
				return font;
			}
			set
			{
				this.font = value;
				OnFontChanged();
				NotifyParent(this);
			}
		}

		public ResourceString Text
		{
			get
			{
				return text;
			}
		}

		#region Eventse implementaion
		public event EventHandler FontChanged
		{
			add
			{
				FontChangedEvent += value;
			}
			remove
			{
				FontChangedEvent -= value;
			}
		}
		#endregion
	}
}
