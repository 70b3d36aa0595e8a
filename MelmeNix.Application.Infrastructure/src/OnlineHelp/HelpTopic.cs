/*
 * Integer identifiers for help topics. Every member is given an explicit value, and the values run
 * from 0 to 57 with no gap. ChangeAssignmentDialog reuses 34 rather than taking a number of its
 * own.
 */
namespace MelmeNix.Application.Infrastructure.OnlineHelp
{
    /// <summary>
    /// The available help topics.
    /// </summary>
    public enum HelpTopic
    {
        /// <summary>
        /// None is 0, so it is what default(HelpTopic) and an unassigned HelpTopic field hold.
        /// </summary>
        None = 0,
        MainWindow = 1,
        StartPage = 2,
        DtmUI = 3,
        NetworkView = 4,
        DeviceCatalogue = 5,
        GeneralNodeInfo = 6,
        DeviceChannelList = 7,
        LoginDialog = 8,
        ErrorLog = 9,
        FdtMonitor = 10,
        BackstageInfo = 11,
        BackstageNew = 12,
        BackstageOpen = 13,
        BackstageSave = 14,
        BackstageSaveAs = 15,
        BackstageExport = 16,
        BackstageAbout = 17,
        OptionsGeneral = 18,
        OptionsUserAccount = 19,
        OptionsUserAccountChangePassword = 20,
        OptionsFdt2Options = 21,
        OptionsFdt3Options = 22,
        OptionsPdfReport = 23,
        OptionsLog = 24,
        OptionsAuditTrail = 25,
        HowToUpdateDeviceCatalogue = 26,
        HowToImportProjectData = 27,
        HowToParameterize = 28,
        Import = 29,
        Export = 30,
        ExportToPdf = 31,
        ProtocolSelectionLifelist = 32,
        ProtocolSelectionCreatenetwork = 33,
        /// <summary>
        /// ChangeAssignmentDialog is declared equal to this member, so the two compare equal and
        /// cannot both appear as cases in one switch. Converting 34 to text may give either name.
        /// </summary>
        ChangeAssignment = 34,
        IScanResultsCreatenetwork = 35,
        IScanResultsLifelist = 36,
        SortOrderSetting = 37,
        ChannelSelection = 38,
        DtmChannelDisplay = 39,
        DtmChannelSelection = 40,
        AddDeviceDialog = 41,
        GeneralInfoDialog = 42,
        HowToCommandLine = 43,
        ReplaceDtm = 44,
        // The topics the dialogs and views name; they have no page in the topic map.
        ChangeAssignmentDialog = ChangeAssignment,
        /// <summary>
        /// Numbering resumes at 45 because the alias above takes no value; a member added at the
        /// end would take 58.
        /// </summary>
        DtmGeneralInfoView = 45,
        FDTContainerOpenSaveDialog = 46,
        DialogSelectProtocolForNewChannel = 47,
        DialogSelectProtocolForNewDevice = 48,
        General = 49,
        CatalogDeviceIdentExport = 50,
        TopologyImport = 51,
        dialog_downloadandsave = 52,
        ProjectManagement_OpenProject = 53,
        Overview_Tab = 54,
        ManualSave = 55,
        HomePage = 56,
        HelpSaveAsProject = 57
    }
}
