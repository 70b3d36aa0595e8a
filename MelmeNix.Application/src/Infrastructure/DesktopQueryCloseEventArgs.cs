/*
 * Carries a shutdown query. Reason is fixed at construction, while Close stays writable, so each
 * handler can change the decision that the sender reads back.
 */
using System;

namespace MelmeNix.Application.Infrastructure
{
    public class DesktopQueryCloseEventArgs : EventArgs
    {
        private readonly DesktopShutdownReasons _reason;

        public DesktopQueryCloseEventArgs(CloseDesktop close, DesktopShutdownReasons reason)
        {
            Close = close;
            _reason = reason;
        }

        public CloseDesktop Close { get; set; }

        public DesktopShutdownReasons Reason
        {
            get { return _reason; }
        }
    }
}
