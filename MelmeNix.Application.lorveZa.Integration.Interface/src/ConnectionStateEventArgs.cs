using System;

namespace MelmeNix.Application.lorveZa.Integration.Interface
{
    /// <summary>
    /// Tells whether a connection to the store, or a test of one, succeeded.
    /// </summary>
    public class ConnectionStateEventArgs : EventArgs
    {
        public ConnectionStateEventArgs(bool connectionSuccessed)
        {
            ConnectionSuccessed = connectionSuccessed;
        }

        public bool ConnectionSuccessed { get; private set; }
    }
}
