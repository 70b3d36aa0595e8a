/*
 * Execute handlers of the tab's grid commands. Each runs one call on ActiveGrid, or on its
 * ActiveColumn, inside the cursor service's ExecuteWithWaitingStateCursor, so the waiting cursor
 * is shown for the whole grid operation. The command parameter is never read.
 */
namespace MelmeNix.Application.WindowsManagement.ViewModel
{
    /// <summary>
    /// The grid commands of the group and filter tab: each one hands on to the active grid or its
    /// active column, which the commands' can-execute checks require.
    /// </summary>
    public partial class GroupAndFilterContextualTabGroupViewModel
    {
        private void ClearSearchCommandExecute(object obj)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() => ActiveGrid.ClearSearch());
        }

        private void FullExpandCommandExecute(object obj)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() => ActiveGrid.FullExpand());
        }

        private void FullCollapseCommandExecute(object obj)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() => ActiveGrid.FullCollapse());
        }

        private void ClearGroupingCommandExecute(object obj)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() => ActiveGrid.ClearGrouping());
        }

        private void BestFitCommandExecute(object obj)
        {
            // Column commands reach the grid through ActiveGrid.ActiveColumn, so they act on that
            // one column only and rely on both being set when the command runs.
            _cursorStateService.ExecuteWithWaitingStateCursor(() => ActiveGrid.ActiveColumn.BestFit());
        }

        private void BestFitAllColumnsCommandExecute(object obj)
        {
            // Unlike BestFit, this fits every column through the grid and needs no active column.
            _cursorStateService.ExecuteWithWaitingStateCursor(() => ActiveGrid.BestFitAllColumns());
        }

        private void SelectFilterCommandExecute(object obj)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() => ActiveGrid.ActiveColumn.ShowSelectFilter());
        }

        private void SortAscendingCommandExecute(object obj)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() => ActiveGrid.ActiveColumn.SortAscending());
        }

        private void SortDescendingCommandExecute(object obj)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() => ActiveGrid.ActiveColumn.SortDescending());
        }

        private void ClearSortingCommandExecute(object obj)
        {
            // Sorting is cleared on the active column alone, while ClearFilter below and
            // ClearSearch above go to the whole grid.
            _cursorStateService.ExecuteWithWaitingStateCursor(() => ActiveGrid.ActiveColumn.ClearSorting());
        }

        private void ClearFilterCommandExecute(object obj)
        {
            _cursorStateService.ExecuteWithWaitingStateCursor(() => ActiveGrid.ClearFilter());
        }
    }
}
