using System;
using System.Collections;
using System.Collections.Specialized ;

namespace Callalor.DDP.FoundationObjects.GlobalObjects
{
    /// <summary>
    /// Tells an observer whether an entry was added or removed. The GUID is the normalized braced
    /// form.
    /// </summary>
    public class ObjectAddedRemovedArgs : EventArgs
    {
        private readonly bool _added ;
        private readonly string _guid ;
        private readonly object _obj ;

        public ObjectAddedRemovedArgs ( object obj , string guid , bool added ) 
        { 
            _obj = obj ; 
            _added = added ;
            _guid = guid ;
        }

        public bool Added { get { return _added ; } }

        public bool Removed { get { return ! _added ; } }

        public object Object { get { return _obj ; } }

        public string GUID { get { return _guid ; } }
    }

    /// <summary>
    /// Registry of shared objects keyed by GUID string. Observers are keyed separately by the
    /// normalized GUID.
    /// </summary>
    public class GlobalObjectManager : NameObjectCollectionBase
    {
        /// <summary>
        /// One creation manager per type, shared by all instances.
        /// </summary>
        private static readonly ServicesCreationManager<GlobalObjectManager> _serviceCreationManager = new ServicesCreationManager<GlobalObjectManager>();
        
        private readonly Hashtable _observers ;

        #region "Constructor"
        public GlobalObjectManager ( )
        {
            // Called before any state is set up, so a disallowed direct construction fails early.
            InstantiateUtils.CanInstantiateObject (typeof(ServicesCreationManager<GlobalObjectManager>),typeof(GlobalObjectManager ));
            _observers = new Hashtable ( ) ;
        }
        #endregion

        
        #region "Static"
        /// <summary>
        /// Returns the default instance. The overload taking a guid selects a named instance.
        /// </summary>
        public static GlobalObjectManager GetInstance ( ) { return _serviceCreationManager.GetServiceInstance ( ) ; }

        public static GlobalObjectManager GetInstance ( string guid ) { return _serviceCreationManager.GetServiceInstance ( guid ) ; }

        public static void RemoveInstance ( string guid ) { _serviceCreationManager.RemoveInstance ( guid ) ; }
        #endregion

        
        #region "Public Interface"
        public object Get ( string guid )
        {
            // Entries are keyed by the raw string as given, not normalized, so differently
            // formatted forms of one GUID are distinct keys.
            object obj = BaseGet ( guid ) ;
            if ( obj == null ) return null ;
            return obj ;
        }

        public void Remove ( string guid )
        {
            try
            {
                object obj = Get ( guid ) ;
                // A missing key removes nothing, and then no notification is sent.
                BaseRemove ( guid ) ;
                if ( obj != null )
                {
                    OnObjectAddedRemoved ( obj , guid , false ) ; 
                }
            }
            catch ( Exception e )
            {
                // Any failure, including an observer throwing or a malformed guid, is wrapped with
                // the guid in the message.
                throw new ApplicationException ( "GlobalObjectManager object " + guid + " caused an exception." , e ) ;
            }
        }

        public void Add ( string guid , object newobject )
        {
            try
            {
                // Entries whose guid is not a valid GUID are stored, but notifying then throws, so
                // Add reports a failure after the entry has been stored.
                BaseAdd ( guid , newobject ) ;
                OnObjectAddedRemoved ( newobject , guid , true ) ;
            }
            catch ( Exception e )
            {
                throw new ApplicationException ( "GlobalObjectManager object " + guid + " caused an exception." , e ) ;
            }
        }
        #endregion

        public delegate void ObjectAddedRemovedHandler ( object sender , ObjectAddedRemovedArgs args ) ;

        /// <summary>
        /// Add Observer that tracks when an object of guid is added and removed. This gives the author the ability to watch 
        /// when objects come and go from the GlobalObjectManager. 
        /// NOTE: To insure there are no memory leaks, the author must use the guid used to add the listener when removing the listener.
        /// </summary>
        /// <param name="handler">Delegate</param>
        /// <param name="guid">GUID to watch when it is Added or Removed</param>
        public void AddObserver ( ObjectAddedRemovedHandler handler , string guid ) 
        { 
            // An empty guid is ignored. A malformed one throws FormatException from the Guid
            // constructor.
            if ( String.IsNullOrEmpty ( guid ) ) return ;
            var id = new Guid (  guid ) ;
            // "B" gives the braced lower-case form, so "ABC…" and "{abc…}" map to the same
            // observer slot.
            string strguid = id.ToString ( "B" ) ;
            // Delegate.Combine accepts a null first argument, so the first handler needs no
            // special case.
            _observers [ strguid ] = Delegate.Combine ( _observers [ strguid ] as Delegate , handler ) ;
        }

        //** IMPORTANT NOTE: The guid MUST be the same as the guid used when the listener was added INSURE THAT IS THE CASE. **
        public void RemoveObserver ( ObjectAddedRemovedHandler handler , string guid ) 
        { 
            if ( String.IsNullOrEmpty ( guid ) ) return ;
            var id = new Guid (  guid ) ;
            string strguid = id.ToString ( "B" ) ;
            // When the last handler is removed the slot becomes null but the key stays in the
            // table.
            _observers [ strguid ] = Delegate.Remove ( _observers [ strguid ] as Delegate , handler ) ;
        }

        protected void OnObjectAddedRemoved ( object obj , string guid , bool added )
        { 
            if ( String.IsNullOrEmpty ( guid ) ) return ;
            var id = new Guid (  guid ) ;
            string strguid = id.ToString ( "B" ) ;
            Delegate del = _observers [ strguid ] as Delegate ;
            // DynamicInvoke wraps a handler's exception in TargetInvocationException, and the
            // first failure stops the remaining handlers.
            if ( del != null ) del.DynamicInvoke ( this , new ObjectAddedRemovedArgs ( obj , strguid , added ) ) ; 
        }
    }
}
