// Stand-in for the DevExpress WPF grid library (DevExpress.Xpf.Grid.Automation): UI automation peers of the grid, its rows and cells.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;

namespace DevExpress.Xpf.Grid.Automation
{
    /// <summary>
    /// Peer of a GridControl: its children are the peers of the shown rows.
    /// </summary>
    public class GridControlAutomationPeer : FrameworkElementAutomationPeer
    {
        private readonly Dictionary<int, AutomationPeer> _rowPeers = new Dictionary<int, AutomationPeer>();

        public GridControlAutomationPeer(GridControl owner)
            : base(owner)
        {
        }

        public GridControl GridControl
        {
            get { return Owner as GridControl; }
        }

        protected virtual AutomationPeer CreateRowPeer(int rowHandle)
        {
            return new GridRowAutomationPeer(rowHandle, GridControl);
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            var children = new List<AutomationPeer>();
            if (GridControl == null)
            {
                return children;
            }
            foreach (var row in GridControl.VisibleRows)
            {
                AutomationPeer peer;
                if (!_rowPeers.TryGetValue(row.RowHandle, out peer))
                {
                    peer = CreateRowPeer(row.RowHandle);
                    _rowPeers[row.RowHandle] = peer;
                }
                children.Add(peer);
            }
            return children;
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.DataGrid;
        }

        protected override string GetClassNameCore()
        {
            return "GridControl";
        }
    }

    /// <summary>
    /// Peer of something shown by a data control that may or may not have an element; it reads
    /// position and focus from the element when there is one.
    /// </summary>
    public abstract class DataControlItemAutomationPeerBase : AutomationPeer
    {
        protected DataControlItemAutomationPeerBase(int rowHandle, DataControlBase dataControl)
        {
            RowHandle = rowHandle;
            DataControl = dataControl;
        }

        public int RowHandle { get; private set; }

        public DataControlBase DataControl { get; private set; }

        protected abstract FrameworkElement Element { get; }

        protected override string GetAcceleratorKeyCore()
        {
            return string.Empty;
        }

        protected override string GetAccessKeyCore()
        {
            return string.Empty;
        }

        protected override string GetAutomationIdCore()
        {
            return string.Empty;
        }

        protected override Rect GetBoundingRectangleCore()
        {
            var element = Element;
            if (element == null || PresentationSource.FromVisual(element) == null)
            {
                return Rect.Empty;
            }
            var topLeft = element.PointToScreen(new Point(0, 0));
            return new Rect(topLeft, new Size(element.ActualWidth, element.ActualHeight));
        }

        protected override Point GetClickablePointCore()
        {
            var bounds = GetBoundingRectangleCore();
            return bounds.IsEmpty ? new Point(double.NaN, double.NaN) : new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
        }

        protected override string GetHelpTextCore()
        {
            return string.Empty;
        }

        protected override string GetItemStatusCore()
        {
            return string.Empty;
        }

        protected override string GetItemTypeCore()
        {
            return string.Empty;
        }

        protected override AutomationPeer GetLabeledByCore()
        {
            return null;
        }

        protected override AutomationOrientation GetOrientationCore()
        {
            return AutomationOrientation.None;
        }

        protected override bool HasKeyboardFocusCore()
        {
            return Element != null && Element.IsKeyboardFocusWithin;
        }

        protected override bool IsContentElementCore()
        {
            return true;
        }

        protected override bool IsControlElementCore()
        {
            return true;
        }

        protected override bool IsEnabledCore()
        {
            return DataControl == null || DataControl.IsEnabled;
        }

        protected override bool IsKeyboardFocusableCore()
        {
            return false;
        }

        protected override bool IsOffscreenCore()
        {
            return Element == null || !Element.IsVisible;
        }

        protected override bool IsPasswordCore()
        {
            return false;
        }

        protected override bool IsRequiredForFormCore()
        {
            return false;
        }

        protected override void SetFocusCore()
        {
            if (DataControl != null && DataControl.DataView != null)
            {
                DataControl.DataView.FocusRow(RowHandle, false, false);
            }
        }

        /// <summary>
        /// Every row and cell peer of this stub gives null for each pattern, while the cell peers
        /// of the DevExpress grid implement UI Automation patterns such as Value and GridItem.
        /// </summary>
        public override object GetPattern(PatternInterface patternInterface)
        {
            return null;
        }

        protected DataViewBase View
        {
            get { return DataControl == null ? null : DataControl.DataView; }
        }
    }

    /// <summary>
    /// Peer of one row: its children are the peers of its cells, one per visible column.
    /// </summary>
    public class GridRowAutomationPeer : DataControlItemAutomationPeerBase
    {
        public GridRowAutomationPeer(int rowHandle, DataControlBase dataControl)
            : base(rowHandle, dataControl)
        {
        }

        protected override FrameworkElement Element
        {
            get { return View == null ? null : View.GetRowElementByRowHandle(RowHandle); }
        }

        protected virtual GridCellAutomationPeer GetCellPeer(int columnIndex, bool force = false)
        {
            return new GridCellAutomationPeer(RowHandle, columnIndex, DataControl);
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            var count = DataControl == null ? 0 : DataControl.VisibleColumnsCore.Count;
            return Enumerable.Range(0, count).Select(index => (AutomationPeer)GetCellPeer(index)).ToList();
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.DataItem;
        }

        protected override string GetAutomationIdCore()
        {
            return "Row" + RowHandle.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        protected override string GetClassNameCore()
        {
            return "GridRow";
        }

        protected override string GetNameCore()
        {
            var row = DataControl == null ? null : DataControl.GetRow(RowHandle);
            return row == null ? string.Empty : row.ToString();
        }
    }

    /// <summary>
    /// Peer of one cell; its name is the cell's text.
    /// </summary>
    public class GridCellAutomationPeer : DataControlItemAutomationPeerBase
    {
        private readonly int _columnIndex;

        public GridCellAutomationPeer(int rowHandle, int columnIndex, DataControlBase dataControl)
            : base(rowHandle, dataControl)
        {
            _columnIndex = columnIndex;
        }

        /// <summary>
        /// The visible column at the cell's index; null when there is none.
        /// </summary>
        public ColumnBase Column
        {
            get
            {
                var columns = DataControl == null ? null : DataControl.VisibleColumnsCore;
                return columns != null && _columnIndex >= 0 && _columnIndex < columns.Count ? columns[_columnIndex] : null;
            }
        }

        protected override FrameworkElement Element
        {
            get { return View == null ? null : View.GetCellElementByRowHandleAndColumn(RowHandle, Column); }
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            return new List<AutomationPeer>();
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Custom;
        }

        protected override string GetClassNameCore()
        {
            return "GridCell";
        }

        protected override string GetNameCore()
        {
            var column = Column;
            if (column == null || DataControl == null)
            {
                return string.Empty;
            }
            var value = DataControlBase.GetFieldValue(DataControl.GetRow(RowHandle), column.FieldName);
            return DataControl.GetDisplayText(column, RowHandle, value);
        }
    }
}
