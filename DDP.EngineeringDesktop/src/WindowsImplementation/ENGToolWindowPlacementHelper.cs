/*
 * Reads and writes the size and location of one tool window through its owning creator, whether
 * the window is docked, floating or shown as a document window. Before size or location is read,
 * the floating form's current bounds are copied into the control host, so that floating values
 * match the screen. Tool windows shown as document windows are skipped in tabbed MDI once the
 * frame's start-up sequence is over. The saved MDI size, position and state from the base helper
 * are moved both ways between this helper and the tool window's layout info, which is looked up by
 * the owner's key.
 */
using System.Drawing;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools;

using Callalor.DDP.CoreServices;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopFoundationLayer.FocusHook;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation;

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    internal class ENGToolWindowPlacementHelper : ENGWindowPlacementHelper
    {
        /// <summary>
        /// Creator whose ToolWindow host and Key are read by every method; only ReloadLayoutInfo
        /// checks it for null.
        /// </summary>
        private readonly ENGToolWindowCreator _owner;
        /// <summary> Creates a new instance of the ENGToolWindowPlacementHelper-class.</summary>
        /// <param name="toolWindowCreator">The tool window creator that owns this helper.</param>
        /// <param name="ddpMainWindow">The main frame window.</param>
        internal ENGToolWindowPlacementHelper(ENGToolWindowCreator toolWindowCreator, ENGFrameWindow ddpMainWindow)
            : base(ddpMainWindow)
        {
            _owner = toolWindowCreator;
        }

        /// <summary>
        /// Returns Size.Empty when the creator has no host yet; otherwise floating bounds are
        /// refreshed first, so a floating window reports its host size after that refresh.
        /// </summary>
        internal Size InternalGetSizeHelper()
        {
            Size size = Size.Empty;
            ENGToolWindowControlHost toolControlHost = _owner.ToolWindow;
            if (toolControlHost != null)
            {
                UpdateControlHostData();
                size = toolControlHost.Size;
            }
            return size;
        }

        /// <summary>
        /// isResizing is only ever cleared, on the tabbed-MDI document path, and left unchanged
        /// otherwise; document windows outside that case do nothing, because toolControlHost stays
        /// null.
        /// </summary>
        internal void InternalSetSizeHelper(Size size, ref bool isResizing)
        {
            ENGToolWindowControlHost toolControlHost = null;
            if (_owner.DisplayedAsDocumentWindow)
            {
                if (_windowManager.IsTabbedMDI && !_windowManager.ParentFrameWindow.IsInStartUpSequence)
                {
                    isResizing = false;
                    return;
                }
            }
            else
            {
                toolControlHost = _owner.ToolWindow;
            }
            // Only docking-enabled tool windows that are not shown as documents are sized, through
            // the docking manager.
            if (toolControlHost != null && !_owner.DisplayedAsDocumentWindow && _windowManager.DockingManager.ENGGetEnableDocking(_owner.ToolWindow))
            {
                if (_windowManager.DockingManager.ENGIsFloating(_owner.ToolWindow))
                {
                    // The requested size is for the control, so it is converted to the larger
                    // floating form size before being stored.
                    _owner.ToolWindow.FloatingSize = ENGToolWindowCreator.GetFloatingFormSizeFromControlSize(size);
                }
                else if (toolControlHost.DockStyle == DockingStyle.Left || toolControlHost.DockStyle == DockingStyle.Right)
                {
                    // Left and right docked panes span the frame's height, so only their width is
                    // stored as the dock size.
                    _owner.ToolWindow.DockSize = size.Width;
                }
                else if (toolControlHost.DockStyle == DockingStyle.Top || toolControlHost.DockStyle == DockingStyle.Bottom)
                {
                    // Top and bottom docked panes keep only their height as the dock size.
                    _owner.ToolWindow.DockSize = size.Height;
                }

                if (_windowManager.DockingManager.ENGGetEnableDocking(_owner.ToolWindow))
                {
                    // After the stored dock or floating size is updated, the docking manager is
                    // given the full size; a pane docked in some other style gets only this call.
                    _windowManager.DockingManager.ENGSetControlSize(_owner.ToolWindow, size);
                }
            }
        }

        /// <summary>
        /// Returns (0, 0) when there is no host; otherwise it gives the floating location for a
        /// floating window, or for a docked one the location of its enclosing DockHost when there
        /// is one.
        /// </summary>
        internal Point InternalGetLocationHelper()
        {
            Point point = new Point(0, 0);
            ENGToolWindowControlHost toolControlHost = _owner.ToolWindow;
            if (toolControlHost != null)
            {
                UpdateControlHostData();
                if (_windowManager.DockingManager.ENGGetEnableDocking(toolControlHost) && _windowManager.DockingManager.ENGIsFloating(toolControlHost))
                {
                    point = toolControlHost.FloatingLocation;
                }
                else
                {
                    point = toolControlHost.Location;
                    if (toolControlHost.Parent != null)
                    {
                        // A docked host sits inside a DockHost, whose location is the pane's
                        // position in the frame; the host's own location is relative to that
                        // parent.
                        DockHost dockHost = toolControlHost.Parent as DockHost;
                        if (dockHost != null)
                        {
                            point = dockHost.Location;
                        }
                    }
                }
            }
            return point;
        }

        /// <summary>
        /// Only floating windows are moved; docked windows ignore the location. In tabbed MDI after
        /// start-up, document-style windows return at once, as in InternalSetSizeHelper.
        /// </summary>
        internal void InternalSetLocationHelper(Point location)
        {
            if (_owner.DisplayedAsDocumentWindow && _windowManager.IsTabbedMDI && !_windowManager.ParentFrameWindow.IsInStartUpSequence)
            {
                return;
            }

            ENGToolWindowControlHost toolControlHost = _owner.ToolWindow;
            if (toolControlHost != null && _windowManager.DockingManager.ENGIsFloating(toolControlHost))
            {
                _owner.ToolWindow.FloatingLocation = location;
                // The floating form is the host's grandparent; the stored FloatingLocation is
                // updated even when that form is not found.
                FloatingForm floatingForm = toolControlHost.Parent.Parent as FloatingForm;
                if (floatingForm != null)
                {
                    floatingForm.Location = location;
                }
            }
        }

        /// <summary>
        /// Copies the floating form's location and size into the host's FloatingLocation and
        /// FloatingSize, so later reads see where the user dragged or resized it; docked or
        /// non-floating windows are left alone.
        /// </summary>
        internal void UpdateControlHostData()
        {
            ENGToolWindowControlHost toolControlHost = _owner.ToolWindow;
            if (toolControlHost != null && _windowManager.DockingManager.ENGGetEnableDocking(toolControlHost) && _windowManager.DockingManager.ENGIsFloating(toolControlHost))
            {
                if (toolControlHost.Parent != null)
                {
                    FloatingForm floatingForm = toolControlHost.Parent.Parent as FloatingForm;
                    if (floatingForm != null)
                    {
                        toolControlHost.FloatingLocation = floatingForm.Location;
                        toolControlHost.FloatingSize = floatingForm.Size;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the saved MDI bounds into this tool window's layout info, found by the owner's
        /// key; nothing happens if no ENGToolWindowLayoutInfo exists for that key.
        /// </summary>
        protected override void UpdateLayoutData()
        {
            ENGToolWindowLayoutInfo li = _layoutManager.GetLayoutInfo(_owner.Key) as ENGToolWindowLayoutInfo;
            if (li != null)
            {
                li.MdiSize = _savedMDISize;
                li.MdiPos = _savedMDILocation;
                // A maximized state is never written, so the layout keeps the last non-maximized
                // state it had.
                if (_lastMDIWindowState != FormWindowState.Maximized)
                {
                    li.MdiState = _lastMDIWindowState;
                }
            }
        }

        // Ueberlagern der virtuellen Methode
        internal override void SetWindowMDIPlacement()
        {
            // Does nothing until the frame has started window finalization, so calls made earlier,
            // such as from InitDocumentWindowStateInfo, only store data.
            if (!_windowManager.ParentFrameWindow.IsWindowFinalizationStarted)
            {
                return;
            }

            ENGToolWindowControlHost toolControlHost = _owner.ToolWindow;
            if (toolControlHost != null && toolControlHost.IsAsDocumentWindow)
            {
                UnregisterMDIEvents();

                // MDI child?
                Form mdiChildTool = toolControlHost.Parent as Form;
                // MDI events are unregistered for every document-style host, but they are
                // registered again, and base placement is run, only for a real MDI child Form
                // outside tabbed MDI.
                if (mdiChildTool != null && !_windowManager.IsTabbedMDI)
                {
                    // With no saved size yet, a target size is computed so the base placement has
                    // a size to apply.
                    if (_savedMDISize.IsEmpty)
                    {
                        _savedMDISize = GetMDITargetSize(_owner, toolControlHost);
                    }

                    // Events for MDI Children                        
                    RegisterMDIEvents(toolControlHost.Parent as Form);

                    // We have to call base now
                    base.SetWindowMDIPlacement();
                }
            }
        }

        /// <summary>
        /// Restores the saved MDI bounds and state from the stored layout info; an empty stored
        /// size keeps the size already saved here.
        /// </summary>
        internal void ReloadLayoutInfo()
        {
            if (_owner != null)
            {
                ENGToolWindowLayoutInfo li = _layoutManager.GetLayoutInfo(_owner.Key) as ENGToolWindowLayoutInfo;
                if (li != null)
                {
                    if (li.MdiSize != Size.Empty)
                        _savedMDISize = li.MdiSize;

                    _savedMDILocation = li.MdiPos;
                    _lastMDIWindowState = li.MdiState;
                }
            }
        }

        /// <summary>
        /// Same restore as ReloadLayoutInfo but from the given info, which must not be null,
        /// followed by a placement attempt that only acts once finalization has started.
        /// </summary>
        internal void InitDocumentWindowStateInfo(ENGToolWindowLayoutInfo li)
        {
            if (!li.MdiSize.IsEmpty)
            {
                _savedMDISize = li.MdiSize;
            }
            _savedMDILocation = li.MdiPos;
            _lastMDIWindowState = li.MdiState;

            // Sets the MDIChildrenMinSize
            SetWindowMDIPlacement();
        }

        /// <summary>
        /// Copies the saved MDI bounds into li only after frame finalization is done, leaving li
        /// unchanged before then; as in UpdateLayoutData, a maximized state is not written.
        /// </summary>
        internal void GetPlacement(ref ENGToolWindowLayoutInfo li)
        {
            if (li != null)
            {
                if (_windowManager.ParentFrameWindow.IsWindowFinalizationDone)
                {
                    li.MdiSize = _savedMDISize;
                    li.MdiPos = _savedMDILocation;
                    if (_lastMDIWindowState != FormWindowState.Maximized)
                    {
                        li.MdiState = _lastMDIWindowState;
                    }
                }
            }
        }
    }
}
