/*
 * Reads settings stored as attributes of XML elements and writes them back. The find methods look
 * for elements by local name, in the namespace of the element they start from. All read methods go
 * through ReadStringAttribute, so a missing attribute and an empty one both give the caller's
 * default. Only non-empty text is converted, by Convert, a constructor or the base class's
 * StringTo helpers. The write methods are the counterparts: points and sizes are split into two
 * attributes with the same suffixes the readers use, and booleans and numbers are written with
 * XmlConvert.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Callalor.DDP.XmlHelper
{
	/// <summary>
	/// Finds elements of an XmlDocument and reads typed attributes from an XmlElement; writes
	/// typed attributes to an XmlWriter. A missing or empty attribute reads as the default.
	/// </summary>
	public class XmlDocumentElementHelper : XmlHelperBase, IXmlHelper
	{
		#region Find methods

		/// <summary>
		/// Returns the root element when its local name is the wanted one; otherwise returns the
		/// first child of the root with that name in the root's namespace, or null. Any element of
		/// the document works as the starting point, since only its OwnerDocument is used.
		/// </summary>
		public XmlElement FindDocumentElement(XmlElement currentElement, string element)
		{
			XmlElement documentElement = currentElement.OwnerDocument.DocumentElement;
			if (documentElement.LocalName == element)
			{
				return documentElement;
			}
			return FindDirectChildElement(documentElement, element);
		}

		public XmlNodeList FindDirectChildElements(XmlElement currentElement, string element)
		{
			// Children are matched in the namespace of the current element.
			XmlNamespaceManager nsMgr = new XmlNamespaceManager(currentElement.OwnerDocument.NameTable);
			nsMgr.AddNamespace("ns", currentElement.NamespaceURI);
			// An XPath name without a prefix only matches elements in no namespace, so under a
			// namespaced element the name gets the "ns:" prefix bound to that namespace; for
			// example "Font" becomes "ns:Font". A relative path selects direct children only, and
			// a child in a different namespace is not found.
			string prefix = (currentElement.NamespaceURI.Length == 0) ? string.Empty : "ns:";
			return currentElement.SelectNodes(prefix + element, nsMgr);
		}

		public XmlElement FindDirectChildElement(XmlElement currentElement, string element)
		{
			XmlNodeList children = FindDirectChildElements(currentElement, element);
			// Takes the first match in document order; null when nothing matches.
			return (children.Count < 1) ? null : children[0] as XmlElement;
		}

		public XmlElement FindFirstChildElement(XmlElement currentElement)
		{
			// Text, comment and other non-element nodes are passed over; null when the element has
			// no child element at all.
			foreach (XmlNode node in currentElement.ChildNodes)
			{
				if (node is XmlElement)
				{
					return (XmlElement)node;
				}
			}
			return null;
		}

		public XmlElement FindChildElementByAttribute(XmlElement currentElement, string element, string attribute, string attributeValue)
		{
			foreach (XmlNode node in FindDirectChildElements(currentElement, element))
			{
				XmlElement child = node as XmlElement;
				// GetAttribute gives an empty string for a missing attribute, so a child without
				// the attribute counts as having an empty value.
				if (child != null && child.GetAttribute(attribute) == attributeValue)
				{
					return child;
				}
			}
			return null;
		}

		#endregion

		#region Read methods

		public string ReadStringAttribute(string attribute, XmlElement currentElement, string defaultValue)
		{
			// XmlElement.GetAttribute returns an empty string, not null, when the attribute is
			// missing, which is why missing and empty are treated alike.
			string result = currentElement.GetAttribute(attribute);
			if (result == string.Empty)
			{
				return defaultValue;
			}
			return result;
		}

		public bool ReadBooleanAttribute(string attribute, XmlElement currentElement, bool defaultValue)
		{
			string result = ReadStringAttribute(attribute, currentElement, string.Empty);
			if (result == string.Empty)
			{
				return defaultValue;
			}
			// Convert.ToBoolean accepts "true" or "false" in any case, the form
			// WriteBooleanAttribute writes; any other text, such as "1", throws FormatException.
			return Convert.ToBoolean(result);
		}

		public string ReadFilenameAttribute(string attribute, XmlElement currentElement, string defaultValue)
		{
			return ReadStringAttribute(attribute, currentElement, defaultValue);
		}

		public int ReadIntegerAttribute(string attribute, XmlElement currentElement, int defaultValue)
		{
			string result = ReadStringAttribute(attribute, currentElement, string.Empty);
			if (result == string.Empty)
			{
				return defaultValue;
			}
			// Convert.ToInt32 parses with the current culture; non-numeric text throws
			// FormatException and a value beyond the Int32 range throws OverflowException.
			return Convert.ToInt32(result);
		}

		public Point ReadPointAttribute(string attribute, XmlElement currentElement, Point defaultValue)
		{
			// Each coordinate falls back on its own: with attribute "Location", only "LocationX" =
			// "5" present and a default of (2, 3), the result is (5, 3).
			Point result = defaultValue.IsEmpty ? new Point(0, 0) : defaultValue;
			result.X = ReadIntegerAttribute(attribute + "X", currentElement, result.X);
			result.Y = ReadIntegerAttribute(attribute + "Y", currentElement, result.Y);
			return result;
		}

		public Size ReadSizeAttribute(string attribute, XmlElement currentElement, Size defaultValue)
		{
			Size result = defaultValue.IsEmpty ? new Size(0, 0) : defaultValue;
			// Width and Height are read from attribute + "Width" and attribute + "Height", each
			// falling back to the matching part of the default.
			result.Width = ReadIntegerAttribute(attribute + "Width", currentElement, result.Width);
			result.Height = ReadIntegerAttribute(attribute + "Height", currentElement, result.Height);
			return result;
		}

		public Icon ReadIconAttribute(string attribute, XmlElement currentElement, Icon defaultValue)
		{
			string iconName = ReadStringAttribute(attribute, currentElement, string.Empty);
			// A non-empty name is converted by StringToIcon of the base class, and that result is
			// returned as it is.
			return (iconName == string.Empty) ? defaultValue : StringToIcon(iconName);
		}

		public Image ReadImageAttribute(string attribute, XmlElement currentElement, Image defaultValue)
		{
			string imageName = ReadFilenameAttribute(attribute, currentElement, string.Empty);
			return (imageName == string.Empty) ? defaultValue : StringToImage(imageName);
		}

		public Color ReadColorAttribute(string attribute, XmlElement currentElement, Color defaultValue)
		{
			string colorName = ReadStringAttribute(attribute, currentElement, string.Empty);
			if (colorName == string.Empty)
			{
				return defaultValue;
			}
			Color color = StringToColor(colorName);
			// Color.Empty from StringToColor means the text gave no colour, so the default is used
			// instead.
			return (color == Color.Empty) ? defaultValue : color;
		}

		public BorderStyle ReadBorderStyleAttribute(string attribute, XmlElement currentElement, BorderStyle defaultValue)
		{
			string borderStyleName = ReadStringAttribute(attribute, currentElement, string.Empty);
			return (borderStyleName == string.Empty) ? defaultValue : StringToBorderStyle(borderStyleName);
		}

		public Keys ReadKeyCode(string attribute, XmlElement currentElement, Keys defaultValue)
		{
			string keyName = ReadStringAttribute(attribute, currentElement, string.Empty);
			if (keyName == string.Empty)
			{
				return defaultValue;
			}
			Keys keyCommand = StringToKeyStroke(keyName);
			// Keys.None from StringToKeyStroke likewise means no key was recognised and falls back
			// to the default.
			return (keyCommand == Keys.None) ? defaultValue : keyCommand;
		}

		public bool ReadFilterKeyStroke(string attribute, XmlElement currentElement, bool defaultValue)
		{
			return ReadBooleanAttribute(attribute, currentElement, defaultValue);
		}

		public Uri ReadUriAttribute(string attribute, XmlElement currentElement, Uri defaultValue)
		{
			string uriString = ReadStringAttribute(attribute, currentElement, string.Empty);
			// new Uri throws UriFormatException for text that is not an absolute URI.
			return (uriString == string.Empty) ? defaultValue : new Uri(uriString);
		}

		public Font ReadFont(XmlElement currentElement, string fontName, Font defaultFont)
		{
			XmlElement fontElement = FindDirectChildElement(currentElement, fontName);
			if (fontElement == null)
			{
				return defaultFont;
			}
			// The default size is rounded up to whole points because the size attribute is read as
			// an integer; for example 8.25 becomes 9.
			int fontSize = ReadIntegerAttribute(FontElement.FontSize, fontElement, (int)Math.Ceiling(defaultFont.SizeInPoints));
			FontStyle fontStyle = FontStyle.Regular;
			// Each style flag defaults to false, so a font element without style attributes gives
			// a regular font even when the default font is bold.
			if (ReadBooleanAttribute(FontElement.FontStyleBold, fontElement, false))
			{
				fontStyle |= FontStyle.Bold;
			}
			if (ReadBooleanAttribute(FontElement.FontStyleItalic, fontElement, false))
			{
				fontStyle |= FontStyle.Italic;
			}
			if (ReadBooleanAttribute(FontElement.FontStyleUnderline, fontElement, false))
			{
				fontStyle |= FontStyle.Underline;
			}
			if (ReadBooleanAttribute(FontElement.FontStyleStrikeout, fontElement, false))
			{
				fontStyle |= FontStyle.Strikeout;
			}
			string fontFamilyName = ReadStringAttribute(FontElement.FontFamily, fontElement, defaultFont.FontFamily.Name);
			// This Font constructor measures the size in points, matching the SizeInPoints used
			// for the default above.
			return new Font(fontFamilyName, fontSize, fontStyle);
		}

		public object ReadTypeFromXml(string attribute, XmlElement currentElement, object defaultValue)
		{
			string typeString = ReadStringAttribute(attribute, currentElement, string.Empty);
			// A non-empty text is converted by StringToBoolIntString of the base class, and the
			// caller gets whatever type that returns.
			return (typeString == string.Empty) ? defaultValue : StringToBoolIntString(typeString);
		}

		#endregion

		#region Write methods

		/// <summary>
		/// Writes the attribute unless the value is null or equals the default.
		/// </summary>
		public void WriteAttribute(string attribute, XmlWriter xmlWriter, string valueToWrite, string defaultValue)
		{
			// Strings compare by value, so a value of "Left" with a default of "Left" writes
			// nothing, and a reader given the same default reads "Left" back.
			if (valueToWrite != defaultValue)
			{
				WriteAttribute(attribute, xmlWriter, valueToWrite);
			}
		}

		/// <summary>
		/// Writes the attribute unless the value is null.
		/// </summary>
		public void WriteAttribute(string attribute, XmlWriter xmlWriter, string valueToWrite)
		{
			if (valueToWrite != null)
			{
				xmlWriter.WriteAttributeString(attribute, valueToWrite);
			}
		}

		public void WriteBooleanAttribute(string attribute, XmlWriter xmlWriter, bool valueToWrite)
		{
			// XmlConvert writes "true" or "false", which ReadBooleanAttribute reads back.
			xmlWriter.WriteAttributeString(attribute, XmlConvert.ToString(valueToWrite));
		}

		public void WritePointAttribute(string attribute, XmlWriter xmlWriter, Point pointValue)
		{
			// X and Y are the suffixes ReadPointAttribute looks for; XmlConvert writes the numbers
			// independent of culture.
			xmlWriter.WriteAttributeString(attribute + "X", XmlConvert.ToString(pointValue.X));
			xmlWriter.WriteAttributeString(attribute + "Y", XmlConvert.ToString(pointValue.Y));
		}

		public void WriteSizeAttribute(string attribute, XmlWriter xmlWriter, Size sizeValue)
		{
			// Width and Height are the suffixes ReadSizeAttribute looks for.
			xmlWriter.WriteAttributeString(attribute + "Width", XmlConvert.ToString(sizeValue.Width));
			xmlWriter.WriteAttributeString(attribute + "Height", XmlConvert.ToString(sizeValue.Height));
		}

		/// <summary>
		/// Writes the colour as StringToColor reads it; Color.Empty writes no attribute.
		/// </summary>
		public void WriteColorAttribute(string attribute, XmlWriter xmlWriter, Color colorValue)
		{
			if (colorValue != Color.Empty)
			{
				// Because Color.Empty writes nothing, reading the attribute back gives the
				// reader's default.
				xmlWriter.WriteAttributeString(attribute, new ColorConverter().ConvertToInvariantString(colorValue));
			}
		}

		/// <summary>
		/// Writes the icon itself as Base64 text; a null icon writes no attribute.
		/// </summary>
		public void WriteConstantIconAttribute(string attribute, XmlWriter xmlWriter, Icon valueToWrite)
		{
			if (valueToWrite != null)
			{
				xmlWriter.WriteAttributeString(attribute, SerializeIcon(valueToWrite));
			}
		}

		/// <summary>
		/// Writes the image itself as Base64 text; a null image writes no attribute.
		/// </summary>
		public void WriteConstantImageAttribute(string attribute, XmlWriter xmlWriter, Image valueToWrite)
		{
			if (valueToWrite != null)
			{
				xmlWriter.WriteAttributeString(attribute, SerializeImage(valueToWrite));
			}
		}

		#endregion
	}
}
