// Stand-in for the DevExpress WPF grid library (DevExpress.Xpf.Grid): the grid control with filtering, sorting and grouping.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using DevExpress.Data;
using DevExpress.Xpf.Grid.Automation;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// Shows the rows of ItemsSource through its columns in its view. Rows pass the filter
    /// (FilterCriteria, search text, CustomRowFilter handlers), are sorted by the grouped columns
    /// and then the sorted columns, and are grouped by the grouped columns. Data rows have the
    /// handles 0, 1, ... in that order; group rows -1, -2, ... in the order they appear. Group
    /// rows start collapsed.
    /// </summary>
    public class GridControl : GridDataControlBase
    {
        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(GridViewBase), typeof(GridControl), new PropertyMetadata(null, OnViewChanged));

        public static readonly RoutedEvent GroupRowExpandedEvent =
            EventManager.RegisterRoutedEvent("GroupRowExpanded", RoutingStrategy.Direct, typeof(RowEventHandler), typeof(GridControl));

        public static readonly RoutedEvent GroupRowCollapsedEvent =
            EventManager.RegisterRoutedEvent("GroupRowCollapsed", RoutingStrategy.Direct, typeof(RowEventHandler), typeof(GridControl));

        public static readonly RoutedEvent StartGroupingEvent =
            EventManager.RegisterRoutedEvent("StartGrouping", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(GridControl));

        public static readonly RoutedEvent EndGroupingEvent =
            EventManager.RegisterRoutedEvent("EndGrouping", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(GridControl));

        private readonly GridColumnCollection _columns = new GridColumnCollection();
        private readonly Dictionary<string, bool> _expandedGroups = new Dictionary<string, bool>();
        private readonly Dictionary<int, RowInfo> _rowsByHandle = new Dictionary<int, RowInfo>();
        private List<RowInfo> _dataRows = new List<RowInfo>();
        private List<RowInfo> _topRows = new List<RowInfo>();
        private readonly Dictionary<RowInfo, List<RowInfo>> _groupChildren = new Dictionary<RowInfo, List<RowInfo>>();

        public GridControl()
        {
            _columns.CollectionChanged += (sender, e) => OnColumnsChanged(e);
            View = new TableView();
        }

        public event EventHandler<RowFilterEventArgs> CustomRowFilter;

        public event EventHandler<CustomColumnSortEventArgs> CustomColumnSort;

        /// <summary>
        /// Decides whether two rows fall into one group: Result 0 when Handled.
        /// </summary>
        public event EventHandler<CustomColumnSortEventArgs> CustomColumnGroup;

        public event EventHandler<CustomColumnDisplayTextEventArgs> CustomColumnDisplayText;

        public event RowEventHandler GroupRowExpanded
        {
            add { AddHandler(GroupRowExpandedEvent, value); }
            remove { RemoveHandler(GroupRowExpandedEvent, value); }
        }

        public event RowEventHandler GroupRowCollapsed
        {
            add { AddHandler(GroupRowCollapsedEvent, value); }
            remove { RemoveHandler(GroupRowCollapsedEvent, value); }
        }

        public event RoutedEventHandler StartGrouping
        {
            add { AddHandler(StartGroupingEvent, value); }
            remove { RemoveHandler(StartGroupingEvent, value); }
        }

        public event RoutedEventHandler EndGrouping
        {
            add { AddHandler(EndGroupingEvent, value); }
            remove { RemoveHandler(EndGroupingEvent, value); }
        }

        public GridColumnCollection Columns
        {
            get { return _columns; }
        }

        public GridViewBase View
        {
            get { return (GridViewBase)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        public int GroupCount
        {
            get { return GroupedColumns.Count; }
        }

        public bool IsGrouped
        {
            get { return GroupCount > 0; }
        }

        /// <summary>
        /// The grouped columns in group order.
        /// </summary>
        internal IList<GridColumn> GroupedColumns
        {
            get { return _columns.Where(column => column.GroupIndex >= 0).OrderBy(column => column.GroupIndex).ToList(); }
        }

        internal override DataViewBase DataView
        {
            get { return View; }
        }

        internal override IEnumerable<ColumnBase> ColumnsCore
        {
            get { return _columns; }
        }

        public void GroupBy(GridColumn column)
        {
            GroupBy(column, column.SortOrder == ColumnSortOrder.None ? ColumnSortOrder.Ascending : column.SortOrder);
        }

        /// <summary>
        /// Groups the rows by the column as the last group level, sorted in the given order.
        /// </summary>
        public void GroupBy(GridColumn column, ColumnSortOrder sortOrder)
        {
            RaiseEvent(new RoutedEventArgs(StartGroupingEvent, this));
            BeginDataUpdate();
            try
            {
                if (column.GroupIndex < 0)
                {
                    column.GroupIndex = GroupCount;
                }
                column.SortOrder = sortOrder == ColumnSortOrder.None ? ColumnSortOrder.Ascending : sortOrder;
            }
            finally
            {
                EndDataUpdate();
            }
            RaiseEvent(new RoutedEventArgs(EndGroupingEvent, this));
        }

        /// <summary>
        /// Removes the column from the group levels; the levels after it move up.
        /// </summary>
        public void UngroupBy(GridColumn column)
        {
            if (column.GroupIndex < 0)
            {
                return;
            }
            RaiseEvent(new RoutedEventArgs(StartGroupingEvent, this));
            BeginDataUpdate();
            try
            {
                column.GroupIndex = -1;
                var index = 0;
                foreach (var grouped in GroupedColumns)
                {
                    grouped.GroupIndex = index++;
                }
            }
            finally
            {
                EndDataUpdate();
            }
            RaiseEvent(new RoutedEventArgs(EndGroupingEvent, this));
        }

        public void ClearGrouping()
        {
            RaiseEvent(new RoutedEventArgs(StartGroupingEvent, this));
            BeginDataUpdate();
            try
            {
                foreach (var column in GroupedColumns)
                {
                    column.GroupIndex = -1;
                }
            }
            finally
            {
                EndDataUpdate();
            }
            RaiseEvent(new RoutedEventArgs(EndGroupingEvent, this));
        }

        public void ExpandAllGroups()
        {
            SetAllGroups(true);
        }

        public void CollapseAllGroups()
        {
            SetAllGroups(false);
        }

        public void ExpandGroupRow(int rowHandle)
        {
            SetGroupExpanded(rowHandle, true);
        }

        public void CollapseGroupRow(int rowHandle)
        {
            SetGroupExpanded(rowHandle, false);
        }

        public bool IsGroupRowExpanded(int rowHandle)
        {
            RowInfo info;
            return _rowsByHandle.TryGetValue(rowHandle, out info) && info.IsGroupRow && IsExpanded(info);
        }

        /// <summary>
        /// The value the group row groups by; null when no group row has the handle.
        /// </summary>
        public object GetGroupRowValue(int rowHandle)
        {
            RowInfo info;
            return _rowsByHandle.TryGetValue(rowHandle, out info) && info.IsGroupRow ? info.GroupValue : null;
        }

        public int GetRowHandleByVisibleIndex(int visibleIndex)
        {
            return visibleIndex >= 0 && visibleIndex < VisibleRows.Count ? VisibleRows[visibleIndex].RowHandle : InvalidRowHandle;
        }

        /// <summary>
        /// The object at this index of ItemsSource.
        /// </summary>
        public object GetRowByListIndex(int listSourceRowIndex)
        {
            return listSourceRowIndex >= 0 && listSourceRowIndex < ListSource.Count ? ListSource[listSourceRowIndex] : null;
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new GridControlAutomationPeer(this);
        }

        internal override RowInfo FindRow(int rowHandle)
        {
            RowInfo info;
            return _rowsByHandle.TryGetValue(rowHandle, out info) ? info : null;
        }

        internal override void RaiseCustomColumnSort(CustomColumnSortEventArgs args)
        {
            var handler = CustomColumnSort;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal override string GetDisplayText(ColumnBase column, int rowHandle, object value)
        {
            var args = new CustomColumnDisplayTextEventArgs(column, rowHandle, value, base.GetDisplayText(column, rowHandle, value));
            var handler = CustomColumnDisplayText;
            if (handler != null)
            {
                handler(this, args);
            }
            return args.DisplayText;
        }

        internal override void ReorderColumns(IList<ColumnBase> order)
        {
            var index = 0;
            foreach (GridColumn column in order)
            {
                var current = _columns.IndexOf(column);
                if (current >= 0 && current != index)
                {
                    _columns.Move(current, index);
                }
                index++;
            }
        }

        internal override List<RowInfo> BuildVisibleRows()
        {
            var evaluator = CreateEvaluator(GetEffectiveFilter());
            var handler = CustomRowFilter;
            var passed = new List<int>();
            for (int i = 0; i < ListSource.Count; i++)
            {
                var visible = evaluator == null || evaluator.Fit(ListSource[i]);
                if (handler != null)
                {
                    var args = new RowFilterEventArgs(this, i, visible);
                    handler(this, args);
                    // Here the handler's Visible value is always taken. In DevExpress, a
                    // CustomRowFilter handler's Visible value counts only when the handler also
                    // sets Handled to true; otherwise the grid's own filter result stands.
                    visible = args.Visible;
                }
                if (visible)
                {
                    passed.Add(i);
                }
            }

            var groupColumns = GroupedColumns;
            var sortColumns = groupColumns.Cast<ColumnBase>()
                .Concat(_columns.Where(c => c.GroupIndex < 0 && c.SortOrder != ColumnSortOrder.None).OrderBy(c => c.SortIndex))
                .ToList();
            if (sortColumns.Count > 0)
            {
                var keys = passed.Select((listIndex, position) => new { listIndex, position }).ToList();
                keys.Sort((a, b) =>
                {
                    foreach (var column in sortColumns)
                    {
                        var result = CompareValues(column, GetFieldValue(ListSource[a.listIndex], column.FieldName), GetFieldValue(ListSource[b.listIndex], column.FieldName), a.listIndex, b.listIndex);
                        if (result != 0)
                        {
                            return column.SortOrder == ColumnSortOrder.Descending ? -result : result;
                        }
                    }
                    return a.position.CompareTo(b.position);
                });
                passed = keys.Select(k => k.listIndex).ToList();
            }

            _rowsByHandle.Clear();
            _groupChildren.Clear();
            _dataRows = passed.Select((listIndex, handle) => new RowInfo { RowHandle = handle, Row = ListSource[listIndex], ListSourceIndex = listIndex }).ToList();
            foreach (var row in _dataRows)
            {
                _rowsByHandle[row.RowHandle] = row;
            }

            var nextGroupHandle = -1;
            _topRows = BuildGroups(groupColumns, 0, _dataRows, string.Empty, ref nextGroupHandle);
            return ArrangeVisibleRows();
        }

        private List<RowInfo> BuildGroups(IList<GridColumn> groupColumns, int level, List<RowInfo> rows, string parentKey, ref int nextGroupHandle)
        {
            if (level >= groupColumns.Count)
            {
                foreach (var row in rows)
                {
                    row.Level = level;
                }
                return rows;
            }

            var column = groupColumns[level];
            var result = new List<RowInfo>();
            int start = 0;
            while (start < rows.Count)
            {
                var value = GetFieldValue(rows[start].Row, column.FieldName);
                int end = start + 1;
                while (end < rows.Count && SameGroup(column, rows[start], rows[end], value))
                {
                    end++;
                }

                var members = rows.GetRange(start, end - start);
                var group = new RowInfo
                {
                    RowHandle = nextGroupHandle--,
                    IsGroupRow = true,
                    Level = level,
                    GroupColumn = column,
                    GroupValue = value,
                    DataRowCount = members.Count,
                    Row = members[0].Row,
                    GroupKey = parentKey + "/" + column.FieldName + "=" + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)
                };
                _rowsByHandle[group.RowHandle] = group;
                result.Add(group);
                _groupChildren[group] = BuildGroups(groupColumns, level + 1, members, group.GroupKey, ref nextGroupHandle);
                start = end;
            }
            return result;
        }

        private bool SameGroup(GridColumn column, RowInfo first, RowInfo other, object firstValue)
        {
            var otherValue = GetFieldValue(other.Row, column.FieldName);
            var handler = CustomColumnGroup;
            if (handler != null)
            {
                var args = new CustomColumnSortEventArgs(column, firstValue, otherValue, first.ListSourceIndex, other.ListSourceIndex, CompareDefault(firstValue, otherValue));
                handler(this, args);
                if (args.Handled)
                {
                    return args.Result == 0;
                }
            }
            return CompareDefault(firstValue, otherValue) == 0;
        }

        internal override List<RowInfo> ArrangeVisibleRows()
        {
            var visible = new List<RowInfo>();
            AddVisible(_topRows, visible);
            return visible;
        }

        private void AddVisible(List<RowInfo> rows, List<RowInfo> visible)
        {
            foreach (var row in rows)
            {
                visible.Add(row);
                if (row.IsGroupRow && IsExpanded(row))
                {
                    AddVisible(_groupChildren[row], visible);
                }
            }
        }

        private bool IsExpanded(RowInfo group)
        {
            bool expanded;
            return _expandedGroups.TryGetValue(group.GroupKey, out expanded) && expanded;
        }

        private void SetGroupExpanded(int rowHandle, bool expanded)
        {
            RowInfo info;
            if (!_rowsByHandle.TryGetValue(rowHandle, out info) || !info.IsGroupRow || IsExpanded(info) == expanded)
            {
                return;
            }
            _expandedGroups[info.GroupKey] = expanded;
            RefreshVisibleRows();
            RaiseEvent(new RowEventArgs(expanded ? GroupRowExpandedEvent : GroupRowCollapsedEvent, this, rowHandle, info.Row));
        }

        private void SetAllGroups(bool expanded)
        {
            var changed = _rowsByHandle.Values.Where(info => info.IsGroupRow && IsExpanded(info) != expanded).OrderByDescending(info => info.RowHandle).ToList();
            foreach (var info in changed)
            {
                _expandedGroups[info.GroupKey] = expanded;
            }
            RefreshVisibleRows();
            foreach (var info in changed)
            {
                RaiseEvent(new RowEventArgs(expanded ? GroupRowExpandedEvent : GroupRowCollapsedEvent, this, info.RowHandle, info.Row));
            }
        }

        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((GridControl)d).AttachView((DataViewBase)e.OldValue, (DataViewBase)e.NewValue);
        }
    }

    public delegate void RowEventHandler(object sender, RowEventArgs e);
}
