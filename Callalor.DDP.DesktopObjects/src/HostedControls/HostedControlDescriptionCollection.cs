namespace Callalor.DDP.DesktopObjects.HostedControls {
	using System;
	using System.Windows.Forms;
	using Callalor.DDP.DesktopObjects.Collections;

	/// <summary>
	/// Die Klasse HostedControlDescriptionCollection repräsentiert eine Auflistung
	/// von HostedControlDescription-Objekten.
	/// </summary>
	public class HostedControlDescriptionCollection : DesktopObjectCollection 
	{
		#region Indexers

        /// <summary>
        /// Zugriff auf ein HostedControlDescription Objekt der HostedControlDescriptionCollection 
        /// über einen numerischen Index. Der Index beinhaltet die Reihenfolge der Objekte in der Kollektion. 
        /// </summary>
        /// <param name="index"> Index des HostedControlDescription - Objektes in der HostedControlDescriptionCollection.</param>
        /// <returns>Datenobjekt vom Typ HostedControlDescription.</returns>
        public new HostedControlDescription this[int index] 
        {
			// A direct cast, so an element that isn't a HostedControlDescription throws
			// InvalidCastException.
			get { return (HostedControlDescription)base[index]; }
		}

        
        /// <summary>
        /// Zugriff auf ein HostedControlDescription Objekt der HostedControlDescriptionCollection 
        /// über das Schlüsselwort. Dabei ist der Schlüssel der Name des gesuchten HostedControlDescription-Objektes. 
        /// </summary>
        /// <param name="key"> Name des HostedControlDescription - Objektes in der HostedControlDescriptionCollection.</param>
        /// <returns>Datenobjekt vom Typ HostedControlDescription.</returns>
        public new HostedControlDescription this[string key] 
        {
			get { return (HostedControlDescription) base[key]; }
		}
		#endregion
                
        #region CONSTRUCTORs

        /// <summary>
        /// Initalisiert ein Objekt und setzt die Elternzuweisung im Basiskonstruktor.
        /// </summary>
        /// <param name="parent">Objekt vom Typ DesktopObject.</param>
		protected internal HostedControlDescriptionCollection(DesktopObject parent) : base(parent) 
		{			
		}

        /// <summary>
        /// Methode ist eine Überladung der Methode HostedControlDescriptionCollection(DesktopObject parent). 
        /// Die Methode weist jedoch einen weiteren Übergabeparameter name aus.
        /// </summary>
        /// <param name="parent">Objekt vom Typ DesktopObject.</param>
        /// <param name="name">String mit dem Namen der Eigenschaft.</param>
        protected internal HostedControlDescriptionCollection(DesktopObject parent, string name) : base(parent, name)
        {
		}
		#endregion


        #region Other public Methods
        
        /// <summary>
        ///  Wird genutzt um neue Member zu der Collection HostedControlDescriptionCollection hinzuzufügen.
        ///  Als Übergabeparameter gibt es ein neues DesktopObject vom Typ HostedControlDescription.
        /// </summary> 
        /// <param name="newObject">Ein neues DesktopObject vom Typ HostedControlDescription</param> 
		public void Add(HostedControlDescription newObject) 
		{
			// Typed entry point; only HostedControlDescription instances get in through this
			// method.
			AddObject(newObject);
		}
		#endregion

        /// <summary>
        /// Gibt den Datentyp oder Klasse für das Element als System-Type zurück z.B. <type>Callalor.DDP.DesktopObjects.HostedControls.HostedUserControlDescription</type>
        /// </summary>
        /// <param name="elementName">Element Name</param>
        /// <returns></returns>
        protected internal override System.Type GetChildType(string elementName)
        {
        // Maps an XML element name to the type to build when reading.
        switch(elementName)
        {			              
		  case "HostedUserControlDescription":
			return typeof(HostedUserControlDescription);		  
		  case "HostedCOMControlDescription": 
			return typeof(HostedCOMControlDescription);		  
		  // Any unknown element name, including misspelled ones, is read as a HostedURIDescription
		  // instead of being rejected.
		  default: // HostedURIDescription is default
			return typeof(HostedURIDescription);
        }
    }
		/// <summary>
		/// Returns the xml tag element for the class
		/// </summary>
		/// <returns>String with the xml element name</returns>
		protected internal override string GetXmlElement()
		{
			return "HostedControlDescriptionCollection";
		}
	}

}
