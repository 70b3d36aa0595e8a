using System.Windows.Input;
using DevExpress.Xpf.Grid;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// Public class DeviceCatalogueDragDropManager.
    /// </summary>
    public class DeviceCatalogueDragDropManager : GridDragDropManager
    {
        /// <summary>
        /// When overridden in a derived class, determines whether or not the specified mouse button event can be processed by the drag source as a potential valid drag gesture.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        /// <returns>Returns true if start drag can be the judgment condition, otherwise false.</returns>
        protected override bool CanStartDrag(MouseButtonEventArgs e)
        {
            if (e.StylusDevice != null)
            {
                // Stylus input never starts a drag; mouse input keeps the base behaviour.
                return false;
            }

            return base.CanStartDrag(e);
        }
    }
}
