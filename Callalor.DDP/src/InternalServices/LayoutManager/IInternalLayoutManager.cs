using Callalor.DDP.CoreServices;
using System;

namespace Callalor.DDP.InternalServices.LayoutManager
{
  /// <summary>
  /// Each field starts as Unset and reports separately how tool windows, document windows and bars
  /// were restored.
  /// </summary>
  public class RestoreLayoutResult
  {
    public RestoreLayoutState ToolWindowState = RestoreLayoutState.Unset;
    public RestoreLayoutState DocumentWindowState = RestoreLayoutState.Unset;
    public RestoreLayoutState BarState = RestoreLayoutState.Unset;
  }

  public enum RestoreLayoutState
  {
    Unset,                      //Wurde nicht angefasst.
    LastLayoutFileLoaded,       //Datei(en) geladen.
    LastSuccessfulLayoutFileLoaded,     //Datei(en) geladen (letzte erfolgreiche).
    DefaultLayoutFileLoaded,    //Datei(en) geladen (jeweils default).
    DefaultSet,                 //Windows Default gesetzt; keine Datei vorhanden.
    /// <summary>
    /// Files exist but could not be loaded, unlike DefaultSet where no file exists.
    /// </summary>
    Error,                      //Datei(en) vorhanden aber nicht ladbar.
    // The names the engineering desktop's layout manager uses.
    Success = LastLayoutFileLoaded,
    LastSuccessful = LastSuccessfulLayoutFileLoaded,
    Default = DefaultLayoutFileLoaded,
    Reset = DefaultSet,
    Failure = Error,
    // The names the perspective manager checks after restoring a perspective's layout: files
    // there but not loadable, no files (defaults set), or a tool window of the layout missing.
    Invalid = Error,
    Empty = DefaultSet,
    LostToolWindow = Error + 1
  }


  public interface IInternalLayoutManager
  {
    void NewActivePerspective(string perspectiveGuid);
    void ActivatePerspectiveStarting(string perspectiveGuid, bool layoutAvailable);
    void ActivatePerspectiveFinished();
    /// <summary>
    /// Fills the per-part states in result; result is passed by ref so the caller sees them.
    /// </summary>
    Boolean RestorePerspectiveLayout(string guid, ref RestoreLayoutResult result);
    void RemovePerspectiveLastLayout(string perspectiveGuid);
  }
}
