namespace Callalor.DDP.DesktopObjects.HostedControls {
  using System;
  using System.Windows.Forms;
  using System.Xml;
  using Microsoft.Win32;
  using XmlHelper;

  /// <summary>
  /// Die Klasse HostedCOMControlDescription ist eine besondere Ableitung von einer HostedControlDescripti
  /// on. 
  /// Sie beschreibt ein COM-Objekt über seine ProgID, z.B. "shell.application".
  /// </summary>
  public class HostedCOMControlDescription : Callalor.DDP.DesktopObjects.HostedControls.HostedControlDescription 
  {

    #region CONSTRUCTORs

    /// <summary>
    /// Initialisiert eine neue HostedCOMControlDescription.
    /// </summary>
    protected internal HostedCOMControlDescription() : base() {
    }
    #endregion CONSTRUCTORs
    #region EVENT_HANDLERS

    /// <summary>
    /// Tritt ein, wenn sich ProgID ändert.
    /// </summary>
    public event System.EventHandler ProgIDChanged;
    #endregion
    #region DataMembers

    /// <summary>
    /// Starts as String.Empty, so an unset ProgID is written as an empty attribute.
    /// </summary>
    protected string progID = String.Empty;
    #endregion
    #region Properties

    /// <summary>
    /// Auslesen und Einstellen der ProgID des COM-Controls im Desktop.
    /// </summary>
    public string ProgID {
      get { return progID; }
      set {
        progID = value;
        OnProgIDChanged();
        NotifyParent(this);
      }
    }
    /// <summary>
    /// Raises ProgIDChanged directly and skips the virtual OnProgIDChanged.
    /// </summary>
    protected string SetProgID {
      set {
        progID = value;
        if(this.ProgIDChanged != null) {
          this.ProgIDChanged(this, System.EventArgs.Empty);
        }
        NotifyParent(this);
      }
    }
    #endregion 

    #region EVENT_HANDLERS

    /// <summary>
    /// Löst das Ereignis vom Typ ProgIDChanged aus.
    /// </summary>
    protected virtual void OnProgIDChanged() {
      if(this.ProgIDChanged != null) {
        this.ProgIDChanged(this, System.EventArgs.Empty);
      }
    }
    #endregion
    #region Internal Methods

    /// <summary>
    /// Methode überschreibt die Basismethode <seealso cref="CopyTo">CopyTo</seealso> der Basisklasse. 
    /// Sie kopiert alle Memberdaten auf die als <type>destination</type> angegebene Instanz 
    /// dieser Klasse. Dabei wird die Klasse auf <type> Callalor.DDP.DesktopObjects.HostedControls.HostedCOMControlDescription </type> 
    /// gecasted.
    /// </summary>
    /// <param name="destination">Desktop-Objekt (DesktopObject)</param>
    protected internal override void CopyTo(DesktopObject destination) {
      // A hard cast; a wrong destination type throws InvalidCastException.
      HostedCOMControlDescription hostedCOMControlDescription = (HostedCOMControlDescription) destination;
      hostedCOMControlDescription.progID = progID;
      base.CopyTo(destination);
    }

    // HINT: SERIALIZATION ORDER SHOULD NOT BE CHANGED. DO NOT USE REORDERING TOOL
    /// <summary>
    /// Die Methode liest die HostedCOMControlDescription Inhalte aus dem XML-Format.
    /// </summary>
    protected internal override void Deserialize(XmlReader reader) {
      // A missing ProgID attribute is read as String.Empty, which matches the field's initial
      // value.
      ProgID = _xmlHelper.ReadStringAttribute("ProgID", reader, String.Empty);
      base.Deserialize(reader);
    }

    /// <summary>
    /// Die Methode schreibt alle HostedCOMControlDescription Inhalte ins XML-Format und ruft die Methode WriteChildListProper
    /// ties zum Herausschreiben der Kindobjekte auf.
    /// </summary>
    /// <param name="xmlWriter"></param>
    protected internal override void WriteProperties(XmlWriter xmlWriter) {
      // Base attributes go first, then ProgID, then the child lists, keeping the attribute order
      // in step with Deserialize.
      base.WriteProperties(xmlWriter);
      // write properties of this class
      _xmlHelper.WriteAttribute("ProgID", xmlWriter, ProgID);

      // call of WriteChildListProperties actually not required, because this class has no own ChildProperties
      base.WriteChildListProperties(xmlWriter);
    }

    /// <summary>
    /// Die Methode gibt den Element-Namen des Objektes der Klasse HostedCOMControlDescription zurück.
    /// </summary>
    /// <returns>String mit Element Namen "HostedCOMControlDescription"</returns>
    protected internal override string GetXmlElement() {
      return "HostedCOMControlDescription";
    }
    #endregion
  }
}
