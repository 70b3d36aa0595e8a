// Stand-in for the DevExpress WPF grid library (DevExpress.Xpf.Grid): grid and tree list columns.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DevExpress.Data;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// A column: which field of the row object it shows, its header, width, visibility and sort
    /// order. Changes are handed to the control the column belongs to.
    /// </summary>
    public abstract class BaseColumn : FrameworkContentElement
    {
        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool), typeof(BaseColumn), new PropertyMetadata(true, OnDataPropertyChanged));

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(BaseColumn), new PropertyMetadata(null, OnLayoutPropertyChanged));

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double), typeof(BaseColumn), new PropertyMetadata(100d, OnLayoutPropertyChanged));

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        /// <summary>
        /// The control the column belongs to.
        /// </summary>
        internal DataControlBase Owner { get; set; }

        protected static void OnLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = (BaseColumn)d;
            if (column.Owner != null)
            {
                column.Owner.OnColumnLayoutChanged();
            }
        }

        protected static void OnDataPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = (BaseColumn)d;
            if (column.Owner != null)
            {
                column.Owner.OnColumnDataChanged();
            }
        }
    }

    public abstract class ColumnBase : BaseColumn
    {
        public static readonly DependencyProperty FieldNameProperty =
            DependencyProperty.Register("FieldName", typeof(string), typeof(ColumnBase), new PropertyMetadata(string.Empty, OnDataPropertyChanged));

        public static readonly DependencyProperty SortOrderProperty =
            DependencyProperty.Register("SortOrder", typeof(ColumnSortOrder), typeof(ColumnBase), new PropertyMetadata(ColumnSortOrder.None, OnSortOrderChanged));

        public static readonly DependencyProperty CellTemplateProperty =
            DependencyProperty.Register("CellTemplate", typeof(DataTemplate), typeof(ColumnBase), new PropertyMetadata(null, OnLayoutPropertyChanged));

        private static int _sortSequence;

        public string FieldName
        {
            get { return (string)GetValue(FieldNameProperty); }
            set { SetValue(FieldNameProperty, value); }
        }

        public ColumnSortOrder SortOrder
        {
            get { return (ColumnSortOrder)GetValue(SortOrderProperty); }
            set { SetValue(SortOrderProperty, value); }
        }

        /// <summary>
        /// Shows each cell of the column instead of its text; the template is given the cell data.
        /// </summary>
        public DataTemplate CellTemplate
        {
            get { return (DataTemplate)GetValue(CellTemplateProperty); }
            set { SetValue(CellTemplateProperty, value); }
        }

        /// <summary>
        /// Position among the sorted columns: the column sorted first sorts first. -1 when not sorted.
        /// </summary>
        public int SortIndex { get; internal set; } = -1;

        /// <summary>
        /// The header text: the Header when set, else the field name.
        /// </summary>
        public object HeaderCaption
        {
            get { return Header ?? FieldName ?? string.Empty; }
        }

        private static void OnSortOrderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = (ColumnBase)d;
            if ((ColumnSortOrder)e.NewValue == ColumnSortOrder.None)
            {
                column.SortIndex = -1;
            }
            else if ((ColumnSortOrder)e.OldValue == ColumnSortOrder.None)
            {
                column.SortIndex = ++_sortSequence;
            }
            OnDataPropertyChanged(d, e);
        }
    }

    public abstract class GridColumnBase : ColumnBase
    {
    }

    /// <summary>
    /// Column of a GridControl; a GroupIndex of 0 or more groups the rows by it.
    /// </summary>
    public class GridColumn : GridColumnBase
    {
        public static readonly DependencyProperty GroupIndexProperty =
            DependencyProperty.Register("GroupIndex", typeof(int), typeof(GridColumn), new PropertyMetadata(-1, OnDataPropertyChanged));

        public int GroupIndex
        {
            get { return (int)GetValue(GroupIndexProperty); }
            set { SetValue(GroupIndexProperty, value); }
        }

        public bool IsGrouped
        {
            get { return GroupIndex >= 0; }
        }
    }

    /// <summary>
    /// Column of a TreeListControl.
    /// </summary>
    public class TreeListColumn : ColumnBase
    {
    }

    /// <summary>
    /// The columns of a control; the string indexer finds a column by its field name (null when none).
    /// </summary>
    public class ColumnCollectionBase<T> : ObservableCollection<T> where T : ColumnBase
    {
        public T this[string fieldName]
        {
            get { return this.FirstOrDefault(column => column.FieldName == fieldName); }
        }
    }

    public class GridColumnCollection : ColumnCollectionBase<GridColumn>
    {
    }

    public class TreeListColumnCollection : ColumnCollectionBase<TreeListColumn>
    {
    }
}
