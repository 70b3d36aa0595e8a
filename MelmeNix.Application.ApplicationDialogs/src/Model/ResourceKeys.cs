/*
 * Central list of string keys for localized dialog texts, plus one lazily created resource manager
 * for the scan resource bundle. Callers pass these keys to a localize service or resource manager.
 * The constant's value is what gets looked up, so its name and its value can differ. For example,
 * LoginErrorCaption looks up "Login_Text_ErrorCaption". Renaming a constant changes no resource
 * key, but changing a value does.
 */
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.Resources;

namespace MelmeNix.Application.ApplicationDialogs.Model
{
    internal static class ResourceKeys
    {
        /// <summary>
        /// Gets the scan resource manager.
        /// </summary>
        public static StandardResourceManager ScanResourceManager
        {
            // The manager is built on the first read, from ResourceBundle.ScanResourceLocation,
            // and stored in s_resourceManager. Every later read returns that same instance.
            get
            {
                // A null field means the manager has not been created yet; there is no other
                // initialization path.
                if (s_resourceManager == null)
                {
                    s_resourceManager = new StandardResourceManager(ResourceBundle.ScanResourceLocation);
                }

                return s_resourceManager;
            }
        }

        // Login dialog
        public const string ApplicationDialog_Text_WrongPassword = "ApplicationDialog_Text_WrongPassword";
        /// <summary>
        /// LoginService formats this text with two arguments: the application name first and the
        /// raw role text from the command line second.
        /// </summary>
        public const string ApplicationDialog_Text_WrongUserRole = "ApplicationDialog_Text_WrongUserRole";
        /// <summary>
        /// LoginService formats this text with one argument, the converted command-line role, when
        /// a role other than PlanningEngineer is not enabled.
        /// </summary>
        public const string ApplicationDialog_Text_NormalRoleNotActive = "ApplicationDialog_Text_NormalRoleNotActive";
        /// <summary>
        /// Used when PlanningEngineer is not enabled; after the warning, LoginService opens the
        /// Administrator login dialog.
        /// </summary>
        public const string ApplicationDialog_Text_PlanningNotActive = "ApplicationDialog_Text_PlanningNotActive";
        public const string LoginErrorCaption = "Login_Text_ErrorCaption";
        public const string ErrorDuringLogin = "Login_Text_ErrorDuringLogin";
        public const string HelpError = "HelpError";
        public const string HelpErrorCaption = "HelpErrorCaption";
        /// <summary>
        /// LoginService formats this text with the application name, using the invariant culture,
        /// to build the login dialog title.
        /// </summary>
        public const string LogInTitle = "Login_Text_Title";

        // Account Management Dialog
        public const string PasswordsDontMatch = "AccountManagement_Text_PasswordsNoMatch";
        public const string OriginalPasswordError = "AccountManagement_Text_OriginalPasswordError";

        // Share Project dialog
        public const string SaveAsTitle = "Dialog_Text_SaveAs";
        public const string SaveAsFilter = "SaveAs_Text_Filter";

        // Convert Project dialog
        public const string ConvertProjectTitle = "AskConvertWindow_Text_Title";

        // Security alert
        public const string UserRoleDataCorrupt = "AccountManagement_Text_UserRoleDataCorrupt";
        /// <summary>
        /// Shown to an administrator just before account data that failed verification is restored
        /// automatically.
        /// </summary>
        public const string RestoreUserRoleData = "AccountManagement_Text_RestoreUserRoleData";
        /// <summary>
        /// Caption for both security message boxes, the one for the restore case and the one for
        /// the corrupt-data error.
        /// </summary>
        public const string SecurityAlert = "AccountManagement_Text_SecurityAlert";

        // Application Theme Name
        public const string ApplicationWhiteTheme = "ApplicationTheme_Name_WhiteTheme";
        /// <summary>
        /// The three theme keys give the display names of the white, light gray and dark gray
        /// themes.
        /// </summary>
        public const string ApplicationLightGrayTheme = "ApplicationTheme_Name_LightGrayTheme";
        public const string ApplicationDarkGrayTheme = "ApplicationTheme_Name_DarkGrayTheme";

