using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Cinch;
using DevExpress.Xpf.Grid;
using MelmeNix.Application.Infrastructure.Utility;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// EventDataExtractor helps us not to depend on Device Catalog UI layer
    /// while performing certain event extraction operations
    /// </summary>
    [Export(typeof(IEventDataExtractor))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class EventDataExtractor : IEventDataExtractor
    {
        #region Interface Implementation

        /// <summary>
        /// Used to extract the selected device row during row double click operation
        /// in device catalogue view
        /// </summary>
        /// <param name="eventArgs">event args object from the view</param>
        /// <returns>device catalogue selected row</returns>
        public object GetDeviceCatalogueByRowDoubleClick(object eventArgs)
        {
            if (eventArgs == null)
            {
                return null;
            }

            // Only double-clicks on a data cell count. Clicks on headers, indicators or empty
            // space return null.
            if (!this.GetInRowCell(eventArgs))
            {
                return null;
            }

            RowDoubleClickEventArgs row = eventArgs as RowDoubleClickEventArgs;

            if (row == null)
            {
                return null;
            }

            TableView view = row.Source as TableView;

            if (view == null)
            {
                return null;
            }

            // A row that is not realized, for example one virtualized out of view, has no element,
            // so this gives null.
            FrameworkElement rowElement = view.GetRowElementByRowHandle(row.HitInfo.RowHandle);

            if (rowElement == null)
            {
                return null;
            }

            // The row element's DataContext is the grid's RowData wrapper. Row is the underlying
            // bound item that is returned.
            RowData rowData = rowElement.DataContext as RowData;

            if (rowData == null)
            {
                return null;
            }

            return rowData.Row;
        }

        /// <summary>
        /// Used to extract Mouse Original Source during double click operation
        /// in device catalogue view
        /// </summary>
        /// <param name="parameter">event args object from the view</param>
        /// <returns>MouseOriginalSource</returns>
        public FrameworkElement GetMouseOriginalSource(EventToCommandArgs parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            MouseButtonEventArgs mouseButtonEventArgs = parameter.EventArgs as MouseButtonEventArgs;

            if (mouseButtonEventArgs == null)
            {
                return null;
            }

            // Returns the element actually clicked, not the control that handled the event. It is
            // null if that element is not a FrameworkElement.
            return mouseButtonEventArgs.OriginalSource as FrameworkElement;
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Get the hit information of the row cell.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>Boolean. if true means in rowCell else mean not.</returns>
        private bool GetInRowCell(object parameter)
        {
            RowDoubleClickEventArgs args = parameter as RowDoubleClickEventArgs;
            // A cast to TableViewHitInfo is needed because InRowCell exists only on the table
            // view's hit info.
            TableViewHitInfo hitInfo = args == null ? null : args.HitInfo as TableViewHitInfo;
            return hitInfo != null && hitInfo.InRowCell;
        }

        #endregion Private Members
    }
}
