using System;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Collections;

namespace Callalor.DDP.DesktopObjects.UserFriendlyNames
{
	/// <summary>
	/// UserFriendlyNameCollection is a class containing a list of <see cref="UserFriendlyName " />objects.
	/// </summary>
	public class UserFriendlyNameCollection : DesktopObjectCollection
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UserFriendlyNameCollection"/> class.
		/// </summary>
		/// <param name="parent">The parent <see cref="DesktopObject"/> of this collection.</param>
		protected internal UserFriendlyNameCollection(DesktopObject parent)
			: base(parent)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UserFriendlyNameCollection"/> class.
		/// </summary>
		/// <param name="parent">The parent <see cref="DesktopObject"/> of this collection.</param>
		/// <param name="name">The name of this collection.</param>
		protected internal UserFriendlyNameCollection(DesktopObject parent, string name)
			: base(parent, name)
		{
		}

		/// <summary>
		/// Gets the <see cref="UserFriendlyName"/> at the specified index.
		/// </summary>
		/// <value>The <see cref="UserFriendlyName"/> at the specified index.</value>
		public new UserFriendlyName this[int index]
		{
			get
			{
				// The cast throws InvalidCastException if the stored item is not a
				// UserFriendlyName.
				return (UserFriendlyName)base[index];
			}
		}

		/// <summary>
		/// Gets the <see cref="UserFriendlyName"/> with the specified key.
		/// </summary>
		/// <value>The <see cref="UserFriendlyName"/> with the specified key.</value>
		public new UserFriendlyName this[string key]
		{
			get
			{
				return (UserFriendlyName)base[key];
			}
		}

		/// <summary>
		/// Adds a <see cref="UserFriendlyName"/> to the collection of actions.
		/// </summary>
		/// <param name="newObject">The new object.</param>
		public void Add(UserFriendlyName newObject)
		{
			// Only UserFriendlyName instances can be added through this typed overload.
			base.AddObject(newObject);
		}

		/// <summary>
		/// Gets the child type from passed in xml element.
		/// </summary>
		/// <param name="elementName">Name of the element.</param>
		/// <returns>The type of the child.</returns>
		protected internal override Type GetChildType(string elementName)
		{
			// Every child element is created as a UserFriendlyName, whatever the element name is.
			return typeof(UserFriendlyName);
		}

		#region IDesktopObjectSerialize Members

		/// <summary>
		/// Returns the xml element of this <see cref="UserFriendlyNameCollection"/>
		/// </summary>
		/// <returns>An xml element indicating the type of this object</returns>
		protected internal override string GetXmlElement()
		{
			return "UserFriendlyNameCollection";
		}
		#endregion
	}
}
