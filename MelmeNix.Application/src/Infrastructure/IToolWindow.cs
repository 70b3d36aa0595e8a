using ActiproSoftware.Windows.Controls.Docking;
using MelmeNix.Application.Services.Exceptions;
using System.Windows;
namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Tool window interface
    /// </summary>
    public interface IToolWindow
    {
        /// <summary>
        /// A docking tool window on top of the Actipro docking types.
        /// </summary>
        string WindowName { get; }

        /// <summary>
        /// getting the windows object from the window manger
        /// </summary>
        object WindowContent { get; }

        /// <summary>
        /// Gets or sets the Type of the window
        /// </summary>
        ToolWindowType ToolWindowType { get; set; }

        /// <summary>
        /// Gets the window type (e.g. DockingWindow, DocumentWindow, MdiChild, ToolStripContentPanelDock, UndockRestricted)
        /// </summary>
        WindowTypeEnum WindowType { get; }

        /// <summary>
        /// Gets the tool Window scope
        /// </summary>
        /// <remarks>Scope is used for KeyBinding commands e.g. F3</remarks>
        FrameworkElement Scope { get; }

        /// <summary>
        /// Tells whether the window is open.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// The final auto-hide capability of the window.
        /// </summary>
        bool CanAutoHideResolved { get; }

        DockingWindowState State { get; }

        DockingWindow DockingWindow { get; set; }

        ToolWindow ToolWindow { get; set; }

        double Height { get; }

        double Width { get; }

        /// <summary>
        /// Attaches the Actipro window and its type. The other members expect it to have run first.
        /// </summary>
        void SetWindowSource(DockingWindow toolWindow, ToolWindowType toolWindowType);

        void Activate();

        void Close();

        void AutoHide();

        void Dock();

        /// <summary>
        /// Size changes are in pixels. Check them with the CanIncrease and CanDecrease methods
        /// first.
        /// </summary>
        void IncreaseWidth(double increasePixels);

        void DecreaseWidth(double decreasePixels);

        void IncreaseHeight(double increasePixels);

        void DecreaseHeight(double decreasePixels);

        bool CanIncreaseWidth();

        bool CanDecreaseWidth();

        bool CanIncreaseHeight();

        bool CanDecreaseHeight();

        /// <summary>
        /// Moves the window to the given position among its siblings.
        /// </summary>
        void MoveToIndex(int index);
    }
}
