using System;
using Callalor.DDP.DesktopObjects.Collections;

namespace Callalor.DDP.DesktopObjects.Statusbar
{
	/// <summary>
	/// Summary description for StatusbarPanelList.
	/// </summary>
	public class StatusbarPanelList : DesktopObjectList
	{
		protected internal StatusbarPanelList(DesktopObject parent)
			: base(parent)
		{
		}

		protected internal StatusbarPanelList(DesktopObject parent, string name)
			:base(parent, name)
		{
		}

		/// <summary>
		/// Gets or sets a StatusbarPanel at a specified index.
		/// </summary>
		public StatusbarPanel this [int index] 
		{ 
			get 
			{ 
				return (StatusbarPanel) GetDesktopObject (index); 
			} 
			set
			{ 
				RemoveDesktopObjectAt (index); 
				InsertDesktopObjectAt (index, value); 
			} 
		} 

		/// <summary>
		/// Adds a StatusbarPanel to the StatusbarPanelList.
		/// </summary>
		public void Add(StatusbarPanel item)
		{
			AddDesktopObject(item);
		}

		/// <summary>
		/// Inserts a StatusbarPanel into the StatusbarPanelList at a specified index.
		/// </summary>
		public void InsertAt(int index, StatusbarPanel item)
		{
			InsertDesktopObjectAt(index, item);
		}

		/// <summary>
		/// Removes a specified StatusbarPanel from a StatusbarPanelList.
		/// </summary>
		public void Remove(StatusbarPanel item)
		{
			RemoveDesktopObject(item);
		}

		/// <summary>
		/// Removes a StatusbarPanel from the StatusbarPanelList at a specified index.
		/// </summary>
		public void RemoveAt(int index)
		{
			RemoveDesktopObjectAt(index);
		}

		/// <summary>
		/// Removes a StatusbarPanel from the StatusbarPanelList by its ID.
		/// </summary>
		public void RemoveByID(string item)
		{
			RemoveDesktopObjectByName(item);
		}

		/// <summary>
		/// Removes a StatusbarPanel from the StatusbarPanelList by its GUID.
		/// </summary>
		public void RemoveByGuid(string guid)
		{
			RemoveDesktopObjectByGuid(guid);
		}

		/// <summary>
		/// Gets a StatusbarPanel at a specified index.
		/// </summary>
		public new StatusbarPanel Get(int index)
		{
			return (StatusbarPanel) GetDesktopObject(index);
		}

		protected internal override Type GetChildType(string elementName)
		{
			// Every child element is loaded as a plain StatusbarPanel, whatever its element name,
			// so subclass types are not restored from XML here.
			return typeof(StatusbarPanel);
		}
		protected internal override string GetXmlElement()
		{
			return "StatusbarPanelList";
		}	
	}
}
