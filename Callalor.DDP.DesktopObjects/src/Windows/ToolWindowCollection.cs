using System;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Collections;

namespace Callalor.DDP.DesktopObjects.Windows
{
	/// <summary>
	/// ToolWindowCollection is a collection that maintains toolwindows.
	/// </summary>
	public class ToolWindowCollection : DesktopObjectCollection
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ToolWindowCollection"/> class.
		/// </summary>
		/// <param name="parent">the parent <see cref="DesktopObject"/> of this collection</param>
		protected internal ToolWindowCollection(DesktopObject parent)
			: base(parent)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolWindowCollection"/> class.
		/// </summary>
		/// <param name="parent">The parent <see cref="DesktopObject"/> of this collection.</param>
		/// <param name="name">The name of this collection.</param>
		protected internal ToolWindowCollection(DesktopObject parent, string name)
			: base(parent, name)
		{
		}

		/// <summary>
		/// Gets the <see cref="ToolWindow"/> at the specified index.
		/// </summary>
		/// <value>The <see cref="ToolWindow"/> at the specified index.</value>
		public new ToolWindow this[int index]
		{
			get
			{
				// The cast throws InvalidCastException if the stored item is not a ToolWindow.
				return (ToolWindow)base[index];
			}
		}
	
		/// <summary>
		/// Gets the <see cref="ToolWindow"/> with the specified key.
		/// </summary>
		/// <value>The <see cref="ToolWindow"/> with the specified key.</value>
		public new ToolWindow this[string key]
		{
			get
			{
				return (ToolWindow)base[key];
			}
		}
	
		/// <summary>
		/// Adds a <see cref="ToolWindow"/> to the collection of toolwindows.
		/// </summary>
		/// <param name="newObject">The new object.</param>
		public void Add(ToolWindow newObject)
		{
			// Only ToolWindow instances can be added through this typed overload.
			base.AddObject(newObject);
		}
	
		/// <summary>
		/// Gets the child type from passed in xml element.
		/// </summary>
		/// <param name="elementName">Name of the element.</param>
		/// <returns>The child type.</returns>
		protected internal override Type GetChildType(string elementName)
		{
			// Every child element is deserialized as a ToolWindow, whatever the element name is.
			return typeof(ToolWindow);
		}
	
		#region IDesktopObjectSerialize Members

		/// <summary>
		/// Returns the xml element of this <see cref="ToolWindowCollection"/>
		/// </summary>
		/// <returns>An xml element indicating the type of this object</returns>
		protected internal override string GetXmlElement()
		{
			return "ToolWindowCollection";
		}
		#endregion
	}
}
