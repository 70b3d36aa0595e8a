namespace MelmeNix.Application.UiAutomation.AutomationId.MainPage.Ribbon.Topology
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for the elements (Topology Tab group view) in the mmFCA Shell Window Ribbon.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class TopologyElements
    {
        /// <summary>   The Cut.</summary>
        public static readonly string Cut = "Cut";
        /// <summary>   The Copy.</summary>
        public static readonly string Copy = "Copy";
        /// <summary>   The Paste.</summary>
        public static readonly string Paste = "Paste";
        /// <summary>   The Add.</summary>
        public static readonly string Add = "Add";
        /// <summary>   The Remove.</summary>
        public static readonly string Remove = "Remove";
        /// <summary>   The Rename.</summary>
        public static readonly string Rename = "Rename";
        /// <summary>   The Sort.</summary>
        public static readonly string Sort = "Sort";
        /// <summary>   The Expand All menu item.</summary>
        public static readonly string ExpandAll = "ExpandAll";
        /// <summary>   The Collapse All menu item.</summary>
        public static readonly string CollapseAll = "CollapseAll";
        /// <summary>   The Import From XML menu item.</summary>
        public static readonly string ImportFromXML = "ImportFromXML";
        /// <summary>   The Export To XML menu item.</summary>
        public static readonly string ExportToXML = "ExportToXML";
        /// <summary>   The Scan & Create menu item.</summary>
        public static readonly string ScanAndCreate = "ScanAndCreate";
        /// <summary>   The Scan & Select menu item.</summary>
        public static readonly string ScanAndSelect = "ScanAndSelect";
        /// <summary>   The Create PDF Report.</summary>
        public static readonly string CreatePDFReport = "CreatePDFReport";
        /// <summary>   The Update Catalog menu item.</summary>
        public static readonly string UpdateCatalogue = "UpdateCatalogue";
        /// <summary>   The Filter On Allowed menu item.</summary>
        public static readonly string FilterOnAllowed = "FilterOnAllowed";
        /// <summary>   Information about the DTM button.</summary>
        public static readonly string DTMInfo = "DTMInfo";
    }
}
