/*
 * Tree list view that shows its filter editor in a modal FilterEditorDialog instead of the grid's
 * default one, and ignores new requests while a dialog is open. A non-null dialog field marks the
 * open state. On close the field is reset and the selected tool window of the nearest docking
 * container is activated again.
 */
using System;
using System.Windows;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Docking;
using DevExpress.Xpf.Grid;

namespace MelmeNix.Application.Infrastructure.View
{
    public class CustomFilterEditorTreeListView : TreeListView
    {
        private FilterEditorDialog _filterEditorDialog;

        public CustomFilterEditorTreeListView()
        {
            FilterEditorCreated += MonitorTableViewOnFilterEditorCreated;
        }

        private bool IsFilterWindowOpened => _filterEditorDialog != null;

        private void MonitorTableViewOnFilterEditorCreated(object sender, FilterEditorEventArgs e)
        {
            // Marking the event handled suppresses the tree list's built-in filter editor.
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
            _filterEditorDialog.ShowDialog();  // Show treeview own filter editor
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
        /// Climbs the visual tree from the child's parent and stops at the first element of the
        /// given type, or returns null at the root.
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
