/*
 * Declares conversions between strings or byte arrays and images, icons, colors, border styles and
 * key strokes, lookups of child elements under an XmlElement, and attribute readers and writers.
 * Each reader takes an attribute name, an XmlElement and a default to fall back on. Each writer
 * takes an attribute name, an XmlWriter and the value to write.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Callalor.DDP.XmlHelper
{
	public interface IXmlHelper
	{
		/// <summary>
		/// Each Serialize method has a Deserialize partner that takes the form it returns: a string
		/// for SerializeImage and SerializeIcon, and a byte array for the ToByteArray variants.
		/// </summary>
		Image DeserializeImage(string imageString);

        Image DeserializeImageFromByteArray(byte[] imageBytes);

		byte[] SerializeImageToByteArray(Image image);

		string SerializeImage(Image image);

		Icon DeserializeIcon(string iconString);

		Icon DeserializeIconFromByteArray(byte[] iconBytes);

		string SerializeIcon(Icon icon);

		byte[] SerializeIconToByteArray(Icon icon);

		/// <summary>
		/// XmlReaderHelper calls StringToIcon and StringToImage only with non-empty attribute text.
		/// </summary>
		Icon StringToIcon(string iconString);

		Image StringToImage(string imageString);

		/// <summary>
		/// XmlReaderHelper.ReadColorAttribute treats a Color.Empty result as unreadable and returns
		/// its default instead.
		/// </summary>
		Color StringToColor(string colorString);

		BorderStyle StringToBorderStyle(string borderStyleString);

		/// <summary>
		/// XmlReaderHelper.ReadKeyCode treats a Keys.None result as no match and returns its
		/// default.
		/// </summary>
		Keys StringToKeyStroke(string keyStrokeString);

		/// <summary>
		/// The object return type lets XmlReaderHelper.ReadTypeFromXml pass back whatever type the
		/// conversion produces.
		/// </summary>
		object StringToBoolIntString(string valueasString);
		#region Find methods

		///<summary>Finds first XmlElement from top level of Xml document element.</summary> 
		///<param name="currentElement">Xml document element.</param> 
		///<param name="element">Xml element name to find.</param> 
		XmlElement FindDocumentElement(XmlElement currentElement, string element);

		///<summary>Finds all XmlElement from a the first child nodes of Xml document element.</summary> 
		///<param name="currentElement">Xml document element.</param> 
		///<param name="element">Xml element name to find.</param> 
		XmlNodeList FindDirectChildElements(XmlElement currentElement, string element);

		///<summary>Finds an XmlElement from the first child nodes of Xml document element.</summary> 
		///<param name="currentElement">Xml document element.</param> 
		///<param name="element">Xml element name to find.</param> 
		XmlElement FindDirectChildElement(XmlElement currentElement, string element);

		XmlElement FindFirstChildElement(XmlElement currentElement);

		XmlElement FindChildElementByAttribute(XmlElement currentElement, string element, string attribute, string attributeValue);
		#endregion
		#region Write methods

		/// <summary>
		/// Every Read method from here on has an XmlReaderHelper overload with the same name and
		/// parameter order, with an XmlReader in place of the element.
		/// </summary>
		bool ReadBooleanAttribute(string attribute, XmlElement currentElement, bool defaultValue);

		void WriteAttribute(string attribute, XmlWriter xmlWriter, string valueToWrite, string defaultValue);

		void WriteAttribute(string attribute, XmlWriter xmlWriter, string valueToWrite);

		void WriteBooleanAttribute(string attribute, XmlWriter xmlWriter, bool valueToWrite);

		string ReadStringAttribute(string attribute, XmlElement currentElement, string defaultValue);

		string ReadFilenameAttribute(string attribute, XmlElement currentElement, string defaultValue);

		int ReadIntegerAttribute(string attribute, XmlElement currentElement, int defaultValue);

		/// <summary>
		/// XmlReaderHelper's overload reads a point from two attributes, the name with an X suffix
		/// and the name with a Y suffix. Its size reader uses Width and Height suffixes the same
		/// way.
		/// </summary>
		Point ReadPointAttribute(string attribute, XmlElement currentElement, Point defaultValue);

		void WritePointAttribute(string attribute, XmlWriter xmlWriter, Point pointValue);

		Size ReadSizeAttribute(string attribute, XmlElement currentElement, Size defaultValue);

		void WriteSizeAttribute(string attribute, XmlWriter xmlWriter, Size sizeValue);

		void WriteColorAttribute(string attribute, XmlWriter xmlWriter, Color colorValue);

		Icon ReadIconAttribute(string attribute, XmlElement currentElement, Icon defaultValue);

		void WriteConstantIconAttribute(string attribute, XmlWriter xmlWriter, Icon valueToWrite);

		Image ReadImageAttribute(string attribute, XmlElement currentElement, Image defaultValue);

		void WriteConstantImageAttribute(string attribute, XmlWriter xmlWriter, Image valueToWrite);

		Color ReadColorAttribute(string attribute, XmlElement currentElement, Color defaultValue);

		BorderStyle ReadBorderStyleAttribute(string attribute, XmlElement currentElement, BorderStyle defaultValue);

		Keys ReadKeyCode(string attribute, XmlElement currentElement, Keys defaultValue);

		bool ReadFilterKeyStroke(string attribute, XmlElement currentElement, bool defaultValue);

		Uri ReadUriAttribute(string attribute, XmlElement currentElement, Uri defaultValue);

		/// <summary>
		/// This reader takes no attribute name. The XmlReaderHelper overload reads the fixed
		/// attribute names defined in FontElement.
		/// </summary>
		Font ReadFont(XmlElement currentElement, string fontName, Font defaultFont);

		object ReadTypeFromXml(string attribute, XmlElement currentElement, object defaultValue);

		#endregion
	}
}
