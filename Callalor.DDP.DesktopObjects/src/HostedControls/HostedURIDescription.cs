namespace Callalor.DDP.DesktopObjects.HostedControls {
  using System;
  using System.Windows.Forms;
  using System.Xml;
  using Microsoft.Win32;
  using XmlHelper;

  /// <summary>
  /// Die Klasse HostedURIDescription ist eine besondere Ableitung von einer HostedControlDescription, die
  /// ein Ziel per URI beschreibt.
  /// </summary>
  public class HostedURIDescription : Callalor.DDP.DesktopObjects.HostedControls.HostedControlDescription 
  {
    #region Event Handler
    /// <summary>
    /// Tritt ein, wenn sich URI ändert.
    /// </summary>
    public event System.EventHandler UriChanged;
    #region Data Member

    /// <summary>
    /// Null until set; WriteProperties depends on HasPropertiesToWrite to skip the null case.
    /// </summary>
    protected Uri uri = null;
    #endregion
    #endregion 

    #region CONSTRUCTORS

    /// <summary>
    /// Initalisiert ein <para>HostedURIDescription</para> - Objekt.
    /// </summary>
    protected internal HostedURIDescription() : base() {
    }
    #endregion
    #region Properties
    public System.Uri URI {
      get { return uri; }
      set {
        uri = value;
        OnUriChanged();
        NotifyParent(this);
      }
    }
    /// <summary>
    /// Raises UriChanged directly and skips the virtual OnUriChanged.
    /// </summary>
    protected System.Uri SetURI {
      set {
        uri = value;
        if(this.UriChanged != null) {
          this.UriChanged(this, System.EventArgs.Empty);
        }
        NotifyParent(this);
      }
    }
    #endregion

    // virtual event handlers
    #region EVENT_HANDLERS

    /// <summary>
    /// Löst das Ereignis vom Typ UriChanged aus.
    /// </summary>
    protected virtual void OnUriChanged() {
      if(this.UriChanged != null) {
        this.UriChanged(this, System.EventArgs.Empty);
      }
    }
    #endregion


    // internal functions
    #region Internal Methods

    /// <summary>
    /// Die Methode kopiert alle Inhalte der Memberdata auf das übergebnen 
    /// Zielobjekt. Vor der Kopie wird ein Typecast vorgenommen. Alle Werte werden 
    /// einem typengebundenen Memberdata-Objekt zugeordnet. 
    /// </summary>
    /// <param name="destination">Objekt der Klasse HostedURIDescription</param>
    protected internal override void CopyTo(DesktopObject destination) {
      // A hard cast; the Uri object is shared between source and destination, not cloned.
      HostedURIDescription hostedURIDescription = (HostedURIDescription) destination;
      hostedURIDescription.uri = uri;
      base.CopyTo(destination);
    }

    // HINT: SERIALIZATION ORDER SHOULD NOT BE CHANGED. DO NOT USE REORDERING TOOL
    /// <summary>
    /// Die Methode liest die HostedURIDescription Inhalte aus dem XML-Format.
    /// </summary>
    protected internal override void Deserialize(XmlReader reader) {
      // A missing attribute gives null, and the URI setter still raises UriChanged.
      URI = _xmlHelper.ReadUriAttribute("URI", reader, null);
      base.Deserialize(reader);
    }

    /// <summary>
    /// Die virtuelle Methode schreibt alle HostedURIDescription Inhalte ins XML-Format
    /// </summary>
    /// <param name="xmlWriter"></param>
    protected internal override void WriteProperties(XmlWriter xmlWriter) {
      // URI.ToString() throws if URI is null, so this must only run when HasPropertiesToWrite
      // returned true.
      base.WriteProperties(xmlWriter);
      // write uri
      _xmlHelper.WriteAttribute("URI", xmlWriter, URI.ToString());

      base.WriteChildListProperties(xmlWriter);
    }

    /// <summary>
    /// Überschriebene Methode aus der Basisklasse mit der Abfrage auf das member data URI. Die Methode überprüft, ob 
    /// ein Uniform Ressource Identifier (URI) gesetzt ist.
    /// </summary>
    /// <returns></returns>
    protected internal override bool HasPropertiesToWrite() {
      // check if uri is null
      return URI != null;
    }
    /// <summary>
    /// Die Methode gibt den Element-Namen des Objektes der Klasse HostedURIDescription zurück.
    /// </summary>
    /// <returns>String mit Element Namen "HostedURIDescription"</returns>
    protected internal override string GetXmlElement() {
      return "HostedURIDescription";
    }
    #endregion
  }
}
