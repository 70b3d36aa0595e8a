namespace MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.UserAccount
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation ID's for the User Account option tab
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.
    public static class UserAccountElements
    {
        /// <summary> 
        /// The id is defined as Observer change password
        /// 
        /// </summary>
        public static readonly string ObserverChangePassword = "ObserverChangePassword";

        /// <summary> 
        /// The id is defined as Operator change password
        /// 
        /// </summary>
        public static readonly string OperatorChangePassword = "OperatorChangePassword";

        /// <summary> 
        /// The id is defined as Maintenance change password
        /// 
        /// </summary>
        public static readonly string MaintenanceChangePassword = "MaintenanceChangePassword";

        /// <summary> 
        /// The id is defined as Planning Engineer change password
        /// 
        /// </summary>
        public static readonly string PlanningEngineerChangePassword = "PlanningEngineerChangePassword";

        /// <summary> 
        /// The id is defined as Administrator change password
        /// 
        /// </summary>
        public static readonly string AdministratorChangePassword = "AdministratorChangePassword";

        /// <summary> 
        /// The id is defined as Observer check box
        /// 
        /// </summary>
        public static readonly string ObserverCheckBox = "ObserverCheckBox";

        /// <summary> 
        /// The id is defined as Operator check box
        /// 
        /// </summary>
        public static readonly string OperatorCheckBox = "OperatorCheckBox";

        /// <summary> 
        /// The id is defined as Maintenance check box
        /// 
        /// </summary>
        public static readonly string MaintenanceCheckBox = "MaintenanceCheckBox";

        /// <summary> 
        /// The id is defined as Planning Engineer check box
        /// 
        /// </summary>
        public static readonly string PlanningEngineerCheckBox = "PlanningEngineerCheckBox";
    }
}
