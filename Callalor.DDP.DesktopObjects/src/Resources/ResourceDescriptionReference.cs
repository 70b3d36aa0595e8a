using System;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.FoundationObjects.SystemReflection;

namespace Callalor.DDP.DesktopObjects.Resources
{
    /// <summary>
    /// This class represents a reference to a <see cref="ResourceDescription"/> object.
    /// </summary>
    [Serializable]
    [TypeRelationDynamics (TypeRelationType.One, TypeRelationId.DesktopObjectsPackage)]    
    [ClassObject ("ResourceDescriptionReference")]    
    public class ResourceDescriptionReference : DesktopObjectReference
    {
        #region Constructors

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="parent">Parent object</param>
        protected internal ResourceDescriptionReference(DesktopObject parent)
            : base(parent, typeof(ResourceDescription))
        {
        }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="parent">Parent instance</param>
        /// <param name="name">Designated name</param>
        protected internal ResourceDescriptionReference(DesktopObject parent, string name)
            : base(parent, name, typeof(ResourceDescription))
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property returns the referenced <see cref="ResourceDescription"/> or null, if no reference is set.
        /// </summary>
        [NotSerializable]
        public ResourceDescription Reference
        {
            get
            {
                // With no reference information set there is nothing to resolve, so the result is
                // null instead of an exception.
                if (this.ReferenceInfo == null)
                {
                    return null;
                }
                // Resolve may return null if the target cannot be found; the cast fails only for a
                // non-description object.
                return (ResourceDescription)this.ReferenceInfo.Resolve();
            }
        }

        #endregion

        #region DesktopObject override methods

        /// <summary>
        /// This method returns the Element of the XmlFile.
        /// </summary>
        /// <returns> Returns the Element of the XmlFile (xml-attribute). </returns>
        protected internal override string GetXmlElement()
        {
            // Tag under which this reference is saved and loaded.
            return "ResourceDescriptionReference";
        }

        #endregion
    }
}
