namespace Callalor.DDP.DesktopObjects.Actions 
{
	using System;
	using System.Windows.Forms;
	using Callalor.DDP.DesktopObjects.Collections;
	
	/// <summary>
	/// Diese Klasse MenubarCollection ist eine typisierte Ableitung von DesktopObjectCollection 
	/// und enthält Objekte vom Typ Callalor.DDP.DesktopObjects.Actions.Menubar. 
	/// </summary>
	public class MenubarCollection: DesktopObjectCollection 
	{
		#region Indexers
        
        /// <summary>
        /// Zugriff auf Menubar-Objekt über den Index
        /// </summary>
        public new Menubar this[int index] 
        {
			// A direct cast; an element that isn't a Menubar throws InvalidCastException.
			get { return (Menubar)base[index]; }
		}

		/// <summary>Zugriff auf Menubar-Objekt über Key (Namen)</summary>
		public new Menubar this[string key] 
		{
			get { return (Menubar)base[key]; }
		}
		#endregion
		#region CONSTRUCTORs

		/// <summary>
		/// Initalisiert ein Objekt vom Typ Callalor.DDP.DesktopObjects.Actions.MenubarCollection und setzt die Elternzuweisung im Basiskonstruktor.
		/// </summary>
		/// <param name="parent">Elternobjekt vom Typ DesktopObject</param>
		protected internal MenubarCollection(DesktopObject parent) : base(parent) 
		{			
		}

        /// <summary>
        /// Initalisiert ein Objekt vom Typ Callalor.DDP.DesktopObjects.Actions.MenubarCollection und setzt die Eltern und Namenszuweisung im Basiskonstruktor.
        /// Methode ist eine Überladung der Methode MenubarCollection(DesktopObject parent).
        /// </summary>
        /// <param name="parent">Elternobjekt vom Typ DesktopObject</param>
        /// <param name="name">Zeichenkette des Namens der Collection.</param>
		protected internal MenubarCollection(DesktopObject parent, string name) : base(parent, name) 
		{			
		}
		#endregion 

        #region other methodes 
        /// <summary>
        /// Wird genutzt um neue Member zu der Collection MenubarCollection hinzuzufügen.
        /// </summary>
		public void Add(Menubar newObject) 
		{
			AddObject(newObject);
		}
		#endregion 
		/// <summary>
		/// abstract class implementation
		/// </summary>		
		protected internal override System.Type GetChildType(string elementName)
		{
			// Every child element is read as a Menubar, whatever its name.
			return typeof( Menubar);
		}

		/// <summary>
		/// Returns the xml element for the class
		/// </summary>
		/// <returns>String with the xml element</returns>
		protected internal override string GetXmlElement()
		{
			return "MenubarCollection";
		}
	}
}
