namespace Callalor.DDP.DesktopObjects.HostedControls {
  using System.Windows.Forms;
  using Microsoft.Win32;
  using DDP = Callalor.DDP.DesktopObjects;

  /// <summary>
  /// Die Klasse HostedControlDescription ist eine Basisklasse einer Vielzahl von Controls, die in einen Desktop
  /// angezeigt bzw. genutzt werden können.
  /// Abgeleitete Klassen beschreiben:
  /// <list type="bullet">
  /// <item>.NET-Control als UserControl</item>
  /// <item>COM-Control - siehe ProgID</item>
  /// <item>Ziel per URI</item>
  /// </list>
  /// Die Controls werden an verschiedenen Stellen verwendet, z.B. in der Klasse: 
  /// <para>Callalor.DDP.DesktopObjects.Actions</para> 
  /// </summary>
  public class HostedControlDescription : DesktopObject {

    #region CONSTRUCTORs

    /// <summary>
    /// Initialisiert durch die Ableitung eine Beschreibung eines Controls.
    /// </summary>
    protected internal HostedControlDescription() : base() {
    }
    #endregion CONSTRUCTORS
    #region Virtual Methods

    /// <summary>
    /// Virtuelle Methode; die Basisimplementierung gibt null zurück.
    /// </summary>
    /// <returns>Control</returns>
    public virtual System.Windows.Forms.Control CreateControl() {
      // Subclasses that don't override this give null, so callers must handle a missing control.
      return null;
    }
    #endregion 
  }
}
