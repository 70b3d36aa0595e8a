// Stand-in for the DevExpress WPF grid library (DevExpress.Xpf.Grid): what row and cell elements are bound to.
using DevExpress.Xpf.Grid.TreeList;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// Data context of a row element: the row object and its handle.
    /// </summary>
    public class RowData
    {
        public RowData(int rowHandle, object row)
        {
            RowHandle = rowHandle;
            Row = row;
        }

        public int RowHandle { get; private set; }

        public object Row { get; private set; }
    }

    /// <summary>
    /// Data context of a cell element: its row, column, value and the text shown.
    /// </summary>
    public class GridCellData
    {
        public GridCellData(RowData rowData, ColumnBase column, object value, string displayText)
        {
            RowData = rowData;
            Column = column;
            Value = value;
            DisplayText = displayText;
        }

        public RowData RowData { get; private set; }

        public ColumnBase Column { get; private set; }

        public object Value { get; private set; }

        public string DisplayText { get; private set; }
    }

    public class EditGridCellData : GridCellData
    {
        public EditGridCellData(RowData rowData, ColumnBase column, object value, string displayText)
            : base(rowData, column, value, displayText)
        {
        }
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    /// <summary>
    /// Data context of a tree list row element: the node it shows.
    /// </summary>
    public class TreeListRowData : RowData
    {
        public TreeListRowData(TreeListNode node)
            : base(node.RowHandle, node.Content)
        {
            Node = node;
        }

        public TreeListNode Node { get; private set; }
    }
}
