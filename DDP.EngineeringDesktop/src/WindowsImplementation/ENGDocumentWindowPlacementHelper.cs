using System.Drawing;
using System.Windows.Forms;
using Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation;
using Callalor.DDP.EngineeringDesktop.FrameWindow;

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    /// <summary>
    /// Keeps the MDI size, position and window state of one document window so they can be written
    /// to the layout info and restored when the window is recreated.
    /// </summary>
    internal class ENGDocumentWindowPlacementHelper : ENGWindowPlacementHelper
    {
        #region private fields
        private readonly ENGWindowCreator _owner;
        private bool _isInitialized;
        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal ENGDocumentWindowPlacementHelper(ENGWindowCreator owner, ENGFrameWindow ddpMainWindow)
            : base(ddpMainWindow)
        {
            _owner = owner;
        }

        #endregion

        #region public methods
        /// <summary>
        /// Initialize the placement helper, setting the window property and
        /// loading the window layout from the layout manager if the layout info is available
        /// </summary>
        internal void Initialize(Size applicationSize, Point applicationLocation)
        {
            // Every public entry point reads the window through the owner each time instead of
            // caching it, because the owner may not have created it yet or may have dropped it.
            ENGDocumentWindowControlHost sizeableWindow = _owner.DocumentWindow;

            // Hmm not sure why this happens... but this method is sometimes called
            // before the DocumentWindow is initialized in the ENGWindowCreator
            if (sizeableWindow == null)
                return;

            // The finally block marks the helper initialized even when a step throws, so SetSize
            // is no longer blocked after a failed start-up.
            try
            {
                ENGDocumentWindowLayoutInfo layoutInfo =
                    _layoutManager.GetLayoutInfo(_owner.Key) as ENGDocumentWindowLayoutInfo;
                bool mdiSizeValid = false;
                if (layoutInfo != null)
                {
                    // A stored size counts only when it is non-empty and the window asks for the
                    // stored MDI layout; otherwise position and size fall back to the caller's
                    // values.
                    if (!layoutInfo.MdiSize.IsEmpty && _owner.Window.UseStoredMDILayoutForCreate)
                        mdiSizeValid = true;
                }

                // attempt to work around a weird bug in the bar code
                if (applicationSize != Size.Empty && layoutInfo == null)
                {
                    // A caller-supplied size wins only when no layout is stored; with stored info
                    // the stored or computed target size is used instead.
                    _savedMDISize = applicationSize;
                }
                else
                {
                    _savedMDISize = (mdiSizeValid) ? layoutInfo.MdiSize : GetMDITargetSize(_owner, sizeableWindow);
                }
                // Location follows the same rule as size: stored position when the stored size is
                // valid, otherwise the application location, which may be Point.Empty.
                _savedMDILocation = (mdiSizeValid) ? layoutInfo.MdiPos : applicationLocation;
                _lastMDIWindowState = FormWindowState.Normal;
                // A fresh window starts minimized only when the configuration default is Minimized
                // and the frame is still starting up; later windows open Normal even with that
                // default.
                if (layoutInfo == null && _windowManager.ParentFrameWindow.ConfigurationFileLoader.DefaultMDIWindowState == FormWindowState.Minimized && _windowManager.ParentFrameWindow.IsInStartUpSequence)
                    _lastMDIWindowState = FormWindowState.Minimized;
                else
                    _lastMDIWindowState = (layoutInfo == null) ? FormWindowState.Normal : layoutInfo.MdiState;
                // Placement is applied only to a Normal window in classic MDI; tabbed MDI manages
                // child bounds itself and a maximized or minimized window would ignore them.
                if (sizeableWindow.WindowState == FormWindowState.Normal && _windowManager.IsTabbedMDI == false)
                    SetWindowMDIPlacement();
            }
            finally
            {
                _isInitialized = true;
            }
        }

        /// <summary>
        /// Reload layouting information from the layout manager
        /// </summary>
        internal void ReloadLayoutInfo()
        {
            ENGDocumentWindowControlHost sizeableWindow = _owner.DocumentWindow;

            // Hmm not sure why this happens... but this method is sometimes called
            // before the DocumentWindow is initialized in the ENGWindowCreator
            if (sizeableWindow == null)
                return;
            ENGDocumentWindowLayoutInfo layoutInfo = _layoutManager.GetLayoutInfo(_owner.Key) as ENGDocumentWindowLayoutInfo;
            if (layoutInfo != null)
            {
                // An empty stored size means no usable layout, so the current values are kept
                // rather than overwritten with zeros.
                if (!layoutInfo.MdiSize.IsEmpty)
                {
                    _savedMDISize = layoutInfo.MdiSize;
                    _savedMDILocation = layoutInfo.MdiPos;

                    // Protect the setting of the LastMDIWindowState if
                    // the window is maximized; this causes problems if the window is
                    // closed while in Maximized mode.
                    if (_lastMDIWindowState != FormWindowState.Maximized)
                        _lastMDIWindowState = layoutInfo.MdiState;
                }
            }
        }

        /// <summary>
        /// Get the Placement info (for storing)
        /// </summary>
        internal void GetPlacement(ref ENGDocumentWindowLayoutInfo li)
        {
            // A Maximized state is never written, so a window closed while maximized keeps the
            // last non-maximized state in the stored layout.
            if (li != null)
            {
                li.MdiSize = _savedMDISize;
                li.MdiPos = _savedMDILocation;
                if (_lastMDIWindowState != FormWindowState.Maximized)
                    li.MdiState = _lastMDIWindowState;
            }
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Unlike GetPlacement, this copies the state unconditionally, including Maximized.
        /// </summary>
        protected override void UpdateLayoutData()
        {
            ENGDocumentWindowLayoutInfo li = _layoutManager.GetLayoutInfo(_owner.Key) as ENGDocumentWindowLayoutInfo;
            if (li != null)
            {
                li.MdiSize = _savedMDISize;
                li.MdiPos = _savedMDILocation;
                li.MdiState = _lastMDIWindowState;
            }
        }
        #endregion

        #region internal methods

        /// <summary>
        /// Sets the size of the form's client area.
        /// </summary>
        internal void SetSize(Size newSize, bool clientSize)
        {
            // Calls before Initialize are ignored, so an early resize cannot overwrite the size
            // that Initialize reads from the layout.
            if (!_isInitialized)
                return;

            ENGDocumentWindowControlHost sizeableWindow = _owner.DocumentWindow;

            // If the control has already been disposed, this is a no-op
            if (sizeableWindow == null)
                return;

            // Raised around the size change so resize handlers in the base class can tell a
            // programmatic resize from a user one.
            _reEnteringOnResize = true;
            _savedMDISize = newSize;

            // Size value is the actual window client area size, so compute the window outside size adding
            // the border, menu, etc.
            if (clientSize)
                _savedMDISize = new Size(newSize.Width + 2 * SystemInformation.FrameBorderSize.Width,
                                            newSize.Height + 2 * SystemInformation.FrameBorderSize.Height +
                                            SystemInformation.CaptionHeight);
            // The saved size is always updated, but the live window is resized only when it is a
            // Normal MDI child; in other states the new size applies on restore.
            if (sizeableWindow.WindowState == FormWindowState.Normal && sizeableWindow.IsMdiChild == true)
            {
                Size targetWindowSize = _savedMDISize;
                sizeableWindow.Width = targetWindowSize.Width;
                sizeableWindow.Height = targetWindowSize.Height;
            }
            // This is not in a finally block, so an exception while setting Width or Height leaves
            // the flag set.
            _reEnteringOnResize = false;
        }

        /// <summary>
        /// Helper method for the windowCreator to get the size of the document window.
        /// </summary>
        internal static Size InternalGetSizeHelper(ENGDocumentWindowCreator windowCreator)
        {
            // Returns Size.Empty when the document window does not exist yet.
            Size windowSize = Size.Empty;

            if(windowCreator.DocumentWindow != null)
            {
                int width = windowCreator.DocumentWindow.Width;
                int height = windowCreator.DocumentWindow.Height;
                windowSize = new Size(width, height);
            }
            return windowSize;
        }

        /// <summary>
        /// Helper method for the windowCreators InternalSetLocation method.
        /// </summary>
        internal void InternalSetLocationHelper(Point location)
        {
            ENGDocumentWindowControlHost sizeableWindow = _owner.DocumentWindow;
            if (sizeableWindow != null)
            {
                // Moving a maximized, minimized or tabbed window would have no visible effect, so
                // the request is dropped and the saved location is left unchanged.
                if (sizeableWindow.WindowState == FormWindowState.Maximized ||
                    sizeableWindow.WindowState == FormWindowState.Minimized ||
                    _windowManager.IsTabbedMDI)
                    return;
                sizeableWindow.Left = location.X;
                sizeableWindow.Top = location.Y;
            }
        }

        /// <summary>
        /// Helper method for the windowCreatorns InternalGetClientSize method.
        /// </summary>
        internal Size InternalGetClientSizeHelper()
        {
            Size clientSize = Size.Empty;

            ENGDocumentWindowControlHost window = _owner.DocumentWindow;
            if (window != null)
            {
                // The client size comes from the creator's form rather than the host, so this
                // needs the owner to be an ENGDocumentWindowCreator; any other owner fails the
                // cast.
                Form wnd = ((ENGDocumentWindowCreator)_owner).WindowForm;
                if (wnd != null)
                    clientSize = wnd.ClientSize;
            }
            return clientSize;
        }

        /// <summary>
        /// Helper method for the windowCreators InternelSetClientSize method.
        /// </summary>
        internal void InsternalSetClientSizeHelper(Size size, ENGDocumentWindowControlHost controlHost)
        {
            ENGDocumentWindowControlHost window = _owner.DocumentWindow;
            if (window != null)
            {
                // The requested size is stored on the given host first, then applied as a client
                // size, which adds frame and caption to get the outer size.
                controlHost.PreferredCHSize = size;
                SetSize(size, true);
            }
        }

        /// <summary>
        /// Helper method for the windowCreators InternalGetLocation method.
        /// </summary>
        internal Point InternalGetLocationHelper()
        {
            // Returns Point.Empty when the document window does not exist yet.
            Point point = Point.Empty;
            ENGDocumentWindowControlHost sizeableWindow = _owner.DocumentWindow;

            if(sizeableWindow != null)
            {
                int x = sizeableWindow.Left;
                int y = sizeableWindow.Top;
                point = new Point(x, y);
            }
            return point;
        }
        #endregion
        
        #region protected properties
        protected override Form MDIForm
        {
            get
            {
                // The base class takes the form to track from here; it is null until the owner has
                // a document window.
                return (_owner == null) ? null : _owner.DocumentWindow;
            }
        }
        #endregion

    }
}
