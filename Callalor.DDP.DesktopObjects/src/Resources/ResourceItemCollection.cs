using System;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.FoundationObjects.SystemReflection;

namespace Callalor.DDP.DesktopObjects.Resources
{
    /// <summary>
    /// This class represents a collection of ResourceItem objects.
    /// </summary>
    /// 
    [Serializable] 
    [TypeRelationDynamics (TypeRelationType.One, TypeRelationId.DesktopObjectsPackage)]    
    [ClassObject ("ResourceDescriptionCollection")]    
    public class ResourceItemCollection : DesktopObjectCollection
    {

        #region Constructors

        /// <summary>
        /// Constructor to call the DesktopObjectCollection constructor.
        /// </summary>
        /// <param name="parent">        The parent for this collection </param>
        protected internal ResourceItemCollection(DesktopObject parent)
          : base(parent)
        {
        }

        /// <summary>
        /// Constructor to call the DesktopObjectCollection constructor.
        /// </summary>
        /// <param name="parent">        The parent for this collection </param>
        /// <param name="name">            The name of the collection </param>
        protected internal ResourceItemCollection(DesktopObject parent, string name)
          : base(parent, name)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This indexer method returns the ResourceItem at the given index.
        /// </summary>
        /// <param name="index">    An index. </param>
        public ResourceItem this[int index]
        {
            get
            {
                // Throws InvalidCastException for items that are not ResourceItem objects.
                return (ResourceItem)base[index];
            }
        }

        /// <summary>
        /// This indexer method returns the ResourceItem with the given key.
        /// </summary>
        /// <param name="key">    Id or Name. </param>
        public ResourceItem this[string key]
        {
            get
            {
                // Looks up by Id or Name through the base collection.
                return (ResourceItem)base[key];
            }
        }

        #endregion

        #region Methodes

        /// <summary>
        /// This method adds a new ResourceItem.
        /// </summary>
        /// <param name="newObject">    <see cref="ResourceItem"/> </param>
        public void Add(ResourceItem newObject)
        {
            // Typed wrapper so that only resource items are added.
            AddObject(newObject);
        }

        /// <summary>
        /// This method returns the type of the contained ResourceItem.
        /// </summary>
        /// <param name="elementName">  The name of the element. </param>
        /// <returns> The type of the element. </returns> 
        protected internal override Type GetChildType(string elementName)
        {
            switch (elementName)
            {
                // Maps each saved tag back to its concrete item type.
                case "ResourceString":
                    return typeof(ResourceString);
                case "ResourceImage":
                    return typeof(ResourceImage);
                case "ResourceIcon":
                    return typeof(ResourceIcon);
            }
            // An unknown tag yields null; how the base loader handles null is decided there.
            return null;
        }

        /// <summary>
        /// This method returns the XmlElement of the collection.
        /// </summary>
        /// <returns> The name of the XmlElement. </returns> 
        protected internal override string GetXmlElement()
        {
            // This collection reuses the same XML tag as ResourceDescriptionCollection.
            return "ResourceDescriptionCollection";
        }
        #endregion
    }
}
