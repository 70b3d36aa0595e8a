/*
 * Abstract base for desktop objects that own an ordered, name-keyed list of child desktop objects
 * held in a private DesktopObjectListImpl. Derived lists add and remove children only through the
 * protected helpers here. Those helpers set or clear the child's parent, raise ObjectAdded,
 * BeforeObjectRemoved and ObjectRemoved, and create or destroy the child so its state follows the
 * list's. Deserialize asks GetChildType for each child element, builds the object through
 * DesktopObjectFactory and adds it, while WriteProperties emits one element per child that has
 * data. FindChild resolves the bracketed access paths that GetChildName produces.
 */
using System;
using System.Collections;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DesktopObjects.Visitors;

using Callalor.DDP.DesktopObjects.Exceptions;


using System.Xml;
namespace Callalor.DDP.DesktopObjects.Collections
{
    /// <summary>
    /// DesktopObjectList base class (cannot be instantiated)
    /// </summary>
    public abstract class DesktopObjectList : DesktopObject, ICollection
    {       
        #region DesktopObjectList (members)
        // events
        public event ObjectAddedEventHandler ObjectAdded;
        /// <summary>
        /// Raised while the object is still in the list and before it is destroyed.
        /// </summary>
        public event ObjectRemovedEventHandler BeforeObjectRemoved;
        /// <summary>
        /// Raised after the object has left the list and been destroyed if it was created, but
        /// before its parent is set to null.
        /// </summary>
        public event ObjectRemovedEventHandler ObjectRemoved;
        #endregion

        #region Constructor
        protected DesktopObjectList(DesktopObject parent)
            : base(parent)
        {
        }

        protected DesktopObjectList(DesktopObject parent,  string name)
            :base(parent,  name)
        {
        }

        protected DesktopObjectList()
        {
        }
        #endregion


        #region Member Functions

        #region Public Methods [FindChild]
        // added for Duplicate all keys support
        // needs to be overridden for more efficient access
        public override DesktopObject FindChild(string childAccessPath)
        {
            // An empty path means this list itself is the target; a path reaches this case once
            // its last segment has been consumed.
            if (childAccessPath == String.Empty)
            {
                return this;
            }

            // the format looks like [obJ1].[Obj2][Obj3]...
            // we remove the first characters so our local access path looks like:
            // obJ1].[Obj2][Obj3]... now
            // Because of the closing bracket we want to cut away, we must consider this in our index calcluation.

            char[] openingbracket = new char[] { '[', ']' };
            char[] bracket = new char[] { ']' };
            // A segment must start with '['; anything else yields null. TrimStart strips every
            // leading '[' and ']', so "[Obj1].[Obj2]" becomes "Obj1].[Obj2]".
            if (childAccessPath.StartsWith("["))
            {
                childAccessPath = childAccessPath.TrimStart(openingbracket);
            }
            else
            {
                return null;
            }

            // we cut away the first object name in the access path and return the objectreference pointing to this object
            int pointPosition = childAccessPath.IndexOfAny(bracket);
            string newLocalAccessPath = String.Empty;
            string localNewKeyWord = String.Empty;
            if (pointPosition != -1)
            {
                localNewKeyWord = childAccessPath.Substring(0, pointPosition);

                newLocalAccessPath = childAccessPath.Substring(pointPosition + 1);
                if (newLocalAccessPath.StartsWith("."))
                {
                    newLocalAccessPath = newLocalAccessPath.Substring(1);
                }
            }
            else
            {
                return null;
            }

            // Only this list's direct children are looked up by key; a null result ends the search
            // with null.
            DesktopObject childObject = _collection[localNewKeyWord];

            if (childObject == null)
            {
                return null;
            }

            // The child resolves the remainder, so "[Obj2]" is looked up inside Obj1; an empty
            // remainder returns that child itself when it is a DesktopObjectList.
            return childObject.FindChild(newLocalAccessPath);
        }
        #endregion
        #endregion
        #region Public operations
        /// <summary>
        /// Number of elements in the list.
        /// </summary>
        [NotSerializable]
        public int Count
        {
            get
            {
                return _collection.Count;
            }
        }
        #endregion

        #region Hierarchy Functions
        /// <summary>
        /// Left empty because members enter and leave only through AddDesktopObject,
        /// InsertDesktopObjectAt and the remove helpers, which keep _collection current.
        /// </summary>
        protected internal override void AddChild(DesktopObject add)
        {
        }

