/*
 * Turns an FDT function-list XML string into a tree of typed elements. The constructor picks the
 * top elements and hands each one to DTMFunctionBaseElement.Read. Read makes the matching subclass
 * through Create, fills the common attributes, lets the subclass read its own attributes through
 * ReadOwn, and recurses into child elements. An element whose name Create does not know is dropped
 * together with its whole subtree. Functions walks the finished tree depth-first and keeps only
 * Function and StandardFunction entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace MelmeNix.Runtime.Xml
{
    /// <summary>
    /// The function list an FDT 1.2 DTM gives as XML (its DTMFunctions document).
    /// </summary>
    public interface IDtmFunctionXml
    {
        /// <summary>
        /// The top elements of the document, in document order.
        /// </summary>
        IEnumerable<DTMFunctionBaseElement> RootElements { get; }

        /// <summary>
        /// All functions of the document, nested ones included.
        /// </summary>
        IEnumerable<DTMFunctionElement> Functions { get; }
    }

    /// <summary>
    /// Reads an FDT 1.2 function document: DTMFunctions, StandardFunctions, Function and
    /// Document elements, each with its label, help, application id and status.
    /// </summary>
    public sealed class DtmFunctionXml : IDtmFunctionXml
    {
        /// <summary>
        /// Filled only by the constructor. It stays empty for null or empty input.
        /// </summary>
        private readonly List<DTMFunctionBaseElement> m_rootElements = new List<DTMFunctionBaseElement> ();

        public DtmFunctionXml (string xml)
        {
            // Empty input gives an object with no elements instead of an exception. Malformed text
            // still makes LoadXml throw an XmlException, which is not caught here.
            if (string.IsNullOrEmpty (xml))
            {
                return;
            }

            var document = new XmlDocument ();
            document.LoadXml (xml);
            XmlElement root = document.DocumentElement;
            if (root == null)
            {
                return;
            }

            // The list is either the document element or directly below it.
            IEnumerable<XmlElement> topElements = DTMFunctionBaseElement.IsKnown (root.LocalName)
                ? new [ ] { root }
                : root.ChildNodes.OfType<XmlElement> ();
            // Example: for <FDT><DTMFunctions/><Other/></FDT> the root name "FDT" is unknown, so
            // its children are read. DTMFunctions is kept and Other is dropped.
            foreach (XmlElement element in topElements)
            {
                // Read returns null for a name Create does not know, which skips that element and
                // everything below it.
                DTMFunctionBaseElement item = DTMFunctionBaseElement.Read (element);
                if (item != null)
                {
                    this.m_rootElements.Add (item);
                }
            }
        }

        public IEnumerable<DTMFunctionBaseElement> RootElements
        {
            get { return this.m_rootElements; }
        }

        public IEnumerable<DTMFunctionElement> Functions
        {
            // Evaluated anew on each enumeration. DTMFunctions{Function A,
            // StandardFunctions{StandardFunction B}} yields A, then B, because both subclasses
            // derive from DTMFunctionElement and the container elements are filtered out.
            get { return Flatten (this.m_rootElements).OfType<DTMFunctionElement> (); }
        }

        /// <summary>
        /// Pre-order recursion: each element comes before its children, and siblings keep document
        /// order. Each nesting level adds one nested iterator.
        /// </summary>
        private static IEnumerable<DTMFunctionBaseElement> Flatten (IEnumerable<DTMFunctionBaseElement> elements)
        {
            foreach (DTMFunctionBaseElement element in elements)
            {
                yield return element;
                foreach (DTMFunctionBaseElement child in Flatten (element.Children))
                {
                    yield return child;
                }
            }
        }
    }

    /// <summary>
    /// Whether a function is shown, enabled and checked.
    /// </summary>
    public sealed class DTMFunctionStatus
    {
        public DTMFunctionStatus (bool isHidden, bool isEnabled, bool isChecked)
        {
            this.IsHidden = isHidden;
            this.IsEnabled = isEnabled;
            this.IsChecked = isChecked;
        }

        public bool IsHidden { get; private set; }

        public bool IsEnabled { get; private set; }

        public bool IsChecked { get; private set; }

        /// <summary>
        /// Hidden and Enabled return the same values as IsHidden and IsEnabled.
        /// </summary>
        public bool Hidden
        {
            get { return this.IsHidden; }
        }

        public bool Enabled
        {
            get { return this.IsEnabled; }
        }
    }

    /// <summary>
    /// An element of the function document.
    /// </summary>
    public abstract class DTMFunctionBaseElement
    {
        /// <summary>
        /// Create maps both the "DTMFunctions" and the "Functions" element names to the Functions
        /// value.
        /// </summary>
        public enum DTMFunctionTypeEnum
        {
            Function,
            Functions,
            StandardFunction,
            StandardFunctions,
            Document,
        }

        /// <summary>
        /// Filled only by Read, in document order.
        /// </summary>
        private readonly List<DTMFunctionBaseElement> m_children = new List<DTMFunctionBaseElement> ();

        /// <summary>
        /// The default status (shown, enabled, unchecked) matches the defaults Read uses when the
        /// attributes are absent.
        /// </summary>
        protected DTMFunctionBaseElement (DTMFunctionTypeEnum type)
        {
            this.Type = type;
            this.Status = new DTMFunctionStatus (false, true, false);
        }

        public DTMFunctionTypeEnum Type { get; private set; }

        public string Name { get; private set; }

        public string Label { get; private set; }

        public string Help { get; private set; }

        public int ApplicationID { get; private set; }

        public DTMFunctionStatus Status { get; private set; }

        public IEnumerable<DTMFunctionBaseElement> Children
        {
            get { return this.m_children; }
        }

        /// <summary>
        /// Builds a throwaway instance only to test the name. The match is case-sensitive.
        /// </summary>
        internal static bool IsKnown (string localName)
        {
            return Create (localName) != null;
        }

        /// <summary>
        /// Order per element: create the subclass, read the common attributes, let the subclass
        /// read its own through ReadOwn, then recurse into the child elements.
        /// </summary>
        internal static DTMFunctionBaseElement Read (XmlElement element)
        {
            DTMFunctionBaseElement item = Create (element.LocalName);
            if (item == null)
            {
                return null;
            }

            item.Name = Attribute (element, "name");
            // Label falls back to the name. name="Online" without a label gives the Label
            // "Online". With neither attribute, Label is null.
            item.Label = Attribute (element, "label") ?? item.Name;
            item.Help = Attribute (element, "help") ?? string.Empty;
            // A missing or non-integer applicationId gives 0, and "12" gives 12.
            item.ApplicationID = Number (Attribute (element, "applicationId"));
            // hidden="TRUE" gives true and enabled="0" gives false. An empty or absent attribute
            // keeps the default passed in.
            item.Status = new DTMFunctionStatus (
                Flag (Attribute (element, "hidden"), false),
                Flag (Attribute (element, "enabled"), true),
                Flag (Attribute (element, "checked"), false));
            item.ReadOwn (element);

            // Children are read with the same rules, so an unknown child vanishes with its own
            // subtree.
            foreach (XmlElement childElement in element.ChildNodes.OfType<XmlElement> ())
            {
                DTMFunctionBaseElement child = Read (childElement);
                if (child != null)
                {
                    item.m_children.Add (child);
                }
            }

            return item;
        }

        protected virtual void ReadOwn (XmlElement element)
        {
        }

        /// <summary>
        /// Matches the local name case-insensitively, so a namespace prefix or a different casing
        /// ("Label", "LABEL") still matches. The first match wins. Null means absent, which lets
        /// callers tell absent from empty.
        /// </summary>
        protected static string Attribute (XmlElement element, string name)
        {
            XmlAttribute attribute = element.Attributes.OfType<XmlAttribute> ()
                .FirstOrDefault (a => string.Equals (a.LocalName, name, StringComparison.OrdinalIgnoreCase));
            return attribute == null ? null : attribute.Value;
        }

        /// <summary>
        /// NumberStyles.Integer allows surrounding white space and a leading sign, so " -3 " gives
        /// -3. Null, empty, non-numeric or overflowing text such as "99999999999" gives 0.
        /// </summary>
        protected static int Number (string value)
        {
            int number;
            return int.TryParse (value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        /// <summary>
        /// Any non-empty value other than "1" or "true" (any case) gives false, even where the
        /// default is true. For example, "yes" gives false.
        /// </summary>
        private static bool Flag (string value, bool defaultValue)
        {
            if (string.IsNullOrEmpty (value))
            {
                return defaultValue;
            }

            return value == "1" || string.Equals (value, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Element names are matched case-sensitively. Any other name returns null.
        /// </summary>
        private static DTMFunctionBaseElement Create (string localName)
        {
            switch (localName)
            {
                case "Function":
                    return new DTMFunction ();
                case "DTMFunctions":
                case "Functions":
                    return new DTMFunctions ();
                case "StandardFunction":
                    return new DTMStandardFunction ();
                case "StandardFunctions":
                    return new DTMStandardFunctions ();
                case "Document":
                    return new DTMDocument ();
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// An element that runs a function of the DTM by its id.
    /// </summary>
    public abstract class DTMFunctionElement : DTMFunctionBaseElement
    {
        protected DTMFunctionElement (DTMFunctionTypeEnum type)
            : base (type)
        {
        }

        /// <summary>
        /// 0 when the functionId attribute is absent or not an integer.
        /// </summary>
        public int FunctionID { get; private set; }

        protected override void ReadOwn (XmlElement element)
        {
            this.FunctionID = Number (Attribute (element, "functionId"));
        }
    }

    public sealed class DTMFunction : DTMFunctionElement
    {
        public DTMFunction ()
            : base (DTMFunctionTypeEnum.Function)
        {
        }
    }

    public sealed class DTMStandardFunction : DTMFunctionElement
    {
        public DTMStandardFunction ()
            : base (DTMFunctionTypeEnum.StandardFunction)
        {
        }
    }

    public sealed class DTMFunctions : DTMFunctionBaseElement
    {
        public DTMFunctions ()
            : base (DTMFunctionTypeEnum.Functions)
        {
        }
    }

    public sealed class DTMStandardFunctions : DTMFunctionBaseElement
    {
        public DTMStandardFunctions ()
            : base (DTMFunctionTypeEnum.StandardFunctions)
        {
        }
    }

    /// <summary>
    /// A document the DTM offers (manual, certificate), opened with the program the path or
    /// its mime type names.
    /// </summary>
    public sealed class DTMDocument : DTMFunctionBaseElement
    {
        public DTMDocument ()
            : base (DTMFunctionTypeEnum.Document)
        {
            // Starts as an empty array so OpenWith is never null, even before ReadOwn runs.
            this.OpenWith = new string [ 0 ];
        }

        public string Path { get; private set; }

        public string [ ] OpenWith { get; private set; }

        public bool OpenWithIsMimeType { get; private set; }

        /// <summary>
        /// A non-empty mimeType wins over openWith. mimeType="application/pdf" with
        /// openWith="v.exe" gives ["application/pdf"] and OpenWithIsMimeType true.
        /// openWith="a.exe;;b.exe" gives ["a.exe","b.exe"], since empty entries are dropped.
        /// Entries are not trimmed, so "a; b" gives "a" and " b".
        /// </summary>
        protected override void ReadOwn (XmlElement element)
        {
            this.Path = Attribute (element, "path");
            string openWith = Attribute (element, "openWith");
            string mimeType = Attribute (element, "mimeType");
            this.OpenWithIsMimeType = !string.IsNullOrEmpty (mimeType);
            string list = this.OpenWithIsMimeType ? mimeType : openWith;
            this.OpenWith = string.IsNullOrEmpty (list) ? new string [ 0 ] : list.Split (new [ ] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
