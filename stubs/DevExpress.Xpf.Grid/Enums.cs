// Stand-in for the DevExpress WPF grid library (DevExpress.Xpf.Grid): option and result enumerations.
namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// When the filter panel below the rows shows: Default while a filter is set.
    /// </summary>
    public enum ShowFilterPanelMode
    {
        Default,
        ShowAlways,
        Never
    }

    /// <summary>
    /// The part of a grid a context menu was opened on.
    /// </summary>
    public enum GridMenuType
    {
        Column,
        RowCell,
        GroupPanel
    }

    /// <summary>
    /// The part of a table view under a point.
    /// </summary>
    public enum TableViewHitTest
    {
        None,
        DataArea,
        ColumnHeaderPanel,
        ColumnHeader,
        ColumnHeaderFilterButton,
        GroupPanel,
        GroupPanelColumnHeader,
        SearchPanel,
        FilterPanel,
        AutoFilterRow,
        GroupRow,
        Row,
        RowCell
    }

    /// <summary>
    /// The part of a tree list view under a point; ColumnButton is a column header.
    /// </summary>
    public enum TreeListViewHitTest
    {
        None,
        DataArea,
        ColumnPanel,
        ColumnButton,
        ColumnHeaderFilterButton,
        SearchPanel,
        FilterPanel,
        AutoFilterRow,
        NodeExpandButton,
        Row,
        RowCell
    }

    /// <summary>
    /// Where a dragged row would go relative to the row under the pointer.
    /// </summary>
    public enum TableDragIndicatorPosition
    {
        None,
        Top,
        Bottom,
        InRow
    }

    /// <summary>
    /// Ids of the grid's own texts, read through XtraLocalizer of GridControlStringId.
    /// </summary>
    public enum GridControlStringId
    {
        TreeListViewFilterEditorDialogTitle,
        FilterEditorTitle,
        ColumnChooserCaption,
        MenuColumnSortAscending,
        MenuColumnSortDescending,
        MenuColumnClearSorting,
        FilterPanelEditFilter,
        SearchPanelNullText
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    /// <summary>
    /// What happened to a tree list node.
    /// </summary>
    public enum NodeChangeType
    {
        Add,
        Remove,
        Expand,
        Collapse,
        Content
    }
}

namespace DevExpress.Xpf.Grid.DragDrop
{
    /// <summary>
    /// How dropped rows join the tree: before, after or into the target node.
    /// </summary>
    public enum DropTargetType
    {
        None,
        InsertRowsBefore,
        InsertRowsAfter,
        InsertRowsIntoNode
    }
}
