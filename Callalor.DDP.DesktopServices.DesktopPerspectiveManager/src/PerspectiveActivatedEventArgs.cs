using System;

namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager
{
    /// <summary>
    /// Event Arguments for Activation Of Persepectives Events
    /// </summary>
    public class PerspectiveActivatedEventArgs : EventArgs
    {
        /// <summary>
        /// Both GUIDs are fixed at construction so every handler sees the same pair; only the
        /// cancel flag can change while the event is raised.
        /// </summary>
        private readonly string _activePerspectiveGuid;
        private readonly string _newActivePerspectiveGuid;
        /// <summary>
        /// Starts false, so activation proceeds unless some handler sets it; the last value written
        /// by any handler is the one the raiser will see.
        /// </summary>
        private bool _cancelActivation;
        /// <summary>
        /// Creates a Perspective Activation Event Args Object given a GUID for the Active Perspective as well as the new Active Perspective
        /// </summary>
        /// <param name="activePerspectiveGuid">A GUID that represents the currently Active Perspective</param>
        /// <param name="newPerspectiveGuid">A GUID that represents the new Perspective that will become the active perspective.</param>
        public PerspectiveActivatedEventArgs(string activePerspectiveGuid, string newPerspectiveGuid)
    	{
    		_activePerspectiveGuid = activePerspectiveGuid;
            _newActivePerspectiveGuid = newPerspectiveGuid;
    	}

        /// <summary>
        /// A read only guid for the Currently Active Perspecitve
        /// </summary>
    	public string ActivePerspectiveGuid
    	{
    		get { return _activePerspectiveGuid; }
    	}

        /// <summary>
        /// A read only guid for the new perspective to be activated.
        /// </summary>
        public string NewPerspectiveGuid
    	{
    		get { return _newActivePerspectiveGuid; }
    	}

        /// <summary>
        /// Boolean Variable that will determine if the Switching from Active Perspective to the New Perspective should Cancel.
        /// </summary>
        public bool CancelActivation
    	{
    		get { return _cancelActivation; }
    		// Any subscriber may set this, and a later subscriber can set it back to false.
    		set { _cancelActivation = value; }
    	}
    }
}
