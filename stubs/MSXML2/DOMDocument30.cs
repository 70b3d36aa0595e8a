// Stand-in for the MSXML 3.0 DOM document COM types: loads XML into a System.Xml document and
// transforms it with System.Xml.Xsl.
namespace MSXML2
{
    using System.IO;
    using System.Xml;
    using System.Xml.Xsl;

    /// <summary>
    /// A node of a loaded document.
    /// </summary>
    public interface IXMLDOMNode
    {
        /// <summary>
        /// The text of the node and its descendants.
        /// </summary>
        string text { get; set; }

        /// <summary>
        /// The attributes of an element node; null for other nodes.
        /// </summary>
        IXMLDOMNamedNodeMap attributes { get; }
    }

    /// <summary>
    /// The attributes of an element, by name.
    /// </summary>
    public interface IXMLDOMNamedNodeMap
    {
        IXMLDOMNode getNamedItem(string name);
    }

    /// <summary>
    /// The reason the last load failed.
    /// </summary>
    public interface IXMLDOMParseError
    {
        string reason { get; }
    }

    /// <summary>
    /// An XML document that loads text, answers XPath queries and runs XSLT transforms.
    /// </summary>
    public interface DOMDocument30 : IXMLDOMNode
    {
        bool async { get; set; }

        bool validateOnParse { get; set; }

        bool resolveExternals { get; set; }

        IXMLDOMParseError parseError { get; }

        /// <summary>
        /// Loads the XML text; false, with parseError set, when it is not well formed.
        /// </summary>
        bool loadXML(string bstrXML);

        /// <summary>
        /// The first node the XPath expression selects, or null.
        /// </summary>
        IXMLDOMNode selectSingleNode(string queryString);

        /// <summary>
        /// Transforms this document with the style sheet held by the node (a style sheet document or
        /// an embedded xsl:stylesheet element) and returns the result as text.
        /// </summary>
        string transformNode(IXMLDOMNode stylesheet);
    }

    /// <summary>
    /// The creatable document class.
    /// </summary>
    public class DOMDocument30Class : XmlNodeWrapper, DOMDocument30
    {
        private readonly XmlDocument _document;
        private ParseError _parseError = new ParseError(string.Empty);

        public DOMDocument30Class()
            : this(new XmlDocument())
        {
        }

        private DOMDocument30Class(XmlDocument document)
            : base(document)
        {
            _document = document;
            resolveExternals = true;
            validateOnParse = true;
            async = true;
        }

        public bool async { get; set; }

        public bool validateOnParse { get; set; }

        public bool resolveExternals { get; set; }

        public IXMLDOMParseError parseError
        {
            get { return _parseError; }
        }

        public bool loadXML(string bstrXML)
        {
            _document.XmlResolver = resolveExternals ? new XmlUrlResolver() : null;
            try
            {
                _document.LoadXml(bstrXML);
                _parseError = new ParseError(string.Empty);
                return true;
            }
            catch (XmlException exception)
            {
                _document.RemoveAll();
                _parseError = new ParseError(exception.Message);
                return false;
            }
        }

        public IXMLDOMNode selectSingleNode(string queryString)
        {
            XmlNode node = _document.SelectSingleNode(queryString);
            return node == null ? null : new XmlNodeWrapper(node);
        }

        public string transformNode(IXMLDOMNode stylesheet)
        {
            var transform = new XslCompiledTransform();
            using (var reader = new XmlNodeReader(((XmlNodeWrapper)stylesheet).Node))
            {
                transform.Load(reader, new XsltSettings(true, false), resolveExternals ? new XmlUrlResolver() : null);
            }

            using (var writer = new StringWriter())
            {
                transform.Transform(_document, null, writer);
                return writer.ToString();
            }
        }

        private sealed class ParseError : IXMLDOMParseError
        {
            public ParseError(string reason)
            {
                this.reason = reason;
            }

            public string reason { get; private set; }
        }
    }

    /// <summary>
    /// A System.Xml node seen as a DOM node.
    /// </summary>
    public class XmlNodeWrapper : IXMLDOMNode, IXMLDOMNamedNodeMap
    {
        public XmlNodeWrapper(XmlNode node)
        {
            Node = node;
        }

        internal XmlNode Node { get; private set; }

        public string text
        {
            get { return Node.InnerText; }
            set { Node.InnerText = value; }
        }

        public IXMLDOMNamedNodeMap attributes
        {
            get { return Node.Attributes == null ? null : this; }
        }

        public IXMLDOMNode getNamedItem(string name)
        {
            XmlNode attribute = Node.Attributes.GetNamedItem(name);
            return attribute == null ? null : new XmlNodeWrapper(attribute);
        }
    }
}
