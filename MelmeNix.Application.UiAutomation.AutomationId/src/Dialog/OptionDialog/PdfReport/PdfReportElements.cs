namespace MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.PdfReport
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation ID's for the Pdf report dialog window
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.
    public static class PdfReportElements
    {
        /// <summary> 
        /// The id is defined as Header Left comboBox
        /// 
        /// </summary>
        public static readonly string HeaderLeftComboBox = "HeaderLeftComboBox";

        /// <summary> 
        /// The id is defined as HeaderMiddle comboBox
        /// 
        /// </summary>
        public static readonly string HeaderMiddleComboBox = "HeaderMiddleComboBox";

        /// <summary> 
        /// The id is defined as HeaderRight comboBox
        /// 
        /// </summary>
        public static readonly string HeaderRightComboBox = "HeaderRightComboBox";

        /// <summary> 
        /// The id is defined as FooterLeft comboBox
        /// 
        /// </summary>
        public static readonly string FooterLeftComboBox = "FooterLeftComboBox";

        /// <summary> 
        /// The id is defined as FooterMiddle comboBox
        /// 
        /// </summary>
        public static readonly string FooterMiddleComboBox = "FooterMiddleComboBox";

        /// <summary> 
        /// The id is defined as FooterRight comboBox
        /// 
        /// </summary>
        public static readonly string FooterRightComboBox = "FooterRightComboBox";

        /// <summary> 
        /// The id is defined as PrintApplicationLogo check box
        /// 
        /// </summary>
        public static readonly string PrintApplicationLogoCheckBox = "PrintApplicationLogoCheckBox";

        /// <summary> 
        /// The id is defined as PrintCompanyLogo check box
        /// 
        /// </summary>
        public static readonly string PrintCompanyLogoCheckBox = "PrintCompanyLogoCheckBox";

        /// <summary> 
        /// The id is defined as PrintDeviceDescription check box
        /// 
        /// </summary>
        public static readonly string PrintDeviceDescriptionCheckBox = "PrintDeviceDescriptionCheckBox";

        /// <summary> 
        /// The id is defined as PrintNotes check box
        /// 
        /// </summary>
        public static readonly string PrintNotesCheckBox = "PrintNotesCheckBox";

        /// <summary> 
        /// The id is defined as PrintDTMInfo check box
        /// 
        /// </summary>
        public static readonly string PrintDTMInfoCheckBox = "PrintDTMInfoCheckBox";

        /// <summary> 
        /// The id is defined as PrintDeviceSettings check box
        /// 
        /// </summary>
        public static readonly string PrintDeviceSettingsCheckBox = "PrintDeviceSettingsCheckBox";
    }
}
