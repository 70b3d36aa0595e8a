namespace Callalor.DDP.DesktopObjects.Actions
{
    using System;
    using Callalor.DDP.DesktopObjects.Collections;

    /// <summary>
    /// Container for <see cref="ActionCategory"/> objects.
    /// </summary>
    public class ActionCategoryCollection : DesktopObjectCollection
    {
        /// <summary>
        /// Creates a new instance of the ActionCategoryCollection class. This constructor is declared protected to ensure that
        /// only derived ActionCategoryCollections are created.
        /// </summary>
        /// <param name="parent">The parent.</param>
        protected internal ActionCategoryCollection(DesktopObject parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Creates a new instance of the ActionCategoryCollection class. This constructor is declared protected to ensure that
        /// only derived ActionCategoryCollections are created.
        /// </summary>
        /// <param name="parent">The parent object.</param>
        /// <param name="name">The name of the object.</param>
        protected internal ActionCategoryCollection(DesktopObject parent, string name)
            : base(parent, name)
        {
        }

        #region Properties

        /// <summary>
        /// Gets the <see cref="ActionCategory"/> at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        public new ActionCategory this[int index]
        {
            get
            {
                return (ActionCategory)base[index];
            }
        }

        /// <summary>
        /// Gets the <see cref="ActionCategory"/> with the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        public new ActionCategory this[string key]
        {
            get
            {
                return (ActionCategory)base[key];
            }
        }

        #endregion

        /// <summary>
        /// Adds the specified action category.
        /// </summary>
        /// <param name="newObject">The new object.</param>
        public void Add(ActionCategory newObject)
        {
            this.AddObject(newObject);
        }
        #region Protected Instance Methods
        /// <summary>
        /// Gets the type of the child.
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        /// <returns>The get child type.</returns>
        protected internal override System.Type GetChildType(string elementName)
        {
            // Every child element is read as an ActionCategory, whatever its name is.
            return typeof(ActionCategory);
        }

        /// <summary>
        /// Gets the XML element.
        /// </summary>
        /// <returns>The xml element.</returns>
        protected internal override string GetXmlElement()
        {
            // Must match the reader's current element name during deserialization, or the base
            // collection raises an error.
            return "ActionCategoryCollection";
        }

        #endregion
    }
}
