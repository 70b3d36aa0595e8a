using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.FoundationObjects.GlobalObjects;
using System;
using System.Security.Permissions;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.References
{

    /// \~german
    /// <summary>
    /// Referenz auf ein globales Objekt
    /// </summary>
    /// \~english
    /// <summary>
    /// Reference to global object
    /// </summary>
    public class GlobalReferenceByTypeAndName :
    DesktopObjectReferenceInfo,
    IGlobalReferenceByTypeAndNameInfo
    {
        /// <summary>
        /// Cached target; stays null until Prepare or an add or ready event finds a match, and
        /// Resolve falls back to HandleResolveForReferencedNull while it is null.
        /// </summary>
        private DesktopObject _referenced = null;
        /// <summary>
        /// Set once in each constructor and kept even after the pool is found, because UnPrepare
        /// needs it to remove the global observer and AddReferenceElement writes it back to XML.
        /// </summary>
        private readonly string _guid = string.Empty;
        /// <summary>
        /// Null means the pool was not registered yet, and this class is then observing the global
        /// manager for the GUID. Prepare and UnPrepare branch on that state.
        /// </summary>
        private DesktopObjectPool _referencedDesktopObjectPool = null;
        private Type _type = null;
        private string _name = string.Empty;


        /// \~german
        /// <summary>
        /// Konstruktor zur Initialisierung mit einem Namespace oder dem Global Object Pool.
        /// </summary>
        /// <param name="namespaceGUID">GUID des Namespace oder des Global Object Pool</param>
        /// <param name="name">Name des referenzierten Objektes</param>
        /// <param name="type">Typ des referenzierten Objektes</param>
        /// <param name="owner">Objektreferenz</param>
        /// \~english
        /// <summary>
        /// Constructor for initializing a namspace or Global Object Pool.
        /// </summary>
        /// <param name="namespaceGUID">GUID of the namespace or Global Object Pool</param>
        /// <param name="name">Name of the referenced object</param>
        /// <param name="type">Type of the referenced object</param>
        /// <param name="owner">Object reference</param>
        public GlobalReferenceByTypeAndName(string namespaceGUID, string name, Type type, DesktopObjectReference owner)
        : base(DesktopObjectReferenceStyle.GlobalReferenceByTypeAndName, owner)
        {
            // Name and type are stored before the pool lookup, so they are already set if Prepare
            // runs later from the global add handler.
            _name = name;
            _type = type;

            // Lookup desktop object pool
            _referencedDesktopObjectPool = FoundationObjects.GlobalObjects.GlobalObjectManager.GetInstance().Get(namespaceGUID) as DesktopObjectPool;
            // When the pool is missing, only an observer is registered. Nothing is resolved here;
            // GlobalObjectAddedRemovedEventHandler calls Prepare once the pool is added.
            if (_referencedDesktopObjectPool == null)
            {
                // desktop object pool not exists up to now
                FoundationObjects.GlobalObjects.GlobalObjectManager.GetInstance().AddObserver(GlobalObjectAddedRemovedEventHandler, namespaceGUID);
            }

            // Assigned last, but the readonly field is only read after construction (UnPrepare,
            // serialization), so the order does not matter to those readers.
            _guid = namespaceGUID;
        }

        /// \~german
        /// <summary>
        /// Konstruktor der Referenz zur Initialisierung mit einem Namespace oder dem Global Object Pool.
        /// </summary>
        /// <param name="reader">XML-Reader zur Initialisierung der Referenz</param>
        /// <param name="owner">Objektreferenz</param>
        /// \~english
        /// <summary>
        /// Constructor of reference for initializing a namespace or the Global Object Pool.
        /// </summary>
        /// <param name="reader">XML-Reader for initializing of the reference</param>
        /// <param name="owner">Object reference</param>
        public GlobalReferenceByTypeAndName(XmlReader reader, DesktopObjectReference owner)
        : base(DesktopObjectReferenceStyle.GlobalReferenceByTypeAndName, owner)
        {
            // Missing attributes fall back to an empty name and a null type. A null type later
            // breaks AddReferenceElement's _type.ToString() and the IsSubclassOf check in the add
            // handler.
            _name = DesktopObjectXmlHelper.Instance.ReadStringAttribute("Name", reader, string.Empty);
            _type = DesktopObjectXmlHelper.Instance.ReadTypeAttribute("Type", reader, null);
            string namespaceGUID = DesktopObjectXmlHelper.Instance.ReadStringAttribute("DesktopObjectPoolGUID", reader, string.Empty);

            // Lookup desktop object pool
            _referencedDesktopObjectPool = FoundationObjects.GlobalObjects.GlobalObjectManager.GetInstance().Get(namespaceGUID) as DesktopObjectPool;
            // Same deferred path as the other constructor: a pool that is not registered yet is
            // waited for through the global manager.
            if (_referencedDesktopObjectPool == null)
            {
                // desktop object pool not exists up to now
                FoundationObjects.GlobalObjects.GlobalObjectManager.GetInstance().AddObserver(GlobalObjectAddedRemovedEventHandler, namespaceGUID);
            }
            _guid = namespaceGUID;
        }


        /// \~german
        /// <summary>
        /// Name des referenzierten Objektes
        /// </summary>
        /// \~english
        /// <summary>
        /// Name of the referenced object
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// \~german
        /// <summary>
        /// Typ des referenzierten Objektes
        /// </summary>
        /// \~english
        /// <summary>
        /// Type of the referenced object
        /// </summary>
        public Type ReferencedType
        {
            get { return _type; }
        }

        /// \~german
        /// <summary>
        /// Global eindeutiger Bezeichner (GUID) zur Identifizierung des Namespace.
        /// </summary>
        /// \~english
        /// <summary>
        /// Globally unique IDentifier (GUID) for identifying the Namespace.
        /// </summary>
        public string GUID
        {
            get { return _guid; }
        }

        /// <summary>
        /// Writes one element named after the runtime type, which the XmlReader constructor reads
        /// back through the same attribute names.
        /// </summary>
        internal override void AddReferenceElement(XmlWriter xmlWriter)
        {
            // A null writer is ignored silently, so nothing is written and no exception is raised.
            if (xmlWriter == null) return;

            xmlWriter.WriteStartElement(GetType().Name);

            XmlHelper.XmlDocumentElementHelperSingleton.Instance.WriteAttribute("Name", xmlWriter, _name);
            // _type must be non-null here, or ToString throws.
            XmlHelper.XmlDocumentElementHelperSingleton.Instance.WriteAttribute("Type", xmlWriter, _type.ToString());
            // The trailing empty-string argument is passed as a default to the helper; the GUID is
            // always passed, so the pool can be located again on load.
            XmlHelper.XmlDocumentElementHelperSingleton.Instance.WriteAttribute("DesktopObjectPoolGUID", xmlWriter, _guid, string.Empty);

            xmlWriter.WriteEndElement();
        }

        /// \~german
        /// <summary>
        /// Ermittelt das referenzierte Desktop-Object bei Bedarf.
        /// </summary>
        /// <returns>Referenziertes Desktop-Object</returns>
        /// \~english
        /// <summary>
        /// Tries to resolve the referenced desktop object.
        /// </summary>
        /// <returns>Referenced desktop object</returns>
        public override DesktopObject Resolve()
        {
            // referenziertes Object ermitteln falls sich bei diesem eine gültige Referenz befindet
            if (_referenced == null)
            {
                // Called on every Resolve while the target is unknown, so callers may get null
                // back repeatedly until the target appears.
                HandleResolveForReferencedNull();
            }

            return _referenced;
        }

        /// \~german
        /// <summary>
        /// Aufhebung der Initialisierung, Abmeldung der Ereignishandler.
        /// </summary>
        /// \~english
        /// <summary>
        /// Deinitializes, deregistration of eventhandlers.
        /// </summary>
        public override void UnPrepare()
        {
            // Ereignishandler für das Hinzufügen der Desktop Object Pool abmelden,
            // falls noch nicht erfolgt.
            if (_referencedDesktopObjectPool == null)
            {
                // The three branches mirror the three states Prepare can leave: waiting for the
                // pool, waiting for the object by name, or bound to a live object. Only the
                // handler matching the current state is removed.
                FoundationObjects.GlobalObjects.GlobalObjectManager.GetInstance().RemoveObserver(GlobalObjectAddedRemovedEventHandler, _guid);
            }
            // Ereignishandler für das Hinzufügen des referezierten Objektes abmelden,
            // falls dieses noch nicht hinzugefügt wurde.
            else if (_referenced == null)
            {
                // Pool known but object not found: Prepare registered a local-name observer for
                // _name, and that one is removed here.
                _referencedDesktopObjectPool.RemoveLocalNameObserver(ObjectAddedRemovedEventHandler, _name);
            }
            // Ereignishandler für das Löschen des referenzierten Objektes abmelden falls vorhanden
            else
            {
                // Bound state: the Destroyed subscription and a name observer left from the add
                // event are removed.
                _referenced.Destroyed -= ReferenceDestroyedEventHandler;
                _referencedDesktopObjectPool.RemoveLocalNameObserver(ObjectAddedRemovedEventHandler, _name);
            }
        }


        /// \~german
        /// <summary>
        /// Initialisierung, Registrierung der Ereignishandler.
        /// </summary>
        /// \~english
        /// <summary>
        /// Initializes, registration of eventhandlers.
        /// </summary>
        public override void Prepare()
        {
            // DesktopObjectPool noch nicht vorhanden, damit kann die Initialisierung
            // noch nicht durchgeführt werden.
            if (_referencedDesktopObjectPool == null) return;

            // Referenziertes Objekt dem Desktop Pool ermitteln
            _referenced = _referencedDesktopObjectPool.GetObjectByTypeAndName(_type, _name);

            // A lookup miss leaves the reference pending on a name observer instead of failing.
            // The owner is told nothing until a match is added.
            if (_referenced == null)
            {
                // Objekt nicht vorhanden, Ereignishandler für das Hinzufügen des referenzierten Objektes hinterlegen
                _referencedDesktopObjectPool.AddLocalNameObserver(ObjectAddedRemovedEventHandler, _name);
            }
            else
            {
                // Objekt existiert bereits, zugeordnetes Object informieren
                owner.OnReferenceValid(_referenced);
                // Ereignishandler für das Löschen des referenzierten Objektes hinterlegen
                _referenced.Destroyed += ReferenceDestroyedEventHandler;
            }
        }


        /// \~german
        /// <summary>
        /// Ereignishandler für Hinzufügen eines Namespace zum Globalen Namespace.
        /// Es wird geprüft, ob die zu welchem der Namespace Pool hinzugefügt
        /// wurde zur referenzierung passt.
        /// </summary>
        /// <param name="sender">Senderobjekt</param>
        /// <param name="e">Argumente für das Hinzufügen/Entfernen eines Objektes</param>
        /// \~english
        /// <summary>
        /// Event handler for adding a namespace to the global namespace.
        /// Checks if the added namespace is permitted for referencing.
        /// </summary>
        /// <param name="sender">Object of the sender</param>
        /// <param name="e">Arguments for adding/removing an object</param>
        private void GlobalObjectAddedRemovedEventHandler(object sender, ObjectAddedRemovedArgs e)
        {
            // Object wird hinzugefügt
            if (e.Added)
            {
                // The pool is taken from the event object; the observer was registered for the
                // GUID only, so this assumes the added object is that pool. The global observer is
                // removed here.
                _referencedDesktopObjectPool = e.Object as DesktopObjectPool;
                FoundationObjects.GlobalObjects.GlobalObjectManager.GetInstance().RemoveObserver(GlobalObjectAddedRemovedEventHandler, _guid);
                // Prepare runs immediately so an object already inside the newly added pool is
                // bound without waiting for a further add event.
                Prepare();
            }
        }


        /// \~german
        /// <summary>
        /// Ereignishandler für Hinzufügen eines Object zum zugeordneten Desktop Object Pool.
        /// Es wird geprüft, ob das Object zu welchem der Desktop Object Pool hinzugefügt
        /// wurde zur referenzierung passt.
        /// </summary>
        /// <param name="sender">Senderobjekt</param>
        /// <param name="e">Argumente für das Hinzufügen/Entfernen eines Desktop Object</param>
        /// \~english
        /// <summary>
        /// Event handler for adding an object to the assigned desktop object pool.
        /// Checks if the added desktop object is permitted for referencing.
        /// </summary>
        /// <param name="sender">Object of the sender</param>
        /// <param name="e">Arguments for adding/removing an desktop object</param>
        private void ObjectAddedRemovedEventHandler(object sender, ObjectAddedRemovedEventArgs e)
        {
            // Addiertes Object besitzt den selben Namen wie referenziertes Objekt
            if (e.Object.Name == _name)
            {
                // Typ des Objektes entspricht den Anforderungen der Referenz (Typgleich oder von Typ abgeleitet)
                if (e.Object.GetType().Equals(_type) || e.Object.GetType().IsSubclassOf(_type))
                {
                    // Object hinzugefügt, referenziertes Objekt ist nun im Desktop Pool vorhanden
                    if (e.Removed)
                    {
                        // Removal of a matching object only invalidates the owner; _referenced
                        // still holds the removed object.
                        owner.OnReferenceInvalid();
                    }
                    else if (!e.Removed)
                    {
                        // Matches are by name plus exact type or subclass. For example, with _type
                        // Base and an added object of type Derived : Base and the same name, the
                        // object is accepted.
                        _referenced = e.Object;
                        // Referenzziertes Objekt ist nin gültig (im Desktop Pool vorhanden)
                        owner.OnReferenceValid(_referenced);
                    }
                }
            }
        }

        /// \~german
        /// <summary>
        /// Ereignishandler für Löschen des referenzierten Desktop Object. Löscht das referenzierte
        /// Object aus der Referenzliste des zugeordneten Desktop Object.
        /// </summary>
        /// <param name="sender">Senderobjekt</param>
        /// <param name="args">Ereignisargumente</param>
        /// \~english
        /// <summary>
        /// Event handler for deleting the referenced desktop object. Removes the 
        /// referenced object from the reference list of the linked desktop object.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="args">Event arguments</param>
        private void ReferenceDestroyedEventHandler(object sender, System.EventArgs args)
        {
            // Fires when the bound object is destroyed; _referenced is not cleared here.
            owner.OnReferenceInvalid();
        }

        /// \~german
        /// <summary>
        /// Erzeugung und Übergabe der Kopie aller aktuellen Daten und Eigenschaften
        /// </summary>
        /// <param name="destination">Objektkopie</param>
        /// \~english
        /// <summary>
        /// Create the copy of all current data and properties
        /// </summary>
        /// <param name="destination">Object copy</param>
        public override void CopyTo(DesktopObjectReferenceInfo destination)
        {
            // The destination must be the same concrete type, or the cast throws
            // InvalidCastException.
            GlobalReferenceByTypeAndName NewObject = (GlobalReferenceByTypeAndName)destination;

            NewObject._name = _name;
            NewObject._referenced = _referenced;
            NewObject._type = _type;
            // Pool and target are copied, but _guid is readonly and only set by a constructor, so
            // the copy keeps its own GUID. Event subscriptions are not copied either.
            NewObject._referencedDesktopObjectPool = _referencedDesktopObjectPool;
        }

        /// \~german
        /// <summary>
        /// Globally unique IDentifier (GUID) for identifying the Namespace.
        /// </summary>
        /// \~english
        /// <summary>
        /// Globally unique IDentifier (GUID) for identifying the Namespace.
        /// </summary>
        string IGlobalReferenceByTypeAndNameInfo.GUID
        {
            get { return _guid; }
        }

        Type IGlobalReferenceByTypeAndNameInfo.ObjectType
        {
            get { return _type; }
        }

        string IGlobalReferenceByTypeAndNameInfo.Name
        {
            get { return _name; }
        }
    }




    /// \~german
    /// <summary>
    /// Lokale Referenz auf ein Objekt
    /// </summary>
    /// \~english
    /// <summary>
    /// Local reference to an object
    /// </summary>
    public class LocalReferenceByTypeAndName :
    DesktopObjectReferenceInfo,
    ILocalReferenceByTypeAndNameInfo
    {
        /// <summary>
        /// Resolved inside the owner's attached pool rather than through a global GUID.
        /// </summary>
        private DesktopObject _referenced = null;
        private Type _type = null;
        private string _name = string.Empty;


        /// \~german
        /// <summary>
        /// Konstruktor der Referenz zur Initialisierung mit Xml Datei
        /// </summary>
        /// <param name="reader">XML-Reader zur Initialisierung der Referenz</param>
        /// <param name="owner">Objektreferenz</param>
        /// \~english
        /// <summary>
        /// Constructor of reference for initializing with an XML file
        /// </summary>
        /// <param name="reader">XML-Reader for initializing of the reference</param>
        /// <param name="owner">Object reference</param>
        public LocalReferenceByTypeAndName(XmlReader reader, DesktopObjectReference owner)
        : base(DesktopObjectReferenceStyle.LocalReferenceByTypeAndName, owner)
        {
            _name = DesktopObjectXmlHelper.Instance.ReadStringAttribute("Name", reader, string.Empty);
            _type = DesktopObjectXmlHelper.Instance.ReadTypeAttribute("Type", reader, null);
        }

        /// \~german
        /// <summary>
        /// Konstruktor für die volle Initialisierung der Referenz
        /// </summary>
        /// <param name="name">Name der referenzierten Entität</param>
        /// <param name="type">Typ der referenzierten Entität</param>
        /// <param name="owner">Objektreferenz</param>
        /// \~english
        /// <summary>
        /// Constructor for the total initialization of the reference
        /// </summary>
        /// <param name="name">Name of the referenced entity</param>
        /// <param name="type">Type of the referenced entity</param>
        /// <param name="owner">Object reference</param>
        public LocalReferenceByTypeAndName(string name, Type type, DesktopObjectReference owner)
        : base(DesktopObjectReferenceStyle.LocalReferenceByTypeAndName, owner)
        {
            _name = name;
            _type = type;
        }


        /// \~german
        /// <summary>
        /// Name des referenzierten Objektes
        /// </summary>
        /// \~english
        /// <summary>
        /// Name of the referenced object
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// \~german
        /// <summary>
        /// Typ des referenzierten Objektes
        /// </summary>
        /// \~english
        /// <summary>
        /// Type of the referenced object
        /// </summary>
        public Type ReferencedType
        {
            get { return _type; }
        }



        /// \~german
        /// <summary>
        /// Ermittelt das referenzierte Desktop-Object bei Bedarf.
        /// </summary>
        /// <returns>Referenziertes Desktop-Object</returns>
        /// \~english
        /// <summary>
        /// Tries to resolve the referenced desktop object.
        /// </summary>
        /// <returns>Referenced desktop object</returns>
        public override DesktopObject Resolve()
        {
            // referenziertes Object ermitteln falls sich bei diesem eine gültige Referenz befindet
            if (_referenced == null)
            {
                HandleResolveForReferencedNull();
            }

            return this._referenced;
        } // end public Resolve



        /// \~german
        /// <summary>
        /// Aufhebung der Registrierung der Ereignishändler
        /// </summary>
        /// \~english
        /// <summary>
        /// Deinitializes, deregistration of eventhandlers.
        /// </summary>
        public override void UnPrepare()
        {
            // Eventhandler falls Objekt noch nicht dem Desktop Pool zugeordnet ist
            // wieder entfernen
            if (owner.AttachedDesktopObjectPool == null)
            {
                // Without an attached pool, Prepare only subscribed to owner.Created, so that is
                // the sole handler to remove.
                owner.Created -= CreatedEventHandler;
            }
            else if (owner.AttachedDesktopObjectPool != null && _referenced == null)
            {
                // Attached but not resolved: the name observer from Prepare is the pending
                // subscription.
                owner.AttachedDesktopObjectPool.RemoveLocalNameObserver(ObjectAddedRemovedEventHandler, _name);
            }
            else
            {
                // Otherwise a target is bound; its Destroyed subscription and a name observer
                // left from the add event are removed.
                _referenced.Destroyed -= ReferenceDestroyedEventHandler;
                owner.AttachedDesktopObjectPool.RemoveLocalNameObserver(ObjectAddedRemovedEventHandler, _name);
            }
        } // end public UnPrepare



        /// \~german
        /// <summary>
        /// Initialisierung, Registrierung der Ereignishändler.
        /// </summary>
        /// \~english
        /// <summary>
        /// Initializes, registration of eventhandlers.
        /// </summary>
        public override void Prepare()
        {
            // DesktopObjectPool noch nicht vorhanden, damit kann die Initialisierung
            // noch nicht durchgeführt werden.
            if (owner.AttachedDesktopObjectPool == null)
            {
                // Initialisierung der Referenz findet nach dem Erzeugen des zugeordneten
                // Desktop Objects statt.
                owner.Created += CreatedEventHandler;

            } // end if
            else
            {
                // Referenziertes Object dem Desktop Pool ermitteln
                _referenced = owner.AttachedDesktopObjectPool.GetObjectByTypeAndName(_type, _name);

                // Not found yet: waits on a name observer in the owner's pool. Found: the owner is
                // notified before Destroyed is hooked.
                if (_referenced == null)
                {
                    // Objekt noch nicht vorhanden, Ereignishandler für das Hinzufügen des referenzierten Objektes hinterlegen
                    owner.AttachedDesktopObjectPool.AddLocalNameObserver(ObjectAddedRemovedEventHandler, _name);
                } // end if
                else
                {
                    // Objekt existiert bereits, zugeordnetes Object informieren, Objekt bereits eingebunden
                    owner.OnReferenceValid(_referenced);
                    // Ereignishandler für das Löschen des referenzierten Objektes hinterlegen
                    _referenced.Destroyed += ReferenceDestroyedEventHandler;
                } // end else
            } // end else
        }
        internal override void AddReferenceElement(XmlWriter xmlWriter)
        {
            if (xmlWriter == null) return;

            // The element name is a fixed literal here, unlike the other reference classes, so
            // subclasses still serialize as LocalReferenceByTypeAndName.
            xmlWriter.WriteStartElement("LocalReferenceByTypeAndName");

            XmlHelper.XmlDocumentElementHelperSingleton.Instance.WriteAttribute("Name", xmlWriter, _name);
            XmlHelper.XmlDocumentElementHelperSingleton.Instance.WriteAttribute("Type", xmlWriter, _type.ToString());

            xmlWriter.WriteEndElement();
        }


        /// <summary>
        /// Unsubscribes before calling Prepare so Created triggers at most one initialization. If
        /// the pool is still null, Prepare subscribes again.
        /// </summary>
        private void CreatedEventHandler(object sender, System.EventArgs args)
        {
            owner.Created -= CreatedEventHandler;

            // Referenz ist nun zugeordnet und muss initialisiert werden
            Prepare();
        }

        private void ReferenceDestroyedEventHandler(object sender, System.EventArgs args)
        {
            owner.OnReferenceInvalid();
        }

        /// \~german
        /// <summary>
        /// Ereignishandler für Hinzufügen eines Object zum zugeordneten Desktop Object Pool.
        /// Es wird geprüft, ob das Object zu welchem der Desktop Object Pool hinzugefügt
        /// wurde zur referenzierung passt.
        /// </summary>
        /// <param name="sender">Object of the sender</param>
        /// <param name="e">Arguments for adding/removing an desktop object</param>
        /// \~english
        /// <summary>
        /// Event handler for adding an object to the assigned desktop object pool.
        /// Checks if the added object is permitted for referencing.
        /// </summary>
        /// <param name="sender">Object of the sender</param>
        /// <param name="e">Arguments for adding/removing an desktop object</param>
        private void ObjectAddedRemovedEventHandler(object sender, ObjectAddedRemovedEventArgs e)
        {
            // Addiertes Object besitzt den selben Namen wie referenziertes Objekt
            if (e.Object.Name == _name)
            {
                // Typ des Objektes entspricht den Anforderungen der Referenz (Typgleich oder von Typ abgeleitet)
                if (e.Object.GetType().Equals(_type) || e.Object.GetType().IsSubclassOf(_type))
                {
                    // Object hinzugefügt, referenziertes Objekt ist nun im Desktop Pool vorhanden
                    if (e.Removed)
                    {
                        // A removal only notifies the owner; the stale _referenced is kept.
                        owner.OnReferenceInvalid();
                    }
                    else if (!e.Removed)
                    {
                        // Same name plus exact-or-derived type rule as the global variant.
                        _referenced = e.Object;
                        // Referenzziertes Objekt ist nin gültig (im Desktop Pool vorhanden)
                        owner.OnReferenceValid(_referenced);
                    }
                }
            }
        }

        /// \~german
        /// <summary>
        /// Erzeugung und Übergabe der Kopie aller aktuellen Daten und Eigenschaften
        /// </summary>
        /// <param name="destination">Objektkopie</param>
        /// \~english
        /// <summary>
        /// Create the copy of all current data and properties
        /// </summary>
        /// <param name="destination">Object copy</param>
        public override void CopyTo(DesktopObjectReferenceInfo destination)
        {
            // The destination must be a LocalReferenceByTypeAndName. Only the data is copied, not
            // the event subscriptions.
            LocalReferenceByTypeAndName NewObject = (LocalReferenceByTypeAndName)destination;

            NewObject._name = _name;
            NewObject._referenced = _referenced;
            NewObject._type = _type;
        }

        Type ILocalReferenceByTypeAndNameInfo.ObjectType
        {
            get { return _type; }
        }

        string ILocalReferenceByTypeAndNameInfo.Name
        {
            get { return _name; }
        }
    }


    /// \~german
    /// <summary>
    /// Lokale Referenz auf ein Objekt basierend auf einem Zugriffspfad
    /// </summary>
    /// \~english
    /// <summary>
    /// Local reference to an object using an access path
    /// </summary>
    public class LocalReferenceByAccessPath :
    DesktopObjectReferenceInfo,
    ILocalReferenceByAccessPathInfo
    {
        /// <summary>
        /// Target resolved by its access path string within the owner's attached pool.
        /// </summary>
        private DesktopObject _referenced = null;
        private string _accessPath = string.Empty;


        /// \~german
        /// <summary>
        /// Konstruktor der Referenz zur Initialisierung mit einem Zugriffspfad
        /// </summary>
        /// <param name="localAccessPath">Zugriffspfad der referenzierten Entität</param>
        /// <param name="owner">Objektreferenz</param>
        /// \~english
        /// <summary>
        /// Constructor of reference for the initialization of an access path
        /// </summary>
        /// <param name="localAccessPath">Access path of the referenced entity</param>
        /// <param name="owner">Object reference</param>
        public LocalReferenceByAccessPath(string localAccessPath, DesktopObjectReference owner)
        : base(DesktopObjectReferenceStyle.LocalReferenceByAccessPath, owner)
        {
            // The path is stored as given and is only used at Prepare time.
            _accessPath = localAccessPath;
        }

        /// \~german
        /// <summary>
        /// Konstruktor der Referenz zur Initialisierung mit einem XML File
        /// </summary>
        /// <param name="reader">XML-Reader zur Initialisierung der Referenz</param>
        /// <param name="owner">Objektreferenz</param>
        /// \~english
        /// <summary>
        /// Constructor of reference for initializing with an XML file
        /// </summary>
        /// <param name="reader">XML-Reader for initializing of the reference</param>
        /// <param name="owner">Object reference</param>
        public LocalReferenceByAccessPath(XmlReader reader, DesktopObjectReference owner)
        : base(DesktopObjectReferenceStyle.LocalReferenceByAccessPath, owner)
        {
            // A missing attribute yields an empty path, which is then looked up like any other
            // path.
            _accessPath = DesktopObjectXmlHelper.Instance.ReadStringAttribute("AccessPath", reader, string.Empty);
        }

        /// \~german
        /// <summary>
        /// Zugriffspfad der referenzierten Entität
        /// </summary>
        /// \~english
        /// <summary>
        /// Access path of the referenced entity
        /// </summary>
        public string LocalAccessPath
        {
            get { return _accessPath; }
        }



        /// \~german
        /// <summary>
        /// Ermittelt das referenzierte Desktop-Object bei Bedarf.
        /// </summary>
        /// <returns>Referenziertes Desktop-Object</returns>
        /// \~english
        /// <summary>
        /// Tries to resolve the referenced desktop object.
        /// </summary>
        /// <returns>Referenced desktop object</returns>
        public override DesktopObject Resolve()
        {
            // referenziertes Object ermitteln falls sich bei diesem eine gültige Referenz befindet
            if (_referenced == null)
            {
                HandleResolveForReferencedNull();
            }

            return this._referenced;
        } // end public Resolve


        /// \~german
        /// <summary>
        /// Aufhebung der Registrierung der Ereignishändler
        /// </summary>
        /// \~english
        /// <summary>
        /// Deinitializes, deregistration of eventhandlers.
        /// </summary>
        public override void UnPrepare()
        {
            // Eventhandler falls Objekt noch nicht dem Desktop Pool zugeordnet ist
            // wieder entfernen
            if (owner.AttachedDesktopObjectPool == null)
            {
                // No attached pool: only the Created subscription exists.
                owner.Created -= CreatedEventHandler;
            }
            else if (owner.AttachedDesktopObjectPool != null && _referenced == null)
            {
                // The observer is keyed by _accessPath, so the path must not change between
                // Prepare and UnPrepare.
                owner.AttachedDesktopObjectPool.RemoveAccessPathObserver(ObjectCreatedEventHandler, _accessPath);
            }
            else
            {
                // Bound: the Destroyed subscription on the target and an access-path observer
                // left from the create event are removed.
                _referenced.Destroyed -= ReferenceDestroyedEventHandler;
                owner.AttachedDesktopObjectPool.RemoveAccessPathObserver(ObjectCreatedEventHandler, _accessPath);
            }
        } // end public UnPrepare


        /// \~german
        /// <summary>
        /// Initialisierung, Registrierung der Ereignishändler.
        /// </summary>
        /// \~english
        /// <summary>
        /// Initializes, registration of eventhandlers.
        /// </summary>
        public override void Prepare()
        {
            // DesktopObjectPool noch nicht vorhanden, damit kann die Initialisierung
            // noch nicht durchgeführt werden.
            if (owner.AttachedDesktopObjectPool == null)
            {
                // Initialisierung der Referenz findet nach dem Erzeugen des zugeordneten
                // Desktop Objects statt.
                owner.Created += CreatedEventHandler;
                // Returns before the shared block below, because that block dereferences
                // AttachedDesktopObjectPool.
                return;
            }
            else
            {
                // Referenziertes Objekt dem Desktop Pool über den Zugriffspfad ermitteln
                try
                {
                    // FindChild may throw InvalidAccessPathException for a path it rejects. That
                    // case is treated like "not found yet" and falls through to the observer
                    // registration.
                    _referenced = owner.AttachedDesktopObjectPool.FindChild(_accessPath);
                }
                catch (Exceptions.InvalidAccessPathException)
                {
                    //invalid access path
                    // --> _referenced stays null
                }
            }

            // Here Destroyed is hooked before the owner is notified, the reverse of the
            // type-and-name classes.
            if (_referenced == null)
            {
                // Objekt noch nicht vorhanden, Ereignishandler für das Hinzufügen des referenzierten Objektes hinterlegen
                owner.AttachedDesktopObjectPool.AddAccessPathObserver(ObjectCreatedEventHandler, _accessPath);
            }
            else
            {
                // Ereignishandler für das Löschen des referenzierten Objektes hinterlegen
                _referenced.Destroyed += ReferenceDestroyedEventHandler;
                // Objekt existiert bereits, zugeordnetes Object informieren, Objekt bereits eingebunden
                owner.OnReferenceValid(_referenced);
            }
        } // end public Prepare

        internal override void AddReferenceElement(XmlWriter xmlWriter)
        {
            // A null writer writes nothing.
            if (xmlWriter == null) return;

            xmlWriter.WriteStartElement(GetType().Name);
            // The empty-string argument goes to the helper alongside the path value.
            XmlHelper.XmlDocumentElementHelperSingleton.Instance.WriteAttribute("AccessPath", xmlWriter, _accessPath, string.Empty);
            xmlWriter.WriteEndElement();
        }


        /// <summary>
        /// Removes itself first, so Prepare runs once per Created. Prepare subscribes again if the
        /// pool is still missing.
        /// </summary>
        private void CreatedEventHandler(object sender, System.EventArgs args)
        {
            owner.Created -= CreatedEventHandler;

            // Referenz ist nun zugeordnet und muss initialisiert werden
            Prepare();
        }


        /// \~german
        /// <summary>
        /// Ereignishandler für Hinzufügen eines Object zum zugeordneten Desktop Object Pool.
        /// Es wird geprüft, ob das Object zu welchem der Desktop Object Pool hinzugefügt
        /// wurde zur referenzierung passt.
        /// </summary>
        /// <param name="sender">Object of the sender</param>
        /// <param name="e">Arguments for adding/removing an desktop object</param>
        /// \~english
        /// <summary>
        /// Event handler for adding an object to the assigned desktop object pool.
        /// Checks if the added object is permitted for referencing.
        /// </summary>
        /// <param name="sender">Object of the sender</param>
        /// <param name="e">Arguments for adding/removing an desktop object</param>
        private void ObjectCreatedEventHandler(object sender, System.EventArgs e)
        {
            // The sender must be a DesktopObject, or the cast throws. Only an exact string match
            // on the access path binds the target.
            if (((DesktopObject)sender).AccessPath == _accessPath)
            {
                // Binds and hooks Destroyed before notifying the owner. The access-path observer
                // stays registered.
                _referenced = (DesktopObject)sender;
                _referenced.Destroyed += ReferenceDestroyedEventHandler;

                // Referenzziertes Objekt ist nin gültig (im Desktop Pool vorhanden)
                owner.OnReferenceValid(_referenced);
            }
        }

        /// \~german
        /// <summary>
        /// Ereignishandler für Löschen des referenzierten Desktop Object. Löscht das referenzierte
        /// Object aus der Referenzliste des zugeordneten Desktop Object.
        /// </summary>
        /// <param name="sender">Senderobjekt</param>
        /// <param name="e">Ereignisargumente</param>
        /// \~english
        /// <summary>
        /// Event handler for deleting the referenced desktop object. Removes the 
        /// referenced object from the reference list of the linked desktop object.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        private void ReferenceDestroyedEventHandler(object sender, System.EventArgs e)
        {
            // Only notifies the owner; the destroyed object stays cached in _referenced.
            owner.OnReferenceInvalid();
        }

        /// \~german
        /// <summary>
        /// Erzeugung und Übergabe der Kopie aller aktuellen Daten und Eigenschaften
        /// </summary>
        /// <param name="destination">Objektkopie</param>
        /// \~english
        /// <summary>
        /// Create the copy of all current data and properties
        /// </summary>
        /// <param name="destination">Object copy</param>
        public override void CopyTo(DesktopObjectReferenceInfo destination)
        {
            // Throws InvalidCastException if the destination is a different reference class.
            LocalReferenceByAccessPath NewObject =
                (LocalReferenceByAccessPath)destination;

            NewObject._accessPath = _accessPath;
            // The cached target is shared with the copy; the copy registers no handlers of its
            // own.
            NewObject._referenced = _referenced;
        }

        string ILocalReferenceByAccessPathInfo.AccessPath
        {
            get { return _accessPath; }
        }
    }



    /// \~german
    /// <summary>
    /// Referenz auf ein globales Objektes basierend auf einem Zugriffspfad
    /// </summary>
    /// \~english
    /// <summary>
    /// Reference to a global object using an access path
    /// </summary>
    public class GlobalReferenceByAccessPath :
    DesktopObjectReferenceInfo,
    IGlobalReferenceByAccessPathInfo
    {
        /// <summary>
        /// Target inside a global pool found by GUID, addressed by an access path.
        /// </summary>
        private DesktopObject _referenced = null;
        /// <summary>
        /// Also the key of the access-path observer, so it must stay unchanged while that observer
        /// is registered.
        /// </summary>
        private string _accessPath = string.Empty;
        /// <summary>
        /// Readonly and set only in the constructors; needed by UnPrepare to remove the global
        /// observer and written to XML.
        /// </summary>
        private readonly string _guid = string.Empty;
        /// <summary>
        /// Null while waiting for the global manager to announce the pool with _guid.
        /// </summary>
        private DesktopObjectPool _referencedDesktopObjectPool = null;


        /// \~german
        /// <summary>
        /// Konstruktor zur Initialisierung mit einem Namespace oder dem Global Object Pool.
        /// </summary>
        /// <param name="namespaceGUID">GUID des Namespace oder des Global Object Pool</param>
        /// <param name="accessPath">Zugriffspfad des referenzierten Objektes</param>
        /// <param name="owner">Objektreferenz</param>
        /// \~english
        /// <summary>
        /// Constructor for initializing a namspace or Global Object Pool.
        /// </summary>
        /// <param name="namespaceGUID">GUID of the namespace or Global Object Pool</param>
        /// <param name="accessPath">Access path of the referenced object</param>
        /// <param name="owner">Object reference</param>
        public GlobalReferenceByAccessPath(string namespaceGUID, string accessPath, DesktopObjectReference owner)
        : base(DesktopObjectReferenceStyle.GlobalReferenceByAccessPath, owner)
        {
            // Stored before the pool lookup, so it is ready if Prepare later runs from the global
            // add handler.
            _accessPath = accessPath;

            // Lookup desktop object pool
            _referencedDesktopObjectPool = FoundationObjects.GlobalObjects.GlobalObjectManager.GetInstance().Get(namespaceGUID) as DesktopObjectPool;
            // Pool missing: a GUID observer on the global manager defers Prepare until it is
            // added.
            if (_referencedDesktopObjectPool == null)
            {
                // desktop object pool not exists up to now
                FoundationObjects.GlobalObjects.GlobalObjectManager.GetInstance().AddObserver(GlobalObjectAddedRemovedEventHandler, namespaceGUID);
            }

            // Kept for unregistering and serializing even when the pool was found immediately.
            _guid = namespaceGUID;
        }

        /// \~german
        /// <summary>
        /// Konstruktor der Referenz zur Initialisierung mit einem Namespace oder dem Global Object Pool.
        /// </summary>
        /// <param name="reader">XML-Reader zur Initialisierung der Referenz</param>
        /// <param name="owner">Objektreferenz</param>
        /// \~english
        /// <summary>
        /// Constructor of reference for initializing a namespace or the Global Object Pool.
        /// </summary>
        /// <param name="reader">XML-Reader for initializing of the reference</param>
        /// <param name="owner">Object reference</param>
        public GlobalReferenceByAccessPath(XmlReader reader, DesktopObjectReference owner)
        : base(DesktopObjectReferenceStyle.GlobalReferenceByAccessPath, owner)
        {
            // A missing attribute yields an empty path.
            _accessPath = DesktopObjectXmlHelper.Instance.ReadStringAttribute("AccessPath", reader, string.Empty);
            // A missing GUID gives an empty string, which is passed to Get and AddObserver
            // unchanged.
            string namespaceGUID = DesktopObjectXmlHelper.Instance.ReadStringAttribute("DesktopObjectPoolGUID", reader, string.Empty);

            // Lookup desktop object pool
            _referencedDesktopObjectPool = FoundationObjects.GlobalObjects.GlobalObjectManager.GetInstance().Get(namespaceGUID) as DesktopObjectPool;
            // Same deferral as the other constructor.
            if (_referencedDesktopObjectPool == null)
            {
                // desktop object pool not exists up to now
                FoundationObjects.GlobalObjects.GlobalObjectManager.GetInstance().AddObserver(GlobalObjectAddedRemovedEventHandler, namespaceGUID);
            }
            // Assigned after the observer is added; the handler does not read _guid.
            _guid = namespaceGUID;
        }


        /// \~german
        /// <summary>
        /// Zugriffspfad des referenzierten Objektes
        /// </summary>
        /// \~english
        /// <summary>
        /// Access path of the referenced object
        /// </summary>
        public string AccessPath
        {
            get { return _accessPath; }
        }

        /// \~german
        /// <summary>
        /// Global eindeutiger Bezeichner (GUID) zur Identifizierung des Namespace
        /// </summary>
        /// \~english
        /// <summary>
        /// Globally unique IDentifier (GUID) for identifying the namespace
        /// </summary>
        public string GUID
        {
            get { return _guid; }
        }


        /// \~german
        /// <summary>
        /// Ermittelt das referenzierte Desktop-Object bei Bedarf.
        /// </summary>
        /// <returns>Referenziertes Desktop-Object</returns>
        /// \~english
        /// <summary>
        /// Tries to resolve the referenced desktop object.
        /// </summary>
        /// <returns>Referenced desktop object</returns>
        public override DesktopObject Resolve()
        {
            // referenziertes Object ermitteln falls sich bei diesem eine gültige Referenz befindet
            if (this._referenced == null)
            {
                // Repeated calls retry while the target is still unknown.
                HandleResolveForReferencedNull();
            }

            return this._referenced;
        } // end public Resolve


        /// \~german
        /// <summary>
        /// Aufhebung der Registrierung der Ereignishändler
        /// </summary>
        /// \~english
        /// <summary>
        /// Deinitializes, deregistration of eventhandlers.
        /// </summary>
        public override void UnPrepare()
        {
            // Ereignishandler für das Hinzufügen beim Global Desktop Object Pool abmelden
            if (_referencedDesktopObjectPool == null)
            {
                // Unlike the other classes, the pool branch and the target branch here are
                // independent, so both an observer and a Destroyed handler can be removed in one
                // call.
                FoundationObjects.GlobalObjects.GlobalObjectManager.GetInstance().RemoveObserver(GlobalObjectAddedRemovedEventHandler, _guid);
            }
            else
            {
                // Removed even when the target is bound, because ObjectCreatedEventHandler never
                // unregisters this observer itself.
                _referencedDesktopObjectPool.RemoveAccessPathObserver(ObjectCreatedEventHandler, _accessPath);
            }
            // Ereignishandler abmelden falls bereits vorhanden
            if (_referenced != null)
            {
                // Independent of the branch above, so a bound target is always unhooked.
                _referenced.Destroyed -= ReferenceDestroyedEventHandler;
            }

        } // end public UnPrepare


        /// \~german
        /// <summary>
        /// Initialisierung, Registrierung der Ereignishändler.
        /// </summary>
        /// \~english
        /// <summary>
        /// Initializes, registration of eventhandlers.
        /// </summary>
        public override void Prepare()
        {
            // DesktopObjectPool noch nicht vorhanden, damit kann die Initialisierung
            // noch nicht durchgeführt werden.
            if (_referencedDesktopObjectPool == null) return;

            // Referenziertes Objekt dem Desktop Pool über den Zugriffspfad ermitteln
            try
            {
                // An invalid path is treated as "not yet present" and leads to observer
                // registration below.
                _referenced = _referencedDesktopObjectPool.FindChild(_accessPath);
            }
            catch (Exceptions.InvalidAccessPathException)
            {
                //invalid access path
                //--> _referenced stays null
            }
            // Missing: observe the path in the resolved pool. Present: hook Destroyed and then
            // notify the owner.
            if (_referenced == null)
            {
                // Objekt noch nicht vorhanden, Ereignishandler für das Hinzufügen des referenzierten Objektes hinterlegen
                _referencedDesktopObjectPool.AddAccessPathObserver(ObjectCreatedEventHandler, _accessPath);
            }
            else
            {
                // Objekt existiert bereits, Ereignishandler für das Löschen des referenzierten Objektes hinterlegen
                _referenced.Destroyed += ReferenceDestroyedEventHandler;
                // The owner is notified after the Destroyed hook, matching the local access-path
                // variant.
                owner.OnReferenceValid(_referenced);
            }
        } // end public Prepare


        /// <summary>
        /// Writes path and GUID so the XmlReader constructor can rebuild the pool lookup.
        /// </summary>
        internal override void AddReferenceElement(XmlWriter xmlWriter)
        {
            // A null writer writes nothing.
            if (xmlWriter == null) return;

            // The element name comes from the runtime type, so subclasses write their own name.
            xmlWriter.WriteStartElement(GetType().Name);
            XmlHelper.XmlDocumentElementHelperSingleton.Instance.WriteAttribute("AccessPath", xmlWriter, _accessPath, string.Empty);
            XmlHelper.XmlDocumentElementHelperSingleton.Instance.WriteAttribute("DesktopObjectPoolGUID", xmlWriter, _guid, string.Empty);
            xmlWriter.WriteEndElement();
        }

        /// \~german
        /// <summary>
        /// Ereignishandler für Hinzufügen eines Namespace zum Globalen Namespace.
        /// Es wird geprüft, ob die zu welchem der Namespace Pool hinzugefügt
        /// wurde zur referenzierung passt.
        /// </summary>
        /// <param name="sender">Senderobjekt</param>
        /// <param name="e">Argumente für das Hinzufügen/Entfernen eines Objektes</param>
        /// \~english
        /// <summary>
        /// Event handler for adding a namespace to the global namespace.
        /// Checks if the added namespace is permitted for referencing.
        /// </summary>
        /// <param name="sender">Object of the sender</param>
        /// <param name="e">Arguments for adding/removing an object</param>
        private void GlobalObjectAddedRemovedEventHandler(object sender, ObjectAddedRemovedArgs e)
        {
            // Object wird hinzugefügt
            if (e.Added)
            {
                // Takes the added object as the pool without comparing GUIDs, relying on the
                // observer being keyed by _guid.
                _referencedDesktopObjectPool = e.Object as DesktopObjectPool;
                FoundationObjects.GlobalObjects.GlobalObjectManager.GetInstance().RemoveObserver(GlobalObjectAddedRemovedEventHandler, _guid);
                // Resolves at once within the new pool.
                Prepare();
            }
        }


        /// <summary>
        /// The cast assumes the sender is a DesktopObject. The path must match exactly; a match
        /// binds the target, hooks Destroyed and notifies the owner.
        /// </summary>
        private void ObjectCreatedEventHandler(object sender, System.EventArgs e)
        {
            if (((DesktopObject)sender).AccessPath == _accessPath)
            {
                _referenced = (DesktopObject)sender;
                _referenced.Destroyed += ReferenceDestroyedEventHandler;
                owner.OnReferenceValid(_referenced);
            }
        }

        /// <summary>
        /// Only invalidates the owner; _referenced is left as is.
        /// </summary>
        private void ReferenceDestroyedEventHandler(object sender, EventArgs e)
        {
            owner.OnReferenceInvalid();
        }

        /// \~german
        /// <summary>
        /// Erzeugung und Übergabe der Kopie aller aktuellen Daten und Eigenschaften
        /// </summary>
        /// <param name="destination">Objektkopie</param>
        /// \~english
        /// <summary>
        /// Create the copy of all current data and properties
        /// </summary>
        /// <param name="destination">Object copy</param>
        public override void CopyTo(DesktopObjectReferenceInfo destination)
        {
            // The destination must be the same type. _guid is readonly, so the copy keeps the GUID
            // from its own constructor.
            GlobalReferenceByAccessPath NewObject = (GlobalReferenceByAccessPath)destination;

            NewObject._accessPath = _accessPath;
            NewObject._referencedDesktopObjectPool = _referencedDesktopObjectPool;
            NewObject._referenced = _referenced;
        }

        string IGlobalReferenceByAccessPathInfo.AccessPath
        {
            get { return _accessPath; }
        }

        string IGlobalReferenceByAccessPathInfo.GUID
        {
            get { return _guid; }
        }
    }




    /// \~german
    /// <summary>
    /// Referenz auf ein Objekt anhand des Anwender freundlichen Namens
    /// </summary>
    /// \~english
    /// <summary>
    /// Reference to an object using a user friendly name
    /// </summary>
    public class ReferenceByUserFriendlyName :
    DesktopObjectReferenceInfo,
    IReferenceByUserFriendlyNameInfo
    {
        /// <summary>
        /// Target reached indirectly through a UserFriendlyName entry of the owner's pool, which
        /// can later be relinked to another object.
        /// </summary>
        private DesktopObject _referenced = null;
        /// <summary>
        /// Compared by plain string equality against each entry's FriendlyName.
        /// </summary>
        private string _userFriendlyName = string.Empty;
        /// <summary>
        /// Entry found for the name, whose handlers UnPrepare removes; null while none was found.
        /// </summary>
        private Callalor.DDP.DesktopObjects.UserFriendlyNames.UserFriendlyName _userFriendlyNameEntry = null;

        /// \~german
        /// <summary>
        /// Konstruktor der Referenz zur Initialisierung mit einem Anwender freundlichen Namen des Objektes
        /// </summary>
        /// <param name="userFriendlyName">Anwender freundlicher Name des Objektes</param>
        /// <param name="owner">Objektreferenz</param>
        /// \~english
        /// <summary>
        /// Constructor of reference for initializing with a user friendly name of the object
        /// </summary>
        /// <param name="userFriendlyName">User friendly name of the object</param>
        /// <param name="owner">Object reference</param>
        public ReferenceByUserFriendlyName(string userFriendlyName, DesktopObjectReference owner)
        : base(DesktopObjectReferenceStyle.ReferenceByUserFriendlyName, owner)
        {
            // Stored only; lookup waits for Prepare.
            _userFriendlyName = userFriendlyName;
        }

        public ReferenceByUserFriendlyName(XmlReader reader, DesktopObjectReference owner)
        : base(DesktopObjectReferenceStyle.ReferenceByUserFriendlyName, owner)
        {
            // A missing attribute yields an empty name, which is then matched like any other name.
            _userFriendlyName = DesktopObjectXmlHelper.Instance.ReadStringAttribute("UserFriendlyName", reader, string.Empty);
        }

        /// \~german
        /// <summary>
        /// Anwender freundlicher Name des Objektes
        /// </summary>
        /// \~english
        /// <summary>
        /// User friendly name of the object
        /// </summary>
        public string UserFriendlyName
        {
            get { return _userFriendlyName; }
        }


        /// \~german
        /// <summary>
        /// Ermittelt das referenzierte Desktop-Objekt bei Bedarf.
        /// </summary>
        /// <returns>Referenziertes Desktop-Object</returns>
        /// \~english
        /// <summary>
        /// Tries to resolve the referenced desktop object.
        /// </summary>
        /// <returns>Referenced desktop object</returns>
        public override DesktopObject Resolve()
        {
            // referenziertes Object ermitteln falls sich bei diesem eine gültige Referenz befindet
            if (this._referenced == null)
            {
                // Retries while nothing is bound.
                HandleResolveForReferencedNull();
            }

            return this._referenced;
        } // end public Resolve


        /// \~german
        /// <summary>
        /// Aufhebung der Registrierung der Ereignishändler
        /// </summary>
        /// \~english
        /// <summary>
        /// Deinitializes, deregistration of eventhandlers.
        /// </summary>
        public override void UnPrepare()
        {
            // Eventhandler falls Objekt noch nicht dem Desktop Pool zugeordnet ist
            // wieder entfernen
            if (owner.AttachedDesktopObjectPool == null)
            {
                // The early return makes the later else-if test for a non-null pool redundant but
                // harmless.
                owner.Created -= CreatedEventHandler;
                return;
            }
            else if (owner.AttachedDesktopObjectPool != null && _userFriendlyNameEntry == null)
            {
                // Removes the pool-wide ObjectAdded subscription used while no matching friendly
                // name existed.
                owner.AttachedDesktopObjectPool.UserFriendlyNames.ObjectAdded -= ObjectAddedEventHandler;
            }
            else
            {
                // Entry found: its handlers are removed, and the bound target's Destroyed
                // subscription.
                _userFriendlyNameEntry.Destroyed -= DestroyedEventHandler;
                _userFriendlyNameEntry.UserFriendlyNameReady -= UserFriendlyNameReadyEventHandler;
                _userFriendlyNameEntry.LinkGUIDChanged -= LinkGUIDChangedEventHandler;
                if (_referenced != null)
                {
                    _referenced.Destroyed -= ReferenceDestroyedEventHandler;
                }
            }
        } // end public UnPrepare


        /// \~german
        /// <summary>
        /// Initialisierung, Registrierung der Ereignishändler.
        /// </summary>
        /// \~english
        /// <summary>
        /// Initializes, registration of eventhandlers.
        /// </summary>
        public override void Prepare()
        {
            // DesktopObjectPool noch nicht vorhanden, damit kann die Initialisierung
            // noch nicht durchgeführt werden.
            if (owner.AttachedDesktopObjectPool == null)
            {
                // Initialisierung der Referenz findet nach dem Erzeugen des zugeordneten
                // Desktop Objects statt.
                owner.Created += CreatedEventHandler;

            }
            else
            {
                // Referenziertes Objekt dem Desktop Pool ermitteln
                Callalor.DDP.DesktopObjects.UserFriendlyNames.UserFriendlyName tmpFriendlyName = null;
                // A linear scan; the first entry whose FriendlyName equals the stored name wins if
                // there are duplicates.
                for (int i = 0; i < owner.AttachedDesktopObjectPool.UserFriendlyNames.Count; i++)
                {
                    Callalor.DDP.DesktopObjects.UserFriendlyNames.UserFriendlyName tmp
                        = owner.AttachedDesktopObjectPool.UserFriendlyNames[i];
                    string name = tmp.FriendlyName;
                    if (name == this._userFriendlyName)
                    {
                        // Indexes again instead of reusing tmp; both refer to entry i.
                        tmpFriendlyName = owner.AttachedDesktopObjectPool.UserFriendlyNames[i];
                        break;
                    }
                }
                _userFriendlyNameEntry = tmpFriendlyName;

                // The entry's Destroyed is hooked in every case so removal of the name itself
                // invalidates the owner.
                if (tmpFriendlyName != null)
                {
                    // connect eventhandler to destroy event
                    tmpFriendlyName.Destroyed += DestroyedEventHandler;

                    // get referenced object
                    _referenced = tmpFriendlyName.GetObject();

                    // The entry can exist before its object is ready. In that case
                    // UserFriendlyNameReady finishes the binding later.
                    if (_referenced != null)
                    {
                        // object is still alive

                        // notify the owning object
                        owner.OnReferenceValid(_referenced);

                        // connect to referenced object's destroyed event
                        _referenced.Destroyed += ReferenceDestroyedEventHandler;
                    }
                    else
                    {
                        // tmpFriendlyName exists, but referenced object not ready yet
                        tmpFriendlyName.UserFriendlyNameReady += UserFriendlyNameReadyEventHandler;
                    }

                    // Hooked in both branches so a relink of the entry to another object is always
                    // followed.
                    tmpFriendlyName.LinkGUIDChanged += LinkGUIDChangedEventHandler;
                }
                else
                {
                    // Objekt noch nicht vorhanden, Ereignishandler für das Hinzufügen des Friendly Namens hinterlegen
                    owner.AttachedDesktopObjectPool.UserFriendlyNames.ObjectAdded += ObjectAddedEventHandler;
                }
            }
        } // end public Prepare

        /// <summary>
        /// Only the friendly name is written; the target is found again by lookup after load.
        /// </summary>
        internal override void AddReferenceElement(XmlWriter xmlWriter)
        {
            // A null writer writes nothing.
            if (xmlWriter == null) return;

            xmlWriter.WriteStartElement(GetType().Name);
            // The empty-string argument goes to the helper alongside the name value.
            XmlHelper.XmlDocumentElementHelperSingleton.Instance.WriteAttribute("UserFriendlyName", xmlWriter, _userFriendlyName, string.Empty);
            xmlWriter.WriteEndElement();
        }


        /// <summary>
        /// Removes itself so Created triggers a single Prepare.
        /// </summary>
        private void CreatedEventHandler(object sender, System.EventArgs args)
        {
            owner.Created -= CreatedEventHandler;

            // Referenz ist nun zugeordnet und muss initialisiert werden
            Prepare();
        }

        /// \~german
        /// <summary>
        /// Ereignishandler für die Signalisierung der Verfügbarkeit des Referenzierten Objektes
        /// </summary>
        /// <param name="sender">Senderobjekt</param>
        /// <param name="args">Ereignisargumente</param>
        /// \~english
        /// <summary>
        /// Event handler for signaling the availability of the referenced object
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="args">Event arguments</param>
        private void UserFriendlyNameReadyEventHandler(object sender, EventArgs args)
        {
            // Ignores senders that are not UserFriendlyName entries.
            Callalor.DDP.DesktopObjects.UserFriendlyNames.UserFriendlyName userFriendlyName = sender as Callalor.DDP.DesktopObjects.UserFriendlyNames.UserFriendlyName;
            if (userFriendlyName != null)
            {
                // May still return null; the handler stays subscribed until a non-null object
                // arrives.
                _referenced = userFriendlyName.GetObject();

                if (_referenced != null)
                {
                    // Owner is notified, then Destroyed hooked, then this handler removed, so a
                    // later ready event no longer rebinds.
                    owner.OnReferenceValid(_referenced);
                    _referenced.Destroyed += ReferenceDestroyedEventHandler;
                    userFriendlyName.UserFriendlyNameReady -= UserFriendlyNameReadyEventHandler;
                }
            }
        }

        /// \~german
        /// <summary>
        /// Ereignishandler für eine Änderung der Referenz
        /// </summary>
        /// <param name="sender">Senderobjekt</param>
        /// <param name="args">Ereignisargumente</param>
        /// \~english
        /// <summary>
        /// Event handler for changing the reference
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="args">Event arguments</param>
        private void LinkGUIDChangedEventHandler(object sender, EventArgs args)
        {
            // Sent when the entry is relinked to a different object.
            Callalor.DDP.DesktopObjects.UserFriendlyNames.UserFriendlyName userFriendlyName = sender as Callalor.DDP.DesktopObjects.UserFriendlyNames.UserFriendlyName;
            if (userFriendlyName != null)
            {
                // The new object may not exist yet; null leads to waiting on UserFriendlyNameReady
                // again. The old target's Destroyed handler is removed first.
                if (_referenced != null)
                {
                    _referenced.Destroyed -= ReferenceDestroyedEventHandler;
                }
                _referenced = userFriendlyName.GetObject();

                if (_referenced != null)
                {
                    //Referenzierte Host-Description hat sich geändert, deshalb OnReferenceInvalid/OnReferenceValid aufrufen
                    owner.OnReferenceInvalid();
                    // Invalid then valid, so the owner drops the old target before taking the new
                    // one.
                    owner.OnReferenceValid(_referenced);
                    // Hooks the new target so its destruction also invalidates the owner.
                    _referenced.Destroyed += ReferenceDestroyedEventHandler;
                }
                else
                {
                    //Durch Host-Description Wechsel fehlt Host-Description in der der FriendlyName gelinkt ist
                    owner.OnReferenceInvalid();

                    // Waits for the relinked entry's object to become available.
                    userFriendlyName.UserFriendlyNameReady += UserFriendlyNameReadyEventHandler;
                }
            }
        }

        /// \~german
        /// <summary>
        /// Ereignishandler für Löschen des referenzierten Desktop Object. Löscht das referenzierte
        /// Object aus der Referenzliste des zugeordneten Desktop Object.
        /// </summary>
        /// <param name="sender">Senderobjekt</param>
        /// <param name="args">Ereignisargumente</param>
        /// \~english
        /// <summary>
        /// Event handler for deleting the referenced desktop object. Removes the 
        /// referenced object from the reference list of the linked desktop object.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="args">Event arguments</param>
        private void ReferenceDestroyedEventHandler(object sender, System.EventArgs args)
        {
            // Only invalidates the owner; _referenced is left as is.
            owner.OnReferenceInvalid();
        }

        /// \~german
        /// <summary>
        /// Ereignishandler für Hinzufügen eines Object zum zugeordneten Desktop Object Pool.
        /// Es wird geprüft, ob das Object zu welchem der Desktop Object Pool hinzugefügt
        /// wurde zur referenzierung passt.
        /// </summary>
        /// <param name="sender">Object of the sender</param>
        /// <param name="e">Arguments for adding/removing an desktop object</param>
        /// \~english
        /// <summary>
        /// Event handler for adding an object to the assigned desktop object pool.
        /// Checks if the added object is permitted for referencing.
        /// </summary>
        /// <param name="sender">Object of the sender</param>
        /// <param name="e">Arguments for adding/removing an desktop object</param>
        private void ObjectAddedEventHandler(object sender, Callalor.DDP.DesktopObjects.Events.ObjectAddedEventArgs e)
        {
            // Ignores added items that are not UserFriendlyName entries.
            Callalor.DDP.DesktopObjects.UserFriendlyNames.UserFriendlyName tmp
                = e.Object as Callalor.DDP.DesktopObjects.UserFriendlyNames.UserFriendlyName;

            // Exact name match; the first matching add ends the wait.
            if ((tmp != null) &&
                (tmp.FriendlyName == _userFriendlyName))
            {
                //adding of this object is no longer needed
                owner.AttachedDesktopObjectPool.UserFriendlyNames.ObjectAdded -= ObjectAddedEventHandler;
                _userFriendlyNameEntry = tmp;

                // get referenced object
                _referenced = tmp.GetObject();

                // Unsubscribed from ObjectAdded before binding, so later adds with the same name
                // are not considered.
                if (_referenced != null)
                {
                    // object is ready

                    // notify the owner object
                    owner.OnReferenceValid(_referenced);

                    // connect to referenced object's destroyed event
                    _referenced.Destroyed += ReferenceDestroyedEventHandler;
                }
                else
                {
                    // updater object not ready yet
                    tmp.UserFriendlyNameReady += UserFriendlyNameReadyEventHandler;
                }
                // Relink tracking is set up whether or not the object was ready. As in Prepare,
                // the entry's Destroyed is hooked on this path.
                tmp.Destroyed += DestroyedEventHandler;
                tmp.LinkGUIDChanged += LinkGUIDChangedEventHandler;
            }
        }


        /// <summary>
        /// The sender must be a DesktopObject, or the cast throws. The handler unhooks itself
        /// first, so it fires once per entry.
        /// </summary>
        private void DestroyedEventHandler(object sender, EventArgs args)
        {
            ((DesktopObject)sender).Destroyed -= DestroyedEventHandler;

            // Invalidation happens without clearing _referenced.
            owner.OnReferenceInvalid();
        }

        /// \~german
        /// <summary>
        /// Erzeugung und Übergabe der Kopie aller aktuellen Daten und Eigenschaften
        /// </summary>
        /// <param name="destination">Objektkopie</param>
        /// \~english
        /// <summary>
        /// Create the copy of all current data and properties
        /// </summary>
        /// <param name="destination">Object copy</param>
        public override void CopyTo(DesktopObjectReferenceInfo destination)
        {
            // The destination must be a ReferenceByUserFriendlyName. Only name and cached target
            // are copied, not the handlers.
            ReferenceByUserFriendlyName NewObject =
                (ReferenceByUserFriendlyName)destination;

            NewObject._referenced = _referenced;
            NewObject._userFriendlyName = _userFriendlyName;
        }

        string IReferenceByUserFriendlyNameInfo.UserFriendlyName
        {
            get { return _userFriendlyName; }
        }
    }





    /// <summary>
    /// Klasse wird nur für die Dokumentation verwendet.
    /// </summary>
    /// \~german
    /// <summary>
    /// Referenzklassen zum Aufbau einer Beziehung zwischen Desktop Objektel.
    /// 
    /// Zurzeit sind folgende Referenzen implementiert:
    /// 
    /// - ReferenceByUserFriendlyName stellt eine Referenz über den VisuFriendlyName der Host-Description dar
    /// </summary>
    /// \~english
    /// <summary>
    /// References to create a relationship between desktop objects.
    /// 
    /// The following references are implemented:
    /// 
    /// - ReferenceByUserFriendlyName representes a reference via the VisuFriendlyName of the host description
    /// </summary>
    /// \~
    /// <excludeCode />
    public class NamespaceDoc { }
}
