/*
 * Lists the string keys of the default user settings. They cover startup and UI flags, monitor and
 * error-log view options, header and footer slots, print options, logging switches, saved layouts,
 * message limits and process launch. Values equal the constant names except the two Max keys.
 */
namespace MelmeNix.Application.Infrastructure.OEM
{
    /// <summary>
    /// The constants are inlined into callers when compiled, so a changed value needs those callers
    /// rebuilt.
    /// </summary>
    public static class DefaultSettings
    {
        public const string CurrentCulture = "CurrentCulture";
        public const string IsTouchMode = "IsTouchMode";
        public const string IsAskBeforeExit = "IsAskBeforeExit";
        public const string IsShowStartScreen = "IsShowStartScreen";
        public const string AskBeforeUpdating = "AskBeforeUpdating";
        public const string IsStartupMaximized = "IsStartupMaximized";

        public const string IsAllowAutoScrollForMonitorView = "IsAllowAutoScrollForMonitorView";
        public const string IsAllowForErrorLogView = "IsAllowForErrorLogView";

        public const string ShowSelectedDeviceUiOnly = "ShowSelectedDeviceUiOnly";


        public const string IsDtmDeveloperMode = "IsDtmDeveloperMode";

        /// <summary>
        /// There are six slots: a left, center and right each for the header and the footer.
        /// </summary>
        public const string HeaderLeft = "HeaderLeft";
        public const string HeaderCenter = "HeaderCenter";
        public const string HeaderRight = "HeaderRight";
        public const string FooterLeft = "FooterLeft";
        public const string FooterCenter = "FooterCenter";
        public const string FooterRight = "FooterRight";

        public const string PrintApplicationLogo = "PrintApplicationLogo";
        public const string PrintCompanyLogo = "PrintCompanyLogo";
        public const string PrintDeviceDescription = "PrintDeviceDescription";
        public const string PrintDtmInfo = "PrintDtmInfo";
        public const string PrintNotes = "PrintNotes";
        public const string PrintDeviceSettings = "PrintDeviceSettings";


        public const string EnableLogging = "EnableLogging";
        public const string WriteErrorLogMessage = "WriteErrorLogMessage";
        public const string WriteFdtMonitorMessage = "WriteFdtMonitorMessage";

        /// <summary>
        /// There is one layout key for each of these: the overall window, ribbon bar, quick access
        /// bar, network, monitor, error log and catalog views.
        /// </summary>
        public const string DefaultWindowsLayoutSetting = "DefaultWindowsLayoutSetting";
        public const string DefaultRibbonBarLayout = "DefaultRibbonBarLayout";
        public const string DefaultQuickAccessBarLayout = "DefaultQuickAccessBarLayout";
        public const string DefaultNetworkViewLayout = "DefaultNetworkViewLayout";
        public const string DefaultMonitorViewLayout = "DefaultMonitorViewLayout";
        public const string DefaultErrorLogViewLayout = "DefaultErrorLogViewLayout";
        public const string DefaultCatalogViewLayout = "DefaultCatalogViewLayout";

        /// <summary>
        /// MaxErrors is stored under MaxErrorsCount and MaxMessages under MaxMessagesCount, so the
        /// constant names cannot be used as keys here.
        /// </summary>
        public const string MaxErrors = "MaxErrorsCount";
        public const string MaxMessages = "MaxMessagesCount";

        public const string OpenInNewProcess = "OpenInNewProcess";
    }
}
