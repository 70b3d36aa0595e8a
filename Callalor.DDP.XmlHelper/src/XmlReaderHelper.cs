/*
 * Reads typed values from the attributes of the XmlReader's current node, so the reader must sit
 * on the wanted element. Most readers get their text from ReadStringAttribute, passing
 * String.Empty as the default so a missing or empty attribute can be detected. They then convert
 * it with Convert or with the StringTo methods inherited from XmlDocumentElementHelper. A null
 * reader or a missing attribute yields the caller's default, except in ReadFont, which builds a
 * new Font.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace Callalor.DDP.XmlHelper
{
	public class XmlReaderHelper : XmlDocumentElementHelper
	{
	
		public bool ReadBooleanAttribute(string attribute, XmlReader reader, bool defaultValue)
		{
			if (reader != null)
			{
				var value = reader.GetAttribute(attribute);
				if (!String.IsNullOrEmpty(value))
				{
					// Convert.ToBoolean accepts only "true" or "false", case-insensitively; text
					// such as "1" throws FormatException.
					return Convert.ToBoolean(value);
				}
			}
			return defaultValue;
		}

		public string ReadStringAttribute(string attribute, XmlReader reader, string defaultValue)
		{
			string value = defaultValue;
            // A non-null reader replaces the default, with null when the attribute is absent; the
            // check below restores the default for null or empty text.
            if (reader != null)
                value = reader.GetAttribute(attribute);
			if (String.IsNullOrEmpty(value))
			{
				return defaultValue;
			}
			return value;
		}

		public string ReadFilenameAttribute(string attribute, XmlReader reader, string defaultValue)
		{
			return ReadStringAttribute(attribute, reader, defaultValue);
		}

		public int ReadIntegerAttribute(string attribute, XmlReader reader, int defaultValue)
		{
			var value = ReadStringAttribute(attribute, reader, String.Empty);
			if (reader != null && !String.IsNullOrEmpty(value))
			{
				// Convert.ToInt32 parses in the current culture and throws FormatException on
				// non-numeric text and OverflowException outside the Int32 range.
				return Convert.ToInt32(value);
			}
			return defaultValue;
		}

		public Point ReadPointAttribute(string attribute, XmlReader reader, Point defaultValue)
		{
			if (reader != null)
			{
				var point = defaultValue.IsEmpty ? new Point(0, 0) : defaultValue;
				// Each coordinate falls back on its own: for attribute "Loc" with only LocX="5"
				// and a default of (1,2), the result is (5,2).
				point.X = ReadIntegerAttribute(attribute + "X", reader, point.X);
				point.Y = ReadIntegerAttribute(attribute + "Y", reader, point.Y);
				return point;
			}
			return defaultValue;
		}

		public Size ReadSizeAttribute(string attribute, XmlReader reader, Size defaultValue)
		{
			Size size = defaultValue.IsEmpty ? new Size(0, 0) : defaultValue;
			// With a null reader, ReadIntegerAttribute returns each default field, so the default
			// size comes back.
			size.Width = ReadIntegerAttribute(attribute + "Width", reader, size.Width);
			size.Height = ReadIntegerAttribute(attribute + "Height", reader, size.Height);
			return size;
		}

		public Icon ReadIconAttribute(string attribute, XmlReader reader, Icon defaultValue)
		{
			if (reader != null)
			{
				var icon = ReadStringAttribute(attribute, reader, String.Empty);
				if (!String.IsNullOrEmpty(icon))
				{
					return StringToIcon(icon);
				}
			}
			return defaultValue;
		}

		public Image ReadImageAttribute(string attribute, XmlReader reader, Image defaultValue)
		{
			if (reader != null)
			{
				var fileName = ReadFilenameAttribute(attribute, reader, String.Empty);
				if (!String.IsNullOrEmpty(fileName))
				{
					return StringToImage(fileName);
				}
			}
			return defaultValue;
		}

		public Color ReadColorAttribute(string attribute, XmlReader reader, Color defaultValue)
		{
			var color = ReadStringAttribute(attribute, reader, String.Empty);
			if (!String.IsNullOrEmpty(color))
			{
				Color result = StringToColor(color);
				// A Color.Empty result counts as unreadable, so the default is returned rather
				// than an empty color.
				if (result != Color.Empty)
				{
					return result;
				}
			}
			return defaultValue;
		}

		public BorderStyle ReadBorderStyleAttribute(string attribute, XmlReader reader, BorderStyle defaultValue)
		{
			var borderStyle = ReadStringAttribute(attribute, reader, String.Empty);
			return !String.IsNullOrEmpty(borderStyle) ? StringToBorderStyle(borderStyle) : defaultValue;
		}

		public Keys ReadKeyCode(string attribute, XmlReader reader, Keys defaultValue)
		{
			var keyStroke = ReadStringAttribute(attribute, reader, String.Empty);
			if (!String.IsNullOrEmpty(keyStroke))
			{
				var keyCode = StringToKeyStroke(keyStroke);
				// Because Keys.None counts as no match, a stored None can never replace a non-None
				// default.
				return keyCode == Keys.None ? defaultValue : keyCode;
			}
			return defaultValue;
		}

		public bool ReadFilterKeyStroke(string attribute, XmlReader reader, bool defaultValue)
		{
			return ReadBooleanAttribute(attribute, reader, defaultValue);
		}

		public Uri ReadUriAttribute(string attribute, XmlReader reader, Uri defaultValue)
		{
			if (reader != null)
			{
				var hyperlink = ReadStringAttribute(attribute, reader, String.Empty);
				if (!String.IsNullOrEmpty(hyperlink))
				{
					// Absolute and relative URIs are accepted; malformed text throws
					// UriFormatException.
					return new Uri(hyperlink, UriKind.RelativeOrAbsolute);
				}
			}
			return defaultValue;
		}

		public Font ReadFont(XmlReader reader, string fontName, Font defaultFont)
		{
			// The default size is formatted with the invariant culture so float.Parse reads it
			// back in any culture: 8.25 becomes "8.25" and then 8.25f. A null defaultFont throws
			// here.
			var size = ReadStringAttribute(FontElement.FontSize, reader, defaultFont.Size.ToString(CultureInfo.InvariantCulture));
			var fSize = float.Parse(size, CultureInfo.InvariantCulture);
			// Each true flag is ORed in; Bold and Italic true with the others absent gives Bold |
			// Italic.
			var fontStyle = FontStyle.Regular;
			var isBold = ReadBooleanAttribute(FontElement.FontStyleBold, reader, false);
			if (isBold)
			{
				fontStyle = fontStyle | FontStyle.Bold;
			}
			var isItalic = ReadBooleanAttribute(FontElement.FontStyleItalic, reader, false);
			if (isItalic)
			{
				fontStyle = fontStyle | FontStyle.Italic;
			}
			var isUnderline = ReadBooleanAttribute(FontElement.FontStyleUnderline, reader, false);
			if (isUnderline)
			{
				fontStyle = fontStyle | FontStyle.Underline;
			}
			var isStrikeout = ReadBooleanAttribute(FontElement.FontStyleStrikeout, reader, false);
			if (isStrikeout)
			{
				fontStyle = fontStyle | FontStyle.Strikeout;
			}
			var defaultFontfamily = defaultFont.FontFamily;
			var name = ReadStringAttribute(FontElement.FontFamily, reader, defaultFontfamily.Name);
			// A new Font is built even when no attribute is present, so callers never get
			// defaultFont itself.
			Font font = new Font(name, fSize, fontStyle);
			return font;
		}

		public object ReadTypeFromXml(string attribute, XmlReader reader, object defaultValue)
		{
			var type = ReadStringAttribute(attribute, reader, String.Empty);
			if (String.IsNullOrEmpty(type))
			{
				return defaultValue;
			}
			// Non-empty text goes to the inherited StringToBoolIntString, and its result is
			// returned as is.
			return StringToBoolIntString(type);
		}
	}
}
