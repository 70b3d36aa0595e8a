namespace MelmeNix.Application.UiAutomation.AutomationId
{
    /// <summary>   Class defining the mmFCA UIA convention for Common Automation Ids.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class CommonAid
    {
        /// <summary>
        /// Define the common prefix for all mmFCA Suite GUI items.
        /// </summary>
        public static readonly string PrefixId = "MM_FCA_";

        // Define the common IDs from the Win32 UIA framework which all the mmFCA automation-ids will use.

        /// <summary>
        /// This automation Id-indentifies the Ok button in a Common Dialog. 
        /// </summary>
        public static readonly string Ok = "OK";

        /// <summary>
        /// This automation Id identifies the Cancel button in a Common Dialog. 
        /// </summary>
        public static readonly string Cancel = "Cancel";

        /// <summary>
        /// This automation Id identifies the Help button in a Common Dialog. 
        /// </summary>
        public static readonly string Help = "Help";

        /// <summary>
        /// This automation Id identifies the Yes button in a Common Dialog. 
        /// </summary>
        public static readonly string Yes = "Yes";

        /// <summary>
        /// This automation Id identifies the No button in a Common Dialog. 
        /// </summary>
        public static readonly string No = "No";

        /// <summary>
        /// This automation Id identifies the Retry button in a Common Dialog. 
        /// </summary>
        public static readonly string Retry = "Retry";

        /// <summary>
        /// This automation Id identifies the Abort button in a Common Dialog. 
        /// </summary>
        public static readonly string Abort = "Abort";

        /// <summary>
        /// This automation Id identifies the Ignore button in a Common Dialog. 
        /// </summary>
        public static readonly string Ignore = "Ignore";

        /// <summary>
        /// This automation Id identifies the Close button in a Common Dialog. 
        /// </summary>
        public static readonly string Close = "Close";
        /// <summary>
        /// Identifies a grouping row. It has no prefix, unlike the prefixed window, view and dialog
        /// ids.
        /// </summary>
        public static readonly string GroupingRow = "GroupingRow";
    }
}
