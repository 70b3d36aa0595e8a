// Stand-in for the DevExpress WPF grid library (DevExpress.Xpf.Grid): the table view of the grid and the tree list view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid.TreeList;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// Base of the table and tree list views: auto filter row and row selection.
    /// </summary>
    public abstract class GridDataViewBase : DataViewBase
    {
        public static readonly DependencyProperty ShowAutoFilterRowProperty =
            DependencyProperty.Register("ShowAutoFilterRow", typeof(bool), typeof(GridDataViewBase), new PropertyMetadata(false, OnPanelPropertyChanged));

        public static readonly DependencyProperty SelectedRowsSourceProperty =
            DependencyProperty.Register("SelectedRowsSource", typeof(IList), typeof(GridDataViewBase), new PropertyMetadata(null, OnSelectedRowsSourceChanged));

        public bool ShowAutoFilterRow
        {
            get { return (bool)GetValue(ShowAutoFilterRowProperty); }
            set { SetValue(ShowAutoFilterRowProperty, value); }
        }

        /// <summary>
        /// Setting a list selects the rows of the objects in it.
        /// </summary>
        public IList SelectedRowsSource
        {
            get { return (IList)GetValue(SelectedRowsSourceProperty); }
            set { SetValue(SelectedRowsSourceProperty, value); }
        }

        internal override bool ShowAutoFilterRowCore
        {
            get { return ShowAutoFilterRow; }
        }

        public void ClearSelection()
        {
            ClearSelectionCore();
        }

        private static void OnSelectedRowsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((GridDataViewBase)d).SelectRows((IList)e.NewValue);
        }
    }

    /// <summary>
    /// Base of the views of a GridControl: the group panel.
    /// </summary>
    public abstract class GridViewBase : GridDataViewBase
    {
        public static readonly DependencyProperty ShowGroupPanelProperty =
            DependencyProperty.Register("ShowGroupPanel", typeof(bool), typeof(GridViewBase), new PropertyMetadata(true, OnPanelPropertyChanged));

        public bool ShowGroupPanel
        {
            get { return (bool)GetValue(ShowGroupPanelProperty); }
            set { SetValue(ShowGroupPanelProperty, value); }
        }

        public GridControl Grid
        {
            get { return DataControl as GridControl; }
        }

        /// <summary>
        /// The grouped columns in group order.
        /// </summary>
        public IList<GridColumn> GroupedColumns
        {
            get { return Grid == null ? new List<GridColumn>() : Grid.GroupedColumns; }
        }

        internal override bool ShowGroupPanelCore
        {
            get { return ShowGroupPanel; }
        }

        internal override IEnumerable<ColumnBase> GroupedColumnsCore
        {
            get { return GroupedColumns; }
        }

        internal override double LeadingWidth
        {
            get { return Indent(GroupedColumns.Count); }
        }

        internal override RowControl CreateRowElement(RowInfo row, IList<ColumnBase> columns)
        {
            if (row.IsGroupRow)
            {
                var groupRow = new GroupRowControl(new RowData(row.RowHandle, row.Row), row.RowHandle);
                groupRow.Children.Add(new Border { Width = Indent(row.Level) });
                var handle = row.RowHandle;
                groupRow.Children.Add(CreateExpandButton(Grid.IsGroupRowExpanded(handle), expanded => SetGroupExpanded(handle, expanded)));
                var text = row.GroupColumn.HeaderCaption + ": " + DataControl.GetDisplayText(row.GroupColumn, row.RowHandle, row.GroupValue) + " (" + row.DataRowCount + ")";
                groupRow.Children.Add(new TextBlock { Text = text, FontWeight = FontWeights.Bold, Margin = new Thickness(4, 1, 4, 1) });
                return groupRow;
            }

            var element = new RowControl(new RowData(row.RowHandle, row.Row), row.RowHandle);
            AddCells(element, (RowData)element.DataContext, columns, LeadingWidth);
            return element;
        }

        private void SetGroupExpanded(int rowHandle, bool expanded)
        {
            if (expanded)
            {
                Grid.ExpandGroupRow(rowHandle);
            }
            else
            {
                Grid.CollapseGroupRow(rowHandle);
            }
        }

        internal override void SetRowExpanded(RowInfo row, bool expanded)
        {
            if (row.IsGroupRow)
            {
                SetGroupExpanded(row.RowHandle, expanded);
            }
        }
    }

    /// <summary>
    /// The table view of a GridControl.
    /// </summary>
    public class TableView : GridViewBase
    {
        /// <summary>
        /// What lies at an element of the view (usually the original source of a mouse event).
        /// </summary>
        public TableViewHitInfo CalcHitInfo(DependencyObject d)
        {
            HitKind kind;
            int rowHandle;
            ColumnBase column;
            FrameworkElement hit;
            HitTestCore(d, out kind, out rowHandle, out column, out hit);
            return (TableViewHitInfo)CreateHitInfo(kind, rowHandle, column, hit);
        }

        internal override GridViewHitInfoBase CreateHitInfo(HitKind kind, int rowHandle, ColumnBase column, FrameworkElement hit)
        {
            TableViewHitTest hitTest;
            switch (kind)
            {
                case HitKind.DataArea: hitTest = TableViewHitTest.DataArea; break;
                case HitKind.HeaderPanel: hitTest = TableViewHitTest.ColumnHeaderPanel; break;
                case HitKind.Header: hitTest = TableViewHitTest.ColumnHeader; break;
                case HitKind.HeaderFilterButton: hitTest = TableViewHitTest.ColumnHeaderFilterButton; break;
                case HitKind.GroupPanel: hitTest = TableViewHitTest.GroupPanel; break;
                case HitKind.GroupPanelHeader: hitTest = TableViewHitTest.GroupPanelColumnHeader; break;
                case HitKind.SearchPanel: hitTest = TableViewHitTest.SearchPanel; break;
                case HitKind.FilterPanel: hitTest = TableViewHitTest.FilterPanel; break;
                case HitKind.AutoFilterRow: hitTest = TableViewHitTest.AutoFilterRow; break;
                // The expand button of a group row reports GroupRow in this stub; DevExpress has a
                // separate TableViewHitTest.GroupRowButton value for that button.
                case HitKind.ExpandButton:
                case HitKind.GroupRow: hitTest = TableViewHitTest.GroupRow; break;
                case HitKind.Row: hitTest = TableViewHitTest.Row; break;
                case HitKind.RowCell: hitTest = TableViewHitTest.RowCell; break;
                default: hitTest = TableViewHitTest.None; break;
            }
            return new TableViewHitInfo(hitTest, rowHandle, column, hit);
        }
    }

    /// <summary>
    /// The view of a TreeListControl: nodes, focused node, expanding and collapsing, and the
    /// tree list events.
    /// </summary>
    public class TreeListView : GridDataViewBase
    {
        public static readonly DependencyProperty KeyFieldNameProperty =
            DependencyProperty.Register("KeyFieldName", typeof(string), typeof(TreeListView), new PropertyMetadata(null, OnStructurePropertyChanged));

        public static readonly DependencyProperty ParentFieldNameProperty =
            DependencyProperty.Register("ParentFieldName", typeof(string), typeof(TreeListView), new PropertyMetadata(null, OnStructurePropertyChanged));

        public event EventHandler<TreeListNodeFilterEventArgs> CustomNodeFilter;

        public event EventHandler<TreeListNodeChangedEventArgs> NodeChanged;

        public event EventHandler<CustomColumnSortEventArgs> CustomColumnSort;

        public event EventHandler<CustomColumnDisplayTextEventArgs> CustomColumnDisplayText;

        /// <summary>
        /// Field holding a row's own key; with ParentFieldName it links the rows into a tree.
        /// </summary>
        public string KeyFieldName
        {
            get { return (string)GetValue(KeyFieldNameProperty); }
            set { SetValue(KeyFieldNameProperty, value); }
        }

        /// <summary>
        /// Field holding the key of a row's parent.
        /// </summary>
        public string ParentFieldName
        {
            get { return (string)GetValue(ParentFieldNameProperty); }
            set { SetValue(ParentFieldNameProperty, value); }
        }

        public TreeListControl TreeList
        {
            get { return DataControl as TreeListControl; }
        }

        /// <summary>
        /// The root nodes.
        /// </summary>
        public IList<TreeListNode> Nodes
        {
            // This returns a new copy of the root nodes, or an empty list when no TreeListControl
            // is attached, so adding to or removing from it changes no tree. In DevExpress, Nodes
            // is the live collection that unbound trees are built by adding to.
            get { return TreeList == null ? new List<TreeListNode>() : TreeList.RootNodes.ToList(); }
        }

        /// <summary>
        /// The focused node; setting it expands its parents and focuses it.
        /// </summary>
        public TreeListNode FocusedNode
        {
            get { return TreeList == null ? null : TreeList.GetNodeByRowHandle(FocusedRowHandle); }
            set
            {
                if (TreeList == null)
                {
                    return;
                }
                if (value == null)
                {
                    TreeList.SelectedItem = null;
                    return;
                }
                if (RevealNode(value))
                {
                    TreeList.RefreshVisibleRows();
                }
                FocusRow(value.RowHandle, false, false);
            }
        }

        public void ExpandAllNodes()
        {
            SetAllNodes(true);
        }

        public void CollapseAllNodes()
        {
            SetAllNodes(false);
        }

        public TreeListViewHitInfo CalcHitInfo(DependencyObject d)
        {
            HitKind kind;
            int rowHandle;
            ColumnBase column;
            FrameworkElement hit;
            HitTestCore(d, out kind, out rowHandle, out column, out hit);
            return (TreeListViewHitInfo)CreateHitInfo(kind, rowHandle, column, hit);
        }

        internal override GridViewHitInfoBase CreateHitInfo(HitKind kind, int rowHandle, ColumnBase column, FrameworkElement hit)
        {
            TreeListViewHitTest hitTest;
            switch (kind)
            {
                case HitKind.DataArea: hitTest = TreeListViewHitTest.DataArea; break;
                case HitKind.HeaderPanel: hitTest = TreeListViewHitTest.ColumnPanel; break;
                case HitKind.Header: hitTest = TreeListViewHitTest.ColumnButton; break;
                case HitKind.HeaderFilterButton: hitTest = TreeListViewHitTest.ColumnHeaderFilterButton; break;
                case HitKind.SearchPanel: hitTest = TreeListViewHitTest.SearchPanel; break;
                case HitKind.FilterPanel: hitTest = TreeListViewHitTest.FilterPanel; break;
                case HitKind.AutoFilterRow: hitTest = TreeListViewHitTest.AutoFilterRow; break;
                case HitKind.ExpandButton: hitTest = TreeListViewHitTest.NodeExpandButton; break;
                case HitKind.Row: hitTest = TreeListViewHitTest.Row; break;
                case HitKind.RowCell: hitTest = TreeListViewHitTest.RowCell; break;
                default: hitTest = TreeListViewHitTest.None; break;
            }
            return new TreeListViewHitInfo(hitTest, rowHandle, column, hit);
        }

        internal override RowControl CreateRowElement(RowInfo row, IList<ColumnBase> columns)
        {
            var node = row.Node;
            var element = new RowControl(new TreeListRowData(node), row.RowHandle);
            element.Children.Add(new Border { Width = Indent(node.Level) });
            if (node.HasChildren)
            {
                element.Children.Add(CreateExpandButton(node.IsExpanded, expanded => node.IsExpanded = expanded));
            }
            else
            {
                element.Children.Add(new Border { Width = Indent(1) });
            }
            AddCells(element, (RowData)element.DataContext, columns, 0);
            return element;
        }

        internal override double LeadingWidth
        {
            get { return 0; }
        }

        internal override void SetRowExpanded(RowInfo row, bool expanded)
        {
            if (row.Node != null && row.Node.HasChildren)
            {
                row.Node.IsExpanded = expanded;
            }
        }

        internal override RowInfo RevealRow(object row)
        {
            var node = TreeList == null ? null : TreeList.GetNodeByContent(row);
            if (node == null || !RevealNode(node))
            {
                return null;
            }
            TreeList.RefreshVisibleRows();
            return TreeList.VisibleRows.FirstOrDefault(info => info.Node == node);
        }

        /// <summary>
        /// Expands the parents of the node; true when one had to be expanded.
        /// </summary>
        private static bool RevealNode(TreeListNode node)
        {
            var changed = false;
            for (var parent = node.ParentNode; parent != null; parent = parent.ParentNode)
            {
                if (!parent.IsExpanded)
                {
                    parent.SetExpandedSilently(true);
                    changed = true;
                }
            }
            return changed;
        }

        private void SetAllNodes(bool expanded)
        {
            if (TreeList == null)
            {
                return;
            }
            foreach (var node in TreeList.RootNodes)
            {
                node.SetExpandedRecursive(expanded);
            }
            TreeList.RefreshVisibleRows();
        }

        internal bool RaiseCustomNodeFilter(TreeListNode node, bool visible)
        {
            var handler = CustomNodeFilter;
            if (handler == null)
            {
                return visible;
            }
            var args = new TreeListNodeFilterEventArgs(node, visible);
            handler(this, args);
            return args.Visible;
        }

        internal void RaiseNodeChanged(TreeListNode node, NodeChangeType changeType)
        {
            var handler = NodeChanged;
            if (handler != null)
            {
                handler(this, new TreeListNodeChangedEventArgs(node, changeType));
            }
        }

        internal void RaiseCustomColumnSort(CustomColumnSortEventArgs args)
        {
            var handler = CustomColumnSort;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal string RaiseCustomColumnDisplayText(ColumnBase column, int rowHandle, object value, string text)
        {
            var handler = CustomColumnDisplayText;
            if (handler == null)
            {
                return text;
            }
            var args = new CustomColumnDisplayTextEventArgs(column, rowHandle, value, text);
            handler(this, args);
            return args.DisplayText;
        }

        private static void OnStructurePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (TreeListView)d;
            if (view.DataControl != null)
            {
                view.DataControl.RefreshData();
            }
        }
    }
}
