/*
 * Shared MEF-exported contextual column whose BestFit runs the base best-fit, then, when the grid
 * is a DevExpress TreeListControl with a view, best-fits the focused column; any other control
 * gets only the base behaviour.
 */
using System.ComponentModel.Composition;
using MelmeNix.Application.ApplicationViews.Service;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.ApplicationViews.View
{
    [Export("TreeListContextualColumn", typeof (IContextualGridColumn))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TreeListContextualColumn : ContextualGridColumnBase
    {
        public override void BestFit()
        {
            base.BestFit();
            var treeListControl = GridDataControlBase as DevExpress.Xpf.Grid.TreeListControl;
            if (treeListControl != null)
            {
                var view = treeListControl.View;
                if (view != null)
                {
                    view.BestFitColumn(FocusedColumn);
                }
            }
        }
    }
}
