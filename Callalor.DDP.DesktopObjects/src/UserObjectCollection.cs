using System;
using System.Collections.Specialized;
using System.Xml;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects
{
    /// <summary>
    /// This class is a simple implementation of App's use of the NameObjectCollectionBase class. This class is made for
    /// protected use by the derived class. The maintains a list of key value
    /// pairs that map a key name, that is a string, to some object.
    /// </summary>
    /// <remarks>This class works well for small lists of keys that need to be related
    /// to an object, for larger lists a performance test should be run because
    /// NameObjectCollectionBase is lightweight compared with other implementations.</remarks>
    class UserObjectCollectionImpl : NameObjectCollectionBase
    {

        /// <summary>
        /// A thin wrapper over NameObjectCollectionBase: keys are strings, values are any object,
        /// and insertion order is kept for index access.
        /// </summary>
        protected internal UserObjectCollectionImpl()
        {
        }
        
        /// <summary>
        /// Gets the the object at the specific location in the collection.
        /// </summary>
        /// <param name="index">0 based index into the collection.</param>
        /// <returns>The object requested.</returns>
        public object this[int index]
        {
            get
            {
                return BaseGet(index);
            }
        }

        /// <summary>
        /// Gets the object that is mapped to the key that is passed
        /// into the method call.
        /// </summary>
        /// <param name="key">The key value.</param>
        /// <returns>The object or null.</returns>
        public object this[string key]
        {
            get
            {
                // Returns null when the key is missing, and also when the value stored under it is
                // null.
                return BaseGet(key);
            }
        }

        /// <summary>
        /// Adds a name object pair to the collection. If a key has already been added
        /// to the collection then no action is taken.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="obj">The object.</param>
        public void Add(string key, object obj)
        {
            // BaseAdd does not replace an existing key; a duplicate key adds a second entry, and
            // lookup by key returns the first one.
            BaseAdd(key, obj);
        }

        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        /// <param name="index">The zero based index into the collection.</param>
        public void RemoveAt(int index)
        {
            BaseRemoveAt(index);
        }

        /// <summary>
        /// Removes the item with the specified key
        /// </summary>
        /// <param name="key">The key of the item to be removed.</param>
        public void Remove(string key)
        {
            BaseRemove(key);
        }

        /// <summary>
        /// Gets the key at a specific index in the collection.
        /// </summary>
        /// <param name="index">The zero based index into the
        /// collection.</param>
        /// <returns>An empty string if not found.</returns>
        public string GetKey(int index)
        {
            // Throws ArgumentOutOfRangeException for an index outside 0..Count-1.
            return Keys[index];
        }
    }

    /// <summary>
    /// UserObjectCollection is a simple collection that is used to
    /// save key=value pairs
    /// </summary>
    [NotSerializable]
    public class UserObjectCollection : DesktopObject
    {
        /// <summary>
        /// Private implementation of the collection
        /// </summary>
        private readonly UserObjectCollectionImpl _impl;
        /// <summary>
        /// Creates a new <see cref="UserObjectCollection"/>.
        /// </summary>
        /// <param name="parent">The parent of the object.</param>
        /// <param name="name">The name of the object.</param>
        protected internal UserObjectCollection(DesktopObject parent, string name)
            : base(parent, name)
        {
            _impl = new UserObjectCollectionImpl();
        }
        /// <summary>
        /// Gets the object at the specified index.
        /// </summary>
        /// <param name="index">The index to get the object at.</param> 
        /// <returns>The object at the index.</returns>
        public object this[int index]
        {
            get
            {
                return _impl[index];
            }
        }
        /// <summary>
        /// Gets the object stored at the location of the
        /// specified key.
        /// </summary>
        /// <param name="key">The key to get the object from.</param>
        /// <returns>The object.</returns>
        public object this[string key]

        {
            get
            {
                return _impl[key];
            }
        }

        /// <summary>
        /// Gets the amount of object stored in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return _impl.Count;
            }
        }
        /// <summary>
        /// Adds a new object to the store.
        /// </summary>
        /// <param name="key">The key to store it under.</param>
        /// <param name="obj">The object.</param>
        public void Add(string key, object obj)
        {
            _impl.Add(key, obj);
        }
        /// <summary>
        /// Removes the specified item from the object store.
        /// </summary>
        /// <param name="index">The index in the store of the object to remove.</param>
        public void RemoveAt(int index)
        {
            _impl.RemoveAt(index);
        }
        /// <summary>
        /// Removes the object that is stored under the specified key.
        /// </summary>
        /// <param name="key">The key to the object to remove.</param>
        public void Remove(string key)
        {
            _impl.Remove(key);
        }
        /// <summary>
        /// Gets the key at an specific index.
        /// </summary>
        /// <param name="index">The index of the key to get.</param>
        /// <returns>The key at the index.</returns>
        public string GetKey(int index)
        {
            return _impl.GetKey(index);
        }
        /// <summary>
        /// returns true if there is data in the collection store.
        /// </summary>
        /// <returns>true if there are objects in the collection.</returns>
        protected internal override bool HasPropertiesToWrite()
        {
            // Only string values are persisted, so a store that holds only other object types
            // counts as having nothing to write.
            bool hasValue = _impl.Count > 0;
            if (hasValue)
            {
                    // make sure that at least one object is a string
                hasValue = false;
                for (int i = 0; i < _impl.Count; i++)
                {
                    if (_impl[i] is string)
                    {
                        hasValue = true;
                        break;
                    }
                }
            }
            return hasValue;

        }

        /// <summary>
        /// Gets the local name of the xml element for this <see cref="DesktopObject"/>
        /// </summary>
        /// <returns>An xml element indicating the type of this object</returns>
        protected internal override string GetXmlElement()
        {
            return "UserObjectCollection";
        }

        /// <summary>
        /// This method reads all of the internal properties from an XML file associated with this <see cref="DesktopObject"/>' 
        /// creator.  It is expected that this method will be overridden by deriving classes, however deriving classes should call 
        /// this method to get the base implementation.
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected internal override void Deserialize(XmlReader reader)
        {
            try
            {
                base.Deserialize(reader);

                // After the base read, the reader must still sit on this object's element,
                // otherwise deserialization fails.
                if (!reader.Name.Equals(GetXmlElement()))
                {
                    ThrowDeserializationError(reader);
                }

                if (reader.IsEmptyElement)
                {
                    // No children elements to process.
                    return;
                }

                while (reader.Read())
                {
                    // Reading stops at the first node that is not a start element, such as the
                    // closing tag or whitespace. Child elements are not checked by name; any child
                    // with a Key attribute is taken.
                    if (!(reader.IsStartElement() || !reader.Name.Equals(GetXmlElement())))
                        return;
                    string key = _xmlHelper.ReadStringAttribute("Key", reader, string.Empty);
                    // Entries with an empty or missing Key are skipped. The values are restored as
                    // strings, whatever their type was when saved.
                    if (!string.IsNullOrEmpty(key))
                    {
                        string value = _xmlHelper.ReadStringAttribute("Value", reader, string.Empty);
                        _impl.Add(key, value);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including one from the base read, is wrapped together with the
                // element name and the object's identity.
                throw new DeserializeDesktopObjectException(e, reader.Name, this.ToString(), this.GUID, this.Name);
            }

        }

        /// <summary>
        /// Should be overridden by derived classes to write all of the property values that they define to the 
        /// XML writer because they are saved between instances of the application.  Value types that are not 
        /// properties should not be written here.  This method is overridden here to write the property values 
        /// that are defined by this class.
        /// </summary>
        /// <param name="xmlWriter">Well-formed XML to write the values to.</param>
        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            if (xmlWriter == null)
            {
                return;
            }
            // remember to call the base implementation
            base.WriteProperties(xmlWriter);
            for (int i = 0; i < _impl.Count; i++)
            {
                // Values that are not strings are dropped silently on save, so they do not survive
                // a restart.
                if (_impl[i] is string)
                {
                    xmlWriter.WriteStartElement("UserObject");
                    xmlWriter.WriteAttributeString("Key", _impl.GetKey(i));
                    xmlWriter.WriteAttributeString("Value", _impl[i].ToString());
                    xmlWriter.WriteEndElement();
                }
            }
        }
    }
}
