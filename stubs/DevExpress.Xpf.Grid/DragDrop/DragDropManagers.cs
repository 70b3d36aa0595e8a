// Stand-in for the DevExpress WPF grid library (DevExpress.Xpf.Grid.DragDrop): dragging rows between grids and tree lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using DevExpress.Xpf.Grid.DragDrop;
using DevExpress.Xpf.Grid.TreeList;

namespace DevExpress.Xpf.Grid.DragDrop
{
    /// <summary>
    /// What a drag shows: the dragged object named in the drag indicator and the row it would
    /// drop on.
    /// </summary>
    public class DragDropViewInfo
    {
        public object FirstDraggingObject { get; set; }

        public FrameworkElement DropTargetRow { get; set; }

        public TableDragIndicatorPosition DragIndicatorPosition { get; set; }
    }

    /// <summary>
    /// Behaviour that lets rows of its data control be dragged (by the left mouse button) and
    /// rows of any control with such a behaviour be dropped on it. The dragged rows travel with
    /// the manager they come from; the target manager decides in OnDragOver whether to allow
    /// the drop (AllowDrop) and acts in OnDrop.
    /// </summary>
    public abstract class DragDropManagerBase : Behavior<DataControlBase>
    {
        private static readonly string DataFormat = typeof(DragDropManagerBase).FullName;

        private readonly DragDropViewInfo _viewInfo = new DragDropViewInfo();
        private IList _draggingRows = new List<object>();
        private Point? _dragStart;
        private Point _lastPoint;
        private Brush _targetRowBackground;

        protected DragDropManagerBase()
        {
            AllowDrop = true;
        }

        /// <summary>
        /// Whether rows may be dropped on this manager's control now.
        /// </summary>
        public bool AllowDrop { get; set; }

        /// <summary>
        /// The rows being dragged from this manager's control.
        /// </summary>
        public IList DraggingRows
        {
            get { return _draggingRows; }
        }

        public DragDropViewInfo ViewInfo
        {
            get { return _viewInfo; }
        }

        protected DataControlBase DataControl
        {
            get { return AssociatedObject; }
        }

        /// <summary>
        /// The row object a dragged row stands for.
        /// </summary>
        public virtual object GetObject(object row)
        {
            return row;
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.AllowDrop = true;
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
            AssociatedObject.DragEnter += OnDragEventOver;
            AssociatedObject.DragOver += OnDragEventOver;
            AssociatedObject.DragLeave += OnDragEventLeave;
            AssociatedObject.Drop += OnDragEventDrop;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
            AssociatedObject.DragEnter -= OnDragEventOver;
            AssociatedObject.DragOver -= OnDragEventOver;
            AssociatedObject.DragLeave -= OnDragEventLeave;
            AssociatedObject.Drop -= OnDragEventDrop;
            base.OnDetaching();
        }

        /// <summary>
        /// Whether a press of the mouse may start a drag: the left button on a data row.
        /// </summary>
        protected virtual bool CanStartDrag(MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return false;
            }
            var view = AssociatedObject.DataView;
            if (view == null)
            {
                return false;
            }
            HitKind kind;
            int rowHandle;
            ColumnBase column;
            FrameworkElement hit;
            view.HitTestCore(e.OriginalSource as DependencyObject, out kind, out rowHandle, out column, out hit);
            return kind == HitKind.Row || kind == HitKind.RowCell;
        }

        /// <summary>
        /// Called while rows dragged from sourceManager's control move over this control; shows
        /// where they would go.
        /// </summary>
        public virtual void OnDragOver(DragDropManagerBase sourceManager, UIElement source, Point pt)
        {
            _lastPoint = pt;
            ClearDragInfo(sourceManager);
            var rowElement = GetRowElement(GetVisibleHitTestElement(pt));
            if (rowElement == null)
            {
                return;
            }
            var position = GetDragIndicatorPositionForRowElement(rowElement);
            if (position == TableDragIndicatorPosition.None)
            {
                return;
            }
            _viewInfo.DropTargetRow = rowElement;
            _viewInfo.DragIndicatorPosition = position;
            var row = rowElement as RowControl;
            if (row != null)
            {
                _targetRowBackground = row.Background;
                row.Background = SystemColors.InactiveSelectionHighlightBrush;
            }
        }

