/*
 * Grid table view that replaces the built-in filter editor with a modal FilterEditorDialog and
 * allows only one such dialog at a time. It marks the creation event handled, and the dialog field
 * serves as the open flag. When the dialog closes, the field is cleared and focus returns to the
 * selected tool window of the enclosing docking container, if there is one.
 */
using System;
using System.Windows;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Docking;
using DevExpress.Xpf.Grid;

namespace MelmeNix.Application.Infrastructure.View
{
    public class CustomFilterEditorTableView : TableView
    {
        private FilterEditorDialog _filterEditorDialog;

        public CustomFilterEditorTableView()
        {
            FilterEditorCreated += MonitorTableViewOnFilterEditorCreated;
        }

        private bool IsFilterWindowOpened => _filterEditorDialog != null;

        private void MonitorTableViewOnFilterEditorCreated(object sender, FilterEditorEventArgs e)
        {
            // Setting Handled stops the grid from showing its default filter editor.
            e.Handled = true;
            ShowFilterEditor(e);
        }

        private void ShowFilterEditor(FilterEditorEventArgs e)
        {
            if (IsFilterWindowOpened)
            {
                return;
            }
            _filterEditorDialog = new FilterEditorDialog(e.FilterControl);
            _filterEditorDialog.Closed += OnFilterFilterEditorDialogClosing;
            _filterEditorDialog.ShowDialog();
        }

        private void OnFilterFilterEditorDialogClosing(object sender, EventArgs e)
        {
            _filterEditorDialog.Closing -= OnFilterFilterEditorDialogClosing;
            _filterEditorDialog = null;
            if (FindAncestor(DataControl, typeof(ToolWindowContainer)) is ToolWindowContainer toolWindow)
            {
                toolWindow.SelectedToolWindow.Activate(true); //It will helps back to previous focused DockingWindow
            } 
        }

        /// <summary>
        /// Walks visual parents starting from the child's parent, so the child itself never
        /// matches. Returns null when no ancestor of that type exists.
        /// </summary>
        public static DependencyObject FindAncestor(DependencyObject child, Type typeAncestor)
        {
            var ancestor = VisualTreeHelper.GetParent(child);
            while (ancestor != null && !typeAncestor.IsInstanceOfType(ancestor))
            {
                ancestor = VisualTreeHelper.GetParent(ancestor);
            }
            return ancestor;
        }
    }
}
