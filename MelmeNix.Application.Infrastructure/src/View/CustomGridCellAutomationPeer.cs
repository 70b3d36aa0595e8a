/*
 * Automation peer for a grid cell. Besides the base children, it exposes automation peers for the
 * visual elements inside the cell's rendered element. The row peer passes in the view, which finds
 * that element by row handle and column.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Automation;

namespace MelmeNix.Application.Infrastructure.View
{
    public class CustomGridCellAutomationPeer : GridCellAutomationPeer
    {
        private readonly DataViewBase _dataViewBase;

        private delegate bool IteratorCallback(AutomationPeer peer);

        public CustomGridCellAutomationPeer(int rowHandle, int columnIndex, DataControlBase dataControl, DataViewBase dataViewBase)
            : base(rowHandle, columnIndex, dataControl)
        {
            _dataViewBase = dataViewBase;
        }

        protected override System.Collections.Generic.List<AutomationPeer> GetChildrenCore()
        {
            var children = base.GetChildrenCore();
            // When the base returns null, the result is an empty list and no visual children are
            // added.
            if (children == null)
                return new System.Collections.Generic.List<AutomationPeer>();

            Iterate(_dataViewBase.GetCellElementByRowHandleAndColumn(RowHandle, Column), 
                peer =>
                    {
                        children.Add(peer);
                        // Returning false keeps the walk going, so every peer found is collected.
                        return false;
                    });
            return children;
        }

        /// <summary>
        /// Depth-first walk. A child that has its own peer is reported and its subtree is skipped;
        /// a child without one is searched further. The recursive result carries the stop flag, so
        /// a true from the callback ends the whole walk.
        /// </summary>
        static bool Iterate(DependencyObject parent, IteratorCallback callback)
        {
            var stop = false;
            if (parent == null)
                return false;
            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(parent); i < count && !stop; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                AutomationPeer peer;
                var uiElement = child as UIElement;
                if (uiElement != null)
                {
                    peer = UIElementAutomationPeer.CreatePeerForElement(uiElement);
                    if (peer != null)
                    {
                        stop = callback(peer);
                        continue;
                    }
                }

                var element = child as UIElement3D;
                if (element != null)
                {
                    peer = UIElement3DAutomationPeer.CreatePeerForElement(element);
                    if (peer != null)
                    {
                        stop = callback(peer);
                        continue;
                    }
                }

                stop = Iterate(child, callback);
            }
            return stop;
        }
    }
}
