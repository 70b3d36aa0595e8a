// Stand-in for the DevExpress WPF grid library (DevExpress.Xpf.Grid): the elements a view is made of.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// Header of one column; its data context is the column. Holds the caption, the sort mark
    /// and the filter button.
    /// </summary>
    public class GridColumnHeader : ContentControl
    {
        internal GridColumnHeader(ColumnBase column, string sortMark, ColumnHeaderFilterControl filterControl)
        {
            DataContext = column;
            Width = column.Width;
            BorderBrush = SystemColors.ControlDarkBrush;
            BorderThickness = new Thickness(0, 0, 1, 1);
            Padding = new Thickness(4, 2, 4, 2);
            Background = SystemColors.ControlBrush;

            var panel = new DockPanel { LastChildFill = true };
            if (filterControl != null)
            {
                DockPanel.SetDock(filterControl, Dock.Right);
                panel.Children.Add(filterControl);
            }
            var caption = new TextBlock { Text = column.HeaderCaption + sortMark, TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Center };
            panel.Children.Add(caption);
            Content = panel;
            Column = column;
        }

        public ColumnBase Column { get; private set; }
    }

    /// <summary>
    /// Filter button of a column header: a drop-down of the column's values; choosing one
    /// filters the column by it.
    /// </summary>
    public class ColumnHeaderFilterControl : ContentControl
    {
        internal ColumnHeaderFilterControl(ComboBoxEdit popup)
        {
            ColumnFilterPopup = popup;
            Content = popup;
        }

        public ComboBoxEdit ColumnFilterPopup { get; private set; }
    }

    /// <summary>
    /// The row of column headers, in visible order.
    /// </summary>
    public class StackVisibleIndexPanel : StackPanel
    {
        public StackVisibleIndexPanel()
        {
            Orientation = Orientation.Horizontal;
        }
    }

    /// <summary>
    /// The group panel: the headers of the grouped columns, in group order.
    /// </summary>
    public class GroupPanelColumnItemsControl : ItemsControl
    {
        public GroupPanelColumnItemsControl()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            ItemsPanel = new ItemsPanelTemplate(panel);
            MinHeight = 24;
            Background = SystemColors.ControlLightBrush;
        }
    }

    /// <summary>
    /// One shown row; its data context is the row data (or, for the auto filter row, the filter
    /// cell data).
    /// </summary>
    public class RowControl : StackPanel
    {
        internal RowControl(object dataContext, int rowHandle)
        {
            Orientation = Orientation.Horizontal;
            DataContext = dataContext;
            RowHandle = rowHandle;
            Background = Brushes.Transparent;
        }

        public int RowHandle { get; private set; }

        internal void SetSelected(bool selected, bool focused)
        {
            Background = selected ? SystemColors.HighlightBrush : Brushes.Transparent;
            TextElement.SetForeground(this, selected ? SystemColors.HighlightTextBrush : SystemColors.ControlTextBrush);
            if (focused)
            {
                BringIntoView();
            }
        }
    }

    /// <summary>
    /// A group row: expand button, column caption, group value and row count.
    /// </summary>
    public class GroupRowControl : RowControl
    {
        internal GroupRowControl(RowData rowData, int rowHandle)
            : base(rowData, rowHandle)
        {
        }
    }

    /// <summary>
    /// One data cell; its data context is the cell data, shown through the column's cell template
    /// where it has one.
    /// </summary>
    public class GridCellContentPresenter : ContentControl
    {
        internal GridCellContentPresenter(GridCellData cellData)
        {
            DataContext = cellData;
            Width = cellData.Column.Width;
            Padding = new Thickness(4, 1, 4, 1);
            BorderBrush = SystemColors.ControlLightBrush;
            BorderThickness = new Thickness(0, 0, 1, 1);
            var image = cellData.Value as ImageSource;
            if (cellData.Column.CellTemplate != null)
            {
                ContentTemplate = cellData.Column.CellTemplate;
                Content = cellData;
            }
            else if (image != null)
            {
                Content = new Image { Source = image, Stretch = Stretch.None, HorizontalAlignment = HorizontalAlignment.Left };
            }
            else
            {
                Content = new TextBlock { Text = cellData.DisplayText, TextTrimming = TextTrimming.CharacterEllipsis };
            }
        }

        public GridCellData CellData
        {
            get { return (GridCellData)DataContext; }
        }
    }

    /// <summary>
    /// A cell of the auto filter row: text typed there filters its column (rows whose value
    /// contains the text) once Enter is pressed or the cell loses focus.
    /// </summary>
    public class FilterCellContentPresenter : ContentControl
    {
        internal FilterCellContentPresenter(EditGridCellData cellData, TextBox editor)
        {
            DataContext = cellData;
            Width = cellData.Column.Width;
            Editor = editor;
            Content = editor;
        }

        internal TextBox Editor { get; private set; }
    }
}
