/*
 * Modal dialog that hosts a grid's FilterControl. It is owned by the application's main window and
 * takes its title and icon from the grid library's localized string and embedded image. OK applies
 * the filter and closes, Apply applies and stays open, and Cancel closes without applying.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using DevExpress.Utils.Localization;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors.Filtering;
using DevExpress.Xpf.Grid;
using MelmeNix.Application.Infrastructure.Dialog;

namespace MelmeNix.Application.Infrastructure.View
{
    public partial class FilterEditorDialog : DialogWindow
    {
        private readonly FilterControl _filterControl;

        public FilterEditorDialog(FilterControl filterControl)
        {
            InitializeComponent();
            _filterControl = filterControl;
            Title = XtraLocalizer<GridControlStringId>.Active.GetLocalizedString(GridControlStringId.TreeListViewFilterEditorDialogTitle);
            Owner = System.Windows.Application.Current.MainWindow;
            // The icon is loaded from the assembly that defines the filter control's type.
            Icon = ImageHelper.CreateImageFromEmbeddedResource(_filterControl.GetType().Assembly,"DevExpress.Xpf.Core.Editors.Images.FilterControl.filter.png");
            ShowIcon = true;
            // The filter control becomes a child of the dialog's Grid element; WPF gives an
            // element only one visual parent.
            Grid.Children.Add(filterControl);
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            _filterControl.ApplyFilter();
            Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnApplyActionClick(object sender, RoutedEventArgs e)
        {
            _filterControl.ApplyFilter();
        }
    }
}
