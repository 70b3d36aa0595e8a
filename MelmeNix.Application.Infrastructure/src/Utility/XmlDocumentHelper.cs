using System.ComponentModel.Composition;
using System.Xml;
using System.Xml.Linq;
using MelmeNix.Application.Infrastructure.Utility;

namespace MelmeNix.Application.Infrastructure.Utility
{
    /// <summary>
    /// The xml document help class.
    /// </summary>
    [Export(typeof(IXmlDocumentHelper))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class XmlDocumentHelper : IXmlDocumentHelper
    {
        /// <summary>
        /// The get value from XML context.
        /// </summary>
        /// <param name="xmlContext">The xml context.</param>
        /// <param name="elementName">The element name.</param>
        /// <returns>The value from XML context.</returns>
        public string GetValueFromXmlContext(string xmlContext, string elementName)
        {
            // Null or empty input returns "" without creating a document.
            if (string.IsNullOrEmpty(xmlContext))
            {
                return string.Empty;
            }

            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(xmlContext);
                if (doc.DocumentElement == null)
                {
                    return string.Empty;
                }

                // elementName is an XPath expression evaluated relative to the root element, and
                // only the first match is used.
                var node = doc.DocumentElement.SelectSingleNode(elementName);

                // Reads the attribute named "Value". For <Root><Name Value="x"/></Root> and
                // "Name", the result is "x". A missing node or attribute gives "".
                return node != null && node.Attributes != null && node.Attributes["Value"] != null ? node.Attributes["Value"].Value : string.Empty;
            }
            catch (XmlException)
            {
                // Only malformed XML is mapped to ""; other exceptions, such as one from an
                // invalid XPath, propagate.
                return string.Empty;
            }
        }

        /// <summary>
        /// Get the root name of a XML File.
        /// </summary>
        /// <param name="xmlFilePath">The path of the XML file.</param>
        /// <returns>The root name of a XML File.</returns>
        public string GetRootName(string xmlFilePath)
        {
            if (!System.IO.File.Exists(xmlFilePath))
            {
                // A missing file gives "" rather than an exception.
                return string.Empty;
            }

            try
            {
                var document = XDocument.Load(xmlFilePath);
                // LocalName drops any namespace, so <a:Config xmlns:a="..."/> gives "Config".
                return document.Root != null ? document.Root.Name.LocalName : string.Empty;
            }
            catch (XmlException)
            {
                return string.Empty;
            }
        }
    }
}
