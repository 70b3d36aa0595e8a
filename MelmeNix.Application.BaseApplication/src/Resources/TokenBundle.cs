/*
 * Provides the resource keys the application's text is looked up by, grouped into nested classes
 * by area (errors, network, export, CSV export, import, progress, menus, copy and paste), plus one
 * shared StandardResourceManager. The manager is built from
 * ResourceBundle.ApplicationResourceLocation on the first read of ResourceManager and reused
 * afterwards. The key classes hold only constant strings and share no state with the manager.
 */
using MelmeNix.Application.FoundationObjects;

namespace MelmeNix.Application.Resources
{
    /// <summary>
    /// Holds resource key strings only. The localized text is looked up through ResourceManager.
    /// </summary>
    public partial class TokenBundle
    {
        /// <summary>
        /// Null until ResourceManager is first read; nothing here resets it, so once set it is kept
        /// for the life of the process.
        /// </summary>
        private static StandardResourceManager s_resourceManager;

        /// <summary>
        ///     SharedResourceManager wrapper.
        /// </summary>
        public static StandardResourceManager ResourceManager
        {
            // Lazily created on first use and not synchronized. Concurrent first reads may each
            // build a manager, and the last assignment wins.
            get
            {
                // Only a read that finds no manager reads the location and builds one; every later
                // read skips this block and returns the stored instance.
                if (s_resourceManager == null)
                {
                    // The location is read at first use, not when the type loads, so a change to
                    // ResourceBundle's location after that read does not rebuild the manager.
                    string applicationPath = ResourceBundle.ApplicationResourceLocation;
                    s_resourceManager = new StandardResourceManager(applicationPath);
                }

                // If the StandardResourceManager constructor throws, the field stays null and the
                // next read tries again.
                return s_resourceManager;
            }
        }

        #region Application

        /// <summary>
        /// Tokens for application
        /// </summary>
        public class Application
        {
            /// <summary>
            /// The constant values are keys into the resource files. Renaming a value breaks the
            /// lookup, while renaming a member does not.
            /// </summary>
            public class Error
            {
                /// <summary>
                /// Member names and key values follow different patterns (some values end in
                /// "_Text_Error", others use "_Error_" in the middle), so a key has to be found in
                /// the resource files by its exact value, not by the member name.
                /// </summary>
                public const string DescriptionID = "DescriptionID_Error_Unknown";
                public const string ClosingDTM = "ClosingDTM_Text_Error";
                public const string ClosingDTMUI = "ClosingDTMUI_Text_Error";
                /// <summary>
                /// The member says "AskForce" but the key says "AskToForce"; the lookup uses the
                /// value.
                /// </summary>
                public const string ClosingDTMUIAskForce = "ClosingDTMUIAskToForce_Text_Error";
                public const string CantCopyToClipboard = "Copy_Error_CantCopyToClipboard";
                public const string CantPasteFromClipboard = "Paste_Error_CantPasteFromClipboard";
                public const string CantCutToClipboard = "Cut_Error_CantCutToClipboard";
                public const string DTMFunctionMenuBuilder = "DTMFunctionMenuBuilder_Text_Error";
                public const string Upload = "Upload_Error_Failed";
                public const string Download = "Download_Error_Failed";
                public const string OperationNotAvailable = "Operation_Error_NotAvailable";
                public const string UploadCantOpenDTM = "Upload_Error_CantOpenDTM";
                public const string DownloadCantOpenDTM = "Download_Error_CantOpenDTM";
                public const string ExportOnlineDTMs = "Export_Error_OnlineDTMs";
                public const string ExportDTMNotStarted = "Export_Error_DTMNotStarted";
                public const string ImportIncorrectFileFormat = "Import_Error_IncorrectFileFormat";
                /// <summary>
                /// The member name repeats "Error" while ImportIncorrectFileFormat above does not;
                /// both keys use the "Import_Error_" prefix.
                /// </summary>
                public const string ImportErrorIncompleteFileFormat = "Import_Error_IncompleteFileFormat";
                public const string Import = "Import_Text_Error";
                public const string ImportDTMNotStarted = "Import_Text_ErrorDTMNotStarted";
                public const string CantRemoveDTM = "Remove_Error_CantRemoveDTM";
                public const string CantRemoveDTMWithGUIOpened = "Remove_Error_CantRemoveDTMWithGUIOpened";
                public const string DTMCatalogueUpdate = "DTMCatalogueUpdate_Text_Error";
                public const string CommChannelSelectionNoMatch = "CommChannel_Error_SelectionNoMatch";
                public const string DtmUiFunctionInitializedFailed = "DtmUiFunctionInitialized_Text_Error";
            }