        // ImportExport
        public const string ExportFailedListWindowTitle = "ExportFailedListWindow_Title_Name";
        public const string SuppressExportErrorWindowTitle = "SuppressExportErrorWindow_Text_Title";
        public const string SuppressExportErrorWindowLabelInfoText = "SuppressExportErrorWindow_Text_LabelInfo";
        public const string ImportTopologyWindowTitle = "ImportTopologyWindow_Title";
        public const string SuppressImportErrorWindowTitle = "SuppressImportErrorWindow_Text_Title";
        public const string SuppressImportErrorWindowMessageText = "SuppressImportErrorWindow_Text_Message";
        public const string DTMChannelDisplayWindowTitle = "DTMChannelDisplayWindow_Title_Name";
        public const string ChannelSelectionWindowTitle = "ChannelSelectionDialog_Text_Title";
        public const string ImportFailedListWindowTitle = "ImportFailedListWindow_Text_Title";
        public const string ProtocolSelectionDialogTitle = "ProtocolSelectionDialog_Text_Title";
        public const string ProtocolSelectionDialogGeneral = "ProtocolSelectionDialog_Text_Info";
        public const string ProtocolSelectionDialog = "ProtocolSelection_For_Channel";
        public const string ProtocolSelectionForDevice = "ProtocolSelection_For_Device";

        // Generic Filter
        public const string RegularExpressionText = "Regular_Expression_Text";

        // Sort Column
        public const string SortablePropertyEmpty = "SortColumnProvider_Text_Empty";
        /// <summary>
        /// Sortable property keys run from 1 to 5, and each has a matching default key below.
        /// </summary>
        public const string SortableProperty1 = "SortColumnProvider_Text_SortableProperty1";
        public const string SortableProperty2 = "SortColumnProvider_Text_SortableProperty2";
        public const string SortableProperty3 = "SortColumnProvider_Text_SortableProperty3";
        public const string SortableProperty4 = "SortColumnProvider_Text_SortableProperty4";
        public const string SortableProperty5 = "SortColumnProvider_Text_SortableProperty5";
        public const string DefaultSortableProperty1 = "SortColumnProvider_Text_DefaultSortableProperty1";
        public const string DefaultSortableProperty2 = "SortColumnProvider_Text_DefaultSortableProperty2";
        public const string DefaultSortableProperty3 = "SortColumnProvider_Text_DefaultSortableProperty3";
        public const string DefaultSortableProperty4 = "SortColumnProvider_Text_DefaultSortableProperty4";
        public const string DefaultSortableProperty5 = "SortColumnProvider_Text_DefaultSortableProperty5";

        //Assign Device Dialog
        public const string Manufacturer = "Manufacturer";
        public const string Type = "Type";
        /// <summary>
        /// The value here differs in spelling from the constant name; resource lookups use the
        /// value.
        /// </summary>
        public const string BusProtocollVersion = "BusProtocolVersion";
        public const string ProtocolIdentificationProfile = "ProtocolIdentificationProfile";
        public const string SoftwareRevison = "SoftwareRevision";
        public const string HardwareRevision = "HardwareRevision";
        public const string Serial = "SerialNumber";
        /// <summary>
        /// These two keys give the label and the warning text of the show-all-devices check box.
        /// </summary>
        public const string checkBoxShowAllDevices_Text = "checkBoxShowAllDevices_Text";
        public const string checkBoxShowAllDevices_Warning = "checkBoxShowAllDevices_Warning";
        public const string SupportLevel = "SupportLevel";
        public const string ChangeAssignmentDeviceColumnCaption = "ChangeAssignmentDeviceCaption";
        public const string ChangeAssignmentVersionColumnCaption = "ChangeAssignmentVersionCaption";
        public const string ChangeAssignmentVendorColumnCaption = "ChangeAssignmentVendorCaption";

        //ChangeDeviceTypeDialog
        public static string HardwareInfo = "HardwareInfo";
        /// <summary>
        /// Unlike the keys above, these are static fields rather than constants, so they are read
        /// at run time and are not compiled into calling assemblies.
        /// </summary>
        public static string AssignedDeviceType = "AssignedDeviceType";
        public static string ChangeDeviceTypeDailogCaption = "ChangeDeviceTypeDailogCaption";

        /// <summary>
        /// Backing field for ScanResourceManager; it stays null until that property is first read.
        /// </summary>
        private static StandardResourceManager s_resourceManager;
    }
}
