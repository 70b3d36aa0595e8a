using System;
using System.Xml;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Collections;
using System.Runtime.CompilerServices;

namespace Callalor.DDP.DesktopObjects.Actions
{
	/// <summary>
	/// Die Klasse KeyStroke repräsentiert einen Tastatur-Shortcut.
	/// </summary>
	public class KeyStroke: DesktopObject
	{
		/// <summary>
		/// Occurs when the FilterKeyStroke property value changes.
		/// </summary>
		public event System.EventHandler FilterKeyStrokeChanged;

		/// <summary>
		/// Occurs when the Key property value changes.
		/// </summary>
		public event System.EventHandler KeyChanged;
		/// <summary>
		/// Defaults are false and Keys.None, which is exactly the state that HasPropertiesToWrite
		/// skips.
		/// </summary>
		private bool _filterKeyStroke;
		private Keys _keyCode;

		#region CONSTRUCTORs

		/// <summary>
		/// Initalisiert ein KeyStroke - Objekt innerhalb des Baumgebildes in DesktopObject. Der Parameter dient der Indexierung und Navigation.
		/// </summary>
		/// <param name="parent">Elternobjekt welches diese Instanz hält.</param>		
		protected internal KeyStroke(DesktopObject parent) : base(parent) 
		{
		}

        /// <summary>
        /// Initalisiert ein KeyStroke - Objekt innerhalb des Baumgebildes in DesktopObject. Erster Parameter
        /// dient der Indexierung und Navigation. Zweiter Parameter dient der Bezeichnung des Objektes
        /// in Collectionen.
        /// </summary>
        /// <param name="parent">Elternobjekt welches diese Instanz hält.</param>
        /// <param name="name">Zeichenkette (String) mit dem Namen des Objektes. </param>
		protected internal KeyStroke(DesktopObject parent, string name) : base(parent, name) 
		{
		}
		#endregion


		/// <summary>
		/// Datenkapselung für _keyCode
		/// </summary>
		public Keys Key 
		{
			get { return _keyCode; }
			set 
			{
				_keyCode = value;
				this.OnKeyChanged();
				NotifyParent(this);
			}
		}
        
        /// <summary>
        /// Die Eigenschaft FilterKeyStroke ist eine Datenkapselung für _filterKeyStroke. 
        /// </summary>
		public bool FilterKeyStroke 
		{
			get { return _filterKeyStroke; }
			set 
			{
				_filterKeyStroke = value;
				this.OnFilterKeyStrokeChanged();
				NotifyParent(this);
			}
		}
		#region EVENT_HANDLERS

		
        /// <summary>
        /// Datenkapselung für _filterKeyStroke
        /// </summary>
        protected bool SetFilterKeyStroke
        {
			// Raises the event directly and bypasses the virtual OnFilterKeyStrokeChanged.
			set 
			{
				_filterKeyStroke = value;				

				//check, if FilterKeyStrokeChanged is not empty
				if (FilterKeyStrokeChanged != null)
				{
					FilterKeyStrokeChanged(this, System.EventArgs.Empty);
				}

				NotifyParent(this); 
			}
		}

        /// <summary>
        /// Setzt _keyCode und löst das Ereignis "KeyChanged" aus.
        /// </summary>
		protected Keys SetKey 
		{
			// Raises KeyChanged directly and bypasses the virtual OnKeyChanged.
			set 
			{
				_keyCode = value;
				
				//check, if KeyChanged is not empty
				if (KeyChanged != null)
				{
					KeyChanged(this, System.EventArgs.Empty);
				}
                   
				NotifyParent(this); 
			}
		}

        /// <summary>
        /// Behandlung des Events "OnKeyChanged".
        /// </summary>
		protected virtual void OnKeyChanged() 
		{
			if (KeyChanged != null)
			{
				KeyChanged(this, System.EventArgs.Empty);
			}
		}
        /// <summary>
        /// Behandlung des Events "OnFilterKeyStrokeChanged".
        /// </summary>
		protected virtual void OnFilterKeyStrokeChanged() 
		{
			if (FilterKeyStrokeChanged != null)
			{
				FilterKeyStrokeChanged(this, System.EventArgs.Empty);
			}
		}

        #endregion // EVENT_HANDLERS
        #region override Methods
        /// <summary>
        /// Die Methode kopiert alle Inhalte der Memberdata auf das übergebnen Zielobjekt.
        /// </summary>
        /// <param name="destination">Objekt der Klasse KeyStroke</param>
        protected internal override void CopyTo( DesktopObject destination )
        {
			// A hard cast; both fields are value types, so the copy is fully independent.
			KeyStroke keyStroke = (KeyStroke) destination;
			keyStroke._keyCode = _keyCode;
			keyStroke._filterKeyStroke = _filterKeyStroke;
			base.CopyTo(destination);
        }
        protected internal override void Deserialize(XmlReader reader) {
          // The current values are the defaults, so a missing attribute keeps the existing key and
          // filter flag. Going through the setters raises the change events.
          Key = _xmlHelper.ReadKeyCode("KeyCode", reader, Key);
          FilterKeyStroke = _xmlHelper.ReadFilterKeyStroke("FilterKeyStroke", reader, FilterKeyStroke);
          base.Deserialize(reader);
        }
        /// <summary>
        /// Die überschriebene Methode der Basisklasse prüft, ob Eigenschaften der KeyStroke Klasse geschrieben werden müssen.
        /// </summary>
        /// <returns>true, wenn eine Taste gesetzt oder FilterKeyStroke aktiv ist.</returns>
        protected internal override bool HasPropertiesToWrite()
        {
            // For example, Keys.None with filtering off writes no KeyStroke attributes at all.
            return _keyCode != Keys.None || _filterKeyStroke;
        }
        /// <summary>
        /// Die Methode schreibt alle KeyStroke Inhalte ins XML-Format.
        /// </summary>
        protected internal override void WriteProperties( XmlWriter xmlWriter )
        {
          base.WriteProperties(xmlWriter);
          // "G" writes the enum name, for example "F5" or "S, Control" for combined flags, not the
          // numeric value.
          _xmlHelper.WriteAttribute("KeyCode", xmlWriter, Key.ToString("G"));
          _xmlHelper.WriteBooleanAttribute("FilterKeyStroke", xmlWriter, FilterKeyStroke);
          base.WriteChildListProperties(xmlWriter);
        }
        #endregion

        /// <summary>
        /// Returns the xml element for the current class
        /// </summary>
        protected internal override string GetXmlElement() {
            return "KeyStroke";
        }
	}
}
