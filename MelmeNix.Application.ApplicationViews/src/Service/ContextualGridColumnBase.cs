/*
 * Represents one grid column chosen as active. SetContext stores the control and column, watches
 * the column's Visible property to raise VisibleChanged, then calls virtual hooks that subclasses
 * fill in. Sort methods set the column's SortOrder directly. ShowSelectFilter opens the column's
 * filter drop-down by finding its header in the visual tree and hiding the mouse cursor. It then
 * moves the system cursor over the header and, in dispatcher callbacks at Input priority, opens
 * the filter popup and puts the cursor back. Close removes the Visible watcher.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Extension;
using MelmeNix.Application.Infrastructure.Utility;
using Point = System.Drawing.Point;

namespace MelmeNix.Application.ApplicationViews.Service
{
    public class ContextualGridColumnBase : NotifyPropertyChangedBase, IContextualGridColumn
    {
        #region Fields

        /// <summary>
        /// Pixel offsets added to a header's top-left screen point so the cursor lands inside it.
        /// Example: a header at (100, 200) puts the cursor at (125, 215).
        /// </summary>
        const int XOffset = 25;
        const int YOffset = 15;

        bool _isGroup;
        private static readonly System.ComponentModel.PropertyChangedEventArgs _isGroupArgs =
            Cinch.ObservableHelper.CreateArgs<ContextualGridColumnBase>(x => x.IsGrouped);

        private System.ComponentModel.DependencyPropertyDescriptor _dependencyPropertyDescriptor;

        #endregion //Fields

        #region Properties

        protected GridDataControlBase GridDataControlBase { get; set; }

        protected ColumnBase FocusedColumn { get; set; }

        public string Name { get; private set; }

        public virtual bool IsGrouped
        {
            get => _isGroup;
            set
            {
                // OnIsGroupChanged runs before the field is updated, so an override still sees the
                // old value in IsGrouped and the new one in its argument.
                if (_isGroup != value)
                {
                    OnIsGroupChanged(value);

                    _isGroup = value;
                    NotifyPropertyChanged(_isGroupArgs);
                }
            }
        }

        /// <summary>
        /// False while no column has been set through SetContext.
        /// </summary>
        public virtual bool IsVisible =>
            FocusedColumn != null && FocusedColumn.Visible;

        #endregion //Properties

        #region constructor
        
        public ContextualGridColumnBase()
        {
        }

        #endregion //constructor

        #region Events

        public event EventHandler VisibleChanged = delegate { };

        #endregion //Events

        #region Public methods

        public virtual void BestFit()
        {
        }

        public virtual void SortDescending()
        {
            if (FocusedColumn != null)
            {
                FocusedColumn.SortOrder = ColumnSortOrder.Descending;
            }
        }

        public virtual void SortAscending()
        {
            if (FocusedColumn != null)
            {
                FocusedColumn.SortOrder = ColumnSortOrder.Ascending;
            }
        }

        public virtual void ClearSorting()
        {
            if (FocusedColumn != null)
            {
                FocusedColumn.SortOrder = ColumnSortOrder.None;
            }
        }

        public virtual void InitStateFromColumn()
        {
        }

        public virtual void AddColumnEvents()
        {
        }

        public virtual void OnIsGroupChanged(bool isGroup)
        {
        }

        public void ShowSelectFilter()
        {
            if (FocusedColumn == null)
            {
                return;
            }

            // Only GridColumnBase columns get a filter drop-down here; any other ColumnBase is
            // ignored.
            if (FocusedColumn is DevExpress.Xpf.Grid.GridColumnBase gridColumn)
            {
                ShowGridSelectFilter(gridColumn);
            }
        }

        private void ShowGridSelectFilter(DevExpress.Xpf.Grid.GridColumnBase gridColumn)
        {
            // A grouped grid column is searched for among the group panel's column item controls
            // instead of among the regular header panels.
            if (gridColumn is DevExpress.Xpf.Grid.GridColumn gridColumn1 && gridColumn1.IsGrouped)
            {
                var groupPanelFramework = GridDataControlBase.FindChildControlsByType<GroupPanelColumnItemsControl>()
                    .ToList<FrameworkElement>();
                ShowElementsFilter(groupPanelFramework);
            }
            else
            {
                // A hidden column has no visible header to click, so nothing is opened.
                if (gridColumn.Visible == false)
                {
                    return;
                }

                var relativeChildElements = GridDataControlBase.FindChildControlsByType<StackVisibleIndexPanel>().ToList<FrameworkElement>();
                ShowElementsFilter(relativeChildElements);
            }
        }

        public void SetContext(GridDataControlBase context, ColumnBase column)
        {
            // The context is stored first, so InitStateFromColumn and AddColumnEvents can read
            // FocusedColumn and GridDataControlBase.
            InitializeContext(context, column);
            InitStateFromColumn();
            AddColumnEvents();
        }

        public void Close()
        {
            // Only the Visible watcher is removed. FocusedColumn and the control stay set, so
            // sorting still works after Close.
            if (FocusedColumn != null && _dependencyPropertyDescriptor != null)
            {
                _dependencyPropertyDescriptor.RemoveValueChanged(FocusedColumn, OnColumnPropertyChanged);
            }
        }

        #endregion //Public methods

        #region Private methods

        private static void TriggerFilterDropDown(GridColumnHeader header, Point tmpPoint)
        {
            // Runs after the cursor was moved over the header. It looks for the header's filter
            // control and opens its popup with the cursor at that control.
            var element = LayoutHelper.FindElement(header, el => el is ColumnHeaderFilterControl) as ColumnHeaderFilterControl;

            if (element != null)
            {
                var pos = element.PointToScreen(new System.Windows.Point(0, 0));
                System.Windows.Forms.Cursor.Position = new Point((int) pos.X, (int) pos.Y);

                if (element.ColumnFilterPopup != null)
                {
                    element.ColumnFilterPopup.IsPopupOpen = true;
                }

                // Returns the cursor to the position saved in FindFilterDropDown before it was
                // moved.
                System.Windows.Forms.Cursor.Position = tmpPoint;
            }

            // The hidden cursor set in ShowElementsFilter is restored here, and also by a call
            // ShowElementsFilter queues after the header calls.
            Mouse.OverrideCursor = null;
        }

        private void ShowElementsFilter(System.Collections.Generic.List<FrameworkElement> elements)
        {
            // An empty list returns before the cursor is hidden, so nothing needs restoring.
            if (elements == null || elements.Any() == false)
            {
                return;
            }

            // Hides the pointer while it jumps between positions.
            Mouse.OverrideCursor = Cursors.None;

            foreach (var element in elements)
            {
                // Walks every element under each panel, and FindFilterDropDown acts only on the
                // header of the focused column.
                LayoutHelper.ForEachElement(element, FindFilterDropDown);
            }

            // Queued after any TriggerFilterDropDown calls at the same priority, so it runs after
            // them.
            GridDataControlBase.Dispatcher.BeginInvoke(new Action(() => Mouse.OverrideCursor = null),
                                                       DispatcherPriority.Input);
        }

        private void InitializeContext(GridDataControlBase context, ColumnBase column)
        {
            GridDataControlBase = context;
            FocusedColumn = column;

            // A null column leaves Name unset and adds no watcher.
            if (column != null)
            {
                Name = column.Name;
                // Watches only the Visible property, so VisibleChanged fires for both hiding and
                // showing the column.
                _dependencyPropertyDescriptor =
                    System.ComponentModel.DependencyPropertyDescriptor.FromProperty(BaseColumn.VisibleProperty, typeof(ColumnBase));

                _dependencyPropertyDescriptor.AddValueChanged(column, OnColumnPropertyChanged);
            }
        }

        protected void OnColumnPropertyChanged(object sender, EventArgs e)
        {
            if (FocusedColumn != null)
            {
                // Raised with this object as sender, which ContextualGridBase compares with its
                // ActiveColumn.
                VisibleChanged(this, EventArgs.Empty);
            }
        }

        void FindFilterDropDown(FrameworkElement e)
        {
            if (!(e is GridColumnHeader header))
            {
                return;
            }

            var column = header.DataContext as ColumnBase;

            // Headers are matched by FieldName, not by reference, so a header for a different
            // column object with the same field name also matches.
            if (column == null || column.FieldName != FocusedColumn.FieldName)
            {
                return;
            }

            var pos = header.PointToScreen(new System.Windows.Point(0, 0));
            // The current cursor position is saved so TriggerFilterDropDown can put it back.
            var tmpPoint = System.Windows.Forms.Cursor.Position;

            System.Windows.Forms.Cursor.Position = new Point((int) pos.X + XOffset, (int) pos.Y + YOffset);

            // Opening the popup is deferred to Input priority, after the cursor move has been
            // processed.
            GridDataControlBase.Dispatcher.BeginInvoke(new Action(() => TriggerFilterDropDown(header, tmpPoint)),
                                                       DispatcherPriority.Input);
        }

        #endregion //Private methods
    }
}
