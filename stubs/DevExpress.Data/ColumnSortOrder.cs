// Stand-in for the DevExpress data library (DevExpress.Data): the sort direction of a grid column.
namespace DevExpress.Data
{
    /// <summary>
    /// Sort direction of a column; None leaves the rows in source order.
    /// </summary>
    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }
}
