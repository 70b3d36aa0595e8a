namespace MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.AuditTrail
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation ID's for the Audit trail tab
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.
    public static class AuditTrailElements
    {
        /// <summary> 
        /// The id is defined as Enable logging check box
        /// 
        /// </summary>
        public static readonly string EnableLoggingCheckBox = "EnableLoggingCheckBox";

        /// <summary> 
        /// The id is defined as Log File Location browser button
        /// 
        /// </summary>
        public static readonly string LogFileLocationBrowserButton = "LogFileLocationBrowserButton";
    }
}
