namespace MelmeNix.Application.ApplicationViews.ServiceInterface
{
    using DevExpress.Xpf.Grid;
    using DevExpress.Xpf.Grid.TreeList;

    /// <summary>
    /// Element to filter columns by applying a custom RowFilter (Export to excel will use this filter too)
    /// </summary>
    public interface IGridControlCustomFilter
    {
        /// <summary>
        /// Operand characters are the symbols treated as filter operators in the typed filter text;
        /// the same filter also applies to exports.
        /// </summary>
        void FilterGridControl(RowFilterEventArgs rowFilterEventArgs, string[] operandCharacters);

        void FilterTreeListView(TreeListControl treeListControl, TreeListNodeFilterEventArgs rowFilterEventArgs, string[] operandCharacters);
    }
}
