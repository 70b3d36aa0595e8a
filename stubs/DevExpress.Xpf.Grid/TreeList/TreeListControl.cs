// Stand-in for the DevExpress WPF grid library (DevExpress.Xpf.Grid): the tree list control and its nodes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Data;
using DevExpress.Xpf.Grid.TreeList;
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// A node of a tree list: one row object with its child nodes. Expanding or collapsing it
    /// shows or hides the children.
    /// </summary>
    public class TreeListNode
    {
        private readonly List<TreeListNode> _nodes = new List<TreeListNode>();
        private bool _isExpanded;

        /// <summary>
        /// In this stub only the control creates nodes, and Content can be set only inside the
        /// assembly. The DevExpress TreeListNode has public constructors and a settable Content, so
        /// code can build nodes by hand for an unbound tree.
        /// </summary>
        internal TreeListNode(TreeListControl owner, object content)
        {
            Owner = owner;
            Content = content;
        }

        internal TreeListControl Owner { get; private set; }

        public object Content { get; internal set; }

        public TreeListNode ParentNode { get; internal set; }

        public IList<TreeListNode> Nodes
        {
            get { return _nodes; }
        }

        internal List<TreeListNode> NodeList
        {
            get { return _nodes; }
        }

        public bool HasChildren
        {
            get { return _nodes.Count > 0; }
        }

        public int Level
        {
            get { return ParentNode == null ? 0 : ParentNode.Level + 1; }
        }

        public int RowHandle { get; internal set; }

        /// <summary>
        /// Whether the node passed the filter (directly or through a child that did).
        /// </summary>
        public bool IsVisible { get; internal set; }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded == value)
                {
                    return;
                }
                _isExpanded = value;
                Owner.OnNodeExpandedChanged(this);
            }
        }

        public void ExpandAll()
        {
            SetExpandedRecursive(true);
            Owner.OnNodeExpandedChanged(this);
        }

        public void CollapseAll()
        {
            SetExpandedRecursive(false);
            Owner.OnNodeExpandedChanged(this);
        }

        internal void SetExpandedRecursive(bool expanded)
        {
            _isExpanded = expanded;
            foreach (var child in _nodes)
            {
                child.SetExpandedRecursive(expanded);
            }
        }

        internal void SetExpandedSilently(bool expanded)
        {
            _isExpanded = expanded;
        }
    }

    /// <summary>
    /// Shows the rows of ItemsSource as a tree through its columns in its TreeListView. The
    /// view's KeyFieldName and ParentFieldName link the flat rows into nodes (a row whose parent
    /// key is found nowhere is a root); without them every row is a root. A node shows when it
    /// passes the filter or one of its descendants does; siblings are sorted by the sorted
    /// columns. Nodes start collapsed.
    /// </summary>
    public class TreeListControl : GridDataControlBase
    {
        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(TreeListView), typeof(TreeListControl), new PropertyMetadata(null, OnViewChanged));

        private readonly TreeListColumnCollection _columns = new TreeListColumnCollection();
        private readonly Dictionary<object, TreeListNode> _nodesByContent = new Dictionary<object, TreeListNode>();
        private readonly Dictionary<int, RowInfo> _rowsByHandle = new Dictionary<int, RowInfo>();
        private readonly List<TreeListNode> _rootNodes = new List<TreeListNode>();
        private bool _building;

        public TreeListControl()
        {
            _columns.CollectionChanged += (sender, e) => OnColumnsChanged(e);
            View = new TreeListView();
        }

        public TreeListColumnCollection Columns
        {
            get { return _columns; }
        }

        public TreeListView View
        {
            get { return (TreeListView)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        internal IList<TreeListNode> RootNodes
        {
            get { return _rootNodes; }
        }

        internal override DataViewBase DataView
        {
            get { return View; }
        }

        internal override IEnumerable<ColumnBase> ColumnsCore
        {
            get { return _columns; }
        }

        internal override RowInfo FindRow(int rowHandle)
        {
            RowInfo info;
            return _rowsByHandle.TryGetValue(rowHandle, out info) ? info : null;
        }

        internal TreeListNode GetNodeByRowHandle(int rowHandle)
        {
            var info = FindRow(rowHandle);
            return info == null ? null : info.Node;
        }

        internal TreeListNode GetNodeByContent(object content)
        {
            TreeListNode node;
            return content != null && _nodesByContent.TryGetValue(content, out node) ? node : null;
        }

        internal override void RaiseCustomColumnSort(CustomColumnSortEventArgs args)
        {
            if (View != null)
            {
                View.RaiseCustomColumnSort(args);
            }
        }

        internal override string GetDisplayText(ColumnBase column, int rowHandle, object value)
        {
            var text = base.GetDisplayText(column, rowHandle, value);
            return View == null ? text : View.RaiseCustomColumnDisplayText(column, rowHandle, value, text);
        }

        internal override void ReorderColumns(IList<ColumnBase> order)
        {
            var index = 0;
            foreach (TreeListColumn column in order)
            {
                var current = _columns.IndexOf(column);
                if (current >= 0 && current != index)
                {
                    _columns.Move(current, index);
                }
                index++;
            }
        }

        internal void OnNodeExpandedChanged(TreeListNode node)
        {
            if (_building)
            {
                // The rows are being read again; the new state shows when they are arranged.
                return;
            }
            RefreshVisibleRows();
            if (View != null)
            {
                View.RaiseNodeChanged(node, node.IsExpanded ? NodeChangeType.Expand : NodeChangeType.Collapse);
            }
        }

        internal override List<RowInfo> BuildVisibleRows()
        {
            List<TreeListNode> added;
            _building = true;
            try
            {
                added = BuildNodes();
                SortNodes(_rootNodes);
                ApplyFilter();
                NumberNodes();
            }
            finally
            {
                _building = false;
            }
            if (View != null)
            {
                foreach (var node in added)
                {
                    View.RaiseNodeChanged(node, NodeChangeType.Add);
                }
            }
            return ArrangeVisibleRows();
        }

        /// <summary>
        /// Links the rows into nodes, reusing the node of a row seen before so that its expanded
        /// state stays. Returns the nodes that are new.
        /// </summary>
        private List<TreeListNode> BuildNodes()
        {
            var keyField = View == null ? null : View.KeyFieldName;
            var parentField = View == null ? null : View.ParentFieldName;
            var previous = new Dictionary<object, TreeListNode>(_nodesByContent);
            var added = new List<TreeListNode>();
            _nodesByContent.Clear();
            _rootNodes.Clear();

            var nodes = new List<TreeListNode>();
            foreach (var row in ListSource)
            {
                if (row == null || _nodesByContent.ContainsKey(row))
                {
                    continue;
                }
                TreeListNode node;
                if (!previous.TryGetValue(row, out node))
                {
                    node = new TreeListNode(this, row);
                    added.Add(node);
                }
                node.NodeList.Clear();
                node.ParentNode = null;
                _nodesByContent[row] = node;
                nodes.Add(node);
            }

            var byKey = new Dictionary<object, TreeListNode>();
            if (!string.IsNullOrEmpty(keyField) && !string.IsNullOrEmpty(parentField))
            {
                foreach (var node in nodes)
                {
                    var key = GetFieldValue(node.Content, keyField);
                    if (key != null && !byKey.ContainsKey(key))
                    {
                        byKey[key] = node;
                    }
                }
            }

            foreach (var node in nodes)
            {
                TreeListNode parent = null;
                if (byKey.Count > 0)
                {
                    var parentKey = GetFieldValue(node.Content, parentField);
                    if (parentKey != null && byKey.TryGetValue(parentKey, out parent) && (parent == node || IsAncestor(node, parent)))
                    {
                        parent = null;
                    }
                }
                if (parent == null)
                {
                    _rootNodes.Add(node);
                }
                else
                {
                    node.ParentNode = parent;
                    parent.NodeList.Add(node);
                }
            }
            return added;
        }

        private static bool IsAncestor(TreeListNode candidate, TreeListNode node)
        {
            for (var current = node.ParentNode; current != null; current = current.ParentNode)
            {
                if (current == candidate)
                {
                    return true;
                }
            }
            return false;
        }

        private void SortNodes(List<TreeListNode> nodes)
        {
            var sortColumns = _columns.Where(c => c.SortOrder != ColumnSortOrder.None).OrderBy(c => c.SortIndex).ToList();
            if (sortColumns.Count > 0 && nodes.Count > 1)
            {
                var positions = nodes.Select((node, position) => new { node, position }).ToList();
                positions.Sort((a, b) =>
                {
                    foreach (var column in sortColumns)
                    {
                        var result = CompareValues(column, GetFieldValue(a.node.Content, column.FieldName), GetFieldValue(b.node.Content, column.FieldName),
                            ListSource.IndexOf(a.node.Content), ListSource.IndexOf(b.node.Content));
                        if (result != 0)
                        {
                            return column.SortOrder == ColumnSortOrder.Descending ? -result : result;
                        }
                    }
                    return a.position.CompareTo(b.position);
                });
                nodes.Clear();
                nodes.AddRange(positions.Select(p => p.node));
            }
            foreach (var node in nodes)
            {
                SortNodes(node.NodeList);
            }
        }

        private void ApplyFilter()
        {
            var evaluator = CreateEvaluator(GetEffectiveFilter());
            foreach (var node in _rootNodes)
            {
                Filter(node, evaluator);
            }
        }

        private bool Filter(TreeListNode node, Data.Filtering.Helpers.ExpressionEvaluator evaluator)
        {
            var anyChild = false;
            foreach (var child in node.NodeList)
            {
                anyChild |= Filter(child, evaluator);
            }
            var visible = evaluator == null || evaluator.Fit(node.Content);
            if (View != null)
            {
                visible = View.RaiseCustomNodeFilter(node, visible);
            }
            node.IsVisible = visible || anyChild;
            return node.IsVisible;
        }

        private void NumberNodes()
        {
            _rowsByHandle.Clear();
            var handle = 0;
            foreach (var node in _rootNodes)
            {
                Number(node, ref handle);
            }
        }

        private void Number(TreeListNode node, ref int handle)
        {
            node.RowHandle = handle++;
            _rowsByHandle[node.RowHandle] = new RowInfo
            {
                RowHandle = node.RowHandle,
                Row = node.Content,
                ListSourceIndex = ListSource.IndexOf(node.Content),
                Level = node.Level,
                Node = node
            };
            foreach (var child in node.NodeList)
            {
                Number(child, ref handle);
            }
        }

        internal override List<RowInfo> ArrangeVisibleRows()
        {
            var visible = new List<RowInfo>();
            AddVisible(_rootNodes, visible);
            return visible;
        }

        private void AddVisible(IEnumerable<TreeListNode> nodes, List<RowInfo> visible)
        {
            foreach (var node in nodes.Where(n => n.IsVisible))
            {
                visible.Add(_rowsByHandle[node.RowHandle]);
                if (node.IsExpanded)
                {
                    AddVisible(node.NodeList, visible);
                }
            }
        }

        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TreeListControl)d).AttachView((DataViewBase)e.OldValue, (DataViewBase)e.NewValue);
        }
    }
}
