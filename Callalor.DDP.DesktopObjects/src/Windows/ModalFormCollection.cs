namespace Callalor.DDP.DesktopObjects.Windows 
{
	using System;
	using Callalor.DDP.DesktopObjects.Collections;

	/// <summary>
	/// default desktopobjectcollection for desktopobject ModalForm
	/// </summary>
	public class ModalFormCollection : DesktopObjectCollection
	{
		/// <summary>
		/// DesktopObjectCollection constructor, initialize this object.
		/// </summary>
		protected internal ModalFormCollection(DesktopObject parent) : base(parent)
		{
		}

		/// <summary>
		/// DesktopObjectCollection constructor, initialize this object with a name.
		/// </summary>
		protected internal ModalFormCollection(DesktopObject parent, string name) : base(parent, name)
		{
		}
		
		/// <summary>
		/// Gets the element at specified index.
		/// </summary>
		public new ModalForm this[ int index ] 
		{
			get 
			{
				// The cast throws InvalidCastException if the base collection holds an object that
				// is not a ModalForm at this index.
				return (ModalForm)base[index];
			}
		}

		/// <summary>
		/// Gets the elemnt with the key / name.
		/// </summary>
		public new ModalForm this[ string key ] 
		{
			get 
			{
				// The same cast rule applies for lookup by key.
				return (ModalForm)base[key];
			}
		}

		/// <summary>
		/// Adds a new ModalForm to the collection.
		/// </summary>
		public void Add(ModalForm newObject)
		{
			base.AddObject(newObject);
		}

		/// <summary>
		/// Get the desktopobject type to create for the element
		/// </summary>
		protected internal override Type GetChildType(string elementName)
		{
			// The element name is ignored, so every child element is created as a ModalForm,
			// including derived form types.
			return typeof(ModalForm);
		}

		/// <summary>
		/// Get the name of the element for this desktopobjectcollection
		/// override this method to ensure a unique element name for your class
		/// </summary>
		protected internal override string  GetXmlElement()
		{
			return "ModalFormCollection";
		}
	}
}
