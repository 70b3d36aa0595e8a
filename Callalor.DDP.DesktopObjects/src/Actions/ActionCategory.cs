namespace Callalor.DDP.DesktopObjects.Actions
{
    using System.Xml;
    using Callalor.DDP.DesktopObjects.Resources;

    /// <summary>
    /// ActionCategory DesktopObject that organizes actions that are used in a particular configuration.
    /// </summary>
    public class ActionCategory : DesktopObject
    {
        /// <summary>
        /// The description of type ResourceString
        /// </summary>
        protected ResourceString description;

        /// <summary>
        /// The display text of type ResourceString
        /// </summary>
        protected ResourceString displayText;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionCategory" /> class.
        /// </summary>
        protected internal ActionCategory()
        {
            // Initialize instance members
            this.displayText = new ResourceString(this, "DisplayText");
            // The names "DisplayText" and "Description" identify these resources within the
            // category.
            this.description = new ResourceString(this, "Description");
        }

        /// <summary>
        /// Gets the display text of type ResourceString.
        /// </summary>
        /// <value>The display text.</value>
        public ResourceString DisplayText
        {
            get
            {
                return this.displayText;
            }
        }

        /// <summary>
        /// Gets the description of type ResourceString.
        /// </summary>
        /// <value>The description.</value>
        public ResourceString Description
        {
            get
            {
                return this.description;
            }
        }

        /// <summary>
        /// Writes the properties.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            // Only the base properties and child lists are written; the category adds no
            // attributes of its own.
            base.WriteChildListProperties(xmlWriter);
        }

        /// <summary>
        /// Gets the XML element.
        /// </summary>
        /// <returns>The xml element.</returns>
        protected internal override string GetXmlElement()
        {
            // The element name must match what ActionCategoryCollection expects for its children
            // when reading.
            return "ActionCategory";
        }
    }
}