        /// <summary>
        /// Wraps the name in brackets, so "Save" becomes "[Save]", the segment form that FindChild
        /// parses.
        /// </summary>
        protected internal override string GetChildName(DesktopObject child)
        {
          return "[" + child.Name + "]";
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Performs a deep copy: each child is rebuilt as a new instance of its own runtime type
        /// through DesktopObjectFactory and filled by its own CopyTo. Copies are added only when
        /// destination is a DesktopObjectList, and base.CopyTo runs last.
        /// </summary>
        protected internal override void CopyTo(DesktopObject destination)
        {
            DesktopObjectList destinationList = destination as DesktopObjectList;

            DesktopObject newObject;
            DesktopObject sourceObject;
            for (int i = 0; i < Count; i++)
            {
                sourceObject = GetDesktopObject(i);
                newObject = DesktopObjectFactory.CreateInstance(
                    sourceObject.GetType());
                sourceObject.CopyTo(newObject);
                if (destinationList != null)
                {
                    // AddDesktopObject makes the destination the copy's parent and creates the
                    // copy if the destination is already created.
                    destinationList.AddDesktopObject(newObject);
                }
            }

            base.CopyTo(destination);
        }

        protected  internal override void Deserialize(XmlReader reader)
        {
            try
            {
                // The reader must stand on this list's own element; otherwise
                // ThrowDeserializationError is called.
                if (!reader.Name.Equals(GetXmlElement()))
                {
                    ThrowDeserializationError(reader);
                }
                // A self-closing element has no children and no end tag, so reading further would
                // move past it.
                if (reader.IsEmptyElement)
                {
                    return;
                }
                // Loops over child nodes until the end tag carrying this list's own element name.
                // IsStartElement first moves to content, passing over whitespace and comments.
                while (reader.Read()
                       && (reader.IsStartElement()
                       || !reader.Name.Equals(GetXmlElement())))
                {
                    // Elements for which GetChildType returns null, as the base version always
                    // does, produce no object.
                    Type currentChildType = GetChildType(reader.Name);
                    if (currentChildType != null)
                    {
                        // create a new instance for child type
                        DesktopObject newObject =
                            DesktopObjectFactory.CreateInstance(
                            currentChildType);
                        // The child reads its own element before being added, so ObjectAdded
                        // handlers receive a fully loaded child.
                        newObject.Deserialize(reader);
                        this.AddDesktopObject(newObject);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including one raised inside a child, is wrapped together with the
                // current element name and this list's GUID and Name.
                throw new DeserializeDesktopObjectException(
                    e, reader.Name, ToString(), GUID, Name);
            }
        }

        protected internal override bool HasPropertiesToWrite()
        {
            if (_collection.Count > 0)
            {
                return true;
            }
            return false;
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            if (xmlWriter == null)
            {
                return;
            }

            // call base
            base.WriteProperties(xmlWriter);

            // write out all elements in list
            for (int i = 0; i < _collection.Count; i++)
            {
                // Children that report nothing to write get no element at all, so an empty nested
                // list or an unset DesktopObjectReference is omitted rather than written as an
                // empty tag.
                if (_collection[i].HasPropertiesToWrite())
                {
                    xmlWriter.WriteStartElement(_collection[i].GetXmlElement());
                    _collection[i].WriteProperties(xmlWriter);
                    xmlWriter.WriteEndElement();
                }
            }
            base.WriteChildListProperties(xmlWriter);
        }
        #endregion

        #region Added Object/Initialization
        private static void CreateNewObject(DesktopObject newObject)
        {
            // A CreateVisitor built with the object's own FailureHandler visits it; this is called
            // only when the list is already in the Created state.
            CreateVisitor visitor = new CreateVisitor(newObject.FailureHandler);
            visitor.Visit(newObject);
        }
        /// <summary>
        /// index is -1 for an append and the insert position otherwise.
        /// </summary>
        protected void OnObjectAdded(DesktopObject newObject, int index)
        {
            if (ObjectAdded != null)
            {
                ObjectAdded(this, new ObjectAddedEventArgs(newObject, index));
            }
        }

        protected void OnObjectRemoved(DesktopObject removedObject)
        {
            // Handlers run before the parent link is cleared, so they can still navigate from the
            // removed object back to this list.
            if (ObjectRemoved != null)
            {
                ObjectRemoved(this, new ObjectRemovedEventArgs(removedObject));
            }

            // Release object
            ((IDesktopObjectInternal)removedObject).Parent = null;
        }

        /// <summary>
        /// Order matters here. The ownership and name checks run before anything changes, and the
        /// parent is set before the object enters the list. ObjectAdded fires before
        /// CreateNewObject, and creation happens only when the list itself is in the Created state,
        /// which keeps the child's state in step with the list.
        /// </summary>
        protected void AddDesktopObject(DesktopObject newDesktopObject)
        {
            // Object must not have a parent already
            newDesktopObject.VerifyNotOwned();
            // Object must not have a name
            newDesktopObject.CheckForName();

            // set parent
            newDesktopObject.SetParent(this);

            // add to collection of objects
            _collection.Add(newDesktopObject);

            // raise event
            OnObjectAdded(newDesktopObject, -1);

            // if already created, create object
            if (State == DesktopObjectState.Created)
            {
                CreateNewObject(newDesktopObject);
            }

        }

        protected void OnBeforeObjectRemoved(DesktopObject removedObject)
        {
            if (BeforeObjectRemoved != null)
            {
                BeforeObjectRemoved(this,
                    new ObjectRemovedEventArgs(removedObject));
            }
        }

        /// <summary>
        /// Follows the same steps as AddDesktopObject, but places the object at index and reports
        /// that index in ObjectAdded.
        /// </summary>
        protected void InsertDesktopObjectAt(int index, DesktopObject newDesktopObject)
        {
            // Object must not have a parent already
            newDesktopObject.VerifyNotOwned();
            // Object must not have a name
            newDesktopObject.CheckForName();

            // set parent
            newDesktopObject.SetParent(this);

            // add to collection of objects
            _collection.InsertAt(index, newDesktopObject);

            // raise event
            OnObjectAdded(newDesktopObject, index);

            // if already created, create object
            if (State == DesktopObjectState.Created)
            {
                CreateNewObject(newDesktopObject);
            }
        }

        /// <summary>
        /// A missing name is ignored. The order is BeforeObjectRemoved while the object is still
        /// listed, Destroy if it was created, removal from the list, then ObjectRemoved and release
        /// of the parent.
        /// </summary>
        protected void RemoveDesktopObjectByName(string item)
        {
            if (_collection.Contains(item))
            {
                DesktopObject removedObject = _collection[item];
                OnBeforeObjectRemoved(removedObject);

                if (removedObject.IsCreated)
                {
                    removedObject.Destroy();
                }

                _collection.Remove(item);
                OnObjectRemoved(removedObject);                
            }
        }

        /// <summary>
        /// Scans linearly by GUID and removes the first match through its name; a GUID that is not
        /// found changes nothing.
        /// </summary>
        protected void RemoveDesktopObjectByGuid(String guid)
        {
            // Search for element with given guid
            for (int lIndex = 0; lIndex < this._collection.Count; lIndex++)
            {
                DesktopObject lDesktopObject = _collection[lIndex];

                if (lDesktopObject.GUID == guid)
                {
                    // Guid found
                    // Remove the object
                    RemoveDesktopObjectByName(lDesktopObject.Name);
                    return;
                }
            }
        }

        protected void RemoveDesktopObject(DesktopObject desktopObject)
        {
            RemoveDesktopObjectByName(desktopObject.Name);
        }

        /// <summary>
        /// Runs the same sequence as removal by name, but selects the object by position.
        /// </summary>
        protected void RemoveDesktopObjectAt(int index)
        {
            DesktopObject removedObject = _collection[index];
            OnBeforeObjectRemoved(removedObject);

            if (removedObject.IsCreated)
            {
                removedObject.Destroy();
            }

            _collection.RemoveItemAt(index);
            OnObjectRemoved(removedObject);
        }

        public void Clear()
        {
            // Walks from the last index down so that each removal leaves the indices still to be
            // visited unchanged; with three items it removes 2, then 1, then 0.
            for (int index = _collection.Count - 1; index >= 0 ; index--)
            {
                RemoveDesktopObjectAt(index);
            }
        }


        protected DesktopObject GetDesktopObject(int index)
        {
            return _collection[index];
        }
        #endregion

        #region Internal Member Functions/Properties
        protected internal override void RemoveChild(DesktopObject remove)
        {
        }
        // functions
        protected internal override void Iterate(IDesktopObjectVisitor visitor, bool reverse)
        {
            // The list goes through base iteration first, then each direct child is handed to the
            // visitor in list order.
            base.Iterate(visitor, reverse);
            foreach (DesktopObject desktopObject in _collection)
            {
                visitor.Visit(desktopObject);
            }

        }

        /// <summary>
        /// Maps an XML element name to the type to instantiate; the default null means Deserialize
        /// builds nothing for that element.
        /// </summary>
        protected internal virtual Type GetChildType(String elementName)
        {
            return null;
        }

        #endregion

        #region ICollection
        void System.Collections.ICollection.CopyTo(System.Array array, int index)
        {
            ((ICollection)_collection).CopyTo(array, index);
        }

        int ICollection.Count
        {
            get
            {
                return _collection.Count;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }

        #endregion

        #region IEnumerable
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _collection.GetEnumerator();
        }
        #endregion

        #region Member/Components Variables [Collection]
        /// <summary>
        /// Keeps the children both in order and by name; every member of this class reads and
        /// changes the list through it.
        /// </summary>
        private readonly DesktopObjectListImpl _collection = new DesktopObjectListImpl();
        #endregion
    }
}
