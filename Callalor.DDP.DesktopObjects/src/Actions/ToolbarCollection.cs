using System;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Collections;

namespace Callalor.DDP.DesktopObjects.Actions
{
	/// <summary>
	/// ToolbarCollection is a class that maintains the list of toolbars that are marked as complex, that is, are not
	/// contained in a spAction.
	/// </summary>
	public class ToolbarCollection : DesktopObjectCollection
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ToolbarCollection"/> class.
		/// </summary>
		/// <param name="parent">The parent <see cref="DesktopObject"/> of this collection.</param>
		protected internal ToolbarCollection(DesktopObject parent)
				: base(parent)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolbarCollection"/> class.
		/// </summary>
		/// <param name="parent">The parent <see cref="DesktopObject"/> of this collection.</param>
		/// <param name="name">The name of this collection.</param>
		protected internal ToolbarCollection(DesktopObject parent, string name)
			: base(parent, name)
		{
		}

		/// <summary>
		/// Gets the <see cref="Toolbar"/> at the specified index.
		/// </summary>
		/// <value>The <see cref="Toolbar"/> at the specified index.</value>
		public new Toolbar this[int index]
		{
			get
			{
				// The cast throws InvalidCastException if the stored item is not a Toolbar.
				return (Toolbar)base[index];
			}
		}

		/// <summary>
		/// Gets the <see cref="Toolbar"/> with the specified key.
		/// </summary>
		/// <value>The <see cref="Toolbar"/> with the specified key.</value>
		public new Toolbar this[string key]
		{
			get
			{
				return (Toolbar)base[key];
			}
		}

		/// <summary>
		/// Adds a <see cref="Toolbar"/> to the collection of toolbars.
		/// </summary>
		/// <param name="newObject">The new object.</param>
		public void Add(Toolbar newObject)
		{
			// Only Toolbar instances can be added through this typed overload.
			base.AddObject(newObject);
		}

		/// <summary>
		/// Gets the child type from passed in xml element.
		/// </summary>
		/// <param name="elementName">Name of the element.</param>
		/// <returns>The type of the child.</returns>
		protected internal override Type GetChildType(string elementName)
		{
			// Every child element is created as a Toolbar, whatever the element name is.
			return typeof(Toolbar);
		}

		#region IDesktopObjectSerialize Members

		/// <summary>
		/// Returns the xml element of this <see cref="ToolbarCollection"/>
		/// </summary>
		/// <returns>An xml element indicating the type of this object</returns>
		protected internal override string GetXmlElement()
		{
			return "ToolbarCollection";
		}
		#endregion
	}
}
