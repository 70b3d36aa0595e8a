// Stand-in for the DevExpress WPF grid library (DevExpress.Xpf.Grid): what grid and tree list share (data, filter, selection, layout, clipboard).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpf.Editors.Helpers;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// One shown row: a data row, a group row (negative handle) or a tree node.
    /// </summary>
    internal class RowInfo
    {
        public int RowHandle;
        public object Row;
        public int ListSourceIndex = -1;
        public bool IsGroupRow;
        public int Level;
        public ColumnBase GroupColumn;
        public object GroupValue;
        public int DataRowCount;
        public string GroupKey;
        public TreeListNode Node;
    }

    /// <summary>
    /// Base of the data controls: reads the rows of ItemsSource, filters them with FilterCriteria
    /// (kept in step with FilterString), the view's search text and the handlers, and hands the
    /// rows to its view, which shows them through the columns. Layouts save and restore as XML.
    /// </summary>
    public abstract class DataControlBase : ContentControl
    {
        public const int InvalidRowHandle = int.MinValue;

        public const int AutoFilterRowHandle = -999997;

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(DataControlBase), new PropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty FilterCriteriaProperty =
            DependencyProperty.Register("FilterCriteria", typeof(CriteriaOperator), typeof(DataControlBase),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnFilterCriteriaChanged));

        public static readonly DependencyProperty FilterStringProperty =
            DependencyProperty.Register("FilterString", typeof(string), typeof(DataControlBase),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnFilterStringChanged));

        public static readonly DependencyProperty IsFilterEnabledProperty =
            DependencyProperty.Register("IsFilterEnabled", typeof(bool), typeof(DataControlBase), new PropertyMetadata(true, OnRefreshPropertyChanged));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(DataControlBase),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        private readonly ObservableCollection<object> _selectedItems = new ObservableCollection<object>();
        private List<object> _listSource = new List<object>();
        private List<RowInfo> _visibleRows = new List<RowInfo>();
        private INotifyCollectionChanged _observedSource;
        private bool _syncingFilter;
        private int _updateLocks;
        private bool _refreshPending;

        protected DataControlBase()
        {
            Focusable = false;
        }

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public CriteriaOperator FilterCriteria
        {
            get { return (CriteriaOperator)GetValue(FilterCriteriaProperty); }
            set { SetValue(FilterCriteriaProperty, value); }
        }

        public string FilterString
        {
            get { return (string)GetValue(FilterStringProperty); }
            set { SetValue(FilterStringProperty, value); }
        }

        public bool IsFilterEnabled
        {
            get { return (bool)GetValue(IsFilterEnabledProperty); }
            set { SetValue(IsFilterEnabledProperty, value); }
        }

        /// <summary>
        /// The focused row object; setting it focuses and selects that row.
        /// </summary>
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// The selected row objects, in the order selected.
        /// </summary>
        public IList SelectedItems
        {
            get { return _selectedItems; }
        }

        public int VisibleRowCount
        {
            get { return _visibleRows.Count; }
        }

        internal List<object> ListSource
        {
            get { return _listSource; }
        }

        internal List<RowInfo> VisibleRows
        {
            get { return _visibleRows; }
        }

        internal abstract DataViewBase DataView { get; }

        internal abstract IEnumerable<ColumnBase> ColumnsCore { get; }

        /// <summary>
        /// The visible columns in display order.
        /// </summary>
        internal IList<ColumnBase> VisibleColumnsCore
        {
            get { return ColumnsCore.Where(column => column.Visible).ToList(); }
        }

        /// <summary>
        /// Stops refreshing the rows until the matching EndDataUpdate; calls nest.
        /// </summary>
        public void BeginDataUpdate()
        {
            _updateLocks++;
        }

        public void EndDataUpdate()
        {
            if (_updateLocks > 0)
            {
                _updateLocks--;
            }
            if (_updateLocks == 0 && _refreshPending)
            {
                RefreshData();
            }
        }

        /// <summary>
        /// Reads, filters, sorts and groups the rows again and shows them.
        /// </summary>
        public void RefreshData()
        {
            if (_updateLocks > 0)
            {
                _refreshPending = true;
                return;
            }
            _refreshPending = false;
            _visibleRows = BuildVisibleRows() ?? new List<RowInfo>();
            SyncSelection();
            if (DataView != null)
            {
                DataView.RenderRows();
            }
        }

        /// <summary>
        /// Rebuilds the visible row list without reading the source again (after expanding or
        /// collapsing).
        /// </summary>
        internal void RefreshVisibleRows()
        {
            _visibleRows = ArrangeVisibleRows() ?? new List<RowInfo>();
            if (DataView != null)
            {
                DataView.RenderRows();
            }
        }

        internal abstract List<RowInfo> BuildVisibleRows();

        internal abstract List<RowInfo> ArrangeVisibleRows();

        /// <summary>
        /// The row object of a data row handle; for a group row the first data row inside it.
        /// Null for handles that show no row.
        /// </summary>
        public virtual object GetRow(int rowHandle)
        {
            var info = FindRow(rowHandle);
            return info == null ? null : info.Row;
        }

        internal abstract RowInfo FindRow(int rowHandle);

        /// <summary>
        /// A column change that touches the rows (field, visibility, sorting, grouping).
        /// </summary>
        internal void OnColumnDataChanged()
        {
            if (DataView != null)
            {
                DataView.RenderColumns();
            }
            RefreshData();
        }

        internal void OnColumnLayoutChanged()
        {
            if (DataView != null)
            {
                DataView.RenderColumns();
                DataView.RenderRows();
            }
        }

        internal void OnColumnsChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (BaseColumn column in e.OldItems)
                {
                    column.Owner = null;
                    RemoveLogicalChild(column);
                }
            }
            if (e.NewItems != null)
            {
                foreach (BaseColumn column in e.NewItems)
                {
                    column.Owner = this;
                    AddLogicalChild(column);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var column in ColumnsCore)
                {
                    column.Owner = this;
                }
            }
            OnColumnDataChanged();
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                var children = new List<object>();
                if (Content != null)
                {
                    children.Add(Content);
                }
                children.AddRange(ColumnsCore);
                return children.GetEnumerator();
            }
        }

        /// <summary>
        /// Makes the view the control's content and tells it which control it shows.
        /// </summary>
        protected void AttachView(DataViewBase oldView, DataViewBase newView)
        {
            if (oldView != null)
            {
                oldView.DataControl = null;
            }
            Content = newView;
            if (newView != null)
            {
                newView.DataControl = this;
                newView.RenderColumns();
                newView.RenderRows();
            }
        }

        /// <summary>
        /// Value of a field of a row object; fields may be paths ("Device.Name").
        /// </summary>
        internal static object GetFieldValue(object row, string fieldName)
        {
            if (row == null || string.IsNullOrEmpty(fieldName))
            {
                return null;
            }
            object current = row;
            foreach (var name in fieldName.Split('.'))
            {
                if (current == null)
                {
                    return null;
                }
                var descriptor = TypeDescriptor.GetProperties(current).Find(name, false);
                if (descriptor == null)
                {
                    return null;
                }
                current = descriptor.GetValue(current);
            }
            return current;
        }

        internal virtual string GetDisplayText(ColumnBase column, int rowHandle, object value)
        {
            return EditorTextHelper.GetDisplayText(value);
        }

        /// <summary>
        /// The filter the rows must meet: FilterCriteria while filtering is enabled, and the
        /// view's search text over the visible columns.
        /// </summary>
        internal CriteriaOperator GetEffectiveFilter()
        {
            CriteriaOperator filter = IsFilterEnabled ? FilterCriteria : null;
            var search = DataView == null ? null : DataView.SearchString;
            if (!string.IsNullOrEmpty(search))
            {
                var fields = VisibleColumnsCore.Select(column => column.FieldName).Where(field => !string.IsNullOrEmpty(field)).ToArray();
                var searchCriteria = DxFtsContainsHelper.Create(fields, new FindSearchParser().Parse(search));
                filter = GroupOperator.Combine(GroupOperatorType.And, filter, searchCriteria);
            }
            return filter;
        }

        /// <summary>
        /// Replaces the part of FilterCriteria that concerns only this column by the condition
        /// (none removes it).
        /// </summary>
        internal void SetColumnFilter(ColumnBase column, CriteriaOperator condition)
        {
            var operands = new List<CriteriaOperator>();
            var current = FilterCriteria;
            var group = current as GroupOperator;
            if (group != null && group.OperatorType == GroupOperatorType.And)
            {
                operands.AddRange(group.Operands);
            }
            else if (!ReferenceEquals(current, null))
            {
                operands.Add(current);
            }

            operands.RemoveAll(operand => ConcernsOnly(operand, column.FieldName));
            operands.Add(condition);
            FilterCriteria = GroupOperator.Combine(GroupOperatorType.And, operands.ToArray());
        }

        private static bool ConcernsOnly(CriteriaOperator operand, string fieldName)
        {
            if (ReferenceEquals(operand, null))
            {
                return true;
            }
            var names = Regex.Matches(operand.ToString(), @"\[([^\]]*)\]").Cast<Match>().Select(match => match.Groups[1].Value).Distinct().ToList();
            return names.Count == 1 && names[0] == fieldName;
        }

        /// <summary>
        /// Compares two values of a column for sorting: a handler of the column sort event
        /// decides first, else null sorts first, then the values' own order.
        /// </summary>
        internal int CompareValues(ColumnBase column, object value1, object value2, int listIndex1, int listIndex2)
        {
            var args = new CustomColumnSortEventArgs(column, value1, value2, listIndex1, listIndex2, 0);
            RaiseCustomColumnSort(args);
            if (args.Handled)
            {
                return args.Result;
            }
            return CompareDefault(value1, value2);
        }

        internal static int CompareDefault(object value1, object value2)
        {
            if (value1 == null)
            {
                return value2 == null ? 0 : -1;
            }
            if (value2 == null)
            {
                return 1;
            }
            var text1 = value1 as string;
            if (text1 != null)
            {
                return string.Compare(text1, value2.ToString(), StringComparison.CurrentCulture);
            }
            var comparable = value1 as IComparable;
            if (comparable != null && value1.GetType() == value2.GetType())
            {
                return comparable.CompareTo(value2);
            }
            return string.Compare(value1.ToString(), value2.ToString(), StringComparison.CurrentCulture);
        }

        internal abstract void RaiseCustomColumnSort(CustomColumnSortEventArgs args);

        /// <summary>
        /// Row objects for the row handles, data rows only.
        /// </summary>
        internal IEnumerable<object> RowsOf(IEnumerable<int> rowHandles)
        {
            return rowHandles.Select(FindRow).Where(info => info != null && !info.IsGroupRow).Select(info => info.Row);
        }

        internal void SetSelection(IEnumerable<object> rows, object focusedRow)
        {
            _selectedItems.Clear();
            foreach (var row in rows.Distinct())
            {
                _selectedItems.Add(row);
            }
            if (!Equals(SelectedItem, focusedRow))
            {
                SelectedItem = focusedRow;
            }
        }

        /// <summary>
        /// Drops selected rows that are no longer shown.
        /// </summary>
        private void SyncSelection()
        {
            var shown = new HashSet<object>(_visibleRows.Where(row => !row.IsGroupRow && row.Row != null).Select(row => row.Row));
            for (int i = _selectedItems.Count - 1; i >= 0; i--)
            {
                if (!shown.Contains(_selectedItems[i]))
                {
                    _selectedItems.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Copies the selected rows as tab-separated text of the visible columns.
        /// </summary>
        public void CopyToClipboard()
        {
            CopyRowsToClipboard(_visibleRows.Where(row => !row.IsGroupRow && _selectedItems.Contains(row.Row)));
        }

        /// <summary>
        /// Copies the shown rows from the first to the last row handle (group rows as their
        /// caption).
        /// </summary>
        public void CopyRangeToClipboard(int startRowHandle, int endRowHandle)
        {
            var start = _visibleRows.FindIndex(row => row.RowHandle == startRowHandle);
            var end = _visibleRows.FindIndex(row => row.RowHandle == endRowHandle);
            if (start < 0)
            {
                start = 0;
            }
            if (end < start)
            {
                return;
            }
            CopyRowsToClipboard(_visibleRows.Skip(start).Take(end - start + 1));
        }

        /// <summary>
        /// Rows are copied here without a header line, while the DevExpress grid by default also
        /// copies the column headers (its ClipboardCopyWithHeaders setting).
        /// </summary>
        private void CopyRowsToClipboard(IEnumerable<RowInfo> rows)
        {
            var columns = VisibleColumnsCore;
            var text = new StringBuilder();
            foreach (var row in rows)
            {
                if (row.IsGroupRow)
                {
                    text.Append(new string('\t', row.Level)).Append(row.GroupColumn.HeaderCaption).Append(": ")
                        .Append(GetDisplayText(row.GroupColumn, row.RowHandle, row.GroupValue)).AppendLine();
                    continue;
                }
                text.AppendLine(string.Join("\t", columns.Select(column => GetDisplayText(column, row.RowHandle, GetFieldValue(row.Row, column.FieldName)))));
            }
            if (text.Length > 0)
            {
                Clipboard.SetText(text.ToString());
            }
        }

        /// <summary>
        /// Writes the columns (order, visibility, width, sorting, grouping) and the filter to an
        /// XML file.
        /// </summary>
        public void SaveLayoutToXml(string path)
        {
            // This stub writes its own small GridLayout XML, and RestoreLayoutFromXml here reads
            // only that; the DevExpress grid saves layouts through its own serializer in another
            // format, so layout files of one cannot be restored by the other.
            var root = new XElement("GridLayout", new XAttribute("FilterString", FilterString ?? string.Empty));
            foreach (var column in ColumnsCore)
            {
                var element = new XElement("Column",
                    new XAttribute("Name", column.Name ?? string.Empty),
                    new XAttribute("FieldName", column.FieldName ?? string.Empty),
                    new XAttribute("Visible", column.Visible),
                    new XAttribute("Width", column.Width.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("SortOrder", column.SortOrder),
                    new XAttribute("SortIndex", column.SortIndex));
                var gridColumn = column as GridColumn;
                if (gridColumn != null)
                {
                    element.Add(new XAttribute("GroupIndex", gridColumn.GroupIndex));
                }
                root.Add(element);
            }
            new XDocument(root).Save(path);
        }

        /// <summary>
        /// Applies a layout written by SaveLayoutToXml: columns are matched by name, else by
        /// field name; columns the file does not name keep their state.
        /// </summary>
        public void RestoreLayoutFromXml(string path)
        {
            var root = XDocument.Load(path).Root;
            if (root == null)
            {
                return;
            }

            BeginDataUpdate();
            try
            {
                var order = new List<ColumnBase>();
                var sorted = new List<Tuple<int, ColumnBase, ColumnSortOrder>>();
                foreach (var element in root.Elements("Column"))
                {
                    var name = (string)element.Attribute("Name");
                    var fieldName = (string)element.Attribute("FieldName");
                    var column = ColumnsCore.FirstOrDefault(c => !string.IsNullOrEmpty(name) && c.Name == name)
                                 ?? ColumnsCore.FirstOrDefault(c => c.FieldName == fieldName);
                    if (column == null)
                    {
                        continue;
                    }
                    order.Add(column);
                    column.Visible = (bool?)element.Attribute("Visible") ?? column.Visible;
                    column.Width = (double?)element.Attribute("Width") ?? column.Width;
                    column.SortOrder = ColumnSortOrder.None;
                    ColumnSortOrder sortOrder;
                    if (Enum.TryParse((string)element.Attribute("SortOrder"), out sortOrder) && sortOrder != ColumnSortOrder.None)
                    {
                        sorted.Add(Tuple.Create((int?)element.Attribute("SortIndex") ?? 0, column, sortOrder));
                    }
                    var gridColumn = column as GridColumn;
                    if (gridColumn != null)
                    {
                        gridColumn.GroupIndex = (int?)element.Attribute("GroupIndex") ?? -1;
                    }
                }
                foreach (var entry in sorted.OrderBy(entry => entry.Item1))
                {
                    entry.Item2.SortOrder = entry.Item3;
                }
                ReorderColumns(order);
                FilterString = (string)root.Attribute("FilterString") ?? string.Empty;
            }
            finally
            {
                EndDataUpdate();
            }
            OnColumnDataChanged();
        }

        /// <summary>
        /// Puts the given columns first, in the given order.
        /// </summary>
        internal abstract void ReorderColumns(IList<ColumnBase> order);

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DataControlBase)d;
            if (control._observedSource != null)
            {
                control._observedSource.CollectionChanged -= control.OnSourceCollectionChanged;
            }
            control._observedSource = e.NewValue as INotifyCollectionChanged;
            if (control._observedSource != null)
            {
                control._observedSource.CollectionChanged += control.OnSourceCollectionChanged;
            }
            control.ReadListSource();
            control.RefreshData();
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ReadListSource();
            RefreshData();
        }

        private void ReadListSource()
        {
            // Only a source that is itself IEnumerable gives rows in this stub, so a DataTable,
            // which is an IListSource but not enumerable, shows no rows; the DevExpress grid does
            // bind to a DataTable.
            var source = ItemsSource as IEnumerable;
            _listSource = source == null ? new List<object>() : source.Cast<object>().ToList();
        }

        private static void OnRefreshPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DataControlBase)d).RefreshData();
        }

        private static void OnFilterCriteriaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DataControlBase)d;
            if (!control._syncingFilter)
            {
                control._syncingFilter = true;
                try
                {
                    control.FilterString = CriteriaOperator.ToString((CriteriaOperator)e.NewValue);
                }
                finally
                {
                    control._syncingFilter = false;
                }
            }
            control.RefreshData();
            if (control.DataView != null)
            {
                control.DataView.UpdatePanels();
            }
        }

        private static void OnFilterStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DataControlBase)d;
            if (control._syncingFilter)
            {
                return;
            }
            control._syncingFilter = true;
            try
            {
                control.FilterCriteria = CriteriaOperator.Parse((string)e.NewValue);
            }
            finally
            {
                control._syncingFilter = false;
            }
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DataControlBase)d;
            if (control.DataView != null)
            {
                control.DataView.OnSelectedItemChanged(e.OldValue, e.NewValue);
            }
        }
    }

    /// <summary>
    /// Base of GridControl and TreeListControl.
    /// </summary>
    public abstract class GridDataControlBase : DataControlBase
    {
        /// <summary>
        /// Filters a source row: the effective filter first, then the row filter handlers.
        /// </summary>
        internal static ExpressionEvaluator CreateEvaluator(CriteriaOperator filter)
        {
            return ReferenceEquals(filter, null) ? null : new ExpressionEvaluator(null, filter, false);
        }
    }
}
