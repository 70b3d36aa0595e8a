/*
 * Supplies two lazily created resource managers, one for application texts and one for exception
 * texts, plus constant keys for messages, open-file questions, exceptions and window titles. Each
 * static property builds its StandardResourceManager from a ResourceBundle location on first read
 * and caches it in a static field, so later reads return that same instance. BaseActionFactory
 * shows the intended pairing: it looks up UnknownActionID through ResourceManager, the exception
 * manager.
 */
using MelmeNix.Application.Resources;


namespace MelmeNix.Application.FoundationObjects.Resources
{
    internal class TokenBundle
    {
        /// <summary>
        /// Stays null until ApplicationResourceManager is first read.
        /// </summary>
        static StandardResourceManager s_resourceManager;
        public static StandardResourceManager ApplicationResourceManager
        {
            get
            {
                // The location is read only while the cache is empty, so if it changes after the
                // first read, the change is not picked up.
                if (s_resourceManager == null)
                {
                    string resLocation = ResourceBundle.ApplicationResourceLocation;
                    s_resourceManager = new StandardResourceManager(resLocation);
                }
                return s_resourceManager;
            }
        }

        #region Unique token begin with "ID"

        /// <summary>
        /// Used with ResourceManager rather than ApplicationResourceManager when a factory is
        /// handed a null action.
        /// </summary>
        public const string UnknownActionID = "UnknownActionID";

        #endregion

        #region Question resource

        /// <summary>
        /// Keys for questions raised while opening a project: making a file writable, opening
        /// read-only, open errors, a locked file and missing access rights.
        /// </summary>
        internal class Questions
        {
            public const string MakeFileWriteableInOpen = "MakeFileWriteable_Text_InOpen";

            public const string WhetherOpenInReadOnlyMode = "Open_Text_ReadOnly";

            public const string OpenProject = "OpenProject_Text_Error";

            public const string FileLocked = "FileLocked_Text_Error";

            public const string OpenProjectFileHaveNoAccess = "OpenProjectFile_Error_HaveNoAccess";
        }

        #endregion

        #region Exception resource

        /// <summary>
        /// A cache kept separate from s_resourceManager, so the two managers can point at different
        /// locations.
        /// </summary>
        static StandardResourceManager _exceptionResourceManager;
        public static StandardResourceManager ResourceManager
        {
            get
            {
                if (_exceptionResourceManager == null)
                {
                    // Built from ResourceBundle.ExceptionResourceLocation instead of the
                    // application location.
                    _exceptionResourceManager = new StandardResourceManager(ResourceBundle.ExceptionResourceLocation);
                }
                return _exceptionResourceManager;
            }
        }

        /// <summary>
        /// Exception keys whose values equal their names, covering DTM calls, record access,
        /// validation, lifecycle steps and disabled FDT versions.
        /// </summary>
        public const string DTMError = "DTMError";
        public const string RecordLock = "RecordLock";
        public const string RecordRead = "RecordRead";
        public const string RecordWrite = "RecordWrite";
        public const string RecordAccess = "RecordAccess";
        public const string Validate = "Validate";
        public const string ValidateAdd = "ValidateAdd";
        public const string ValidateFit = "ValidateFit";
        public const string ValidateRemove = "ValidateRemove";
        public const string InvalidDTMState = "InvalidDTMState";
        public const string InvalidDataAccessMode = "InvalidDataAccessMode";
        public const string InvalidXML = "InvalidXML";
        public const string ScanRequest = "ScanRequest";
        public const string FunctionNotSupported = "FunctionNotSupported";
        public const string Delete = "Delete";
        public const string ActiveXDispose = "ActiveXDispose";
        public const string Dispose = "Dispose";
        public const string DownloadParameter = "DownloadParameter";
        public const string UploadParameter = "UploadParameter";
        public const string OfflineRequest = "OfflineRequest";
        public const string OnlineRequest = "OnlineRequest";
        public const string Start = "Start";
        public const string NotInstalled = "NotInstalled";
        public const string GeneralDTMError = "GeneralDTMError";
        public const string CancelNotAccepted = "CancelNotAccepted";
        public const string InvalidOperation = "InvalidOperation";
        public const string EnvironmentBroken = "EnvironmentBroken";
        public const string Fdt1VersionDisabled = "Fdt1VersionDisabled";
        public const string Fdt2VersionDisabled = "Fdt2VersionDisabled";
        public const string Fdt3VersionDisabled = "Fdt3VersionDisabled";

        #endregion

        /// <summary>
        /// Keys for window title parts: the modified-project suffix, the name separator, the
        /// unnamed-project text, the no-project and start-page prefixes, and the read-only marker.
        /// </summary>
        public const string ModifiedProjectTitleExt = "Project_Title_ModifiedExtension";

        public const string ApplicationNameSeparator = "Application_Title_Separator";

        public const string UnnamedProjectTitle = "UnnamedProject_Text_Name";

        public const string NoProjectTiltlePrefix = "NoProject_Title_Prefix";

        public const string StartPageTiltlePrefix = "StartPage_Text_TiltlePrefix";

        public const string ReadOnlyTitle = "Application_Title_ReadOnly";
    }
}
