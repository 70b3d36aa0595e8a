namespace MelmeNix.Application.UiAutomation.AutomationId.BackstagePage
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation IDs for the
    /// elements in the mmFCA Shell Backstage pages view.
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.

    public static class BackstagePageElements
    {
        /// <summary> 
        /// The id is defined as information tab
        /// 
        /// </summary>
        public static readonly string InfoTab = "InfoTab";

        /// <summary> 
        /// The id is defined as new tab
        /// 
        /// </summary>
        public static readonly string NewTab = "NewTab";

        /// <summary> 
        /// The id is defined as open tab
        /// 
        /// </summary>
        public static readonly string OpenTab = "OpenTab";

        /// <summary> 
        /// The id is defined as save tab
        /// 
        /// </summary>
        public static readonly string SaveTab = "SaveTab";

        /// <summary> 
        /// The id is defined as save as tab
        /// 
        /// </summary>
        public static readonly string SaveasTab = "SaveasTab";

        /// <summary> 
        /// The id is defined as export tab
        /// 
        /// </summary>
        public static readonly string ExportTab = "ExportTab";

        /// <summary> 
        /// The id is defined as close tab
        /// 
        /// </summary>
        public static readonly string CloseTab = "CloseTab";

        /// <summary> 
        /// The id is defined as about tab
        /// 
        /// </summary>
        public static readonly string AboutTab = "AboutTab";

        /// <summary> 
        /// The id is defined as options tab
        /// 
        /// </summary>
        public static readonly string OptionsTab = "OptionsTab";
    }
}
