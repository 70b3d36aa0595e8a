using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

namespace Callalor.DDP.XmlHelper
{
	/// <summary>
	/// Static helpers that read elements and attributes through an XPathNavigator
	/// </summary>
	public class XmlXPathElementHelper: XmlHelperBase
	{
		public static XPathNavigator FindDocumentNavigator(XPathNavigator currentNavigator)
		{
			if (currentNavigator == null)
			{
				return currentNavigator;
			}
			// Cloning keeps the caller's navigator in place. A null navigator is returned as null.
			XPathNavigator documentNavigator = currentNavigator.Clone();
			documentNavigator.MoveToRoot();
			return documentNavigator;
		}

		/// <summary>
		/// return direct child node Iterator relative attributes currentnode's namespace
		/// </summary>
		public static XPathNodeIterator FindDirectChildNavigators(XPathNavigator currentNavigator, string element)
		{
			// An empty element name gives null instead of an iterator. Children are matched in the
			// namespace of the current element.
			if (element != string.Empty)
			{
				string nameSpaceURI = currentNavigator.NamespaceURI;
				return FindDirectChildNavigators(currentNavigator, element, nameSpaceURI);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// return direct child node Iterator
		/// </summary>
		public static XPathNodeIterator FindDirectChildNavigators(XPathNavigator currentNavigator, string element, string namespaceURI)
		{
			if (element != string.Empty)
			{
				return currentNavigator.SelectChildren(element, namespaceURI);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// return direct child node relative attributes currentnode's namespace
		/// </summary>
		public static XPathNavigator FindDirectChildNavigator(XPathNavigator currentNavigator, string element)
		{
			if (element != string.Empty)
			{
				string nameSpaceURI = currentNavigator.NamespaceURI;
				return FindDirectChildNavigator(currentNavigator, element, nameSpaceURI);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// return direct child node 
		/// </summary>
		public static XPathNavigator FindDirectChildNavigator(XPathNavigator currentNavigator, string element, string namespaceURI)
		{
			if (element != string.Empty)
			{
				XPathNodeIterator nodeIterator = currentNavigator.SelectChildren(element, namespaceURI);
				// No matching child gives null. Otherwise the first child in document order is
				// returned.
				if (nodeIterator.Count < 1)
				{
					return null;
				}
				nodeIterator.MoveNext();
				return nodeIterator.Current;
			}
			else
			{
				return null;
			}
		}

		public static XPathNavigator FindFirstChildNavigator(XPathNavigator currentNavigator)
		{
			XPathNavigator tmp = currentNavigator.Clone();
			// If there is no child, the move fails and the clone stays on the current node. The
			// caller then gets a copy of that node, not null.
			tmp.MoveToFirstChild();
			return tmp;
		}

		/// <summary>
		/// find child node by attribute with namespace manager
		/// </summary>
		public static XPathNavigator FindChildNavigatorByAttribute(XPathNavigator currentNavigator, XmlNamespaceManager nsMgr, string element, string attribute, string attributeValue)
		{
			// The "ns" prefix must be mapped in nsMgr or the expression fails. Element and
			// attribute names go in unquoted, so they must be valid XPath names. Only the value is
			// quoted.
			XPathExpression xPathExpression = currentNavigator.Compile(("ns:" + element + "[attribute::" + attribute + "=" + ToXPathLiteral(attributeValue) + "]"));
			xPathExpression.SetContext(nsMgr);
			XPathNodeIterator nodeIterator = (XPathNodeIterator)currentNavigator.Evaluate(xPathExpression);
			// No match gives null. Several matches give the first in document order.
			if (nodeIterator.Count < 1)
			{
				return null;
			}
			nodeIterator.MoveNext();
			return nodeIterator.Current;
		}

		/// <summary>
		/// Builds an XPath string literal for any value, also one holding both kinds of quotes
		/// </summary>
		private static string ToXPathLiteral(string value)
		{
			if (value == null)
			{
				value = string.Empty;
			}
			// A null value becomes "", which matches only attributes whose value is empty.
			if (value.IndexOf('"') < 0)
			{
				return "\"" + value + "\"";
			}
			if (value.IndexOf('\'') < 0)
			{
				return "'" + value + "'";
			}
			// Both quote kinds occur, so the value is split on double quotes and rejoined through
			// concat. Each part holds no double quote and can sit in double quotes, with a
			// single-quoted '"' between parts. For a"b'c this gives concat("a", '"', "b'c").
			StringBuilder builder = new StringBuilder("concat(");
			string[] parts = value.Split('"');
			for (int index = 0; index < parts.Length; index++)
			{
				if (index > 0)
				{
					builder.Append(", '\"', ");
				}
				builder.Append("\"").Append(parts[index]).Append("\"");
			}
			builder.Append(")");
			return builder.ToString();
		}

		/// <summary>
		/// Read a string attribute
		/// </summary>
		/// <param name="attribute">Attribute name</param>
		/// <param name="currentNavigator">XPathNavigator. CurrentElement has to be the element on which the attributes reside.</param>
		/// <param name="defaultValue">Default value that is used, when the attribute does not exist.</param>
		/// <returns>Value of the attribute or defaultValue</returns>
		public static string ReadStringAttribute(string attribute, XPathNavigator currentNavigator, string defaultValue)
		{
			string result = currentNavigator.GetAttribute(attribute, string.Empty);
			// GetAttribute returns an empty string both for a missing attribute and for an empty
			// one, so both yield defaultValue. Only attributes without a namespace are found.
			if (result == string.Empty)
			{
				return defaultValue;
			}
			return result;
		}

		/// <summary>
		/// Read a boolean attribute
		/// </summary>
		/// <param name="attribute">Attribute name</param>
		/// <param name="currentNavigator">XPathNavigator. CurrentElement has to be the element on which the attributes reside.</param>
		/// <param name="defaultValue">Default value that is used, when the attribute does not exist.</param>
		/// <returns>Value of the attribute or defaultValue</returns>
		public static bool ReadBooleanAttribute(string attribute, XPathNavigator currentNavigator, bool defaultValue)
		{
			string result = currentNavigator.GetAttribute(attribute, string.Empty);
			if (result == string.Empty)
			{
				return defaultValue;
			}
			// Convert.ToBoolean takes "true" or "false" in any case, with surrounding white space.
			// Any other text throws FormatException, not the default.
			return Convert.ToBoolean(result);
		}

		/// <summary>
		/// Read an integer attribute
		/// </summary>
		/// <param name="attribute">Attribute name</param>
		/// <param name="currentNavigator">XPathNavigator. CurrentElement has to be the element on which the attributes reside.</param>
		/// <param name="defaultValue">Default value that is used, when the attribute does not exist.</param>
		/// <returns>Value of the attribute or defaultValue</returns>
		public static Int32 ReadIntegerAttribute(string attribute, XPathNavigator currentNavigator, Int32 defaultValue)
		{
			string result = currentNavigator.GetAttribute(attribute, string.Empty);
			if (result == string.Empty)
			{
				return defaultValue;
			}
			// Text that is not an integer throws FormatException. A value beyond Int32 throws
			// OverflowException.
			return Convert.ToInt32(result);
		}

		/// <summary>
		/// Read a filename attribute
		/// </summary>
		/// <param name="attribute">Attribute name</param>
		/// <param name="currentNavigator">XPathNavigator. CurrentElement has to be the element on which the attributes reside.</param>
		/// <param name="defaultValue">Default value that is used, when the attribute does not exist.</param>
		/// <returns>Value of the attribute or defaultValue</returns>
		public static string ReadFilenameAttribute(string attribute, XPathNavigator currentNavigator, string defaultValue)
		{
			string result = currentNavigator.GetAttribute(attribute, string.Empty);
			if (result == string.Empty)
			{
				return defaultValue;
			}
			return result;
		}

		/// <summary>
		/// Read a point attribute
		/// </summary>
		/// <param name="attribute">Attribute name</param>
		/// <param name="currentNavigator">XPathNavigator. CurrentElement has to be the element on which the attributes reside.</param>
		/// <param name="defaultValue">Default value that is used, when the attribute does not exist.</param>
		/// <returns>Value of the attribute or defaultValue</returns>
		public static Point ReadPointAttribute(string attribute, XPathNavigator currentNavigator, Point defaultValue)
		{
			// Point.Empty is (0,0) already. Each coordinate falls back on its own. With attribute
			// "Location", default (1,2) and only LocationX="5", the result is (5,2).
			Point result = defaultValue.IsEmpty ? new Point(0, 0) : defaultValue;
			result.X = ReadIntegerAttribute(attribute + "X", currentNavigator, result.X);
			result.Y = ReadIntegerAttribute(attribute + "Y", currentNavigator, result.Y);
			return result;
		}

		/// <summary>
		/// Read a size attribute
		/// </summary>
		/// <param name="attribute">Attribute name</param>
		/// <param name="currentNavigator">XPathNavigator. CurrentElement has to be the element on which the attributes reside.</param>
		/// <param name="defaultValue">Default value that is used, when the attribute does not exist.</param>
		/// <returns>Value of the attribute or defaultValue</returns>
		public static Size ReadSizeAttribute(string attribute, XPathNavigator currentNavigator, Size defaultValue)
		{
			// Reads attribute + "Width" and attribute + "Height". Each falls back to the matching
			// part of defaultValue.
			Size result = defaultValue.IsEmpty ? new Size(0, 0) : defaultValue;
			result.Width = ReadIntegerAttribute(attribute + "Width", currentNavigator, result.Width);
			result.Height = ReadIntegerAttribute(attribute + "Height", currentNavigator, result.Height);
			return result;
		}

		/// <summary>
		/// Read an icon attribute
		/// </summary>
		/// <param name="attribute">Attribute name</param>
		/// <param name="currentNavigator">XPathNavigator. CurrentElement has to be the element on which the attributes reside.</param>
		/// <param name="defaultValue">Default value that is used, when the attribute does not exist.</param>
		/// <returns>Value of the attribute or defaultValue</returns>
		public static Icon ReadIconAttribute(string attribute, XPathNavigator currentNavigator, Icon defaultValue)
		{
			string iconName = ReadStringAttribute(attribute, currentNavigator, string.Empty);
			if (iconName == string.Empty)
			{
				return defaultValue;
			}
			// Only a missing or empty attribute yields defaultValue. Whatever the conversion
			// returns is passed on as is.
			return XmlDocumentElementHelperSingleton.Instance.StringToIcon(iconName);
		}

		/// <summary>
		/// Read an image attribute
		/// </summary>
		/// <param name="attribute">Attribute name</param>
		/// <param name="currentNavigator">XPathNavigator. CurrentElement has to be the element on which the attributes reside.</param>
		/// <param name="defaultValue">Default value that is used, when the attribute does not exist.</param>
		/// <returns>Value of the attribute or defaultValue</returns>
		public static Image ReadImageAttribute(string attribute, XPathNavigator currentNavigator, Image defaultValue)
		{
			// Read through the filename reader, which has the same rule: a missing or empty
			// attribute gives an empty string here.
			string imageName = ReadFilenameAttribute(attribute, currentNavigator, string.Empty);
			if (imageName == string.Empty)
			{
				return defaultValue;
			}
			return XmlDocumentElementHelperSingleton.Instance.StringToImage(imageName);
		}

		/// <summary>
		/// Read a color attribute
		/// </summary>
		/// <param name="currentNavigator">CurrentElement has to be the element on which the attributes reside.</param>
		/// <param name="attribute">Attribute name</param>
		/// <param name="defaultValue">Default value that is used, when the attribute does not exist.</param>
		/// <returns>Value of the attribute</returns>
		public static Color ReadColorAttribute(string attribute, XPathNavigator currentNavigator, Color defaultValue)
		{
			string colorName = ReadStringAttribute(attribute, currentNavigator, string.Empty);
			if (colorName == string.Empty)
			{
				return defaultValue;
			}
			Color color = XmlDocumentElementHelperSingleton.Instance.StringToColor(colorName);
			// A name that converts to Color.Empty also yields defaultValue, the same as a missing
			// attribute.
			if (color == Color.Empty)
			{
				return defaultValue;
			}
			return color;
		}

		/// <summary>
		/// Read an BorderStyle attribute
		/// </summary>
		/// <param name="attribute">Attribute name</param>
		/// <param name="currentNavigator">CurrentElement has to be the element on which the attributes reside.</param>
		/// <param name="defaultValue">Default value that is used, when the attribute does not exist.</param>
		/// <returns>Value of the attribute</returns>
		public static BorderStyle ReadBorderStyleAttribute(string attribute, XPathNavigator currentNavigator, BorderStyle defaultValue)
		{
			string borderStyleName = ReadStringAttribute(attribute, currentNavigator, string.Empty);
			if (borderStyleName == string.Empty)
			{
				return defaultValue;
			}
			return XmlDocumentElementHelperSingleton.Instance.StringToBorderStyle(borderStyleName);
		}

		/// <summary>
		/// Read a keycode attribute from the xml document
		/// </summary>
		/// <param name="attribute">Attribute name</param>
		/// <param name="currentnavigator">XPathNavigator. CurrentElement has to be the element on which the attributes reside.</param>
		/// <param name="defaultValue">Default value that is used, when the attribute does not exist.</param>
		/// <returns>Value of the attribute</returns>
		public static Keys ReadKeyCode(string attribute, XPathNavigator currentnavigator, Keys defaultValue)
		{
			string keyName = ReadStringAttribute(attribute, currentnavigator, string.Empty);
			if (keyName == string.Empty)
			{
				return defaultValue;
			}
			Keys keyCommand = XmlDocumentElementHelperSingleton.Instance.StringToKeyStroke(keyName);
			// Keys.None from the conversion falls back to defaultValue, so None cannot be set
			// through this attribute.
			return (keyCommand == Keys.None) ? defaultValue : keyCommand;
		}

		/// <summary>
		/// Read a boolean attribute (Functions wrapper for XmlDocmentElementHelper.ReadBooleanAttribute)
		/// </summary>
		/// <param name="attribute">Attribute name</param>
		/// <param name="currentNavigator">XPathNavigator. CurrentElement has to be the element on which the attributes reside.</param>
		/// <param name="defaultValue">Default value that is used, when the attribute does not exist.</param>
		/// <returns>Value of the attribute or defaultValue</returns>
		public static bool ReadFilterKeyStroke(string attribute, XPathNavigator currentNavigator, bool defaultValue)
		{
			// Same rules as ReadBooleanAttribute: a missing or empty attribute gives defaultValue,
			// and text that is not a boolean throws.
			return ReadBooleanAttribute(attribute, currentNavigator, defaultValue);
		}

		/// <summary>
		/// Read a Uri attribute
		/// </summary>
		/// <param name="attribute">Attribute name</param>
		/// <param name="currentNavigator">XPathNavigator. CurrentElement has to be the element on which the attribute reside.</param>
		/// <param name="defaultValue">Default value that is used, when the attribute does not exist.</param>
		/// <returns>Value of the attribute or defaultValue</returns>
		public static Uri ReadUriAttribute(string attribute, XPathNavigator currentNavigator, Uri defaultValue)
		{
			string uriStr = ReadStringAttribute(attribute, currentNavigator, string.Empty);
			if (uriStr == string.Empty)
			{
				return defaultValue;
			}
			// The string must form a valid absolute URI, otherwise the constructor throws
			// UriFormatException.
			return new Uri(uriStr);
		}

		/// <summary>
		/// Read a font element from an XML document
		/// </summary>
		/// <param name="currentNavigator">XPathNavigator. CurrentElement has to be the parent of the font element.</param>
		/// <param name="fontName">The name of the font element</param>
		/// <param name="defaultFont">Default value that is used, when the attribute does not exist.</param>
		/// <param name="nsMgr">XML namespace manager</param>
		/// <returns>Font</returns>
		public static Font ReadFont(XPathNavigator currentNavigator, string fontName, Font defaultFont, XmlNamespaceManager nsMgr)
		{
			// The font element is looked up in the namespace of the current element. A missing
			// element returns defaultFont itself, not a copy.
			XPathNavigator fontElementPathNavigator = FindDirectChildNavigator(currentNavigator, fontName);
			if (fontElementPathNavigator == null)
			{
				return defaultFont;
			}
			// Size is whole points. The default is rounded up, so a default of 8.25 points becomes
			// 9. defaultFont must not be null once the element exists.
			int fontSize = ReadIntegerAttribute("Size", fontElementPathNavigator, (int)Math.Ceiling(defaultFont.SizeInPoints));
			// Styles start from Regular and are never taken from defaultFont. Each flag defaults
			// to false, so only styles named in the element apply.
			FontStyle fontStyle = FontStyle.Regular;

			bool bolFontStyleBold = ReadBooleanAttribute("FontStyleBold", fontElementPathNavigator, false);
			if (bolFontStyleBold)
			{
				fontStyle |= FontStyle.Bold;
			}
			bool bolFontStyleItalic = ReadBooleanAttribute("FontStyleItalic", fontElementPathNavigator, false);
			if (bolFontStyleItalic)
			{
				fontStyle |= FontStyle.Italic;
			}
			bool bolFontStyleUnderline = ReadBooleanAttribute("FontStyleUnderline", fontElementPathNavigator, false);
			if (bolFontStyleUnderline)
			{
				fontStyle |= FontStyle.Underline;
			}
			bool bolFontStyleStrikeout = ReadBooleanAttribute("FontStyleStrikeout", fontElementPathNavigator, false);
			if (bolFontStyleStrikeout)
			{
				fontStyle |= FontStyle.Strikeout;
			}
			FontFamily fontFamilyDefault = defaultFont.FontFamily;
			// A missing family falls back to the family name of defaultFont.
			string fontFamilyName = ReadStringAttribute("FontFamily", fontElementPathNavigator, fontFamilyDefault.Name);

			// A new Font is built on every call, and the caller owns it and disposes of it.
			Font font = new Font(fontFamilyName, fontSize, fontStyle);
			return font;
		}

		/// <summary>
		/// Read a type element from an XML document
		/// </summary>
		/// <param name="attribute">Attribute name</param>
		/// <param name="currentNavigator">XPathNavigator. CurrentElement has to be the element on which the attribute reside.</param>
		/// <param name="defaultValue">Default value that is used, when the attribute does not exist.</param>
		/// <returns>Value of the attribute or defaultValue</returns>
		public static object ReadTypeFromXml(string attribute, XPathNavigator currentNavigator, object defaultValue)
		{
			// Only a missing or empty attribute yields defaultValue. Any other text is converted
			// as it stands.
			string typeStr = ReadStringAttribute(attribute, currentNavigator, string.Empty);
			if (typeStr == string.Empty)
			{
				return defaultValue;
			}
			return XmlDocumentElementHelperSingleton.Instance.StringToBoolIntString(typeStr);
		}

		/// <summary>
		/// Check if an attribute is defined or not
		/// </summary>
		/// <param name="currentNavigator">XPathNavigator. CurrentElement has to be the element on which the attribute reside.</param>
		/// <param name="attribute">Attribute name</param>
		/// <returns>True when the attribute is defined, false when it wasn't</returns>
		public static bool IsSpecified(XPathNavigator currentNavigator, string attribute)
		{
			// Unlike the Read methods, this tells a present but empty attribute apart from a
			// missing one.
			return IsSpecified(currentNavigator, attribute, string.Empty);
		}

		/// <summary>
		/// Check if an attribute is defined or not
		/// </summary>
		/// <param name="currentNavigator">XPathNavigator. CurrentElement has to be the element on which the attribute reside.</param>
		/// <param name="attribute">Attribute name</param>
		/// <returns>True when the attribute is defined, false when it wasn't</returns>
		public static bool IsSpecified(XPathNavigator currentNavigator, string attribute, string namespaceURI)
		{
			// The navigator passed in is moved and moved back, so it ends on the element it
			// started on. A failed move leaves it where it was.
			bool result = currentNavigator.MoveToAttribute(attribute, namespaceURI);
			if (result) currentNavigator.MoveToParent();
			return result;
		}
	}
}
