namespace MelmeNix.Application.UiAutomation.AutomationId.MainPage.Ribbon.GroupAndFilter
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for the elements (Group & Filter Tab Group
    ///             view) in the mmFCA Shell Window Ribbon.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class GroupAndFilterElements
    {
        /// <summary> Show search panel menu item.</summary>
        public static readonly string ShowSearchPanel = "ShowSearchPanel";
        /// <summary> Clear search menu item.</summary>
        public static readonly string ClearSearch = "ClearSearch";
        /// <summary> Show group panel menu item.</summary>
        public static readonly string ShowGroupPanel = "ShowGroupPanel";
        /// <summary> Clear grouping menu item.</summary>
        public static readonly string ClearGrouping = "ClearGrouping";
        /// <summary> Full expand menu item.</summary>
        public static readonly string FullExpand = "FullExpand";
        /// <summary> Full collapse menu item.</summary>
        public static readonly string FullCollapse = "FullCollapse";
        /// <summary> Show column chooser menu item.</summary>
        public static readonly string ShowColumnChooser = "ShowColumnChooser";
        /// <summary> Group by menu item.</summary>
        public static readonly string GroupBy = "GroupBy";
        /// <summary> Un group menu item.</summary>
        public static readonly string UngroupBy = "UngroupBy";
        /// <summary> Best fit menu item.</summary>
        public static readonly string BestFit = "BestFit";
        /// <summary> Best fit all menu item.</summary>
        public static readonly string BestFitAllColumns = "BestFitAllColumns";
        /// <summary> Select filter menu item.</summary>
        public static readonly string SelectFilter = "SelectFilter";
        /// <summary> Sort ascending menu item.</summary>
        public static readonly string SortAscending = "SortAscending";
        /// <summary> Sort descending menu item.</summary>
        public static readonly string SortDescending = "SortDescending";
        /// <summary> Clear sorting menu item.</summary>
        public static readonly string ClearSorting = "ClearSorting";
        /// <summary> Show auto file row menu item.</summary>
        public static readonly string ShowAutoFilterRow = "ShowAutoFilterRow";
        /// <summary> Show filter editor menu item.</summary>
        public static readonly string ShowFilterEditor = "ShowFilterEditor";
        /// <summary> Clear filter menu item.</summary>
        public static readonly string ClearFilter = "ClearFilter";
        /// <summary> Display filter panel menu item.</summary>
        public static readonly string DisplayFilterPanel = "DisplayFilterPanel";
    }
}
