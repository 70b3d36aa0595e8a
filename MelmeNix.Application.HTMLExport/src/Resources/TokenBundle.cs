/*
 * Holds the resource keys used by the HTML export code and a single resource manager, created on
 * first use, that resolves them against the application resource location.
 */
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.Resources;

namespace MelmeNix.Application.HTMLExport.Resources
{

    internal class TokenBundle
    {
        private static StandardResourceManager _resourceManager = null;

        public static StandardResourceManager ResourceManager
        {
            get
            {
                // The manager is built on the first read of ResourceManager and reused for all
                // later reads.
                if (_resourceManager == null)
                {
                    _resourceManager = new StandardResourceManager(ResourceBundle.ApplicationResourceLocation);
                }

                return _resourceManager;
            }
        }

        /// <summary>
        /// Each constant is a key, not display text; callers pass it to GetString or to the
        /// localize service to get the text.
        /// </summary>
        public const string ActionFactoryCreateActionActionIdUnknown = "CreateAction_Error_IdUnknown";
        public const string HtmlExportActionSaveReportFilter = "HTML_Text_ExportActionSaveReportFilter";
        public const string HtmlExportActionSaveReportLabel = "HTML_Text_ExportActionSaveReportLabel";
        public const string fdtAdjustSetValue = "Menu_Text_AdjustSetValue";
        public const string fdtAssetManagement = "Menu_Text_AssetManagement";
        public const string fdtAuditTrail = "Menu_Text_AuditTrail";
        public const string fdtConfiguration = "Menu_Text_Configuration";
        public const string fdtDiagnosis = "Menu_Text_Diagnosis";
        public const string fdtForce = "Menu_Text_Force";
        public const string fdtObserve = "Menu_Text_Observe";
        public const string fdtOfflineCompare = "Menu_Text_OfflineCompare";
        public const string fdtOfflineParameterize = "Menu_Text_OfflineParameterize";
        public const string fdtOnlineCompare = "Menu_Text_OnlineCompare";
        public const string fdtOnlineParameterize = "Menu_Text_OnlineParameterize";
        public const string fdtIdentify = "Menu_Text_Identify";
        public const string fdtCalibration = "Menu_Text_Calibration";
        public const string fdtMainOperation = "Menu_Text_MainOperation";
        public const string fdtNetworkManagement = "Menu_Text_NetworkManagement";

        /// <summary>
        /// Key for the warning shown by the action's permission check when the user account may not
        /// export HTML.
        /// </summary>
        internal class Unallowed
        {
            public const string ExportHTML = "ExportHTML_Error_UnAllowed";
        }

        /// <summary>
        /// Keys for the progress window title and label given to the action's base constructor.
        /// </summary>
        internal class Progress
        {
            public const string ExportHTMLTitle = "Progress_Text_TitleExport";
            public const string ExportHTMLLabel = "Progress_Text_LabelExport";
        }

        /// <summary>
        /// Keys for the warnings shown when the export service was not imported or a requested DTM
        /// has no node.
        /// </summary>
        internal class Errors
        {
            public const string ExportProject = "ExportProject_Text_Error";
            public const string NoService = "ServiceNotFound_Text_Error";
            public const string NoDTM = "DTMNotFound_Text_Error";
        }
    }
}