            /// <summary>
            /// Holds only a question text key, which is kept apart from the Error keys.
            /// </summary>
            public class Network
            {
                public const string RemoveDTMQuestion = "RemoveDTM_Text_Question";
            }

            public class Exporting
            {
                /// <summary>
                /// Importing.Cancel repeats this value as its own literal, so changing this
                /// constant alone would leave import on the old key.
                /// </summary>
                public const string Cancel = "Export_Text_Cancel";
                public const string ReplaceFile = "Export_Text_ReplaceFile";
                public const string CantOpenForWriteAccess = "Export_Error_CantOpenForWriteAccess";
                public const string CantSaveToDisk = "Export_Error_CantSaveToDisk";
                /// <summary>
                /// Filter, DefaultExtension and FileDialogTitle form a set that ExportingCsv and
                /// Importing repeat under their own prefixes, so each dialog can have different
                /// text.
                /// </summary>
                public const string Filter = "Export_Text_Filter";
                public const string DefaultExtension = "Export_Text_DefaultExtension";
                public const string FileDialogTitle = "Export_Text_FileDialogTitle";
            }

            public class ExportingCsv
            {
                /// <summary>
                /// Uses the "Export_Csv_" prefix instead of "Export_Text_", which keeps the CSV
                /// dialog's keys apart from the plain export dialog's keys.
                /// </summary>
                public const string Filter = "Export_Csv_Filter";
                public const string DefaultExtension = "Export_Csv_DefaultExtension";
                public const string FileDialogTitle = "Export_Csv_FileDialogTitle";
            }

            public class Importing
            {
                /// <summary>
                /// Reuses the export cancel key, so import and export show the same cancel text.
                /// </summary>
                public const string Cancel = "Export_Text_Cancel";
                /// <summary>
                /// The import dialog's own set; only Cancel is shared with export.
                /// </summary>
                public const string Filter = "Import_Text_Filter";
                public const string DefaultExtension = "Import_Text_DefaultExtension";
                public const string FileDialogTitle = "Import_Text_FileDialogTitle";
            }

            public class Progress
            {
                /// <summary>
                /// Title and label keys come in pairs for update, upload, download and replace;
                /// export and import have a title only.
                /// </summary>
                public const string UpdateTitle = "UpdateCatalogue_Text_ProgressTitle";
                public const string UpdateLabel = "UpdateCatalogue_Text_ProgressLabel";
                public const string UploadTitle = "Upload_Text_ProgressTitle";
                public const string UploadLabel = "Upload_Text_ProgressLabel";
                public const string DownloadTitle = "Download_Text_ProgressTitle";
                public const string DownloadLabel = "Download_Text_ProgressLabel";
                public const string ExportTitle = "Export_Text_ProgressTitle";
                /// <summary>
                /// Unlike the other titles, this key has no "ProgressTitle" suffix and is the same
                /// shape as an import dialog title key.
                /// </summary>
                public const string ImportTitle = "Import_Text_Title";
                public const string ReplaceDtmTitle = "ReplaceDtm_Text_ProgressTitle";
                public const string ReplaceDtmLabel = "ReplaceDtm_Text_ProgressLabel";
            }

            public class Menu
            {
                /// <summary>
                /// Most entries pair a text key with a tool tip key; CompareToolTip,
                /// AdditionalFunctionsToolTip and DiagnosisToolTip have no text key here.
                /// </summary>
                public class MenuTemplate
                {
                    public const string CompareToolTip = "Menu_ToolTip_Compare";
                    public const string AdditionalFunctionsToolTip = "Menu_ToolTip_AdditionalFunctions";

