/*
 * Watches an existing native window by taking over its message handle and turns two of its
 * messages into .NET events: message 3 raises WindowMoved and message 5 raises WindowResized.
 * Subscribers are kept in private delegate fields behind explicit event accessors, and they are
 * called only after the window's default processing has run.
 */
using System;
using System.Windows.Forms;

namespace Callalor.DDP.EngineeringDesktop
{
    public class ENGWindowObserver : NativeWindow
    {
        private EventHandler windowMoved;
        private EventHandler windowResized;

        public event EventHandler WindowMoved
        {
            add
            {
                this.windowMoved += value;
            }
            remove
            {
                this.windowMoved -= value;
            }
        }

        public event EventHandler WindowResized
        {
            add
            {
                this.windowResized += value;
            }
            remove
            {
                this.windowResized -= value;
            }
        }

        public ENGWindowObserver(IntPtr hWnd)
        {
            // A new NativeWindow starts with a zero Handle, so passing a zero hWnd leaves the
            // observer unattached and it receives no messages.
            if (hWnd != base.Handle)
            {
                base.AssignHandle(hWnd);
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            switch (m.Msg)
            {
                case 3:
                    if (this.windowMoved != null)
                    {
                        this.windowMoved(this, EventArgs.Empty);
                    }
                    break;

                case 5:
                    if (this.windowResized != null)
                    {
                        this.windowResized(this, EventArgs.Empty);
                    }
                    break;
            }
        }
    }
}
