/*
 * Maps each help topic to the name of a page inside the compiled help file. The static constructor
 * fills the table once, and the help manager reads it. Several topics share a page, while a topic
 * without an entry maps to an empty string.
 */
namespace MelmeNix.Application.Infrastructure.OnlineHelp
{
    using System.Collections.Generic;

    public class OnlineHelpTopicMap
    {
        /// <summary>
        /// Keys must be unique: Dictionary.Add throws ArgumentException on a repeated topic, which
        /// would fail type initialization and make every later use of this class throw
        /// TypeInitializationException.
        /// </summary>
        private static readonly Dictionary<HelpTopic, string> _helpTopicMap;

        static OnlineHelpTopicMap()
        {
            _helpTopicMap = new Dictionary<HelpTopic, string>();
            // Values may repeat: MainWindow and DtmUI both open General_UI.htm, so the generic
            // window topic and DTM user interfaces share one page.
            _helpTopicMap.Add(HelpTopic.MainWindow, "General_UI.htm");
            _helpTopicMap.Add(HelpTopic.StartPage, "Start Page.htm");
            _helpTopicMap.Add(HelpTopic.DtmUI, "General_UI.htm");
            _helpTopicMap.Add(HelpTopic.NetworkView, "NetworkView_Overview.htm");
            _helpTopicMap.Add(HelpTopic.DeviceCatalogue, "DeviceCatalog_Overview.htm");
            _helpTopicMap.Add(HelpTopic.GeneralNodeInfo, "General_Node_Info.htm");
            _helpTopicMap.Add(HelpTopic.DeviceChannelList, "NetworkView_SelectChannel.htm");
            _helpTopicMap.Add(HelpTopic.HowToCommandLine, "HowTo_CommandLine.htm");
            _helpTopicMap.Add(HelpTopic.LoginDialog, "Login_Overview.htm");
            _helpTopicMap.Add(HelpTopic.ErrorLog, "ErrorLog_Overview.htm");
            _helpTopicMap.Add(HelpTopic.FdtMonitor, "FdtMonitor_Overview.htm");

            #region Backstage
            // Each backstage topic has its own page, named in lowercase.
            _helpTopicMap.Add(HelpTopic.BackstageInfo, "backstage_info.htm");
            _helpTopicMap.Add(HelpTopic.BackstageNew, "backstage_new.htm");
            _helpTopicMap.Add(HelpTopic.BackstageOpen, "backstage_open.htm");
            _helpTopicMap.Add(HelpTopic.BackstageSave, "backstage_save.htm");
            _helpTopicMap.Add(HelpTopic.BackstageSaveAs, "backstage_saveas.htm");
            _helpTopicMap.Add(HelpTopic.BackstageExport, "backstage_export.htm");
            _helpTopicMap.Add(HelpTopic.BackstageAbout, "backstage_about.htm");
            #endregion

            #region Options
            _helpTopicMap.Add(HelpTopic.OptionsGeneral, "options_general.htm");
            _helpTopicMap.Add(HelpTopic.OptionsUserAccount, "options_useraccount.htm");
            // The change-password option opens a how-to page instead of an options page.
            _helpTopicMap.Add(HelpTopic.OptionsUserAccountChangePassword, "HowTo_PasswordChange.htm");
            _helpTopicMap.Add(HelpTopic.OptionsFdt2Options, "options_fdt2.htm");
            _helpTopicMap.Add(HelpTopic.OptionsFdt3Options, "options_fdt3.htm");
            _helpTopicMap.Add(HelpTopic.OptionsPdfReport, "options_report.htm");
            _helpTopicMap.Add(HelpTopic.OptionsLog, "options_logging.htm");
            _helpTopicMap.Add(HelpTopic.OptionsAuditTrail, "options_audittrail.htm");
            #endregion

            #region How To...
            _helpTopicMap.Add(HelpTopic.HowToUpdateDeviceCatalogue, "HowTo_UpdateCatalogue.htm");
            // HowToImportProjectData, Import and Export all open HowTo_ImportExport.htm.
            _helpTopicMap.Add(HelpTopic.HowToImportProjectData, "HowTo_ImportExport.htm");
            _helpTopicMap.Add(HelpTopic.HowToParameterize, "HowTo_Paramterize.htm");
            #endregion

            _helpTopicMap.Add(HelpTopic.Import, "HowTo_ImportExport.htm");
            _helpTopicMap.Add(HelpTopic.Export, "HowTo_ImportExport.htm");

            _helpTopicMap.Add(HelpTopic.ExportToPdf, "HowTo_GenerateDocumentation.htm");

            #region Scanning Dialog
            // ChannelSelection, DeviceChannelList and DtmChannelSelection all map to
            // NetworkView_SelectChannel.htm.
            _helpTopicMap.Add(HelpTopic.ChannelSelection, "NetworkView_SelectChannel.htm");
            _helpTopicMap.Add(HelpTopic.ProtocolSelectionLifelist, "Scan_Selectprotocollifelist.html");
            _helpTopicMap.Add(HelpTopic.ProtocolSelectionCreatenetwork, "Scan_Selectprotocolcreatenetwork.html");
            _helpTopicMap.Add(HelpTopic.ChangeAssignment, "Scan_ChangeAssignment.html");
            _helpTopicMap.Add(HelpTopic.IScanResultsLifelist, "Scan_ScanResultsLifelist.html");
            _helpTopicMap.Add(HelpTopic.IScanResultsCreatenetwork, "Scan_ScanResultsCreateNetwork.html");
            #endregion

            _helpTopicMap.Add(HelpTopic.DtmChannelDisplay, "ChannelFunc_Overview.htm");
            _helpTopicMap.Add(HelpTopic.DtmChannelSelection, "NetworkView_SelectChannel.htm");
            _helpTopicMap.Add(HelpTopic.AddDeviceDialog, "Add_Device_Dialog.htm");
            _helpTopicMap.Add(HelpTopic.GeneralInfoDialog, "General_Info_Dialog.htm");
            _helpTopicMap.Add(HelpTopic.ReplaceDtm, "ReplaceDtmSelectionDialog.htm");
            // No member of this class adds entries after the static constructor, so the table
            // stays fixed once the type is initialized.
            _helpTopicMap.Add(HelpTopic.SortOrderSetting, "HowTo_SortChildren.htm");
        }

        /// <summary>
        /// Gets the context id.
        /// </summary>
        /// <param name="helpTopic">The help topic.</param>
        /// <returns>Context id</returns>
        public static string GetContextId(HelpTopic helpTopic)
        {
            // A hit looks the key up twice. Any topic not added above, including None, returns
            // string.Empty. Example: NetworkView returns NetworkView_Overview.htm.
            if (_helpTopicMap.ContainsKey(helpTopic))
            {
                return _helpTopicMap[helpTopic];
            }

            return string.Empty;
        }
    }
}
