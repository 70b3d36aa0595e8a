/*
 * Fixed UI automation identifiers for the wizard view and its controls, most built by putting a
 * shared prefix before a name.
 */
namespace SensorStudio2.CmdLinePlugin.Wizard
{
    public static class WizardAutomationIds
    {
        /// <summary>
        /// Must stay declared above the fields that use it. Static fields initialize in textual
        /// order, so if moved below them it would still be null there, leaving only the suffixes.
        /// </summary>
        private static readonly string PrefixId = "Ixmerix_SensorStudio2_Wizard_";
        public static readonly string Wizard_View = "Project_Wizard_View";
        public static readonly string DeviceCatalogView = PrefixId + nameof(DeviceCatalogView);

        public static readonly string Wizard_Previous_Button = PrefixId + "Previous_Button";
        public static readonly string Wizard_Next_Button = PrefixId + "Next_Button";
        public static readonly string Wizard_Ok_Button = PrefixId + "Ok_Button";

        public static readonly string Wizard_GoOnline_Yes_RadioButton = PrefixId + "Yes_RadioButton";
        public static readonly string Wizard_GoOnline_No_RadioButton = PrefixId + "No_RadioButton";
    }
}
