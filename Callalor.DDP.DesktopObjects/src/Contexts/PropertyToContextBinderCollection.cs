using System;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.FoundationObjects.SystemReflection;

namespace Callalor.DDP.DesktopObjects.Contexts
{
    /// <summary>
    /// This class represents a collection of <see cref="PropertyToContextBinder"/> objects.
    /// </summary>
    /// 
    [Serializable] 
    [TypeRelationDynamics (TypeRelationType.One, TypeRelationId.DesktopObjectsPackage)]    
    [ClassObject ("PropertyToContextBinderCollection")]    
    public class PropertyToContextBinderCollection : DesktopObjectCollection
    {
        #region Constructors

        /// <summary>
        /// Constructor to call the DesktopObjectCollection constructor.
        /// </summary>
        /// <param name="parent">        The parent for this collection </param>
        protected internal PropertyToContextBinderCollection(DesktopObject parent)
          : base(parent)
        {
        }

        /// <summary>
        /// Constructor to call the DesktopObjectCollection constructor.
        /// </summary>
        /// <param name="parent">        The parent for this collection </param>
        /// <param name="name">            The name of the collection </param>
        protected internal PropertyToContextBinderCollection(DesktopObject parent, string name)
          : base(parent, name)
        {
        }

        #endregion

        #region Propertie(s)

        /// <summary>
        /// This indexer method returns the <see cref="PropertyToContextBinder"/> element at the given index.
        /// </summary>
        /// <param name="index">    An index. </param>
        public PropertyToContextBinder this[int index]
        {
            get
            {
                // Throws InvalidCastException if the stored element is not a binder.
                return (PropertyToContextBinder)base[index];
            }
        }

        /// <summary>
        /// This indexer method returns the <see cref="PropertyToContextBinder"/> element with the given key.
        /// </summary>
        /// <param name="key">    Id or Name. </param>
        public PropertyToContextBinder this[string key]
        {
            get
            {
                // The key can be either an Id or a Name, as resolved by the base collection.
                return (PropertyToContextBinder)base[key];
            }
        }

        #endregion

        #region Method(s)

        /// <summary>
        /// This method adds a new <see cref="PropertyToContextBinder"/>.
        /// </summary>
        /// <param name="newObject">    <see cref="PropertyToContextBinder"/> </param>
        public void Add(PropertyToContextBinder newObject)
        {
            // Typed wrapper around AddObject, so only binders can be added through the public API.
            AddObject(newObject);
        }

        /// <summary>
        /// This method returns the <see cref="PropertyToContextBinder"/> type.
        /// </summary>
        /// <param name="elementName">  The name of the element. </param>
        /// <returns> The type of the element. </returns> 
        protected internal override Type GetChildType(string elementName)
        {
            // Every child element, whatever its name, is loaded as a PropertyToContextBinder.
            return typeof(PropertyToContextBinder);
        }

        /// <summary>
        /// This method returns the XmlElement of the collection.
        /// </summary>
        /// <returns> The name of the XmlElement. </returns> 
        protected internal override string GetXmlElement()
        {
            // Must match the XML tag the collection is saved under.
            return "PropertyToContextBinderCollection";
        }
        #endregion
    }
}
