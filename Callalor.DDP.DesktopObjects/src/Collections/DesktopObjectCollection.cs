namespace Callalor.DDP.DesktopObjects.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml;

    using Callalor.DDP.DesktopObjects.Events;
    using Callalor.DDP.DesktopObjects.Exceptions;
    using Callalor.DDP.DesktopObjects.Factory;
    using Callalor.DDP.DesktopObjects.Visitors;
    using Callalor.DDP.FoundationObjects.Misc;

    /// <summary>
    /// A special DesktopObject that holds a collection of other DesktopObjects. A DesktopObjectCollection provides low level services for adding / removing
    /// objects by name as well as notification of collection add and remove.
    /// </summary>
    public abstract class DesktopObjectCollection : DesktopObject, ICollection<DesktopObject>, IEnumerable<DesktopObject>, System.Collections.IEnumerable
    {
        #region Event handler registration methods

        /// <summary>
        /// Occurs when object added.
        /// </summary>
        public event ObjectAddedEventHandler ObjectAdded;

        /// <summary>
        /// Occurs when object removed.
        /// </summary>
        public event ObjectRemovedEventHandler ObjectRemoved;

        #endregion

        #region Instance Fields

        /// <summary>
        /// The collection.
        /// </summary>
        private readonly DesktopObjectCollectionImpl _collection = new DesktopObjectCollectionImpl();
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the DesktopObjectCollection class. This constructor is declared protected to ensure that
        /// only derived DesktopObjectCollections are created.
        /// </summary>
        protected DesktopObjectCollection()
            : this(null)
        {
        }

        /// <summary>
        /// Creates a new instance of the DesktopObjectCollection class. This constructor is declared protected to ensure that
        /// only derived DesktopObjectCollections are created.
        /// </summary>
        /// <param name="parent">The parent object.</param>
        protected DesktopObjectCollection(DesktopObject parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Creates a new instance of the DesktopObjectCollection class. This constructor is declared protected to ensure that
        /// only derived DesktopObjectCollections are created.
        /// </summary>
        /// <param name="parent">The parent object.</param>
        /// <param name="name">The name of the object.</param>
        protected DesktopObjectCollection(DesktopObject parent, string name)
            : base(parent, name)
        {
        }
        #endregion

        #region ICollection<DesktopObject> Members

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="index">The index.</param>
        void ICollection<DesktopObject>.CopyTo(DesktopObject[] array, int index)
        {
            _collection.CopyTo(array, index);
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        int ICollection<DesktopObject>.Count
        {
            get
            {
                return _collection.Count;
            }
        }

        /// <summary>
        /// Removes the specified @remove.
        /// </summary>
        /// <param name="remove">The @remove.</param>
        /// <returns>The remove.</returns>
        bool ICollection<DesktopObject>.Remove(DesktopObject remove)
        {
            // A null item raises InvalidOperationException instead of returning false.
            if (remove == null)
            {
                throw new InvalidOperationException();
            }

            // The item is destroyed before it leaves the collection, so it is torn down while it
            // still has its parent.
            if (remove.IsCreated)
            {
                remove.Destroy();
            }

            // Removal uses the item's name, so an item that differs from the stored one but has
            // the same name removes the stored one. The destroy step above still runs even if
            // nothing is removed.
            bool retval = _collection.Remove(remove.Name);

            if (retval)
            {
                // The event fires and the parent is cleared only when an entry was actually
                // removed.
                this.OnObjectRemoved(remove);
            }

            return retval;
        }

        /// <summary>
        /// Adds the specified object.
        /// </summary>
        /// <param name="obj">The obj.</param>
        void ICollection<DesktopObject>.Add(DesktopObject obj)
        {
            this.AddObject(obj);
        }

        /// <summary>
        /// Contains the specified obj.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>The contains.</returns>
        bool ICollection<DesktopObject>.Contains(DesktopObject obj)
        {
            return _collection.Contains(obj);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        bool ICollection<DesktopObject>.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public System.Collections.Generic.IEnumerator<DesktopObject> GetEnumerator()
        {
            return _collection.GetEnumerator();
        }
        
        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _collection.GetEnumerator();
        }

        /// <summary>
        /// Gets the <see cref="DesktopObject"/> at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        public DesktopObject this[int index]
        {
            get
            {
                return _collection[index];
            }
        }

        /// <summary>
        /// Gets the <see cref="DesktopObject"/> with the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        public DesktopObject this[string key]
        {
            get
            {
                return _collection[key];
            }
        }

        /// <summary>
        /// Removes the <see cref="DesktopObject"/> at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(int index)
        {
            // Looks up the object first so that removal goes through the path that destroys it and
            // raises the event.
            DesktopObject obj = _collection[index];

            // call the "generic remove method to make sure destroy
            // is called and that the OnObjectRemoved is called...
            ((ICollection<DesktopObject>)this).Remove(obj);
        }

        /// <summary>
        /// Removes the specified <see cref="DesktopObject"/> object associated with the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        public void Remove(string key)
        {
            DesktopObject obj = _collection[key];

            // call the "generic remove method to make sure destroy
            // is called and that the OnObjectRemoved is called...
            ((ICollection<DesktopObject>)this).Remove(obj);
        }

        /// <summary>
        /// Removes all objects from the collection and calls <see cref="RemoveAt"/> on each in the backwards order.
        /// </summary>
        public void Clear()
        {
            // remove items in reverse order so that we don't mess up our indexes
            for (int count = _collection.Count - 1; count >= 0; count--)
            {
                // Going from the end down keeps the remaining indexes valid; with 3 items the loop
                // removes index 2, then 1, then 0.
                this.RemoveAt(count);
            }
        }
        #endregion

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                return _collection.Count;
            }
        }

        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <param name="add">The add.</param>
        protected internal override void AddChild(DesktopObject add)
        {
        }

        /// <summary>
        /// Removes the child.
        /// </summary>
        /// <param name="remove">The remove.</param>
        protected internal override void RemoveChild(DesktopObject remove)
        {
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="destination">The destination.</param>
        protected internal override void CopyTo(DesktopObject destination)
        {
            DesktopObjectCollection destCollection = destination as DesktopObjectCollection;
            if (destCollection != null)
            {
                // go through entire collection and copy each of the objects over with a full fidelity copy
                for (int count = 0; count < _collection.Count; count++)
                {
                    DesktopObject srcObj = this[count];
                    // A new instance of the same runtime type is made for each child, so the
                    // destination gets separate copies, not shared references.
                    DesktopObject obj = DesktopObjectFactory.CreateInstance(srcObj.GetType());
                    srcObj.CopyTo(obj);
                    // AddObject checks for duplicate names, so copying into a collection that
                    // already holds a child with the same name throws DuplicateNameException.
                    destCollection.AddObject(obj);
                }

                // The handler lists are copied, so the destination collection notifies the same
                // subscribers as the source.
                destCollection.ObjectAdded = this.ObjectAdded;
                destCollection.ObjectRemoved = this.ObjectRemoved;
            }

            base.CopyTo(destination);
        }

        /// <summary>
        /// Deserializes the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected internal override void Deserialize(XmlReader reader)
        {
            try
            {
                // The reader must sit on this collection's own element; otherwise a
                // deserialization error is raised.
                if (!reader.Name.Equals(this.GetXmlElement()))
                {
                    this.ThrowDeserializationError(reader);
                }

                if (reader.IsEmptyElement)
                {
                    // no children to create...
                    return;
                }

                // Reads until the end tag named after this collection. An element of another name
                // is skipped when GetChildType returns null for it.
                while (reader.Read() && !(!reader.IsStartElement() && reader.Name.Equals(this.GetXmlElement())))
                {
                    // Subclasses can handle some elements themselves; anything they handle is not
                    // treated as a child.
                    if (this.DeserializeSpecialChildren(reader))
                    {
                        continue;
                    }

                    Type type = this.GetChildType(reader.Name);
                    if (type != null)
                    {
                        DesktopObject child = DesktopObjectFactory.CreateInstance(type);
                        // The child gets the collection's failure handler before it reads, so
                        // errors during its own deserialization go to the same handler.
                        child.FailureHandler = this.FailureHandler;
                        child.Deserialize(reader);

                        // add the object to our own collection
                        this.AddObject(child);
                    }
                }
            }
            catch (Exception ex)
            {
                // rethrow exception with extra stack frame info
                throw new DeserializeDesktopObjectException(ex, reader.Name, this.ToString(), this.GUID, this.Name);
            }
        }

        /// <summary>
        /// Overrides <see cref="DesktopObject.HasPropertiesToWrite"/>, checks properties specific to the <see cref="DesktopObjectCollection"/>.
        /// </summary>
        /// <returns><c>true</c> if this instance has properties to write; otherwise, <c>false</c>.</returns>
        protected internal override bool HasPropertiesToWrite()
        {
            // A collection is written only if it holds at least one child, whatever its other
            // properties are.
            return _collection.Count > 0;
        }

        /// <summary>
        /// Writes any extra attributes associated with a collection to be written to the XML stream. This is optional and can be safely
        /// ignored if the collection has no extra information to be written.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="currentIndex">Index of the current object in the collection.</param>
        protected virtual void WriteCollectionExtraAttributes(XmlWriter xmlWriter, int currentIndex)
        {
        }

        /// <summary>
        /// Writes any properties needed for this DesktopObject. 
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            // A null writer makes this a silent no-op.
            if (xmlWriter == null)
            {
                return;
            }

            base.WriteProperties(xmlWriter);

            for (int count = 0; count < _collection.Count; count++)
            {
                // Children with nothing to write are skipped, so the saved XML may hold fewer
                // elements than the collection.
                if (_collection[count].HasPropertiesToWrite())
                {
                    // Start the element.
                    xmlWriter.WriteStartElement(_collection[count].GetXmlElement());

                    // Extra attributes must be written after the start element and before the
                    // child's properties.
                    this.WriteCollectionExtraAttributes(xmlWriter, count);

                    _collection[count].WriteProperties(xmlWriter);

                    // Close the element.
                    xmlWriter.WriteEndElement();
                }
            }

            base.WriteChildListProperties(xmlWriter);
        }

        /// <summary>
        /// Adds the object.
        /// </summary>
        /// <param name="newObject">The new object.</param>
        protected void AddObject(DesktopObject newObject)
        {
            // verify that the object to add has no owner - that ownership will be transferred by Add
            newObject.VerifyNotOwned();

            // verify that the new object has a valid name
            newObject.CheckForName();

            // A lookup by name must return null when the name is absent, otherwise every add would
            // be rejected as a duplicate.
            if (_collection[newObject.Name] != null)
            {
                Trace.WriteLine("An object with the name: " + newObject.Name + " already exists in the collection.");
                throw new DuplicateNameException(newObject.Name, _collection.GetType().ToString());
            }

            // ensure new object has GUID
            if (String.IsNullOrEmpty(newObject.GUID))
            {
                // A missing GUID is filled in here, so every object in a collection has a
                // non-empty GUID after it is added.
                newObject.GUID = GuidHelper.NewGUID();
            }

            // Set the parent
            newObject.SetParent(this);

            // Add the new object to the collection
            _collection.Add(newObject);

            // Create the new object if the collection has been created.
            if (this.State == DesktopObjectState.Created)
            {
                // The child is created only if the collection is already created; otherwise it is
                // created later along with the collection.
                CreateNewObject(newObject);
            }

            // Notify that an object has been added.
            this.OnObjectAdded(newObject, -1);
        }

        /// <summary>
        /// Creates the new object.
        /// </summary>
        /// <param name="newObject">The new object.</param>
        private static void CreateNewObject(DesktopObject newObject)
        {
            CreateVisitor createvisitor = new CreateVisitor(newObject.FailureHandler);

            createvisitor.Visit(newObject);
        }

        /// <summary>
        /// Raises the object added event.
        /// </summary>
        /// <param name="newObject">The new object.</param>
        /// <param name="index">The index.</param>
        protected void OnObjectAdded(DesktopObject newObject, int index)
        {
            if (ObjectAdded != null)
            {
                ObjectAdded(this, new ObjectAddedEventArgs(newObject, index));
            }
        }

        /// <summary>
        /// Raises the object removed event and detaches the object from its parent.
        /// </summary>
        /// <param name="removedObject">The removed object.</param>
        protected void OnObjectRemoved(DesktopObject removedObject)
        {
            // Subscribers still see the parent on the removed object; the parent is cleared only
            // after the event.
            if (this.ObjectRemoved != null)
            {
                this.ObjectRemoved(this, new ObjectRemovedEventArgs(removedObject));
            }

            ((IDesktopObjectInternal)removedObject).Parent = null;
        }

        /// <summary>
        /// Gets the name of the child XML.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <returns>The child xml name.</returns>
        protected internal override string GetChildName(DesktopObject child)
        {
            // Names are wrapped in brackets, for example "[Save]", which is the form FindChild
            // parses.
            return '[' + child.Name + ']';
        }

        /// <summary>
        /// Iterates the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        /// <param name="reverse">if set to <c>true</c> [reverse].</param>
        protected internal override void Iterate(IDesktopObjectVisitor visitor, bool reverse)
        {
            // First visit the collection itself.
            base.Iterate(visitor, reverse);

            // then iterate down the child collections.
            foreach (DesktopObject o in _collection)
            {
                visitor.Visit(o);
            }
        }

        /// <summary>
        /// Gets the child.
        /// </summary>
        /// <param name="childAccessPath">The child access path.</param>
        /// <returns>The get child.</returns>
        public override DesktopObject FindChild(string childAccessPath)
        {
            // An empty path means this collection itself; a null path fails on StartsWith with
            // NullReferenceException.
            if (childAccessPath == string.Empty)
            {
                return this;
            }

            char[] trimChars = new char[] { '[', ']' };
            
            // Trim out the open and close brackets.
            if (childAccessPath.StartsWith("["))
            {
                // TrimStart removes every leading bracket, so "[[A]" is looked up as "A".
                childAccessPath = childAccessPath.TrimStart(trimChars);
            }
            else
            {
                return null;
            }

            string currentPath;
            string remainingPath;

            char[] chars = { ']' };
            // The name ends at the first ']', so names that contain ']' cannot be reached by path.
            int length = childAccessPath.IndexOfAny(chars);

            if (length != -1)
            {
                currentPath = childAccessPath.Substring(0, length);
                // For "[A].[B]" this gives currentPath "A" and remainingPath "[B]" after the dot
                // is dropped below.
                remainingPath = childAccessPath.Substring(length + 1);

                if (remainingPath.StartsWith("."))
                {
                    remainingPath = remainingPath.Substring(1);
                }
            }
            else
            {
                // A path with no closing bracket is treated as not found.
                return null;
            }

            // Check the current collection for the next alias part.
            DesktopObject child = _collection[currentPath];
            if (child == null)
            {
                return null;
            }

            // Recursivly call find child on the next child in the chain.
            return child.FindChild(remainingPath);
        }

        /// <summary>
        /// Gets the type of the child for a given Element Name.
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        /// <returns>The child type, or null if none applies.</returns>
        internal protected virtual System.Type GetChildType(string elementName)
        {
            return null;
        }
    }
}
