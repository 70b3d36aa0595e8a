namespace Callalor.DDP.DesktopObjects.Actions {
  using System;
  using System.Windows.Forms;
  using Microsoft.Win32;
  using Callalor.DDP.DesktopObjects;
  using Callalor.DDP.DesktopObjects.Events;

  using Events;
  using HostedControls;
  using FoundationObjects;

  /// <summary>
  /// Diese Klasse ist eine Ableitung der Klasse Action und stellt eine Aktion zum Einbinden eines User-Controls,
  /// COM-Controls oder ActiveX-Controls dar.
  /// Mit der Eigenschaft ControlDescription wird eine Referenz auf eine HostedControlDescription gesetzt. Somit ist
  /// für diese Aktion das einzubindende Control bekannt.
  /// </summary>
  public class HostControlAction : Callalor.DDP.DesktopObjects.Actions.Action {
    // events
    #region Events

    public event Callalor.DDP.DesktopObjects.Events.HostControlActionEventHandler ControlVisible;

    public event Callalor.DDP.DesktopObjects.Events.HostControlActionEventHandler ControlCreated;

    public event Callalor.DDP.DesktopObjects.Events.HostControlActionEventHandler ControlDestroyed;
    #endregion


    // data members
    #region Internal Data

    protected Control hostedControl = null;

    protected Callalor.DDP.DesktopObjects.HostedControls.HostedControlDescriptionReference hostedControlDescription;
    #endregion

    // constructors
    #region Constructors

    /// <summary>
    /// Protected internal Constructor. Für Aufrufe durch die Klasse Callalor.DDP.DesktopObjects.ObjectFactory.
    /// Erzeugt die Referenz auf die Control-Beschreibung.
    /// </summary>
    protected internal HostControlAction() {
      // Every instance gets its own reference object, so ControlDescription is never null after
      // construction, though its Reference can still be null.
      hostedControlDescription = new Callalor.DDP.DesktopObjects.HostedControls.HostedControlDescriptionReference(this, "ControlDescription");
    }
    #endregion

    // DesktopObject members

    /// <summary>
    /// Einstellen und Auslesen der Referenz auf eine Control-Beschreibung
    /// </summary>
    public Callalor.DDP.DesktopObjects.HostedControls.HostedControlDescriptionReference ControlDescription {
      get {
        return hostedControlDescription;
      }
    }

    /// <summary>
    /// Schließt die Aktion. Die Basisimplementierung ist leer.
    /// </summary>
    public virtual void Close() {
    }
    #region EVENT_HANDLERS

    /// <summary>
    /// Löst das Ereignis vom Typ ControlVisible aus.
    /// </summary>
    protected void OnControlVisible() {
      // The null check keeps raising with no subscribers from throwing; the args carry
      // hostedControl, which may still be null.
      if(ControlVisible != null)
        ControlVisible(this, new Callalor.DDP.DesktopObjects.Events.HostControlActionEventArgs(hostedControl));
    }

    /// <summary>
    /// Löst das Ereignis vom Typ ControlCreated aus.
    /// </summary>
    protected void OnControlCreated() {
      if(ControlCreated != null)
        ControlCreated(this, new Callalor.DDP.DesktopObjects.Events.HostControlActionEventArgs(hostedControl));
    }
    /// <summary>
    /// Löst das Ereignis vom Typ ControlDestroyed aus.
    /// </summary>
    protected void OnControlDestroyed() {
      if(ControlDestroyed != null)
        ControlDestroyed(this, new Callalor.DDP.DesktopObjects.Events.HostControlActionEventArgs(hostedControl));
    }
    #endregion

    /// <summary>
    /// Die Methode gibt den XmlElementNamen zurück. Der Name deckt sich mit dem Klassennamen.
    /// </summary>
    /// <returns>String mit dem Element Namen</returns>
    protected internal override string GetXmlElement() {
      // Must match the element name the XML readers expect for this class.
      return "HostControlAction";
    }

    /// <summary>
    /// Kopiert das gehostete Control auf das Zielobjekt.
    /// </summary>
    /// <param name="destination">Objekt der Klasse HostControlAction</param> 
    protected internal override void CopyTo(DesktopObject destination) {
      // The "as" cast gives null for a destination of another type, and the next line would then
      // throw NullReferenceException.
      HostControlAction hostControlAction = destination as HostControlAction;
      // Only the control reference is shared, not copied, so both actions point to the same live
      // Control.
      hostControlAction.hostedControl = hostedControl;
      // The base copy runs after this class's field, so the base state is copied last.
      base.CopyTo(destination);
    }
  }
}
