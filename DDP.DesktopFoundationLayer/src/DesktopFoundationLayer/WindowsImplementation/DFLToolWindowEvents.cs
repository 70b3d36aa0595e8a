/*
 * Holds the tool window manager's events. They are raised through the On* methods and through the
 * explicit IToolWindowManagerEvents methods, which just forward to them. All raising goes through
 * Raise, which drops the call while SuppressEvents is set. Suppressed events are neither kept nor
 * replayed later.
 */
using Callalor.DDP.DesktopServices.ToolWindowManager;

namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
    /// <summary>
    /// The events of the tool window manager. While <see cref="SuppressEvents"/> is set (for
    /// example while a desktop application is loaded) none is raised.
    /// </summary>
    public class DFLToolWindowEvents : ToolWindowManagerEvents, IToolWindowManagerEvents
    {
        private bool _suppressEvents;

        /// <summary>
        /// Gets or sets whether the events are held back.
        /// </summary>
        public bool SuppressEvents
        {
            get { return _suppressEvents; }
            set { _suppressEvents = value; }
        }

        public override event ToolWindowManagerEventHandler ToolWindowActivated;

        public override event ToolWindowManagerEventHandler ToolWindowHidden;

        public override event ToolWindowManagerEventHandler ToolWindowStateChanged;

        public override event ToolWindowManagerEventHandler ToolWindowClosedFromMDITabstrip;

        public override event ToolWindowManagerEventHandler ActiveToolWindowChanged;

        public void OnToolWindowActivated(object sender, ToolWindowManagerEventArgs args)
        {
            Raise(ToolWindowActivated, sender, args);
        }

        public void OnToolWindowHidden(object sender, ToolWindowManagerEventArgs args)
        {
            Raise(ToolWindowHidden, sender, args);
        }

        public void OnToolWindowStateChanged(object sender, ToolWindowManagerEventArgs args)
        {
            Raise(ToolWindowStateChanged, sender, args);
        }

        public void OnToolWindowClosedFromMDITabstrip(object sender, ToolWindowManagerEventArgs args)
        {
            Raise(ToolWindowClosedFromMDITabstrip, sender, args);
        }

        public void OnActiveToolWindowChanged(object sender, ToolWindowManagerEventArgs args)
        {
            Raise(ActiveToolWindowChanged, sender, args);
        }

        /// <summary>
        /// The interface methods let this object receive tool window changes as an
        /// IToolWindowManagerEvents. ToolWindowClosedFromMDITabstrip has no interface counterpart
        /// and is raised only through OnToolWindowClosedFromMDITabstrip.
        /// </summary>
        void IToolWindowManagerEvents.ToolWindowActivated(object sender, ToolWindowManagerEventArgs args)
        {
            OnToolWindowActivated(sender, args);
        }

        void IToolWindowManagerEvents.ToolWindowHidden(object sender, ToolWindowManagerEventArgs args)
        {
            OnToolWindowHidden(sender, args);
        }

        void IToolWindowManagerEvents.ToolWindowStateChanged(object sender, ToolWindowManagerEventArgs args)
        {
            OnToolWindowStateChanged(sender, args);
        }

        void IToolWindowManagerEvents.ActiveToolWindowChanged(object sender, ToolWindowManagerEventArgs args)
        {
            OnActiveToolWindowChanged(sender, args);
        }

        private void Raise(ToolWindowManagerEventHandler handler, object sender, ToolWindowManagerEventArgs args)
        {
            // The delegate is read once when passed in, so an unsubscribe during the call cannot
            // turn it into null here.
            if (!_suppressEvents && handler != null)
            {
                handler(sender, args);
            }
        }
    }
}
