namespace MelmeNix.Application.UiAutomation.AutomationId.Dialog.SetPasswordDialog
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation ID's for the
    ///             Set Password Dialog Box.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class SetPasswordDialogElements
    {
        /// <summary>   The Set Password Dialog Box's original password field. </summary>
        public static readonly string OriginalPassword = "OriginalPassword";
        /// <summary>   The Set Password Dialog Box's new password field. </summary>
        public static readonly string NewPassword = "NewPassword";
        /// <summary>
        /// The Set Password Dialog Box's confirm password field. It must stay different from
        /// NewPassword so the two fields can be told apart.
        /// </summary>
        public static readonly string ConfirmPassword = "ConfirmPassword";
    }
}
