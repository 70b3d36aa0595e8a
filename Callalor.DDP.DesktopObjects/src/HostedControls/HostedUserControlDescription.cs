namespace Callalor.DDP.DesktopObjects.HostedControls {
  using System;
  using System.Windows.Forms;
  using System.Reflection;
  using System.Xml;
  using Microsoft.Win32;
  using XmlHelper;

  /// <summary>
  /// Die Klasse HostedUserControlDescription ist eine spezielle Ableitung der Klasse HostedControlDescripti
  /// on, die ein User-Control über den Namen der Assembly und den Typnamen beschreibt.
  /// </summary>
  public class HostedUserControlDescription : Callalor.DDP.DesktopObjects.HostedControls.HostedControlDescription 
  {
    #region DataMembers

    /// <summary>
    /// Starts empty rather than null, so serialisation writes an empty attribute for an unset
    /// value.
    /// </summary>
    protected string assemblyName = String.Empty;
    protected string controlTypeName = String.Empty;
    #endregion

    #region CONSTRUCTORS

    /// <summary>
    /// Initialisiert eine neue HostedUserControlDescription.
    /// </summary>
    protected internal HostedUserControlDescription() : base() {
    }
    #endregion
    #region Properties

    /// <summary>
    /// Auslesen und Einstellen des Typnamens des zu hostenden Controls.
    /// </summary>
    public string ControlTypeName {
      get { return controlTypeName; }
      // The public setter raises through the virtual OnControlTypeNameChanged, so overrides see
      // the change; the protected SetControlTypeName raises the event directly instead.
      set {
        controlTypeName = value;
        OnControlTypeNameChanged();
        // The parent is notified after the event, so handlers see the new value before the parent
        // does.
        NotifyParent(this);
      }
    }
    /// <summary>
    /// Auslesen des Namens einer Datei, in der das zu hostende Control enthalten ist.
    /// </summary>
    public string AssemblyName {
      get { return assemblyName; }
      set {
        assemblyName = value;
        OnAssemblyNameChanged();
        NotifyParent(this);
      }
    }
    #endregion
    #region EVENT_HANDLERS

    /// <summary>
    /// Tritt ein, wenn sich ControlTypeName ändert.
    /// </summary>
    public event System.EventHandler ControlTypeNameChanged;
    /// <summary>
    /// Tritt ein, wenn sich AssemblyName ändert.
    /// </summary>
    public event System.EventHandler AssemblyNameChanged;
    /// <summary>
    /// Raises AssemblyNameChanged directly and bypasses the virtual OnAssemblyNameChanged, so
    /// subclass overrides are skipped.
    /// </summary>
    protected string SetAssemblyName {
      set {
        assemblyName = value;
        if(this.AssemblyNameChanged != null) {
          this.AssemblyNameChanged(this, System.EventArgs.Empty);
        }
        NotifyParent(this);
      }
    }
    protected string SetControlTypeName {
      set {
        controlTypeName = value;
        if(this.ControlTypeNameChanged != null) {
          this.ControlTypeNameChanged(this, System.EventArgs.Empty);
        }
        NotifyParent(this);
      }
    }

    /// <summary>
    /// Löst das Ereignis vom Typ AssemblyNameChanged aus.
    /// </summary>
    protected virtual void OnAssemblyNameChanged() {
      if(this.AssemblyNameChanged != null) {
        this.AssemblyNameChanged(this, System.EventArgs.Empty);
      }
    }

    /// <summary>
    /// Löst das Ereignis vom Typ ControlTypeNameChanged aus.
    /// </summary>
    protected virtual void OnControlTypeNameChanged() {
      if(this.ControlTypeNameChanged != null) {
        this.ControlTypeNameChanged(this, System.EventArgs.Empty);
      }
    }
    #endregion

    #region Internal Methods

    /// <summary>
    /// Die Methode kopiert alle Inhalte der Memberdata auf das übergebnen Zielobjekt. Vor der Kopie wird ein Typecast 
    /// vorgenommen. Alle Werte werden einem typengebundenen Memberdata-Objekt zugeordnet. 
    /// </summary>
    /// <param name="destination">Objekt der Klasse HostedUserControlDescription</param>
    protected internal override void CopyTo(DesktopObject destination) {
      // A hard cast, so a destination of any other type throws InvalidCastException.
      HostedUserControlDescription hostedUserControlDescription = (HostedUserControlDescription) destination;
      hostedUserControlDescription.assemblyName = assemblyName;
      hostedUserControlDescription.controlTypeName = controlTypeName;
      base.CopyTo(destination);
    }
    // xml serialization
    #region Xml Member Functions

    // HINT: SERIALIZATION ORDER SHOULD NOT BE CHANGED. DO NOT USE REORDERING TOOL
    /// <summary>
    /// Die Methode liest die HostedUserControlDescription Inhalte aus dem XML-Format.
    /// </summary>
    protected internal override void Deserialize(XmlReader reader) {
      // Goes through the public setters, so each read attribute raises its change event and
      // notifies the parent. A missing attribute gives "".
      AssemblyName = _xmlHelper.ReadStringAttribute("AssemblyName", reader, "");
      ControlTypeName = _xmlHelper.ReadStringAttribute("ControlTypeName", reader, "");
      // This class's attributes are read before the base, which mirrors the write order in
      // WriteProperties; the order is meant to stay fixed.
      base.Deserialize(reader);
    }

    /// <summary>
    /// Die Methode schreibt alle HostedUserControlDescription Inhalte ins XML-Format.
    /// </summary>
    /// <param name="xmlWriter"></param>
    protected internal override void WriteProperties(XmlWriter xmlWriter) {
      base.WriteProperties(xmlWriter);
      // These are written after the base attributes and before the child lists, so attributes come
      // before child elements.
      _xmlHelper.WriteAttribute("AssemblyName", xmlWriter, AssemblyName);
      _xmlHelper.WriteAttribute("ControlTypeName", xmlWriter, ControlTypeName);
      base.WriteChildListProperties(xmlWriter);
    }
    #endregion // Internal Member Functions
    /// <summary>
    /// Die Methode gibt den für diese Klasse kennzeichnende Element Namen zurück.
    /// </summary>
    /// <returns></returns>
    protected internal override string GetXmlElement() {
      return "HostedUserControlDescription";
    }
    #endregion
  }
}
