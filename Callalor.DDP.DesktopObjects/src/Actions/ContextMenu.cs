using System;
using System.Xml;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects.Performance;

namespace Callalor.DDP.DesktopObjects.Actions
{
	/// <summary>
	/// Represents a ContextMenu.
	/// </summary>
	public class ContextMenu : ActionContainer
	{
        protected internal ContextMenu() { }

		/// <summary>
		/// Show at the specified x,y .
		/// </summary>
		/// <param name="x">X coordinate</param>
		/// <param name="y">Y coordinate</param>
		public virtual void Show(int x, int y)
        {
            //-- This method should be implemented by the Conrete RMO classes
            //-- that inherit and specialise this ContextMenu class
        }

		/// <summary>
		/// Show Context menu.
		/// </summary>
		public virtual void ShowAtCurrentPos()
        {
            //-- This method should be implemented by the Conrete RMO classes
            //-- that inherit and specialise this ContextMenu class
        }

		/// <summary>
		/// Serialize
		/// </summary>
		/// <param name="xmlWriter">XML writer to write along</param>
		protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            // always serialize base type first as this sets up the basic
            // Desktop Objects
            base.WriteProperties(xmlWriter);

            //-- This method is needed so that the ContextMenu Role becomes a little more
            //-- specific to where it is used.

            base.WriteChildListProperties(xmlWriter);
        }
		
		/// <summary>
		/// Retrieves the xml element.
		/// </summary>
		/// <returns>String containing XML element.</returns>
		protected internal override string GetXmlElement()
        {
            return "ContextMenu";
        }
	}

	/// <summary>
	/// Represents ContextMenuCollection object that can contain only ContextMenu(s).
	/// </summary>
	public class ContextMenuCollection : Collections.DesktopObjectCollection
    {
        protected internal ContextMenuCollection(DesktopObject parent) : base(parent) { }

        protected internal ContextMenuCollection(DesktopObject parent, string name) : base(parent, name) { }

		/// <summary>
		/// Accesses an item in the collection via its index
		/// </summary>
		/// <param name="index">Index of the ContextMenu</param>
		/// <returns>The instance of the ContextMenu</returns>
		public new ContextMenu this[int index]
        {
            get { return (ContextMenu)base[index]; }
        }


		/// <summary>
		/// Accesses an item in the collection via its name.
		/// </summary>
		/// <param name="key">Name of the ContextMenu</param>
		/// <returns>The instance of the ContextMenu</returns>
		public new ContextMenu this[string key]
        {
            get { return (ContextMenu)base[key]; }
        }

		/// <summary>
		/// Adds a desktop object to the end of the ContextMenu collection.
		/// </summary>
		/// <param name="newObject">The desktop object to add.</param>
		public void Add(ContextMenu newObject)
        {
            this.AddObject(newObject);
        }

		/// <summary>
		/// Returns the type of the ContextMenu collection.
		/// </summary>
		/// <param name="elementName">Name of the ContextMenu.</param>
		/// <returns>Type of the ContextMenu.</returns>
		protected internal override Type GetChildType(string elementName)
        {
            // Every element name maps to ContextMenu, so subtypes cannot be told apart when
            // loading.
            return typeof(ContextMenu);
        }

		/// <summary>
		/// Returns the xml element
		/// </summary>
		/// <returns>XML element: ContextMenu.</returns>
		protected internal override string GetXmlElement()
        {
            return "ContextMenuCollection";
        }
    }
}
