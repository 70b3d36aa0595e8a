#pragma warning disable 1658

namespace MelmeNix.Application.UiAutomation.AutomationId.Dialog
{
    /// <summary>   The common base for all dialog elements in the mmFCA GUI Shell.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class DialogElements
    {
        /// <summary> The Add Device Dialog view. </summary>
        public static readonly string AddDeviceDialog = CommonAid.PrefixId + "AddDeviceDialog";

        /// <summary> The Channel Functions Dialog view. </summary>
        public static readonly string ChannelFunctionsDialog = CommonAid.PrefixId + "ChannelFunctionsDialog";

        /// <summary> The Select Channel Dialog view. </summary>
        public static readonly string ChannelSelectionDialog = CommonAid.PrefixId + "ChannelSelectionDialog";

        /// <summary> The Message Dialog view. </summary>
        public static readonly string MessageDialog = CommonAid.PrefixId + "MessageDialog";

        /// <summary> The Message Dialog Message (which can be a longer message). </summary>
        public static readonly string MessageDialogMessage = CommonAid.PrefixId + "MessageDialogMessage";

        /// <summary> The Exception Dialog View. </summary>
        public static readonly string ExceptionDialog = CommonAid.PrefixId + "ExceptionDialog";

        /// <summary> The Progress Dialog View. </summary>
        public static readonly string ProgressDialog = CommonAid.PrefixId + "ProgressDialog";

        /// <summary> Option Dialog View. </summary>
        public static readonly string OptionDialog = CommonAid.PrefixId + "OptionDialog";

        /// <summary> Set Password Dialog View. </summary>
        public static readonly string SetPasswordDialog = CommonAid.PrefixId + "SetPasswordDialog";

        /// <summary> Login Dialog View. </summary>
        public static readonly string LoginDialog = CommonAid.PrefixId + "LoginDialog";

        /// <summary>
        /// The Rename Device dialog, prefixed like the other dialogs. Its inner fields are in
        /// RenameDeviceDialogElements and are not prefixed.
        /// </summary>
        public static readonly string RenameDeviceDialog = CommonAid.PrefixId + "RenameDeviceDialog";
    }

    /// <summary>
    /// Ids for controls inside the Exception Dialog, kept apart from the dialog ids so element
    /// names don't clash with the window id.
    /// </summary>
    public static class ExceptionDialog
    {
        /// <summary> The Exception Dialog copy detail to clipboard button. </summary>
        public static readonly string CopyDetailToClipBoard = "CopyDetailToClipBoard";
    }
}
