/*
 * Holds the string keys the application views use to look up localized texts and icon images in
 * resource files. The keys are grouped by device, network, project, catalogue, scanning and icon
 * use. Every member is a compile-time constant, and the only composed values are the icon keys
 * built by appending the private IconSize suffix. Each value must match its resource entry
 * character for character, because lookup is by this exact string.
 */
namespace MelmeNix.Application.ApplicationViews.Model
{
    /// <summary>
    /// Contains static strings identifying resource keys in application view resource files.
    /// </summary>
    /// 
    /// <remarks>
    /// Initially generated from localization string keys.
    /// </remarks>
    internal static class ResourceKeys
    {
        //// These are the unique names of resources in the file 
        ////ApplicationViews/I18n/Strings.xml

        //// Domain:
        //// Menu items use the following structure to provide a binding
        //// to system resources (StaticResources):
        //// {StaticResource ResourceKey=<LocalStringKeys.ActionMoveDeviceKey>}

        #region Device Action Keys

        public const string AddNewDevice = "DeviceAction_Text_AddDevice";
        /// <summary>
        /// Move, copy and the first rename key use the action-prefixed style, while the other keys
        /// in this group use the DeviceAction_Text_ style, so both naming schemes have to stay in
        /// step with the resource file.
        /// </summary>
        public const string MoveDevice = "actionMoveDevice";
        public const string CopyDevice = "actionCopyDevice";
        public const string RemoveDevice = "DeviceAction_Text_Remove";
        public const string RenameDevice = "actionRenameDevice";
        /// <summary>
        /// This second rename key is a separate entry from RenameDevice, and changing one leaves
        /// the other untouched.
        /// </summary>
        public const string RenameDeviceTrigger = "DeviceAction_Text_Rename";
        
        #endregion

        #region Network Actions

        public const string GoOnline = "DeviceAction_Text_Connect";
        public const string GoOffline = "DeviceAction_Text_Disconnect";
        /// <summary>
        /// Upload maps to the load-from-device text and Download to the store-to-device text, so
        /// keep that pairing when renaming either constant.
        /// </summary>
        public const string Upload = "DeviceAction_Text_LoadFromDevice";
        public const string Download = "DeviceAction_Text_StoreToDevice";
        public const string OpenDTMGUI = "actionOpenDTMGUI";

        #endregion

        #region Project Actions

        public const string Import = "DeviceAction_Text_ImportFromFile";
        public const string ImportProject = "actionImportProject";
        public const string Export = "DeviceAction_Text_ExportToFile";
        public const string ExportProject = "actionExportProject";
        public const string ChannelFunctions = "DeviceAction_Text_ChannelFunctions";
        public const string DTMInformation = "DeviceAction_Text_DtmInfo";
        public const string ReplaceDTM = "DeviceAction_Text_ReplaceDtm";
        public const string ProjectInformation = "actionProjectInformation";
        public const string Help = "actionHelp";

        #endregion

        /// <summary>
        /// These two keys sit outside any region and follow the action-prefixed style.
        /// </summary>
        public const string CommChannelSelect = "actionCommChannelSelect";
        public const string DTMContextMenu = "actionDTMContextMenu";

        // Catalogue
        public const string UpdateCatalogue = "actionUpdateCatalogue";
        public const string AddCatalogueDevice = "actionAddCatalogueDevice";
        public const string DTMMenu = "actionDTMMenu";

        public const string ClipboardPaste = "actionClipboardPaste";
        public const string ClipboardCut = "actionClipboardCut";

        // Project Explorer Tree
        public const string Drop = "actionDrop";

        // ImportExport
        public const string ImportExport = "DeviceAction_Text_ImportAndExport";

        // Scanning
        public const string ScanAction = "DeviceAction_Text_ScanAndSelect";
        /// <summary>
        /// ScanAction and CreateNetworkAction point at the scan-and-select and scan-and-create
        /// texts, and ScanCategory is its own key.
        /// </summary>
        public const string CreateNetworkAction = "DeviceAction_Text_ScanAndCreate";
        public const string ScanCategory = "DeviceAction_Text_Scan";
        
