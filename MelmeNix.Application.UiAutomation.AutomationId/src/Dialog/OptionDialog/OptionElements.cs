namespace MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation ID's for the Option dialog window
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.
    public static class OptionElements
    {
        /// <summary> 
        /// The id is defined as general tab
        /// 
        /// </summary>
        public static readonly string GeneralTab = "GeneralTab";
        /// <summary> 
        /// The id is defined as User Account tab
        /// 
        /// </summary>
        public static readonly string UserAccountTab = "UserAccountTab";
        /// <summary> 
        /// The id is defined as Fdt2 Option tab
        /// 
        /// </summary>
        public static readonly string Fdt2OptionsTab = "Fdt2OptionsTab";
        /// <summary> 
        /// The id is defined as Fdt3 Option tab
        /// 
        /// </summary>
        public static readonly string Fdt3OptionsTab = "Fdt3OptionsTab";
        /// <summary> 
        /// The id is defined as PDF Report tab
        /// 
        /// </summary>
        public static readonly string PdfReportTab = "PdfReportTab";
        /// <summary> 
        /// The id is defined as Logging tab
        /// 
        /// </summary>
        public static readonly string LoggingTab = "LoggingTab";
        /// <summary> 
        /// The id is defined as Audit Trail tab
        /// 
        /// </summary>
        public static readonly string AuditTrailTab = "AuditTrailTab";

    }
}
