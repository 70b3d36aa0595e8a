/*
 * Names dialogs by string constants, so callers share one spelling per dialog instead of repeating
 * literals.
 */
namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// These are const fields, so their values are copied into each assembly that uses them when it
    /// is built; a changed value takes effect there only after that assembly is rebuilt.
    /// </summary>
    public static class DialogNames
    {
        public const string ExceptionDialog = "ExceptionDialog";
        public const string AddDeviceDialog = "AddDeviceDialog";
        public const string DtmInfoDialog = "DtmInfoDialog";
        public const string ChangePasswordDialog = "ChangePasswordDialog";
        public const string LoginDialog = "LoginDialog";
        public const string OptionDialog = "OptionDialog";
        public const string PdfReportSettingsDialog = "PdfReportSettingsDialog";
        public const string RenameDeviceDialog = "RenameDeviceDialog";
        /// <summary>
        /// A constant's name and its value can differ, as here and for every entry whose value ends
        /// in Window; code that matches on the string must use the value, not the field name.
        /// </summary>
        public const string SendEmailFailingDialog = "SendEmailFailing";
        public const string AskConvertDialog = "AskConvertWindow";
        public const string ChannelSelectionDialog = "ChannelSelectionDialog";
        public const string DTMChannelSelectionDialog = "DTMChannelSelectionDialog";
        public const string RegistrationDialog = "RegistrationWindow";
        public const string ExportFailedListDialog = "ExportFailedListWindow";
        public const string ImportFailedListDialog = "ImportFailedListWindow";
        public const string SuppressExportErrorDialog = "SuppressExportErrorWindow";
        public const string ImportTopologyDialog = "ImportTopologyWindow";
        public const string ErrorReportDialog = "ErrorReportWindow";
        public const string SuppressImportErrorDialog = "SuppressImportErrorWindow";
        public const string DTMChannelDisplayDialog = "DTMChannelDisplayWindow";
        public const string OptionMessageBox = "OptionMessageBoxWindow";
        public const string DeviceTypeExtendedInfoDialog = "DeviceTypeExtendedInfoDialog";
        public const string SortChildrenDialog = "SortChildrenWindow";
        public const string EditDeviceSummaryDialog = "EditDeviceSummaryWindow";
        public const string InvalidArgumentDialog = "InvalidArgumentDialog";
        public const string ProtocolSelectionDialog = "ProtocolSelectionDialog";
        public const string ChangeAssignmentDialog = "ChangeAssignmentDialog";
        public const string RegularExpressionDialog = "RegularExpressionDialog";
        public const string ReplaceDtmSelectionDialog = "ReplaceDtmSelectionDialog";
    }
}