                    /// <summary>
                    /// The member is spelled "Ajust" while the key value says "Adjust"; the lookup
                    /// uses the value.
                    /// </summary>
                    public const string AjustSetValue = "Menu_Text_AdjustSetValue";
                    public const string AjustSetValueToolTip = "Menu_ToolTip_AdjustSetValue";
                    public const string AssetManagement = "Menu_Text_AssetManagement";              
                    public const string AssetManagementToolTip = "Menu_ToolTip_AssetManagement"; 
                    public const string AuditTrail = "Menu_Text_AuditTrail";                               
                    public const string AuditTrailToolTip = "Menu_ToolTip_AuditTrail";                  
                    public const string Configuration = "Menu_Text_Configuration";                 
                    public const string ConfigurationToolTip = "Menu_ToolTip_Configuration";  
                    public const string DiagnosisToolTip = "Menu_ToolTip_Diagnosis";  
                    public const string Force = "Menu_Text_Force";                 
                    public const string ForceToolTip = "Menu_ToolTip_Force";  
                    public const string Observe = "Menu_Text_Observe";                
                    public const string ObserveToolTip = "Menu_ToolTip_Observe";
                    public const string OfflineCompare = "Menu_Text_OfflineCompare";
                    public const string OfflineCompareToolTip = "Menu_ToolTip_OfflineCompare";
                    /// <summary>
                    /// The member says "Parameter" while the key says "Parameterize"; the same
                    /// holds for OnlineParameter.
                    /// </summary>
                    public const string OfflineParameter = "Menu_Text_OfflineParameterize";
                    public const string OfflineParameterToolTip = "Menu_ToolTip_OfflineParameterize";
                    public const string OnlineCompare = "Menu_Text_OnlineCompare";
                    public const string OnlineCompareToolTip = "Menu_ToolTip_OnlineCompare";
                    public const string OnlineParameter = "Menu_Text_OnlineParameterize";
                    public const string OnlineParameterToolTip = "Menu_ToolTip_OnlineParameterize";
                    public const string Identify = "Menu_Text_Identify";
                    public const string IdentifyToolTip = "Menu_ToolTip_Identify";

                    public const string Calibration = "Menu_Text_Calibration";
                    public const string CalibrationToolTip = "Menu_ToolTip_Calibration";

                    public const string MainOperation = "Menu_Text_MainOperation";
                    public const string MainOperationToolTip = "Menu_ToolTip_MainOperation";

                    public const string NetworkManagement = "Menu_Text_NetworkManagement";
                    public const string NetworkManagementToolTip = "Menu_ToolTip_NetworkManagement";
                }
            }

            /// <summary>
            /// Mixes an error key with progress keys for copying and pasting, so a new
            /// copy-and-paste key belongs here whatever its kind.
            /// </summary>
            public class CopyAndPaste
            {
                /// <summary>
                /// This key has no "Copy" or "Paste" prefix, unlike the others in the group.
                /// </summary>
                public const string MultipleParentError = "MultipleParent_Text_Error";
                /// <summary>
                /// Both paste progress keys begin with "Copy_Text_", so they sit beside the copy
                /// keys in the resource files.
                /// </summary>
                public const string InitialPasteProgressMessage = "Copy_Text_InitialProgressMessage";
                public const string PasteProgressMessage = "Copy_Text_PasteProgressMessage";
                /// <summary>
                /// The member says "Compiling" but the key is a progress sub action under
                /// "CopyTopology".
                /// </summary>
                public const string CompilingTopology = "CopyTopology_Text_ProgressSubAction";
                public const string TopologyProgressMessage = "CopyTopology_Text_ProgressMessage";
                public const string TopologyOperationTitle = "CopyTopology_Text_ProgressOperationTitle";
                /// <summary>
                /// The only key in the group with the "PasteTopology_" prefix; the other topology
                /// keys use "CopyTopology_".
                /// </summary>
                public const string PasteTopologyOperationTitle = "PasteTopology_Text_ProgressOperationTitle";  
                public const string TopologyFinalMessage = "CopyTopology_Text_FinalProgressMessage";
                public const string TopologyCopyTitle = "CopyTopology_Text_Title";
            }
        }
        #endregion
    }
}
