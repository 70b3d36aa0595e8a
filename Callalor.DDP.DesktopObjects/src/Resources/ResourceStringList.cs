using System;
using System.Xml;
using System.Diagnostics;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.FoundationObjects.SystemReflection;
using Callalor.DDP.DesktopObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Resources
{
    /// <summary>
    /// A list with ResourceStrings used for a DataView
    /// </summary>
    [Serializable]
    [TypeRelationDynamics(TypeRelationType.One, TypeRelationId.DesktopObjectsPackage)]
    [ClassObject("ResourceStringList")]
    public class ResourceStringList : DesktopObjectList
    {
        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        protected internal ResourceStringList()
        {
        }
        #endregion

        #region public methods

        /// <summary>
        /// Get or set the ResourceString at position 'index'
        /// </summary>
        /// <param name="index">Index to get the ResourceString from.</param>
        public ResourceString this[int index]
        {
            get
            {
                // The cast fails if a non-ResourceString object is stored at that index.
                return (ResourceString)this.GetDesktopObject(index);
            }
            set
            {
                // The setter replaces the element at the index, so the list size stays the same.
                this.RemoveDesktopObjectAt(index);
                this.InsertDesktopObjectAt(index, value);
            }
        }

        /// <summary>
        /// Adds an ResourceString at the end of the ResourceStringList
        /// </summary>
        /// <param name="item"></param>
        public void Add(ResourceString item)
        {
            this.AddDesktopObject(item);
        }

        /// <summary>
        /// Inserts an ResoureString at the given position
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void InsertAt(int index, ResourceString item)
        {
            this.InsertDesktopObjectAt(index, item);
        }

        /// <summary>
        /// Removes the ResourceString by the given reference
        /// </summary>
        /// <param name="item"></param>
        public void Remove(ResourceString item)
        {
            this.RemoveDesktopObject(item);
        }

        /// <summary>
        /// Removes the ResourceString at the given position
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            this.RemoveDesktopObjectAt(index);
        }
        /// <summary>
        /// Removes the ResourceString by the given id
        /// </summary>
        /// <param name="item"></param>
        public void RemoveByID(string item)
        {
            // The id is matched against the object Name.
            this.RemoveDesktopObjectByName(item);
        }

        /// <summary>
        /// Removes the ResourceString by the given GUID
        /// </summary>
        /// <param name="guid"></param>
        public void RemoveByGuid(string guid)
        {
            this.RemoveDesktopObjectByGuid(guid);
        }

        /// <summary>
        /// Returns the ResourceString at the given position
        /// </summary>
        /// <param name="index">index of the requested ResourceString</param>
        /// <returns>Returns the ResourceString at position 'index'</returns>
        public ResourceString Get(int index)
        {
            return (ResourceString) GetDesktopObject(index);
        }

        /// <summary>
        /// This method returns the ResourceString with the corresponding string.
        /// </summary>
        /// <param name="text">
        ///     The text which will be contained in the return object.
        /// </param>
        /// <returns>
        ///     Returns a ResourceString with the corresponding string.
        /// </returns>
        public virtual ResourceString CreateConstantText(string text)
        {
            // The base version returns null; subclasses must override it to produce a constant
            // string.
            return null;
        }
        #endregion

        /// <summary>
        /// This method returns the type of child element of the collection.
        /// </summary>
        /// <param name="elementName">  The name of the element. </param>
        /// <returns> The type of the element. </returns> 
        protected internal override Type GetChildType(string elementName)
        {
            // Every child is treated as a ResourceString, whatever the tag.
            return typeof(ResourceString);
        }

        /// <summary>
        /// This method returns the XmlElement for serializing this objects type 
        /// </summary>
        /// <returns> The Element used for Serialization </returns>
        protected internal override string GetXmlElement()
        {
            return "ResourceStringList";
        }

        /// <summary>
        /// This method reads the object from XML
        /// </summary>
        /// <param name="reader">The reader used for serialization</param>
        protected internal override void Deserialize(XmlReader reader)
        {
            try
            {
                // Debug-only check; it compares references, so it relies on the reader returning
                // the same string instance as GetXmlElement.
                Debug.Assert(Object.ReferenceEquals(reader.LocalName, this.GetXmlElement()));

                // The real check compares values and runs in release builds too.
                if (reader.Name.Equals(this.GetXmlElement()) == false)
                {
                    ThrowDeserializationError(reader);
                }

                string guidAttribute = _xmlHelper.ReadStringAttribute("GUID", reader, null);
                if (guidAttribute != null)
                {
                    // Normalises any GUID format to the braced "B" form; a malformed value throws
                    // a FormatException, which is wrapped below.
                    this.GUID = new System.Guid(guidAttribute).ToString("B");
                }

                // An empty element has no children and no closing tag, so reading must stop here.
                if (reader.IsEmptyElement)
                {
                    return;
                }

                // Reads until the closing tag of this list; nested start elements keep the loop
                // running.
                while (reader.Read() && (reader.IsStartElement() || !reader.Name.Equals(this.GetXmlElement())))
                {
                    if (this.DeserializeSpecialChildren(reader) == false)
                    {
                        ResourceString childDesktopObject = new ResourceString();
                        Type desktopObjetType = this.GetChildType(reader.Name);

                        // Elements whose tag maps to another type are skipped rather than loaded.
                        if (desktopObjetType == childDesktopObject.GetType())
                        {
                            childDesktopObject.Deserialize(reader);
                            this.AddDesktopObject(childDesktopObject);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is wrapped with the current element name, this object's GUID and
                // its Name for context.
                throw new DeserializeDesktopObjectException((ex), reader.Name, this.ToString(), this.GUID, this.Name);
            }
        }
    }
}
