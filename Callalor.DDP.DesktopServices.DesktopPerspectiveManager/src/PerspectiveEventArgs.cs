using System;

namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager
{
    /// <summary>
    /// Event Arguments for Perspectives that post events on Registering and UnRegistering Events
    /// </summary>
    public class PerspectiveEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly and set once in the constructor, so handlers of the same event all read the
        /// same GUID; no null or format check is made here.
        /// </summary>
        private readonly string _guid;
        /// <summary>
        /// Creates a Perspective Event Args Object given a GUID for the Perspective
        /// </summary>
        /// <param name="guid">The Unique ID given to a perspective which can never be a duplicate of another ID</param>
        public PerspectiveEventArgs(string guid)
    	{
    		_guid = guid;
    	}

        /// <summary>
        /// A read only guid Refrance
        /// </summary>
    	public string Guid
    	{
    		get { return _guid; }
    	}
    }
}