        // Catalogue context menu
        public const string AddDeviceForCatalogue = "Catalogue_ContextMenu_Add";
        public const string DeviceTypeInfoForDeviceCatalogue = "Catalogue_ContextMenu_DeviceTypeInfo";
        /// <summary>
        /// The catalogue update has two distinct text keys: UpdateCatalogue above, and this one for
        /// the context menu.
        /// </summary>
        public const string UpdateCatalogueForContextMenu = "RibbonButton_Text_Update";
        public const string FilterOnAllowed = "RibbonCheckBox_Text_FilterOnAllowed";
        public const string SortChildren = "DeviceAction_Text_SortChildren";
        public const string CollapseAll = "DeviceAction_Text_CollapseAll";
        public const string ExpandAll = "DeviceAction_Text_ExpandAll";
        #region Icons

        /// <summary>
        /// This private suffix is appended to most icon keys below. Because all of them are const,
        /// each concatenation is folded at compile time, so with "16" AddDeviceImageResourceKey
        /// becomes "AddDevices16".
        /// </summary>
        private const string IconSize = "16";
        public const string AddDeviceImageResourceKey = "AddDevices" + IconSize;
        public const string AdditionalFunctionsImageResourceKey = "additional_functions_normal" + IconSize;
        public const string ChannelFunctionsImageResourceKey = "channel_functions_normal" + IconSize;
        public const string CompareImageResourceKey = "compare_normal" + IconSize;
        public const string RenameImageResourceKey = "Rename" + IconSize;
        public const string ConfigurationImageResourceKey = "configuration_normal" + IconSize;
        public const string ConnectImageResourceKey = "connect_normal" + IconSize;
        public const string DeleteImageResourceKey = "Delete" + IconSize;
        public const string DiagnosisImageResourceKey = "diagnosis_normal" + IconSize;
        public const string DisconnectImageResourceKey = "disconnect_normal" + IconSize;
        public const string DownloadImageResourceKey = "store_to_device_normal" + IconSize;
        public const string UploadImageResourceKey = "load_from_device_normal" + IconSize;
        public const string DtmInfoImageResourceKey = "dtm_information_normal" + IconSize;
        public const string ReplaceDtmImageResourceKey = "Synchronize" + IconSize;
        /// <summary>
        /// UpdateCatalogueResourceKey, FilterOnAllowedResourceKey and ObserveImageResourceKey take
        /// no size suffix, so changing IconSize does not alter them.
        /// </summary>
        public const string UpdateCatalogueResourceKey = "update_catalogue_normal";
        public const string FilterOnAllowedResourceKey = "filter_on_allowed";
        public const string ExportHTMLImageResourceKey = "create_HTML_report_normal" + IconSize;
        public const string ExportPdfImageResourceKey = "DocumentPDFXPS" + IconSize;
        public const string ExportXMLImageResourceKey = "XML_export_normal" + IconSize;
        public const string ImportXMLImageResourceKey = "XML_import_normal" + IconSize;
        public const string ObserveImageResourceKey = "observe_normal";
        public const string OfflineParameterImageResourceKey = "offline_parameters_normal" + IconSize;
        public const string OnlineParameterImageResourceKey = "online_parameters_normal" + IconSize;
        public const string ScanImageResourceKey = "scan_normal" + IconSize;
        public const string ScanAndSelectImageResourceKey = "live_list_normal" + IconSize;
        public const string ScanToCreateNetworkImageResourceKey = "scan_network_normal" + IconSize;
        public const string AddForDeviceCatalogueImageResourceKey = "add_to_network_normal" + IconSize;
        /// <summary>
        /// The root node image key and the unnamed project key sit in the icon region but take no
        /// suffix, and UnnamedProjectName names a text, not an image.
        /// </summary>
        public const string RootNodeImageSourceKey = "View";
        public const string UnnamedProjectName = "UnnamedProject_Text_Name";
        /// <summary>
        /// These four keys spell the 16 into the literal instead of using IconSize, so a change to
        /// IconSize leaves them at 16.
        /// </summary>
        public const string SortChildrenImageResourceKey = "sort_children16";
        public const string EditDeviceSummaryImageResourceKey = "edit_device_summary16"; 
        public const string ExpandAllImageResourceKey = "expand_all16";
        public const string CollapseAllImageResourceKey = "collapse_all16";

        #endregion
    }
}