        protected virtual void OnDrop(DragDropManagerBase sourceManager, UIElement source, Point pt)
        {
            ClearDragInfo(sourceManager);
        }

        protected virtual void OnDragLeave()
        {
            ClearDragInfo(this);
        }

        /// <summary>
        /// Removes the drop mark of the current drag.
        /// </summary>
        protected void ClearDragInfo(DragDropManagerBase sourceManager)
        {
            var row = _viewInfo.DropTargetRow as RowControl;
            if (row != null && _targetRowBackground != null)
            {
                row.Background = _targetRowBackground;
            }
            _targetRowBackground = null;
            _viewInfo.DropTargetRow = null;
            _viewInfo.DragIndicatorPosition = TableDragIndicatorPosition.None;
        }

        /// <summary>
        /// The element under a point of the control.
        /// </summary>
        protected UIElement GetVisibleHitTestElement(Point pt)
        {
            var result = VisualTreeHelper.HitTest(AssociatedObject, pt);
            for (var current = result == null ? null : result.VisualHit; current != null; current = VisualTreeHelper.GetParent(current))
            {
                var element = current as UIElement;
                if (element != null && element.IsVisible)
                {
                    return element;
                }
            }
            return null;
        }

        /// <summary>
        /// The row element holding an element; null outside rows (headers, panels).
        /// </summary>
        protected FrameworkElement GetRowElement(UIElement hitElement)
        {
            for (DependencyObject current = hitElement; current != null && current != AssociatedObject; current = VisualTreeHelper.GetParent(current))
            {
                if (current is RowControl)
                {
                    return (FrameworkElement)current;
                }
            }
            return null;
        }

        /// <summary>
        /// Where rows would drop relative to a row element: before it over its upper half,
        /// after it over its lower half.
        /// </summary>
        protected virtual TableDragIndicatorPosition GetDragIndicatorPositionForRowElement(FrameworkElement rowElement)
        {
            if (rowElement == null)
            {
                return TableDragIndicatorPosition.None;
            }
            var y = AssociatedObject.TranslatePoint(_lastPoint, rowElement).Y;
            return y < rowElement.ActualHeight / 2 ? TableDragIndicatorPosition.Top : TableDragIndicatorPosition.Bottom;
        }

        /// <summary>
        /// The rows a drag from this control takes: the selected rows, else the row pressed.
        /// </summary>
        protected virtual IList CollectDraggingRows(int pressedRowHandle)
        {
            var rows = AssociatedObject.SelectedItems.Cast<object>().ToList();
            if (rows.Count == 0)
            {
                var row = AssociatedObject.GetRow(pressedRowHandle);
                if (row != null)
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        private int _pressedRowHandle = DataControlBase.InvalidRowHandle;

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragStart = null;
            if (!CanStartDrag(e))
            {
                return;
            }
            HitKind kind;
            ColumnBase column;
            FrameworkElement hit;
            AssociatedObject.DataView.HitTestCore(e.OriginalSource as DependencyObject, out kind, out _pressedRowHandle, out column, out hit);
            _dragStart = e.GetPosition(AssociatedObject);
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _dragStart = null;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragStart == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            var moved = e.GetPosition(AssociatedObject) - _dragStart.Value;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            _dragStart = null;
            _draggingRows = CollectDraggingRows(_pressedRowHandle);
            if (_draggingRows.Count == 0)
            {
                return;
            }
            _viewInfo.FirstDraggingObject = GetObject(_draggingRows[0]);
            try
            {
                System.Windows.DragDrop.DoDragDrop(AssociatedObject, new DataObject(DataFormat, this), DragDropEffects.Move | DragDropEffects.Copy);
            }
            finally
            {
                _draggingRows = new List<object>();
                _viewInfo.FirstDraggingObject = null;
            }
        }

        private static DragDropManagerBase SourceOf(DragEventArgs e)
        {
            return e.Data.GetDataPresent(DataFormat) ? e.Data.GetData(DataFormat) as DragDropManagerBase : null;
        }

        private void OnDragEventOver(object sender, DragEventArgs e)
        {
            var sourceManager = SourceOf(e);
            if (sourceManager == null || sourceManager.DraggingRows.Count == 0)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }
            OnDragOver(sourceManager, AssociatedObject, e.GetPosition(AssociatedObject));
            e.Effects = AllowDrop ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private void OnDragEventLeave(object sender, DragEventArgs e)
        {
            OnDragLeave();
        }

        private void OnDragEventDrop(object sender, DragEventArgs e)
        {
            var sourceManager = SourceOf(e);
            e.Handled = true;
            if (sourceManager == null || sourceManager.DraggingRows.Count == 0)
            {
                return;
            }
            if (!AllowDrop)
            {
                ClearDragInfo(sourceManager);
                return;
            }
            OnDrop(sourceManager, AssociatedObject, e.GetPosition(AssociatedObject));
        }
    }

