namespace MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.General
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation ID's for the General tab in Option dialog
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.

    public static class GeneralElements
    {
        /// <summary> 
        /// The id is defined as Language comboBox
        /// 
        /// </summary>
        public static readonly string LanguageComboBox = "LanguageComboBox";

        /// <summary> 
        /// The id is defined as Show start screen check box
        /// 
        /// </summary>
        public static readonly string ShowStartScreenCheckBox = "ShowStartScreenCheckBox";

        /// <summary> 
        /// The id is defined as Ask before exit check box
        /// 
        /// </summary>
        public static readonly string AskBeforeExitCheckBox = "AskBeforeExitCheckBox";

        /// <summary> 
        /// The id is defined as Startup maximized check box
        /// 
        /// </summary>
        public static readonly string StartupMaximizedCheckBox = "StartupMaximizedCheckBox";

        /// <summary> 
        /// The id is defined as Show channel in summary check box
        /// 
        /// </summary>
        public static readonly string ShowChannelInSummaryCheckBox = "ShowChannelInSummaryCheckBox";

        /// <summary>
        /// The DTM developer mode setting on the General tab. Unlike the other ids in this class,
        /// it has no CheckBox suffix.
        /// </summary>
        public static readonly string IsDtmDeveloperMode = "IsDtmDeveloperMode";
    }
}
