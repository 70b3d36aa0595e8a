namespace MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.Logging
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation ID's for the Logging tab
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.
    public static class LoggingElements
    {
        /// <summary> 
        /// The id is defined as Enable logging check box
        /// 
        /// </summary>
        public static readonly string EnableLoggingCheckBox = "EnableLoggingCheckBox";

        /// <summary> 
        /// The id is defined as Log Error Log check box
        /// 
        /// </summary>
        public static readonly string LogErrorLogCheckBox = "LogErrorLogCheckBox";

        /// <summary> 
        /// The id is defined as Log FDT monitor check box
        /// 
        /// </summary>
        public static readonly string LogFdtMonitorCheckBox = "LogFdtMonitorCheckBox";

        /// <summary> 
        /// The id is defined as Log File Location browser button
        /// 
        /// </summary>
        public static readonly string LogFileLocationBrowserButton = "LogFileLocationBrowserButton";
    }
}
