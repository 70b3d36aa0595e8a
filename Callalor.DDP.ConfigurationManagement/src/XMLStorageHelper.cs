using System;
using System.IO;
using System.Text;
using Callalor.DDP.XmlDoc;

namespace Callalor.DDP.ConfigurationManagement
{
    /// <summary>
    /// Wraps one XML configuration file; every section is an element tagged Section whose id
    /// attribute is the property name.
    /// </summary>
    internal class XMLStorageHelper
    {
        private Xml _configDocument;

        private readonly string _path;

        public Xml XmlDocument
        {
            get { return _configDocument; }
        }

        /// <summary>
        /// returns the Path of the document
        /// </summary>
        public string XMLDocumentPath
        {
            get { return _path; }
        }

        /// <summary>
        /// Base Constructor, loads the file if it exists
        /// </summary>
        /// <param name="path"></param>
        public XMLStorageHelper(string path)
        {
            // When the file is missing the document stays null, so reads return null, writes do
            // nothing and deletes return false until CreateDocument is called.
            if (File.Exists(path))
            {
                _configDocument = new Xml();
                _configDocument.LoadXmlFile(path);
            }
            _path = path;
        }

        /// <summary>
        /// Create Document by forcing it from a string, overwrites all unsaved 
        /// data from memory,only used when default file is not available
        /// </summary>
        /// <param name="content"></param>
        public void CreateDocument(string content)
        {
            _configDocument = new Xml();
            _configDocument.LoadXml(content);
            // Saves at once so the file exists on disk before any property is written.
            _configDocument.SaveXml(_path);
        }

        public void CreatePath()
        {
            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            var lastIndex = _path.LastIndexOfAny(separators);

            var directoryPath = _path;
            // A path without any separator names a file in the current directory, so there is no
            // directory to create.
            if (lastIndex == -1)
                return;
            directoryPath = directoryPath.Substring(0, lastIndex);

            if (!Directory.Exists(directoryPath))
                Directory.CreateDirectory(directoryPath);
        }

        /// <summary>
        /// Write or (Create if not exists) a property to the Xml Structure, and creates the underlying structure if needed
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyData"></param>
        public void WriteProperty(string propertyName, string propertyData)
        {
            if (_configDocument == null)
                return;

            // look for exiting configuration
            // existing nodes will be overwritten
            // otherwise the nodes will be created

            var element = _configDocument.SearchForAttribute(_configDocument, "Section", "id", propertyName);

            // Removing the old section first keeps at most one section per id, so a later search
            // finds the new data.
            if (element != null)
                element.RemoveFromTree();

            element = new Xml { Tag = "Section" };
            element.AddAttribute("id", propertyName);
            var data = new Xml();
            // An empty string yields a section with an empty child rather than parsed content.
            if (!string.Equals(propertyData, string.Empty))
                data.LoadXml(propertyData);
            element.AddChildTree(data);
            // Changes stay in memory until Flush is called.
            _configDocument.AddChildTree(element);
        }

        /// <summary>
        /// Reads  property if available, returns null if not available at any level
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns>null if failed</returns>
        public Xml ReadProperty(string propertyName)
        {
            if (_configDocument == null)
                return null;
            return _configDocument.SearchForAttribute(_configDocument, "Section", "id", propertyName);
        }

        public bool DeleteProperty(string propertyName)
        {
            if (_configDocument == null)
                return false;
            var node = _configDocument.SearchForAttribute(_configDocument, "Section", "id", propertyName);
            if (node != null)
            {
                node.RemoveFromTree();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes changes to disk
        /// </summary>
        public void Flush()
        {
            // StreamWriter truncates the existing file, so everything in memory is written anew.
            using (var writer = new StreamWriter(_path))
            {
                writer.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
                WriteElement(writer, _configDocument.GetRoot());
            }
        }

        /// <summary>
        /// Writes an element recursively; attribute values and content are written with XML
        /// escaping.
        /// </summary>
        private static void WriteElement(TextWriter writer, Xml element)
        {
            var openingTagStart = new StringBuilder();
            openingTagStart.AppendFormat("<{0} ", element.Tag);
            writer.Write(openingTagStart);

            for (var i = 0; i < element.NumAttributes; i++)
            {
                var attribute = new StringBuilder();
                attribute.AppendFormat("{0}=\"{1}\" ", element.GetAttributeName(i), System.Security.SecurityElement.Escape(element.GetAttributeValue(i)));
                writer.Write(attribute);
            }

            writer.Write(">");
            // Elements without content get a line break after the opening tag so children start on
            // their own line.
            if (element.Content.Length > 0)
                writer.Write(System.Security.SecurityElement.Escape(element.Content));
            else
                writer.WriteLine("");

            for (var i = 0; i < element.NumChildren; i++)
                WriteElement(writer, element.GetChild(i));

            var closingTag = new StringBuilder();
            closingTag.AppendFormat("</{0}>", element.Tag);

            writer.WriteLine(closingTag);
        }
    }
}
