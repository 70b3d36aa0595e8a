/*
 * Declares a grid and its columns so that shared menus can drive whichever grid is active without
 * knowing its DevExpress type.
 */
using System;
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Grid;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Interface for dynamic grid column menu to update defined actions.
    /// </summary>
    public interface IContextualGrid : INotifyPropertyChanged
    {
        string Name { get; }

        /// <summary>
        /// Type of tool window this grid is shown in.
        /// </summary>
        ToolWindowType HostWindowType { get; }

        string Label { get; }

        bool IsActive { get; set; }

        /// <summary>
        /// Listen to ActiveColumnChanged to follow changes of ActiveColumn.
        /// </summary>
        IContextualGridColumn ActiveColumn { get; }

        /// <summary>
        /// The Support and Can flags are read-only, while the matching Show toggles are settable.
        /// </summary>
        bool SupportSearchPanel { get; }

        bool SupportGroups { get; }

        bool CanShowAutoFilterRow { get; }

        bool ShowSearchPanel { get; set; }

        bool ShowGroupPanel { get; set; }

        bool ShowAutoFilterRow { get; set; }

        bool ShowColumnChooser { get; set; }

        bool IsGrouped { get; }

        void ShowFilterEditor();

        /// <summary>
        /// Uses the DisplayFilterPanelMode aliases, so Show equals Always and Hide equals Never.
        /// </summary>
        DisplayFilterPanelMode DisplayFilterPanelMode { get; set; }

        event EventHandler ActiveColumnChanged;

        void ClearSearch();

        void FullCollapse();

        void ClearGrouping();

        void BestFitAllColumns();

        void ClearFilter();

        void FullExpand();
    }

    public interface IContextualGridColumn : INotifyPropertyChanged
    {
        string Name { get; }

        bool IsGrouped { get; set;  }

        bool IsVisible { get; }

        void BestFit();

        void SortDescending();

        void SortAscending();

        void ClearSorting();

        void ShowSelectFilter();

        /// <summary>
        /// Binds the column wrapper to a DevExpress grid control and one of its columns.
        /// </summary>
        void SetContext(GridDataControlBase context, ColumnBase column);

        /// <summary>
        /// Pairs with IsVisible, which has no setter.
        /// </summary>
        event EventHandler VisibleChanged;

        void Close();
    }
}
