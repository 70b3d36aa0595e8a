using System;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.FoundationObjects.SystemReflection;

namespace Callalor.DDP.DesktopObjects.Resources
{
    /// <summary>
    /// This class represents a collection of <see cref="ResourceDescription"/> objects.
    /// </summary>
    /// 
    [Serializable] 
    [TypeRelationDynamics (TypeRelationType.One, TypeRelationId.DesktopObjectsPackage)]    
    [ClassObject ("ResourceDescriptionCollection")]    
    public class ResourceDescriptionCollection : DesktopObjectCollection
    {

        #region Constructors

        /// <summary>
        /// Constructor to call the DesktopObjectCollection constructor.
        /// </summary>
        /// <param name="parent">        The parent for this collection </param>
        protected internal ResourceDescriptionCollection(DesktopObject parent)
          : base(parent)
        {
        }

        /// <summary>
        /// Constructor to call the DesktopObjectCollection constructor.
        /// </summary>
        /// <param name="parent">        The parent for this collection </param>
        /// <param name="name">            The name of the collection </param>
        protected internal ResourceDescriptionCollection(DesktopObject parent, string name)
          : base(parent, name)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This indexer method returns the ResourceDescription at the given index.
        /// </summary>
        /// <param name="index">    An index. </param>
        public ResourceDescription this[int index]
        {
            get
            {
                // The cast fails for items that are not ResourceDescription objects.
                return (ResourceDescription)base[index];
            }
        }

        /// <summary>
        /// This indexer method returns the ResourceDescription item with the given key.
        /// </summary>
        /// <param name="key">    Id or Name. </param>
        public ResourceDescription this[string key]
        {
            get
            {
                // Lookup by Id or Name is delegated to the base collection.
                return (ResourceDescription)base[key];
            }
        }

        #endregion

        #region Methodes

        /// <summary>
        /// This method adds an ResourceDescription to the collection.
        /// </summary>
        /// <param name="newObject">    <see cref="ResourceDescription"/> </param>
        public void Add(ResourceDescription newObject)
        {
            // Typed wrapper so that only resource descriptions are added.
            AddObject(newObject);
        }

        /// <summary>
        /// This method returns the type of child element of the collection.
        /// </summary>
        /// <param name="elementName">  The name of the element. </param>
        /// <returns> The type of the element. </returns> 
        protected internal override Type GetChildType(string elementName)
        {
            // Maps the saved element name to a concrete description type while loading.
            switch (elementName)
            {
                case "AssemblyResourceDescription":
                    return typeof(AssemblyResourceDescription);
                case "DefaultResourceDescription":
                    return typeof(DefaultResourceDescription);
            }
            // Unknown element names fall back to AssemblyResourceDescription instead of failing.
            return typeof(AssemblyResourceDescription);
        }

        /// <summary>
        /// This method returns the XmlElement used to serialize the collection.
        /// </summary>
        /// <returns> The name of the XmlElement. </returns> 
        protected internal override string GetXmlElement()
        {
            // Must match the tag used when the collection is written.
            return "ResourceDescriptionCollection";
        }
        #endregion
    }
}
