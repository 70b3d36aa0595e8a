/*
 * Keeps a desktop object's document windows by name. It narrows the base collection's indexers and
 * Add to DocumentWindow, and when the collection is read from XML every child element is created
 * as a DocumentWindow.
 */
using System;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Collections;

namespace Callalor.DDP.DesktopObjects.Windows
{
	/// <summary>
	/// The document windows of a desktop object pool, kept by name.
	/// </summary>
	public class DocumentWindowCollection : DesktopObjectCollection
	{
		protected internal DocumentWindowCollection(DesktopObject parent)
			: base(parent)
		{
		}

		protected internal DocumentWindowCollection(DesktopObject parent, string name)
			: base(parent, name)
		{
		}

		public new DocumentWindow this[int index]
		{
			get
			{
				// The cast throws if the base collection holds any other object at this index.
				return (DocumentWindow)base[index];
			}
		}

		public new DocumentWindow this[string key]
		{
			get
			{
				return (DocumentWindow)base[key];
			}
		}

		public void Add(DocumentWindow newObject)
		{
			base.AddObject(newObject);
		}

		protected internal override Type GetChildType(string elementName)
		{
			// The element name is ignored; every child is created as a DocumentWindow.
			return typeof(DocumentWindow);
		}

		protected internal override string GetXmlElement()
		{
			return "DocumentWindowCollection";
		}
	}
}
