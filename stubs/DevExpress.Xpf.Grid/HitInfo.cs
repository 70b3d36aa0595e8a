// Stand-in for the DevExpress WPF grid library (DevExpress.Xpf.Grid): what lies under a point of a view.
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// The row and column under a point; the row handle is InvalidRowHandle outside rows.
    /// </summary>
    public abstract class GridViewHitInfoBase
    {
        protected GridViewHitInfoBase(int rowHandle, ColumnBase column, DependencyObject visualHit)
        {
            RowHandle = rowHandle;
            Column = column;
            VisualHit = visualHit;
        }

        public int RowHandle { get; private set; }

        public ColumnBase Column { get; private set; }

        public DependencyObject VisualHit { get; private set; }

        public bool InRow
        {
            get { return RowHandle != DataControlBase.InvalidRowHandle && RowHandle != DataControlBase.AutoFilterRowHandle; }
        }
    }

    public class TableViewHitInfo : GridViewHitInfoBase
    {
        public TableViewHitInfo(TableViewHitTest hitTest, int rowHandle, ColumnBase column, DependencyObject visualHit)
            : base(rowHandle, column, visualHit)
        {
            HitTest = hitTest;
        }

        public TableViewHitTest HitTest { get; private set; }

        public bool InRowCell
        {
            get { return HitTest == TableViewHitTest.RowCell; }
        }

        public bool InColumnHeader
        {
            get { return HitTest == TableViewHitTest.ColumnHeader || HitTest == TableViewHitTest.GroupPanelColumnHeader; }
        }
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    public class TreeListViewHitInfo : GridViewHitInfoBase
    {
        public TreeListViewHitInfo(TreeListViewHitTest hitTest, int rowHandle, ColumnBase column, DependencyObject visualHit)
            : base(rowHandle, column, visualHit)
        {
            HitTest = hitTest;
        }

        public TreeListViewHitTest HitTest { get; private set; }

        public bool InRowCell
        {
            get { return HitTest == TreeListViewHitTest.RowCell; }
        }
    }
}
