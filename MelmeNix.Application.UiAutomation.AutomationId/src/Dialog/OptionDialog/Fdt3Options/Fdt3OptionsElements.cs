namespace MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.Fdt3Options
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation ID's for the Fdt3Options tab
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.
    public static class Fdt3OptionsElements
    {
        /// <summary> 
        /// The id is defined as Critical check box
        /// 
        /// </summary>
        public static readonly string CriticalCheckBox = "CriticalCheckBox";

        /// <summary> 
        /// The id is defined as Error check box
        /// 
        /// </summary>
        public static readonly string ErrorCheckBox = "ErrorCheckBox";

        /// <summary> 
        /// The id is defined as Warning check box
        /// 
        /// </summary>
        public static readonly string WarningCheckBox = "WarningCheckBox";

        /// <summary> 
        /// The id is defined as Information check box
        /// 
        /// </summary>
        public static readonly string InfoCheckBox = "InfoCheckBox";

        /// <summary> 
        /// The id is defined as Verbose check box
        /// 
        /// </summary>
        public static readonly string VerboseCheckBox = "VerboseCheckBox";
    }
}
