/*
 * Declares tool window control: activating, hiding, docking against a target with a style and
 * preferred size, attaching one tool window to another, and undocking, plus reading the list, the
 * active window and the auto-hide show interval.
 */
using System.Windows.Forms;
using System.Drawing;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Windows;
namespace Callalor.DDP.DesktopServices.ToolWindowManager
{
    public interface IToolWindowManager
	{
        uint AutoHideShowInterval { get; set; }

        void Activate(ToolWindow toolWindow);

        void Hide(ToolWindow toolWindow);

        void Dock(ToolWindow window, ToolWindowDockTargetType type, WindowDockStyle dockStyle, DesktopObject target, Size preferredSize);

        void Attach(ToolWindow toolWindowToAttach, ToolWindow toolWindowToAttachTo);

        void Undock(ToolWindow toolWindow);

        ToolWindowManagerEvents Events{get;}

        IToolWindowList ToolWindows { get; }
        ToolWindow ActiveToolWindow { get; }
	}
}
