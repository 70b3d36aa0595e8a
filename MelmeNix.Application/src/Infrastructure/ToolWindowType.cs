/*
 * Tool window kinds: None through GeneralInfo are numbered 0 to 5, and the later names are aliases
 * that share those numbers.
 */
namespace MelmeNix.Application.Infrastructure
{
    public enum ToolWindowType
    {
        None,
        Network,
        Monitor,
        ErrorLog,
        DeviceCatalog,
        GeneralInfo,
        // The names the shell and the views use.
        NetWork = Network,
        NetworkView = Network,
        DeviceCatalogue = DeviceCatalog,
        MonitorView = Monitor,
        ErrorLogView = ErrorLog,
        Default = None,
        /// <summary>
        /// NoDefaultTool is 6 and Device is 8, so both are new values and not aliases of earlier
        /// members.
        /// </summary>
        NoDefaultTool = 6,
        ErrorMessage = ErrorLog,
        Device = 8,
        LogViewTab = ErrorLog,
        MonitorLogger = Monitor,
        ApplicationErrorLogger = ErrorLog
    }
}
