/*
 * Adapts the focused DevExpress grid column for the contextual ribbon. It keeps the IsGrouped flag
 * in step with the column and applies best fit, sort clearing and grouping to that column. Every
 * member works on the column focused at call time, and most members do nothing when no GridControl
 * or column is present.
 */
using System.ComponentModel.Composition;
using System.Windows;
using DevExpress.Xpf.Grid;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.ApplicationViews.Service
{
    [Export("GridContextualColumn", typeof(IContextualGridColumn))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GridContextualColumn : ContextualGridColumnBase
    {
        public GridControl GridControl
        {
            get { return GridDataControlBase as GridControl; }
        }

        public GridColumn GridColumn
        {
            get { return FocusedColumn as GridColumn; }
        }

        /// <summary>
        /// After the base best fit, the focused column is fitted only when the grid's view is a
        /// TableView.
        /// </summary>
        public override void BestFit()
        {
            base.BestFit();
            if (GridControl != null)
            {
                var view = GridControl.View as TableView;
                if (view != null)
                {
                    view.BestFitColumn(GridColumn);
                }
            }
        }

        /// <summary>
        /// Sorting is cleared only for a focused column that is not grouped.
        /// </summary>
        public override void ClearSorting()
        {
            if (GridColumn != null)
            {
                if (!GridColumn.IsGrouped)
                {
                    base.ClearSorting();
                }
            }
        }

        public override void OnIsGroupChanged(bool isGroup)
        {
            if (GridControl != null && GridColumn != null)
            {
                if (isGroup)
                {
                    // A negative GroupIndex means the column is not grouped yet, so grouping is
                    // requested only once.
                    if (GridColumn.GroupIndex < 0)
                    {
                        GridControl.GroupBy(GridColumn);
                    }
                }
                else
                {
                    GridControl.UngroupBy(GridColumn);
                }
            }

        }

        public override void InitStateFromColumn()
        {
            SetIsGrouped();
        }

        public override void AddColumnEvents()
        {
            // Each call adds another handler, and it assumes GridControl is non-null; the handler
            // rereads the focused column after each grouping ends.
            GridControl.EndGrouping += (sender, e) => { SetIsGrouped(); };
        }

        private void SetIsGrouped()
        {
            if (GridColumn != null)
            {
                IsGrouped = GridColumn.IsGrouped;
            }
        }
    }
}
