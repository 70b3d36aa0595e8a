namespace MelmeNix.Application.UiAutomation.AutomationId.Dialog.LoginDialog
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation ID's for the Login dialog
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.
    public static class LoginDialogElements
    {
        /// <summary> 
        /// The id is defined as UserPassword text box
        /// 
        /// </summary>
        public static readonly string UserPassword = "UserPassword";
    }
}
