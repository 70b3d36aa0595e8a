/*
 * Carries a previous and a new integer handle as event data, fixed once by the constructor and
 * exposed only through read-only properties.
 */
using System;

namespace Callalor.DDP.EngineeringDesktop
{
    public class ENGControlHostWndHandleChangedEventArgs : System.EventArgs
    {
        private readonly int _lastHandle;
        private readonly int _newHandle;

        public int LastHandle => _lastHandle;

        public int NewHandle => _newHandle;

        /// <summary>
        /// Both values are stored as given, without checks, so zero, negative or equal values pass
        /// through unchanged.
        /// </summary>
        public ENGControlHostWndHandleChangedEventArgs(int lastHandle, int newHandle)
        {
            _lastHandle = lastHandle;
            _newHandle = newHandle;
        }
    }
}
