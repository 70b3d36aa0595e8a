// Stand-in for the Actipro WPF docking: writes and reads the XML text of saved layouts.
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace ActiproSoftware.Windows.Serialization
{
    internal static class LayoutXml
    {
        internal static string ToXmlString(XDocument document)
        {
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true, Encoding = Encoding.UTF8 };
            using (var writer = new StringWriter())
            {
                using (var xmlWriter = XmlWriter.Create(writer, settings))
                {
                    document.Save(xmlWriter);
                }

                return writer.ToString();
            }
        }

        /// <summary>
        /// Throws an XmlException when the text is not well-formed XML.
        /// </summary>
        internal static XDocument Parse(string text)
        {
            return XDocument.Parse(text ?? string.Empty);
        }
    }
}
