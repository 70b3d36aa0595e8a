using System;
using System.Collections;
using System.Xml;
using System.Resources;

using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.Visitors;
using Callalor.DDP.FoundationObjects.GlobalObjects;
using Callalor.DDP.FoundationObjects.Misc;

#pragma warning disable 1591

namespace Callalor.DDP.DesktopObjects
{
    /// <summary>
    /// PropertyChangedEventHandler delegate notifies others that the value of a property
    /// (as read through an <see cref="XmlDocument"/>) has changed.
    /// </summary>
    /// <param name="sender">The sender object usually is the property in question, however, 
    /// this will be determined by the <see cref="DesktopObject"/> based upon where the change occurred.</param>
    /// <param name="args">Not used.</param>
    public delegate void PropertyChangedEventHandler(Object sender, PropertyChangedEventArgs args);

    /// <summary>
    /// Base of every desktop object. An object has a name, a GUID, a parent and the children that
    /// were built with it as parent; it moves through its lifecycle (constructed, owned, creating,
    /// created, destroying, destroyed) driven by the visitors, and it reads and writes itself as an
    /// xml element through the desktop object xml helper.
    /// </summary>
    public abstract class DesktopObject : IDesktopObjectInternal
    {
        #region Members

        /// <summary>
        /// The helper every desktop object reads and writes its attributes with.
        /// </summary>
        protected static readonly IDesktopObjectXmlHelper _xmlHelper = DesktopObjectXmlHelper.Instance;

        /// <summary>
        /// The pool that handles failures of this object.
        /// </summary>
        protected DesktopObjectPool _failureHandler;

        /// <summary>
        /// Custom properties by name, read from and written to the CustomProperties element.
        /// </summary>
        protected readonly Hashtable customProperties = new Hashtable();

        private readonly ChildList _childList = new ChildList();
        private string _name = string.Empty;
        private bool _nameProvided;
        private string _guid = string.Empty;
        private string _registeredGuid;
        private DesktopObject _parent;
        private DesktopObjectState _state = DesktopObjectState.Constructed;
        private bool _active;
        private UserObjectCollection _userObjects;
        private PropertyToContextBinderCollection _boundProperties;

        private const string UserObjectsName = "UserObjects";
        private const string BoundPropertiesName = "BoundProperties";

        #endregion

        #region Constructors

        /// <summary>
        /// Builds an object without parent and name, as the factory does.
        /// </summary>
        protected DesktopObject()
        {
        }

        /// <summary>
        /// Builds an object as a child of <paramref name="parent"/>.
        /// </summary>
        protected DesktopObject(DesktopObject parent)
            : this(parent, string.Empty)
        {
        }

        /// <summary>
        /// Builds an object named <paramref name="name"/> as a child of <paramref name="parent"/>.
        /// </summary>
        protected DesktopObject(DesktopObject parent, string name)
        {
            _name = name ?? string.Empty;
            _nameProvided = !string.IsNullOrEmpty(_name);
            if (parent != null)
            {
                SetParent(parent);
            }
        }

        #endregion

        #region Events

        /// <summary>Raised before the object creates itself.</summary>
        public event EventHandler Creating;

        /// <summary>Raised when the object has been created completely.</summary>
        public event EventHandler Created;

        /// <summary>Raised before the object destroys itself.</summary>
        public event EventHandler Destroying;

        /// <summary>Raised when the object has been destroyed.</summary>
        public event EventHandler Destroyed;

        /// <summary>Raised when a property of the object or of one of its children changed.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised when the object gets its parent.</summary>
        public event EventHandler Owned;

        /// <summary>Raised when the active state of the object changed.</summary>
        public event EventHandler ActiveStateChanged;

        /// <summary>Raised when the GUID of the object changed.</summary>
        public event EventHandler GUIDChanged;

        #endregion

        #region Properties

