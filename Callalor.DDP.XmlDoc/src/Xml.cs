/*
 * Wraps a System.Xml element in a node object that hands out wrappers for its element children,
 * and offers lookups by tag, attributes, content access, loading, saving and searches over the
 * tree. Each wrapper holds one DOM element, a lazily built array of child wrappers that
 * InitChildList fills on first use through NumChildren or GetChild, and a reference to the wrapper
 * that created it. Calls that change the DOM or swap the element reset that array, so the next
 * access rebuilds it from the live document. File loading first passes the text through
 * GetTextFromXmlFile, which substitutes placeholder tokens line by line before parsing. Static
 * counters record how often each member is called, shared by all instances.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;

namespace Callalor.DDP.XmlDoc
{
    public class Xml : IDisposable
    {
        /// <summary>
        /// Token and text pairs used by ReplaceCompanyText: each token is replaced by the text with
        /// the same number.
        /// </summary>
        private static readonly string REPLACEMENT_TOKEN1 = "typeX";
        private static readonly string REPLACEMENT_TOKEN2 = "typeY";
        private static readonly string REPLACEMENT_TEXT1 = "Callalor";
        private static readonly string REPLACEMENT_TEXT2 = "ObvoTix";
        
	    #region Verbose Logging Variables
	    /// <summary>
	    /// Call counters shared across all instances; each is incremented on entry to the member
	    /// with the matching name.
	    /// </summary>
	    private static int nXml = 0;
	    private static int nAddAttribute = 0;
	    private static int nAddChildTree = 0;
	    private static int n_Content = 0;
	    private static int nFindChild = 0;
	    private static int nFirstChild = 0;
	    private static int nGetAttributeName = 0;
	    private static int nGetAttributeValue = 0;
	    private static int nGetChild = 0;
	    private static int nGetChildContent = 0;
	    private static int nNumChildrenHavingTag = 0;
	    private static int nSelectNthNodeWithTag = 0;
	    private static int nGetXml = 0;
	    private static int nLoadXml = 0;
	    private static int nLoadXmlFile = 0;
	    private static int nNumAttributes = 0;
	    private static int nRemoveAttribute = 0;
	    private static int nRemoveFromTree = 0;
	    private static int nSaveXml = 0;
	    private static int nSearchForAttribute = 0;
	    private static int nSearchForTag = 0;
	    private static int nGetRoot = 0;
	    private static int nTag_Set = 0;
	    private static int nUpdateAttribute = 0;
	    #endregion

	    /// <summary>
        /// Replaces the company placeholder tokens by the company names in any string.
        /// </summary>
        public static string ReplaceCompanyText( string text)
	    {
		    // The two passes run in order, so text produced by the first replacement is also seen
		    // by the second; a null text throws, because Replace is called on it.
		    string ReplacedString = text.Replace(REPLACEMENT_TOKEN1, REPLACEMENT_TEXT1);
		    ReplacedString = ReplacedString.Replace(REPLACEMENT_TOKEN2, REPLACEMENT_TEXT2);
		    return ReplacedString;
	    }

        /// <summary>
        /// A new wrapper has no element and behaves as an empty node: most getters return "", 0 or
        /// null until a load, AddChildTree or the Tag setter gives it an element.
        /// </summary>
        public Xml()
        {
            nXml++;
        }

        /// <summary>
        /// Null for an empty wrapper, and again after Dispose or RemoveFromTree.
        /// </summary>
        private XmlElement _element;
        /// <summary>
        /// Null means not built yet or invalidated; InitChildList rebuilds it from the current DOM
        /// on the next access.
        /// </summary>
        private Xml[] _ChildElements;
        /// <summary>
        /// Set to the wrapper whose child list holds this one, or whose child list this one was
        /// derived from; RemoveFromTree uses it to invalidate that list.
        /// </summary>
        private Xml _ParentWrapper;

        /// <summary>
        /// Only drops references held by this wrapper; the DOM nodes stay attached to their
        /// document.
        /// </summary>
        public virtual void Dispose()
        {
            _ChildElements = null;
            _element = null;
            GC.SuppressFinalize(this);
        }

        private void InitChildList()
        {
            // An existing list is reused as is, so DOM changes made outside this class are not
            // seen until something resets the list.
            if(_ChildElements != null)
                return;

            if (_element == null)
                return;

            XmlNodeList _Nodes=null;
            if (_element.HasChildNodes)
            {
                // "*" selects element children only, so text, whitespace kept by
                // PreserveWhitespace, and comments are not counted: for <a> x<b/><!--c--><d/></a>
                // two wrappers are built, for b and d.
                _Nodes = _element.SelectNodes("*");
            }
            else
            {
                // A childless element leaves the list null, which NumChildren reports as 0 and
                // which is re-checked on every call.
                return;
            }

            int Count = _Nodes.Count;
            _ChildElements = new Xml[Count];

            for (int i = 0; i < Count; i++)
            {
                Xml ChildNode = new Xml();
                ChildNode._element = _Nodes[i] as XmlElement;
                // Linking back to this wrapper lets RemoveFromTree on the child clear this list.
                ChildNode._ParentWrapper = this;
                _ChildElements[i] = ChildNode;
            }
        }

	    /// <summary>
	    /// Adds an attribute if it doesn't exist. Otherwise, replaces the value of an existing attribute.
        /// Returns true for success, false for failure.
	    /// </summary>
	    public bool AddAttribute(string name, string value)
	    {
		    nAddAttribute++;
            // A missing element, null name or empty name leaves everything unchanged and still
            // reports true.
            if (_element == null)
                return true;
            if (name == null)
                return true;
            if(name.Length == 0)
                return true;

		    // SetAttribute overwrites the value when the attribute already exists, otherwise adds
		    // it.
		    _element.SetAttribute(name, value);
		    return true;
	    }

        /// <summary>
        /// Appends the element of tree as the last child of this element, creating an "unnamed"
        /// root for either side that has no element yet.
        /// </summary>
        public bool AddChildTree(Xml tree)
	    {

            nAddChildTree++;

            XmlNode newParentNode;
            XmlDocument parentDoc;

            if (tree == null)
                return false;

            // The child list is cleared before appending so the next NumChildren includes the new
            // child.
            _ChildElements = null;

            if (_element == null)
            {
                // Not necessarily a failure....
                parentDoc = new XmlDocument();
                newParentNode = parentDoc.CreateElement("unnamed");
                parentDoc.PrependChild(newParentNode);
                _element = parentDoc.DocumentElement;
            }

            // An empty tree becomes an <unnamed/> element in its own document, so appending an
            // empty wrapper adds that element.
            if (tree._element == null)
            {
                parentDoc = new XmlDocument();
                newParentNode = parentDoc.CreateElement("unnamed");
                parentDoc.PrependChild(newParentNode);
                tree._element = parentDoc.DocumentElement;
            }

            // Within one document AppendChild moves the node, detaching it from any parent it
            // already had.
            if (tree._element.OwnerDocument == _element.OwnerDocument)
            {
                newParentNode = tree._element;
                _element.AppendChild(newParentNode);
                return true;
            }
            else
            {
                // The trees are from separate documents.  ImportNode
                newParentNode = _element.OwnerDocument.ImportNode(tree._element, true);
                // The tree wrapper is rebound to the imported deep copy, so later edits through
                // tree change the appended copy, not the source document.
                tree._element = newParentNode as XmlElement;
                // The imported copy has new child nodes, so the old wrappers no longer match it.
                tree._ChildElements = null;
                _element.AppendChild(newParentNode);
                return true;

            }
	    }

        /// <summary>
        /// Joins the direct Text children with single spaces; text inside child elements, CDATA and
        /// whitespace nodes are left out. For &lt;a&gt;x&lt;b&gt;y&lt;/b&gt;z&lt;/a&gt; the result
        /// is "x z"; a null node gives "".
        /// </summary>
        private string _Content(XmlNode _element)
	    {
            n_Content++;

		    string  str1="";
            if(_element != null)
            {
                foreach (XmlNode Node in _element.ChildNodes)
                {
                    if (Node.NodeType == System.Xml.XmlNodeType.Text)
                    {
                        if (str1.Length > 0)
                        {
                            str1 += " " + Node.Value;
                        }
                        else
                        {
                            str1 = Node.Value;
                        }

                    }
                }
		    }
		    return str1;
	    }

        /// <summary>
        /// Returns the content of the current node.
        /// </summary>
        public string Content {
            get
            {
                return _Content(_element);
            }
            // Only the first Text child is overwritten, so other text children remain: setting "q"
            // on <a>x<b/>z</a> makes the getter return "q z".
            set
            {
                if (_element != null)
                {
                    foreach (XmlNode Node in _element.ChildNodes)
                    {
                        if (Node.NodeType == System.Xml.XmlNodeType.Text)
                        {
                            Node.Value = value;
                            return;
                        }
                    }
                    // With no Text child, the new text node goes before any child elements.
                    _element.PrependChild(_element.OwnerDocument.CreateTextNode(value));
                    _ChildElements = null;
                }
            }
        }

        public Xml FindChild(string tag)
        {
            nFindChild++;
            if(_element == null)
                return null;
            if (tag == null)
                return null;
            
            // NameTable.Get returns null for a name that never occurred in the document, and
            // SelectSingleNode then returns null at once; otherwise it returns the stored string
            // with equal value.
            XmlNameTable TagName = _element.OwnerDocument.NameTable;
            string _tag = TagName.Get(tag);
            return SelectSingleNode(_tag);
        }

        public Xml FirstChild()
        {

            nFirstChild++;

            if (_element == null)
                return null;


            // Reading NumChildren builds the child list that GetChild(0) reads.
            if (NumChildren <= 0)
                return null;

            // A new wrapper over the same element is returned instead of the cached one, so it
            // keeps its own child list, separate from GetChild(0).
            Xml _newnode = new Xml();
            _newnode._element = GetChild(0)._element;
            _newnode._ParentWrapper = this;
            return _newnode;
        }

        /// <summary>
        /// Returns the attribute name at a particular index (0-based) within the current XML element.
        /// </summary>
        public string GetAttributeName(int index)
        {

            nGetAttributeName++;

            // A negative or too-large index yields "" rather than an exception.
            if (index < 0)
                return "";
            if (_element == null)
                return "";
            XmlNode _Node;

            if (_element.HasAttributes)
            {
                if (index < _element.Attributes.Count)
                {
                    _Node = _element.Attributes.Item(index);
                    if (_Node != null)
                        return _Node.Name;

                }
            }
            return "";
        }

        /// <summary>
        /// Returns the attribute value at a particular index (0-based) within the current XML element.
        /// </summary>
        public string GetAttributeValue(int index)
        {
            nGetAttributeValue++;

            // Bounds are handled as in GetAttributeName: out of range gives "".
            if (index < 0)
                return "";
            if (_element == null)
                return "";

            if (_element.HasAttributes)
            {
                if (index < _element.Attributes.Count)
                {
                    XmlNode _Node = _element.Attributes.Item(index);
                    if (_Node != null)
                        return _Node.Value;

                }
            }
            return "";
        }

        /// <summary>
        /// XmlElement.GetAttribute returns an empty string for a missing attribute, so null is
        /// returned only when the wrapper has no element.
        /// </summary>
        public string GetAttrValue(string name)
        {
            if (_element != null)
                return _element.GetAttribute(name);
            return null;
        }

        /// <summary>
        /// Counts element children only, building the child list if needed.
        /// </summary>
        public int NumChildren
        {
            get
            {
                InitChildList();
                if(_ChildElements != null)
			        return _ChildElements.Length;
                return 0;
            }
        }

        /// <summary>
        /// Returns the cached wrapper, so repeated calls yield the same instance until the list is
        /// reset; a bad index or no children gives null.
        /// </summary>
        public Xml GetChild(int index)
        {
            nGetChild++;
            InitChildList();
            if(_ChildElements == null)
			    return null;
		    if (index < 0)
			    return null;
		    if (index >= _ChildElements.Length)
			    return null;

            return _ChildElements[index];
	    }

        /// <summary>
        /// Returns the first child element whose LocalName equals tag exactly and case-sensitively;
        /// since Tag drops any prefix, a prefixed tag such as "x:item" never matches.
        /// </summary>
        private Xml SelectSingleNode(string tag)
        {
            if (tag == null)
                return null;
            if (tag.Length == 0)
                return null;

            // NumChildren must run first, because it fills _ChildElements, which the loop indexes
            // directly.
            int _num = NumChildren;

            for (int index = 0; index < _num; index++)
            {
                Xml _child = _ChildElements[index];
                if (_child.Tag == tag)
                    return _child;

            }
            return null;
        }

        /// <summary>
        /// Get the content of a child with a particular tag.
        /// </summary>
        public string GetChildContent(string tag)
	    {
            nGetChildContent++;

            if (_element == null)
                return "";
            if(tag == null)
			    return "";
            if(tag.Length <= 0)
                return "";

			// A missing child and a child with empty content both give "", so callers cannot tell
			// them apart.
			Xml _child = SelectSingleNode(tag);
			if(_child == null)
				return "";
			return _child.Content;
	    }

        /// <summary>
        /// Goes through FindChild, including its name-table check.
        /// </summary>
        public Xml GetChildWithTag(string tag)
	    {
		    return FindChild(tag);
	    }

        public int NumChildrenHavingTag(string tag)
	    {
            nNumChildrenHavingTag++;
            int count = 0;
            
            if(tag == null)
                return 0;
            if(tag.Length == 0)
                return 0;

            // NumChildren fills the child list before the loop reads it; with no children the loop
            // does not run.
            int numChildren = NumChildren;
            int index;

            for (index = 0; index < numChildren; index++)
            {
                Xml _child = _ChildElements[index];
                if (_child.Tag == tag)
                    count++;
            }
            return count;
	    }


        /// <summary>
        /// n is zero-based among the matching children only: for children b, c, b, b and tag "b", n
        /// = 2 returns the fourth child, while a negative n never matches and gives null.
        /// </summary>
        private Xml SelectNthNodeWithTag(string tag, int n)
        {
            nSelectNthNodeWithTag++;
            int count=0;
            if (tag == null)
                return null;
            if (tag.Length == 0)
                return null;

            int numChildren = NumChildren;
            int index;

            for (index = 0; index < numChildren; index++)
            {
                Xml _child = _ChildElements[index];
                if (_child.Tag == tag)
                {
                    if (n == count)
                        return _child;
                    else
                        count++;
                }
            }
            return null;
        }

        public Xml GetNthChildWithTag(string tag, int n)
	    {
		    return SelectNthNodeWithTag(tag, n);
	    }

        /// <summary>
        /// Returns the markup of this element and its subtree, without any XML declaration; an
        /// empty wrapper gives fixed "unnamed" markup with a trailing newline.
        /// </summary>
        public string GetXml()
	    {
            nGetXml++;
            if (_element == null)
                return "<unnamed></unnamed>\n";
            return _element.OuterXml;
	    }


        /// <summary>
        /// Parse errors from XmlDocument.LoadXml are not caught here and reach the caller;
        /// placeholder tokens are not replaced on this path.
        /// </summary>
        public bool LoadXml(string xmlData)
	    {
            nLoadXml++;

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched.
            doc.XmlResolver = null;
            // Whitespace-only text is kept as Whitespace nodes, which NumChildren and Content
            // ignore.
            doc.PreserveWhitespace = true;
            doc.LoadXml(xmlData);
            // The previous element and its child wrappers are dropped; _ParentWrapper is kept.
            _element = doc.DocumentElement;
            _ChildElements = null;
		    return true;
	    }

        /// <summary>
        /// Loads the contents of a local XML file.
        /// </summary>
        public bool LoadXmlFile(string fileName)
	    {
            nLoadXmlFile++;
            // Any failure (missing file, bad XML) is swallowed and the method returns false,
            // leaving the previous element and cached children unchanged.
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.PreserveWhitespace = true;
                // The stream passed in already has the placeholder tokens replaced.
                doc.Load(GetTextFromXmlFile(fileName));
                _element = doc.DocumentElement;
                _ChildElements = null;
            }
            catch(Exception)
            {
                return false;
            }
            return true;
	    }

        /// <summary>
        /// Returns the text from a XML file with the company placeholders replaced.
        /// </summary>
        /// <param name="fileName">The file path of the file to load.</param>
        /// <returns>The content of the file.</returns>
        public static Stream GetTextFromXmlFile(string fileName)
        {
            // Builds a UTF-8 copy of the file in memory with the tokens replaced in every line.
            MemoryStream ms = new MemoryStream();
            StreamWriter sr = null;
            // The file is opened read-only and closed when the using block ends.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader textReader = new StreamReader(fileStream))
                {
                    // UTF8Encoding(true) writes a byte order mark at the start of the stream; the
                    // writer is only flushed, not disposed, because disposing it would close ms,
                    // which is returned open.
                    sr = new StreamWriter(ms, new UTF8Encoding(true));
                    string strLine = string.Empty;
                    do
                    {
                        // On a file with no text ReadLine returns null and the replacement throws;
                        // LoadXmlFile catches this and returns false.
                        strLine = textReader.ReadLine();
                        // Tokens are matched within one line at a time, so a token split across
                        // two lines is not replaced.
                        strLine = ReplaceCompanyText(strLine);
                        // WriteLine ends each line with the platform newline, so line endings may
                        // change and a final newline is always added.
                        sr.WriteLine(strLine);
                        // Flushing pushes buffered bytes into ms before it is rewound and
                        // returned.
                        sr.Flush();
                    } while (textReader.Peek() >= 0);
                }
            }

            // Rewinding lets the reader start at the first byte.
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        /// <summary>
        /// 0 for an empty wrapper or an element without attributes.
        /// </summary>
        public int NumAttributes
	    {
            get
            {
                nNumAttributes++;
                if(_element == null)
    			    return 0;

                if (_element.HasAttributes)
                    return _element.Attributes.Count;
                return 0;
                
            }

        }

        public bool RemoveAttribute(string name)
	    {
            nRemoveAttribute++;
            // Removing an attribute that is not present changes nothing; both paths report true.
            if(_element == null)
    			return true;
            _element.RemoveAttribute(name);
		    return true;
	    }

        public void RemoveFromTree()
	    {
            nRemoveFromTree++;

            if(_element == null)
			    return;
            // For the root element ParentNode is the XmlDocument itself, so the root is detached
            // from its document.
            XmlNode Parent = _element.ParentNode;
            if(Parent != null)
            {
                Parent.RemoveChild(_element);
            }
            // The parent's child list is rebuilt without the removed element on its next access.
            if(_ParentWrapper != null)
                _ParentWrapper._ChildElements = null;
            // The wrapper becomes empty; later calls on it behave as on a new wrapper.
            _element = null;
            _ChildElements = null;
	    }

	    /// <summary>
	    /// Saves the contents of this tree to an XML file.
	    /// Returns true for success, false for failure.
	    /// </summary>
	    public bool SaveXml(string fileName)
	    {
            // This check comes before the counter, so a rejected name is not counted.
            if (string.IsNullOrEmpty(fileName))
                return false;

            nSaveXml++;
            // An empty wrapper writes no file and still reports true.
            if(_element == null)
			    return true;
            // For the document root the whole document is saved, including its declaration and
            // nodes outside the root; otherwise only this subtree's markup is written, with no
            // declaration. Write errors are not caught.
            if ( _element == _element.OwnerDocument.DocumentElement)
            {
                XmlDocument Doc = _element.OwnerDocument;
                Doc.Save(fileName);
                return true;
            }
            using (StreamWriter wr = new StreamWriter(fileName))
            {
                wr.Write(_element.OuterXml);
                wr.Close();
                return true;
            }
	    }

        /// <summary>
        /// "*" matches any non-null value; any other pattern must be equal exactly and
        /// case-sensitively, so "ab*" matches only the literal "ab*".
        /// </summary>
        private bool ValueMatches(string AttrValue, string AttrPattern)
	    {
		    if (AttrValue == null)
			    return false;
		    if (AttrPattern == "*")
			    return true;
		    if (AttrValue == AttrPattern)
			    return true;
		    return false;
	    }

        private bool AttributeMatches(string attr, string valuePattern)
        {
            // A missing attribute reads as "", so pattern "*" also matches elements that lack the
            // attribute; only an empty wrapper gives null and never matches.
            string sVal = GetAttrValue(attr);
            return ValueMatches(sVal, valuePattern);
        }

        /// <summary>
        /// Depth-limited search: Level L tests descendants from depth 1 to L in document order,
        /// depth first; at Level 0 it tests nothing and only sets boFurtherChilds when this node
        /// still has children, telling the caller that another, deeper round is worthwhile.
        /// </summary>
        private Xml SearchForAttribute(int Level, string tag, string attr, string valuePattern, ref bool boFurtherChilds)
        {
            int count = NumChildren;
            if (Level <= 0)
            {
                if (NumChildren > 0)
                    boFurtherChilds = true;
                return null;
            }
            int index;
            for (index = 0; index < count; index++)
            {
                Xml xmlChild = GetChild(index);
                if (tag == xmlChild.Tag)
                {
                    if (xmlChild.AttributeMatches(attr, valuePattern))
                        return xmlChild;
                }
                Xml _xml = xmlChild.SearchForAttribute(Level - 1, tag, attr, valuePattern, ref boFurtherChilds);
                if (_xml != null)
                {
                    return _xml;
                }
            }
            return null;
        }

        public Xml SearchForAttribute(Xml after, string tag, string attr, string valuePattern)
        {
		    nSearchForAttribute++;

            // Every argument must be non-null and non-empty; "*" is the only wildcard for
            // valuePattern.
            if (after == null)
                return null;

            if (after._element == null)
                return null;

            if (tag == null)
                return null;
            
            if(tag.Length == 0)
                return null;

            if (attr == null)
                return null;
            if (attr.Length == 0)
                return null;

            if (valuePattern == null)
                return null;
            if (valuePattern.Length == 0)
                return null;

            
            int currentChild = -1;
            XmlNode xmlNode = after._element;

            // Is the '_after' this Node?
            if (xmlNode == _element)
               currentChild = 0;

            int index = 0;


             // Find the '_after' child index.
		    while(index < NumChildren)
		    {
			    if (xmlNode == _ChildElements[index]._element)
			    {
				    currentChild = index;
				    break;
			    }
			    index++;
            }

            // 'after' is deeper in the tree, so each child searches in turn, up to the one holding
            // it; without a match there, the search goes on with the children after that one.
            if(currentChild < 0)
            {
                index = 0;
                while(index < NumChildren && currentChild < 0)
    			{
				    Xml _xml = GetChild(index);
				    Xml _xml2 = _xml.SearchForAttribute(after, tag, attr, valuePattern);
				    if(_xml2 != null)
					    return _xml2;
				    index++;
				    // IsDescendant is true only when after lies below the child just searched; the
				    // search then goes on at the next child. Example: if after is a grandchild
				    // under child 2 of 5, children 0 and 1 return null, child 2 searches after it,
				    // and if nothing is found the rounds start at child 3.
				    if (_xml._element.CreateNavigator().IsDescendant(after._element.CreateNavigator()))
					    currentChild = index;
                }
                if(currentChild < 0)
                    return null;
            }

            // Each round raises the depth by one and repeats the shallower tests, giving
            // breadth-first order: with child A holding a match a1 and a later child B matching,
            // round 0 returns B before a1.
            int level=0;
            bool boFurtherChilds = true;
            
            // The loop stops once a round reaches no node with deeper children, so the number of
            // rounds is bounded by the subtree depth.
            while(boFurtherChilds	)
            {
                boFurtherChilds = false;

			    index = currentChild;
			    while(index < NumChildren)
    			{
				    Xml _xml = GetChild(index);
    				
				    // The start node itself is not a match.
				    if (_xml._element != after._element)
				    {
					    if (tag == _xml.Tag)
					    {
						    if (_xml.AttributeMatches(attr, valuePattern))
						    {
							    return _xml;
						    }
					    }
				    }
				    _xml = _xml.SearchForAttribute(level, tag, attr, valuePattern, ref boFurtherChilds);
				    if (_xml != null)
				    {
					    return _xml;
				    }
                    index++;
                }
			    level ++;
            }
            return null;
        }

        /// <summary>
        /// Same depth-limited walk as the private SearchForAttribute, matching on tag alone.
        /// </summary>
        private Xml SearchForTag(int Level, string tag, ref bool boFurtherChilds)
	    {
            int count = NumChildren;
		    if(Level <= 0)
		    {
			    if (NumChildren > 0)
				    boFurtherChilds = true;
			    return null;
		    }
            int index;
            for (index = 0; index < count; index++)
		    {
			    Xml _xml = GetChild(index);
			    if(tag == _xml.Tag)
				    return _xml;
			    Xml _xml2 = _xml.SearchForTag(Level - 1, tag, ref boFurtherChilds);
			    if(_xml2 != null)
				    return _xml2;
            }
		    return null;
	    }

        /// <summary>
        /// Follows the same steps as the public SearchForAttribute: find where after sits, then
        /// search later children in rounds of increasing depth, skipping after itself as a match.
        /// </summary>
        public Xml SearchForTag(Xml after, string tag)
	    {
		    nSearchForTag++;

            if (after == null)
                return null;

            if (after._element == null)
                return null;

            if (tag == null)
                return null;

            if (tag.Length == 0)
                return null;

            int currentChild = -1;
            XmlNode xmlNode = after._element;

            // Is the '_after' this Node?
            if (xmlNode == _element)
                currentChild = 0;
            
            int index=0;


		    // Find the '_after' child index.
		    while(index < NumChildren)
		    {
			    if (xmlNode == _ChildElements[index]._element)
			    {
				    currentChild = index;
				    break;
			    }
			    index++;
            }

            if(currentChild < 0)
            {
			    index = 0;
                while(index < NumChildren && currentChild < 0)
			    {
				    Xml _xml = GetChild(index);
				    Xml _xml2 = _xml.SearchForTag(after, tag);
				    if(_xml2 != null)
    					return _xml2;
                    index++;
				    // Moves the start past the child that contains after, as in
				    // SearchForAttribute.
				    if (_xml._element.CreateNavigator().IsDescendant(after._element.CreateNavigator()))
					    currentChild = index;
                }
			    if(currentChild < 0)
				    return null;
            }

		    // Rounds of increasing depth return the shallowest match first, and within one depth
		    // the earliest in document order.
		    int level = 0;

		    bool boFurtherChilds = true;
		    while(boFurtherChilds)
		    {
			    boFurtherChilds = false;


			    index = currentChild;
			    while(index < NumChildren)
			    {
				    Xml _xml = GetChild(index);
				    // The start node itself is not a match.
				    if (_xml._element != after._element)
				    {
					    if (tag == _xml.Tag)
					    {
						    return _xml;
					    }
				    }
				    _xml = _xml.SearchForTag(level, tag, ref boFurtherChilds);
				    if (_xml != null)
				    {
					    return _xml;
				    }
                    index++;
                }
			    level++;
            }
		    return null;
        }

        /// <summary>
        /// Always returns a new wrapper, with no parent link and its own child list; it is empty
        /// when this wrapper is empty.
        /// </summary>
        public Xml GetRoot()
	    {
            nGetRoot++;
            Xml _newnode = new Xml();
            if (_element != null)
                _newnode._element = _element.OwnerDocument.DocumentElement;
            return _newnode;
	    }

        /// <summary>
        /// The node tag (tag name)
        /// </summary>
        public string Tag
            {
            get
            {
                // LocalName drops any namespace prefix, so <x:item> reports "item".
                if (_element != null)
                    return _element.LocalName;
                else
                    return "";
            }
            set 
            {
				nTag_Set++;
				// An element can only be named on an empty wrapper, where it becomes the root of a
				// new document with no namespace; an invalid name makes CreateElement throw.
				if (_element == null)
				{
					XmlDocument doc = new XmlDocument();
					_element = doc.CreateElement(string.Empty, value, string.Empty);
					doc.AppendChild(_element);
				} else
					throw new Exception("Setting the name Tag of Chilkat.Xml is only allowed before inserting the node to a document");
            }
	    }
        
        public bool UpdateAttribute(string attrName, string attrValue)
	    {
		    nUpdateAttribute++;

            // No checks are made here: an empty wrapper throws NullReferenceException, whereas
            // AddAttribute returns true.
            _element.SetAttribute(attrName, attrValue);
		    return true;
	    }

        public Xml NextSibling()
        {
            Xml _R = null;
            if (_element == null)
                return null;
            XmlNode Node = _element;
            // Text, whitespace and comment siblings are skipped; null is returned after the last
            // sibling element.
            do 
            {
                Node = Node.NextSibling;
            }  while( Node != null && (Node as XmlElement) == null);

            if (Node != null)
            {
                _R = new Xml();
                _R._element = Node as XmlElement;
                // The sibling shares the parent wrapper, so RemoveFromTree on it clears the
                // parent's child list.
                _R._ParentWrapper = _ParentWrapper;
            }
            return _R;
        }

        public bool HasAttrWithValue(string name, string value)
        {
            // Uses the same rules as AttributeMatches, including "*" matching a missing attribute.
            return AttributeMatches(name, value);
        }

        #region Funktions not to implement
        bool FindChild2(string tag)
        {
            return false;
        }
        Xml FindNextRecord(string tag, string contentPattern)
        {
            return null;
        }
        Xml FindOrAddNewChild(string tag)
        {
            return null;
        }
        bool AppendToContent(string str)
        {
            return false;
        }
        bool BEncodeContent(string charset, byte[] inData)
        {
            return false;
        }
        bool Cdata
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        bool ChildContentMatches(string tag, string pattern, bool caseSensitive)
        {
            return false;
        }
        void Clear()
        {
        }
        bool ContentMatches(string pattern, bool caseSensitive)
        {
            return false;
        }
        byte[] DecodeContent()
        {
            return null;
        }
        bool DecryptContent(string password)
        {
            return false;
        }
        string Encoding
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        bool EncryptContent(string password)
        {
            return false;
        }
        Xml ExtractChildByIndex(int index)
        {
            return null;
        }
        Xml ExtractChildByName(string tag, string attrName, string attrValue)
        {
            return null;
        }
        bool FirstChild2()
        {
            return false;
        }
        byte[] GetBinaryContent(bool unzipFlag, bool decryptFlag, string password)
        {
            return null;
        }
        private void GetImplementation()
        {
        }
        Xml GetParent()
        {
            return null;
        }
        bool GetParent2()
        {
            return false;
        }
        private void GetRoot2()
        {
        }
        string HttpParamName
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        Xml HttpPost(string url)
        {
            return null;
        }
        Xml LastChild()
        {
            return null;
        }
        bool LastChild2()
        {
            return false;
        }
        string LastError
        {
            get
            {
                return null;
            }
        }
        Xml NewChild(string tag, string content)
        {
            return null;
        }
        void NewChild2(string tag, string content)
        {
        }
        bool NextSibling2()
        {
            return false;
        }
        Xml PreviousSibling()
        {
            return null;
        }
        bool PreviousSibling2()
        {
            return false;
        }
        bool QEncodeContent(string charset, byte[] inData)
        {
            return false;
        }
		bool RemoveAllAttributes()
		{
			return false;
		}
		bool SaveBinaryContent(string filename, bool unzipFlag, bool decryptFlag, string password)
		{
			return false;
		}
		bool SaveLastError(string filename)
		{
			return false;
		}
		Xml SearchAllForContent(Xml after, string contentPattern)
		{
			return null;
		}
		bool SearchAllForContent2(Xml after, string contentPattern)
		{
			return false;
		}
		bool SearchForAttribute2(Xml after, string tag, string attr, string valuePattern)
		{
			return false;
		}
		Xml SearchForContent(Xml after, string tag, string contentPattern)
		{
			return null;
		}
		bool SearchForContent2(Xml after, string tag, string contentPattern)
		{
			return false;
		}
		bool SearchForTag2(Xml after, string tag)
		{
			return false;
		}
		bool SetBinaryContent(byte[] inData, bool zipFlag, bool encryptFlag, string password)
		{
			return false;
		}
		bool SetBinaryContentFromFile(string filename, bool zipFlag, bool encryptFlag, string password)
		{
			return false;
		}
		void SortByAttribute(string attrName, bool ascending)
		{
		}
        void SortByContent(bool ascending)
        {
        }
        void SortByTag(bool ascending)
        {
        }
        void SortRecordsByAttribute(string sortTag, string attrName, bool ascending)
        {
        }
        void SortRecordsByContent(string sortTag, bool ascending)
        {
        }
        bool Standalone
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
		bool SwapNode(Xml node)
		{
			return false;
		}
		bool SwapTree(Xml tree)
		{
			return false;
		}
		int TreeId
		{
			get
			{
				return 0;
			}
		}
		bool UnzipContent()
		{
			return false;
		}
        bool UnzipTree()
        {
            return false;
        }
        void UpdateChildContent(string tag, string value)
        {
        }
        string Version
        {
            get
            {
                return null;
            }
        }
        bool ZipContent()
        {
            return false;
        }
        bool ZipTree()
        {
            return false;
        }

	    #endregion

    }
}