    /// <summary>
    /// Drag and drop of tree list nodes: dragged rows are nodes; a drop raises Drop with the
    /// target node.
    /// </summary>
    public class TreeListDragDropManager : DragDropManagerBase
    {
        public event EventHandler<TreeListDropEventArgs> Drop;

        protected TreeListControl TreeList
        {
            get { return AssociatedObject as TreeListControl; }
        }

        /// <summary>
        /// The content of a dragged node.
        /// </summary>
        public override object GetObject(object row)
        {
            var node = row as TreeListNode;
            return node != null ? node.Content : row;
        }

        protected override IList CollectDraggingRows(int pressedRowHandle)
        {
            var tree = TreeList;
            if (tree == null)
            {
                return base.CollectDraggingRows(pressedRowHandle);
            }
            var nodes = tree.SelectedItems.Cast<object>().Select(tree.GetNodeByContent).Where(node => node != null).ToList();
            if (nodes.Count == 0)
            {
                var node = tree.GetNodeByRowHandle(pressedRowHandle);
                if (node != null)
                {
                    nodes.Add(node);
                }
            }
            return nodes;
        }

        /// <summary>
        /// Rows dropped on a row go into its node.
        /// </summary>
        protected override TableDragIndicatorPosition GetDragIndicatorPositionForRowElement(FrameworkElement rowElement)
        {
            var position = base.GetDragIndicatorPositionForRowElement(rowElement);
            if (position == TableDragIndicatorPosition.None)
            {
                return position;
            }
            return TableDragIndicatorPosition.InRow;
        }

        /// <summary>
        /// Raises Drop for the node under the point and returns its arguments.
        /// </summary>
        protected TreeListDropEventArgs RaiseDropEvent(DragDropManagerBase sourceManager, Point pt)
        {
            var rowElement = GetRowElement(GetVisibleHitTestElement(pt));
            var rowData = rowElement == null ? null : rowElement.DataContext as TreeListRowData;
            var position = rowElement == null ? TableDragIndicatorPosition.None : GetDragIndicatorPositionForRowElement(rowElement);
            DropTargetType dropTargetType;
            switch (position)
            {
                case TableDragIndicatorPosition.InRow:
                    dropTargetType = DropTargetType.InsertRowsIntoNode;
                    break;
                case TableDragIndicatorPosition.Top:
                    dropTargetType = DropTargetType.InsertRowsBefore;
                    break;
                case TableDragIndicatorPosition.Bottom:
                    dropTargetType = DropTargetType.InsertRowsAfter;
                    break;
                default:
                    dropTargetType = DropTargetType.None;
                    break;
            }
            var args = new TreeListDropEventArgs(sourceManager, sourceManager.DraggingRows, rowData == null ? null : rowData.Node, dropTargetType);
            var handler = Drop;
            if (handler != null)
            {
                handler(this, args);
            }
            return args;
        }
    }
}

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// Drag and drop of grid rows: dragged rows are the row objects.
    /// </summary>
    public class GridDragDropManager : DragDropManagerBase
    {
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    /// <summary>
    /// Rows dropped on a tree list: the node dropped on and whether they go into it, before or
    /// after it.
    /// </summary>
    public class TreeListDropEventArgs : EventArgs
    {
        public TreeListDropEventArgs(DragDropManagerBase sourceManager, IList draggedRows, TreeListNode targetNode, DropTargetType dropTargetType)
        {
            SourceManager = sourceManager;
            DraggedRows = draggedRows;
            TargetNode = targetNode;
            DropTargetType = dropTargetType;
        }

        public DragDropManagerBase SourceManager { get; private set; }

        public IList DraggedRows { get; private set; }

        public TreeListNode TargetNode { get; private set; }

        public DropTargetType DropTargetType { get; private set; }

        public bool Handled { get; set; }
    }
}
