using System;

namespace Callalor.DDP.DesktopObjects.Actions
{
  /// <summary>
  /// Event data for the expand state change of an expandable action list.
  /// </summary>
  public class ExpandChangeEventArgs : EventArgs
  {
    #region protected member variables

    /// <summary>
    /// Defaults to false when the parameterless constructor is used.
    /// </summary>
    protected bool expandState;

    #endregion // protected member variables

    #region constructors

    public ExpandChangeEventArgs()
    {
    }

    /// <summary>
    /// Carries the state the list is about to take or has taken, depending on which event it is
    /// passed to.
    /// </summary>
    public ExpandChangeEventArgs(bool myexpandState)
    {
      expandState = myexpandState;
    }

    #endregion // constructors

    #region properties

    /// <summary>
    /// Expand state.
    /// </summary>
    public bool ExpandState
    {
      get
      {
        return expandState;
      }
      set
      {
        expandState = value;
      }
    }

    #endregion // properties
  }
}