        /// <summary>
        /// The name of the object; within a collection it is the key of the object.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value ?? string.Empty;
                _nameProvided = !string.IsNullOrEmpty(_name);
                NotifyParent(this);
            }
        }

        /// <summary>
        /// The GUID of the object in braced form; empty until one is set or the object is added to a
        /// collection. A created object is found by it in the global object manager.
        /// </summary>
        public string GUID
        {
            get { return _guid; }
            set
            {
                string newGuid = value ?? string.Empty;
                if (newGuid == _guid)
                {
                    return;
                }

                bool registered = _registeredGuid != null;
                if (registered)
                {
                    UnregisterGlobal();
                }

                _guid = newGuid;
                if (registered)
                {
                    RegisterGlobal();
                }

                if (GUIDChanged != null)
                {
                    GUIDChanged(this, EventArgs.Empty);
                }

                NotifyParent(this);
            }
        }

        /// <summary>
        /// The parent object, null for a root or an object not yet added.
        /// </summary>
        public DesktopObject Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// The lifecycle state of the object; the visitors move it on.
        /// </summary>
        public DesktopObjectState State
        {
            get { return _state; }
            protected internal set { _state = value; }
        }

        /// <summary>
        /// True while the object is in the Created state.
        /// </summary>
        public bool IsCreated
        {
            get { return _state == DesktopObjectState.Created; }
        }

        /// <summary>
        /// The active state set through <see cref="SetActiveState"/>.
        /// </summary>
        public bool IsActive
        {
            get { return _active; }
        }

        /// <summary>
        /// The pool this object belongs to: the first pool up the parent chain, or null.
        /// </summary>
        public virtual DesktopObjectPool AttachedDesktopObjectPool
        {
            get { return _parent != null ? _parent.AttachedDesktopObjectPool : null; }
        }

        /// <summary>
        /// The path of the object below its pool: the child names from the pool down, joined by
        /// dots, where collections name their items in brackets, e.g. "Actions.[Save].Text".
        /// </summary>
        public virtual string AccessPath
        {
            get
            {
                if (_parent == null)
                {
                    return _name;
                }

                string parentPath = _parent.AccessPath;
                string ownPart = _parent.GetChildName(this);
                return parentPath.Length == 0 ? ownPart : parentPath + "." + ownPart;
            }
        }

        /// <summary>
        /// The pool that handles failures of this object. Setting it calls <see cref="OnFailureHandlerSet"/>.
        /// </summary>
        public DesktopObjectPool FailureHandler
        {
            get { return _failureHandler; }
            set
            {
                _failureHandler = value;
                OnFailureHandlerSet();
            }
        }

        /// <summary>
        /// Objects the program attaches to this object by key; only string values are saved.
        /// </summary>
        public UserObjectCollection UserObjects
        {
            get
            {
                if (_userObjects == null)
                {
                    _userObjects = new UserObjectCollection(this, UserObjectsName);
                    CreateIfParentCreated(_userObjects);
                }

                return _userObjects;
            }
        }

        /// <summary>
        /// The binders that bind properties of this object to contexts.
        /// </summary>
        public PropertyToContextBinderCollection BoundProperties
        {
            get
            {
                if (_boundProperties == null)
                {
                    _boundProperties = new PropertyToContextBinderCollection(this, BoundPropertiesName);
                    CreateIfParentCreated(_boundProperties);
                }

                return _boundProperties;
            }
        }

        DesktopObject IDesktopObjectInternal.Parent
        {
            get { return _parent; }
            set
            {
                if (_parent != null)
                {
                    _parent.RemoveChild(this);
                    _parent = null;
                }

                if (value != null)
                {
                    SetParent(value);
                }
            }
        }

        bool IDesktopObjectInternal.NameProvided
        {
            get { return _nameProvided; }
        }

        #endregion

        #region Custom properties

        /// <summary>
        /// Returns the custom property of that name, or null.
        /// </summary>
        public virtual string GetCustomProperty(string propertyname)
        {
            return customProperties[propertyname] as string;
        }

        /// <summary>
        /// Sets the custom property of that name.
        /// </summary>
        public virtual void SetCustomProperty(string propertyname, string val)
        {
            customProperties[propertyname] = val;
        }

        #endregion

        #region Hierarchy

        /// <summary>
        /// Makes <paramref name="parent"/> the parent of this object and adds it to the children of
        /// the parent.
        /// </summary>
        protected internal void SetParent(DesktopObject parent)
        {
            _parent = parent;
            if (parent == null)
            {
                return;
            }

            parent.AddChild(this);
            if (_state == DesktopObjectState.Constructed || _state == DesktopObjectState.Limbo)
            {
                _state = DesktopObjectState.Owned;
            }

            if (Owned != null)
            {
                Owned(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Takes <paramref name="add"/> into the children of this object.
        /// </summary>
        protected internal virtual void AddChild(DesktopObject add)
        {
            if (!_childList.Contains(add))
            {
                _childList.Add(add);
            }
        }

        /// <summary>
        /// Takes <paramref name="remove"/> out of the children of this object.
        /// </summary>
        protected internal virtual void RemoveChild(DesktopObject remove)
        {
            _childList.Remove(remove);
        }

        /// <summary>
        /// The part of the access path that names <paramref name="child"/> below this object.
        /// </summary>
        protected internal virtual string GetChildName(DesktopObject child)
        {
            return child.Name;
        }

        /// <summary>
        /// Finds the object at <paramref name="childAccessPath"/> below this object: an empty path is
        /// this object, else the part up to the first dot names a child and the rest is looked up
        /// below that child. Returns null when no child has that name.
        /// </summary>
        public virtual DesktopObject FindChild(string childAccessPath)
        {
            if (childAccessPath == null)
            {
                throw new InvalidAccessPathException(childAccessPath, null);
            }

            if (childAccessPath.Length == 0)
            {
                return this;
            }

            int dot = childAccessPath.IndexOf('.');
            string childName = dot < 0 ? childAccessPath : childAccessPath.Substring(0, dot);
            string remainingPath = dot < 0 ? string.Empty : childAccessPath.Substring(dot + 1);

            DesktopObject child = _childList.FindByName(childName);
            if (child == null)
            {
                return null;
            }

            return child.FindChild(remainingPath);
        }

        /// <summary>
        /// Lets <paramref name="visitor"/> visit the children of this object.
        /// </summary>
        protected internal virtual void Iterate(IDesktopObjectVisitor visitor, bool reverse)
        {
            _childList.Iterate(visitor, reverse);
        }

        /// <summary>
        /// Tells the parent chain that <paramref name="changedObject"/> changed: each ancestor raises
        /// <see cref="PropertyChanged"/> with the changed object as sender.
        /// </summary>
        protected internal void NotifyParent(DesktopObject changedObject)
        {
            if (_parent != null)
            {
                _parent.OnPropertyChanged(changedObject, changedObject.Name);
                _parent.NotifyParent(changedObject);
            }
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for a property of this object.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(this, propertyName);
            NotifyParent(this);
        }

        private void OnPropertyChanged(object sender, string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Verification

        /// <summary>
        /// Throws when the object already has a parent.
        /// </summary>
        protected internal void VerifyNotOwned()
        {
            if (_parent != null)
            {
                throw new DesktopObjectAlreadyOwnedException(null);
            }
        }

        /// <summary>
        /// Throws when the object is already created.
        /// </summary>
        protected internal void VerifyNotCreated()
        {
            if (IsCreated)
            {
                throw new DesktopObjectAlreadyCreatedException(null);
            }
        }

        /// <summary>
        /// Gives an object without name a unique one, so that it can be kept in a collection: its
        /// GUID where it has one (so that its access path, which keys its saved layout, stays the
        /// same from one start to the next), else a generated one.
        /// </summary>
        protected internal void CheckForName()
        {
            if (string.IsNullOrEmpty(_name))
            {
                _name = string.IsNullOrEmpty(_guid) ? GuidHelper.NewGUID() : _guid;
                _nameProvided = false;
            }
        }

        /// <summary>
        /// Throws a <see cref="Callalor.DDP.FoundationObjects.Exceptions.NormalizeGUIDException"/>
        /// when <paramref name="guid"/> is no valid GUID.
        /// </summary>
        protected void VerifyGuidString(string guid)
        {
            GuidHelper.NormalizeGUID(guid);
        }

        /// <summary>
        /// Throws the deserialization error for the element the reader stands on.
        /// </summary>
        protected internal void ThrowDeserializationError(XmlReader reader)
        {
            throw new DeserializeDesktopObjectException(
                new XmlException("Unexpected element " + reader.Name + ", expected " + GetXmlElement() + "."),
                reader.Name, ToString(), GUID, Name);
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Creates this object and its children.
        /// </summary>
        protected internal void Create()
        {
            CreateVisitor visitor = new CreateVisitor(_failureHandler);
            visitor.Visit(this);
        }

        /// <summary>
        /// Destroys this object and its children.
        /// </summary>
        protected internal void Destroy()
        {
            DestroyVisitor visitor = new DestroyVisitor();
            visitor.Visit(this);
        }

        /// <summary>
        /// Runs the short shutdown of this object and its children, children first.
        /// </summary>
        protected internal void Shutdown()
        {
            ShutdownVisitor visitor = new ShutdownVisitor();
            visitor.Visit(this);
        }

        /// <summary>
        /// Called in the Creating state before the children are created.
        /// </summary>
        protected internal virtual void PreCreate()
        {
        }

        /// <summary>
        /// Called in the Created state after the children are created.
        /// </summary>
        protected internal virtual void PostCreate()
        {
        }

        /// <summary>
        /// Called in the Destroying state before the children are destroyed.
        /// </summary>
        protected internal virtual void PreDestroy()
        {
        }

        /// <summary>
        /// Called in the Destroying state after the children are destroyed.
        /// </summary>
        protected internal virtual void PostDestroy()
        {
        }

        /// <summary>
        /// Called on a created object when the desktop shuts down, after its children.
        /// </summary>
        protected internal virtual void ShortShutdown()
        {
        }

        /// <summary>
        /// Called when the UI culture changed.
        /// </summary>
        protected internal virtual void ChangeCulture()
        {
        }

        /// <summary>
        /// Sets the active state and raises <see cref="ActiveStateChanged"/> when it changes.
        /// </summary>
        protected internal void SetActiveState(bool active)
        {
            if (_active == active)
            {
                return;
            }

            _active = active;
            if (ActiveStateChanged != null)
            {
                ActiveStateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when the failure handler was set.
        /// </summary>
        protected virtual void OnFailureHandlerSet()
        {
        }

        /// <summary>
        /// Called when the object has been created, before <see cref="Created"/> is raised.
        /// </summary>
        protected virtual void OnObjectCreated()
        {
        }

        /// <summary>
        /// Raises <see cref="Creating"/>.
        /// </summary>
        protected internal void OnCreating()
        {
            if (Creating != null)
            {
                Creating(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Registers the created object under its GUID and raises <see cref="Created"/>.
        /// </summary>
        protected internal void OnCreated()
        {
            RegisterGlobal();
            OnObjectCreated();
            if (Created != null)
            {
                Created(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises <see cref="Destroying"/>.
        /// </summary>
        protected internal void OnDestroying()
        {
            if (Destroying != null)
            {
                Destroying(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removes the destroyed object from the global objects and raises <see cref="Destroyed"/>.
        /// </summary>
        protected internal void OnDestroyed()
        {
            UnregisterGlobal();
            if (Destroyed != null)
            {
                Destroyed(this, EventArgs.Empty);
            }
        }

        private void CreateIfParentCreated(DesktopObject child)
        {
            if (IsCreated)
            {
                CreateVisitor visitor = new CreateVisitor(_failureHandler);
                visitor.Visit(child);
            }
        }

        private void RegisterGlobal()
        {
            if (string.IsNullOrEmpty(_guid))
            {
                return;
            }

            string key = GuidHelper.NormalizeGUID(_guid);
            GlobalObjectManager manager = GlobalObjectManager.GetInstance();
            object existing = manager.Get(key);
            if (existing != null && existing != this)
            {
                // Any other object with a GUID that is registered (such as the menu editor's pools
                // made from the capture of a running application) leaves the GUID to that object.
                return;
            }

            if (existing == null)
            {
                manager.Add(key, this);
            }

            _registeredGuid = key;
        }

        private void UnregisterGlobal()
        {
            if (_registeredGuid == null)
            {
                return;
            }

            string key = _registeredGuid;
            _registeredGuid = null;
            GlobalObjectManager.GetInstance().Remove(key);
        }

        #endregion

        #region Copy

        /// <summary>
        /// Copies name, GUID, custom properties, user objects and the children of the same name
        /// into <paramref name="destination"/>.
        /// </summary>
        protected internal virtual void CopyTo(DesktopObject destination)
        {
            destination._name = _name;
            destination._nameProvided = _nameProvided;
            destination._guid = _guid;

            foreach (DictionaryEntry entry in customProperties)
            {
                destination.customProperties[entry.Key] = entry.Value;
            }

            if (_userObjects != null)
            {
                for (int index = 0; index < _userObjects.Count; index++)
                {
                    destination.UserObjects.Add(_userObjects.GetKey(index), _userObjects[index]);
                }
            }

            foreach (DesktopObject child in _childList)
            {
                if (child == _userObjects)
                {
                    continue;
                }

                DesktopObject destinationChild = destination._childList.FindByName(child.Name);
                if (child == _boundProperties)
                {
                    destinationChild = destination.BoundProperties;
                }

                if (destinationChild != null && destinationChild.GetType() == child.GetType())
                {
                    child.CopyTo(destinationChild);
                }
            }
        }

        /// <summary>
        /// Copies this object into <paramref name="destination"/>; with <paramref name="copyName"/>
        /// false the destination keeps its own name and GUID.
        /// </summary>
        public void CopyTo(DesktopObject destination, bool copyName)
        {
            string name = destination._name;
            bool nameProvided = destination._nameProvided;
            string guid = destination._guid;

            CopyTo(destination);

            if (!copyName)
            {
                destination._name = name;
                destination._nameProvided = nameProvided;
                destination._guid = guid;
            }
        }

        #endregion

        #region Xml

        /// <summary>
        /// The local name of the xml element of this object; the classes that are written override
        /// it, the others are named after their type.
        /// </summary>
        protected internal virtual string GetXmlElement()
        {
            return GetType().Name;
        }

        /// <summary>
        /// True when the object has something to write; objects without are left out of the xml.
        /// </summary>
        protected internal virtual bool HasPropertiesToWrite()
        {
            return true;
        }

        /// <summary>
        /// Writes the attributes of this object (name and GUID). Derived classes add their own
        /// attributes and then call <see cref="WriteChildListProperties"/> for the child elements.
        /// </summary>
        protected internal virtual void WriteProperties(XmlWriter xmlWriter)
        {
            _xmlHelper.WriteAttribute("Name", xmlWriter, _name, string.Empty);
            _xmlHelper.WriteAttribute("GUID", xmlWriter, _guid, string.Empty);
        }

        /// <summary>
        /// Writes the custom properties and every child that has something to write, each as its own
        /// element.
        /// </summary>
        protected void WriteChildListProperties(XmlWriter xmlWriter)
        {
            if (customProperties.Count > 0)
            {
                xmlWriter.WriteStartElement("CustomProperties");
                foreach (DictionaryEntry entry in customProperties)
                {
                    xmlWriter.WriteStartElement("Property");
                    xmlWriter.WriteAttributeString("Name", entry.Key.ToString());
                    xmlWriter.WriteAttributeString("Value", Convert.ToString(entry.Value));
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
            }

            foreach (DesktopObject child in _childList)
            {
                if (child.HasPropertiesToWrite())
                {
                    xmlWriter.WriteStartElement(child.GetXmlElement());
                    child.WriteProperties(xmlWriter);
                    xmlWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Reads this object from the element the reader stands on: the attributes, then, when the
        /// object has children, the child elements up to the end of the element.
        /// </summary>
        protected internal virtual void Deserialize(XmlReader reader)
        {
            Deserialize(reader, true);
        }

        /// <summary>
        /// Reads the attributes of this object from the element the reader stands on, and with
        /// <paramref name="readChildren"/> also its child elements.
        /// </summary>
        protected internal void Deserialize(XmlReader reader, bool readChildren)
        {
            string name = _xmlHelper.ReadStringAttribute("Name", reader, string.Empty);
            if (!string.IsNullOrEmpty(name))
            {
                _name = name;
                _nameProvided = true;
            }

            string guid = _xmlHelper.ReadStringAttribute("GUID", reader, string.Empty);
            if (!string.IsNullOrEmpty(guid))
            {
                GUID = guid;
            }

            // Objects without children leave the reader on their element, so that derived classes
            // can read their own content there (references, user objects).
            if (readChildren && _childList.Count > 0)
            {
                DeserializeChildren(reader);
            }
        }

        /// <summary>
        /// Reads the child elements up to the end element of this object, handing each to
        /// <see cref="DeserializeSpecialChildren"/>; elements nobody takes are passed over.
        /// </summary>
        protected internal void DeserializeChildren(XmlReader reader)
        {
            string element = GetXmlElement();
            if (reader.NodeType == XmlNodeType.Element && reader.Name == element && reader.IsEmptyElement)
            {
                return;
            }

            while (reader.Read() && !(!reader.IsStartElement() && reader.Name.Equals(element)))
            {
                DeserializeSpecialChildren(reader);
            }
        }

        /// <summary>
        /// Reads the element the reader stands on when it belongs to this object: the custom
        /// properties, or a child of the name given in its Name attribute. Returns false for any
        /// other element.
        /// </summary>
        protected internal virtual bool DeserializeSpecialChildren(XmlReader reader)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                return false;
            }

            if (reader.Name == "CustomProperties")
            {
                DeserializeCustomProperties(reader);
                return true;
            }

            string childName = reader.GetAttribute("Name");
            if (string.IsNullOrEmpty(childName))
            {
                return false;
            }

            DesktopObject child = _childList.FindByName(childName);
            if (child == null && childName == UserObjectsName)
            {
                child = UserObjects;
            }
            else if (child == null && childName == BoundPropertiesName)
            {
                child = BoundProperties;
            }

            if (child == null || child.GetXmlElement() != reader.Name)
            {
                return false;
            }

            child.Deserialize(reader);
            return true;
        }

        private void DeserializeCustomProperties(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                return;
            }

            while (reader.Read() && !(!reader.IsStartElement() && reader.Name.Equals("CustomProperties")))
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Property")
                {
                    string name = reader.GetAttribute("Name");
                    if (!string.IsNullOrEmpty(name))
                    {
                        customProperties[name] = reader.GetAttribute("Value");
                    }
                }
            }
        }

        #endregion
    }
}
