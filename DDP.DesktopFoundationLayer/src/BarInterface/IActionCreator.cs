using System.Drawing;
using Callalor.DDP.DesktopObjects;

namespace Callalor.DDP.BarInterface
{
    /// <summary>
    /// Creates the bars, menus and items of the actions in the structured layer.
    /// </summary>
    public interface IActionCreator
    {
        /// <summary>
        /// Creates the bar items, at once or delayed.
        /// </summary>
        void Create(bool delayed, GUICreatorFlags behavior);

        /// <summary>
        /// Shows a context menu at the given position.
        /// </summary>
        void ShowContextMenu(DesktopObject menu, Point where);

        /// <summary>
        /// Creates the toolbar of a tool window.
        /// </summary>
        void CreateToolWindowToolbar(DesktopObject toolbar);

        /// <summary>
        /// Gets or sets whether creating is held back.
        /// </summary>
        bool Freeze { get; set; }
    }
}
