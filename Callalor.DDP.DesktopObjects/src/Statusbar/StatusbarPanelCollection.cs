/*
 * Typed wrapper over DesktopObjectCollection for status bar panel descriptions. The indexers cast
 * the base lookups, Add forwards to AddObject, and GetChildType picks which concrete description
 * type to create for each XML element while loading.
 */
using System;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DesktopObjects.Statusbar
{
	/// <summary>
	/// Summary description for StatusbarPanelCollection.
	/// </summary>
	public class StatusbarPanelCollection : DesktopObjectCollection
	{
		protected internal StatusbarPanelCollection(DesktopObject parent)
			:base(parent)
		{

		}

		protected internal StatusbarPanelCollection(DesktopObject parent, string name)
			:base(parent, name)
		{

		}

		public new StatusbarPanelDescription this[int index]
		{
			get
			{
				return (StatusbarPanelDescription) base[index];
			}
		}

		public new StatusbarPanelDescription this[string key]
		{
			get
			{
				return (StatusbarPanelDescription) base[key];
			}
		}

		public void Add(StatusbarPanelDescription newObject)
		{
			AddObject(newObject);
		}

		/// <summary>
		/// Any element name other than the text and control description names maps to
		/// StatusbarImagePanelDescription, including names that are misspelled or unknown.
		/// </summary>
		protected internal override Type GetChildType(string elementName)
		{
			switch (elementName)
			{
				case "StatusbarTextPanelDescription":
					return typeof(StatusbarTextPanelDescription);
				case "StatusbarControlPanelDescription":
					return typeof(StatusbarControlPanelDescription);
				default:
					return typeof(StatusbarImagePanelDescription);
			}
		}

		protected internal override string GetXmlElement()
		{
			return "StatusbarPanelCollection";
		}
	}
}
