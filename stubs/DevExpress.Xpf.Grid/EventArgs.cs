// Stand-in for the DevExpress WPF grid library (DevExpress.Xpf.Grid): arguments of the grid and tree list events.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Filtering;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// Lets a handler decide whether a source row passes the filter: set Visible and Handled.
    /// Visible starts as the grid's own decision.
    /// </summary>
    public class RowFilterEventArgs : EventArgs
    {
        public RowFilterEventArgs(GridControl source, int listSourceRowIndex, bool visible)
        {
            Source = source;
            ListSourceRowIndex = listSourceRowIndex;
            Visible = visible;
        }

        public GridControl Source { get; private set; }

        public int ListSourceRowIndex { get; private set; }

        public bool Visible { get; set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// Lets a handler order two values of a column (or, for grouping, say whether they fall into
    /// one group: Result 0). Used when Handled is set.
    /// </summary>
    public class CustomColumnSortEventArgs : EventArgs
    {
        public CustomColumnSortEventArgs(ColumnBase column, object value1, object value2, int listSourceRowIndex1, int listSourceRowIndex2, int result)
        {
            Column = column;
            Value1 = value1;
            Value2 = value2;
            ListSourceRowIndex1 = listSourceRowIndex1;
            ListSourceRowIndex2 = listSourceRowIndex2;
            Result = result;
        }

        public ColumnBase Column { get; private set; }

        public object Value1 { get; private set; }

        public object Value2 { get; private set; }

        public int ListSourceRowIndex1 { get; private set; }

        public int ListSourceRowIndex2 { get; private set; }

        public int Result { get; set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// Lets a handler change the text a cell shows for a value.
    /// </summary>
    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(ColumnBase column, int rowHandle, object value, string displayText)
        {
            Column = column;
            RowHandle = rowHandle;
            Value = value;
            DisplayText = displayText;
        }

        public ColumnBase Column { get; private set; }

        public int RowHandle { get; private set; }

        public object Value { get; private set; }

        public string DisplayText { get; set; }
    }

    /// <summary>
    /// A row (or group row) that was expanded, collapsed or otherwise acted on.
    /// </summary>
    public class RowEventArgs : RoutedEventArgs
    {
        public RowEventArgs(RoutedEvent routedEvent, object source, int rowHandle, object row)
            : base(routedEvent, source)
        {
            RowHandle = rowHandle;
            Row = row;
        }

        public int RowHandle { get; private set; }

        public object Row { get; private set; }
    }

    public class FocusedRowChangedEventArgs : RoutedEventArgs
    {
        public FocusedRowChangedEventArgs(RoutedEvent routedEvent, DataViewBase source, object oldRow, object newRow)
            : base(routedEvent, source)
        {
            OldRow = oldRow;
            NewRow = newRow;
        }

        public object OldRow { get; private set; }

        public object NewRow { get; private set; }
    }

    public class RowDoubleClickEventArgs : RoutedEventArgs
    {
        public RowDoubleClickEventArgs(RoutedEvent routedEvent, DataViewBase source, GridViewHitInfoBase hitInfo)
            : base(routedEvent, source)
        {
            HitInfo = hitInfo;
        }

        public GridViewHitInfoBase HitInfo { get; private set; }
    }

    public class ColumnHeaderClickEventArgs : RoutedEventArgs
    {
        public ColumnHeaderClickEventArgs(RoutedEvent routedEvent, DataViewBase source, ColumnBase column)
            : base(routedEvent, source)
        {
            Column = column;
        }

        public ColumnBase Column { get; private set; }
    }

    /// <summary>
    /// The filter editor the view is about to show; set Handled to show it yourself.
    /// </summary>
    public class FilterEditorEventArgs : RoutedEventArgs
    {
        public FilterEditorEventArgs(RoutedEvent routedEvent, DataViewBase source, FilterControl filterControl)
            : base(routedEvent, source)
        {
            FilterControl = filterControl;
        }

        public FilterControl FilterControl { get; private set; }
    }

    /// <summary>
    /// The drop-down of a column's filter button, filled with the distinct values of the column;
    /// a handler may replace its items.
    /// </summary>
    public class FilterPopupEventArgs : RoutedEventArgs
    {
        public FilterPopupEventArgs(RoutedEvent routedEvent, DataViewBase source, ColumnBase column, ComboBoxEdit comboBoxEdit)
            : base(routedEvent, source)
        {
            Column = column;
            ComboBoxEdit = comboBoxEdit;
        }

        public ColumnBase Column { get; private set; }

        public ComboBoxEdit ComboBoxEdit { get; private set; }
    }

    /// <summary>
    /// An entry of a column filter drop-down: the text shown and the value filtered on.
    /// </summary>
    public class CustomComboBoxItem
    {
        public object DisplayValue { get; set; }

        public object EditValue { get; set; }

        public override string ToString()
        {
            return DisplayValue == null ? string.Empty : DisplayValue.ToString();
        }
    }

    /// <summary>
    /// What a context menu was opened on.
    /// </summary>
    public class GridMenuInfo
    {
        public GridMenuInfo(GridMenuType menuType, ColumnBase column, int rowHandle)
        {
            MenuType = menuType;
            Column = column;
            RowHandle = rowHandle;
        }

        public GridMenuType MenuType { get; private set; }

        public ColumnBase Column { get; private set; }

        public int RowHandle { get; private set; }
    }

    public class GridColumnMenuInfo : GridMenuInfo
    {
        public GridColumnMenuInfo(GridColumn column)
            : base(GridMenuType.Column, column, DataControlBase.InvalidRowHandle)
        {
        }

        public new GridColumn Column
        {
            get { return (GridColumn)base.Column; }
        }
    }

    /// <summary>
    /// A context menu about to open: handlers add, remove or replace its items in Customizations,
    /// or set Handled to show no menu.
    /// </summary>
    public class GridMenuEventArgs : RoutedEventArgs
    {
        private readonly ObservableCollection<BarItem> _customizations = new ObservableCollection<BarItem>();

        public GridMenuEventArgs(RoutedEvent routedEvent, DataViewBase source, GridMenuInfo menuInfo, FrameworkElement targetElement)
            : base(routedEvent, source)
        {
            MenuInfo = menuInfo;
            TargetElement = targetElement;
        }

        public new DataViewBase Source
        {
            get { return (DataViewBase)base.Source; }
        }

        public GridMenuType MenuType
        {
            get { return MenuInfo.MenuType; }
        }

        public GridMenuInfo MenuInfo { get; private set; }

        public FrameworkElement TargetElement { get; private set; }

        public ObservableCollection<BarItem> Customizations
        {
            get { return _customizations; }
        }
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    /// <summary>
    /// Lets a handler decide whether a node passes the filter: set Visible and Handled.
    /// </summary>
    public class TreeListNodeFilterEventArgs : EventArgs
    {
        public TreeListNodeFilterEventArgs(TreeListNode node, bool visible)
        {
            Node = node;
            Visible = visible;
        }

        public TreeListNode Node { get; private set; }

        public bool Visible { get; set; }

        public bool Handled { get; set; }
    }

    public class TreeListNodeChangedEventArgs : EventArgs
    {
        public TreeListNodeChangedEventArgs(TreeListNode node, NodeChangeType changeType)
        {
            Node = node;
            ChangeType = changeType;
        }

        public TreeListNode Node { get; private set; }

        public NodeChangeType ChangeType { get; private set; }
    }
}
