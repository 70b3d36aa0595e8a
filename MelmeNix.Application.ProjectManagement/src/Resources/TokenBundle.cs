/*
 * Collects the string keys used to look up localized texts for project management and exposes one
 * shared resource manager that resolves them. The keys are grouped into nested classes by purpose:
 * exceptions, refused commands, errors, questions, dialog texts and progress texts. The top-level
 * Recent keys are used when the recent-file list cannot normalize a path. Callers pass a constant
 * to ResourceManager.GetString, as RecentFileHandler does for its error log and GuiFactory does
 * for the dialog title. The constants are only keys; the texts themselves live in the resources at
 * the application resource location.
 */
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.Resources;

namespace MelmeNix.Application.ProjectManagement.Resources
{
    internal class TokenBundle
    {
        /// <summary>
        /// Created on the first read of ResourceManager and reused for every later read.
        /// </summary>
        private static StandardResourceManager s_resourceManager;

        #region Recent

        /// <summary>
        /// Each Recent key matches one exception that Path.GetFullPath can raise while a
        /// recent-file path is normalized, so the logged text names which case occurred.
        /// </summary>
        public const string RecentArgumentException = "RecentArgumentException_Text_Error";
        public const string RecentNullException = "RecentNullException_Text_Error";
        public const string RecentNotSupported = "RecentNotSupportedException_Text_Error";
        public const string RecentPathTooLong = "RecentPathTooLongException_Text_Error";
        public const string RecentSecurityException = "RecentSecurityException_Text_Error";

        #endregion

        /// <summary>
        /// Keys for exception messages, kept apart from the user-facing error texts.
        /// </summary>
        internal class Exceptions
        {
            #region Errors

            public const string ShutdownDTMs = "ShutdownDTMs_Text_Exception";
            public const string UnknownFormType = "Exception_Text_UnknownFormType";

            #endregion
        }

        /// <summary>
        /// Keys for messages shown when a project command is not permitted, one each for create,
        /// close, open, save and save as.
        /// </summary>
        internal class Unallowed
        {
            #region Action not allowed

            public const string CreateProject = "CreateProject_Error_UnAllowed";
            public const string CloseProject = "CloseProject_Error_UnAllowed";
            public const string OpenProject = "OpenProject_Error_UnAllowed";
            public const string SaveProject = "SaveProject_Error_UnAllowed";
            public const string SaveAsProject = "SaveAsProject_Error_UnAllowed";

            #endregion
        }

        /// <summary>
        /// Error-text keys. Some constant names differ from their keys (ProjectFileBroken maps to
        /// an OpenProject_Error key), so search by the key when tracing a text in the resources.
        /// </summary>
        internal class Errors
        {
            #region Errors

            public const string CurrentOperation = "CurrentOperation_Text_Error";
            public const string CreateNewProject = "CreateNewProject_Text_Error";
            public const string CloseProject = "CloseProject_Text_Error";
            public const string OpenProject = "OpenProject_Text_Error";
            public const string ProjectFileBroken = "OpenProject_Error_ProjectFileBroken";
            public const string OpenRecentProject = "OpenRecentProject_Text_Error";
            public const string SaveProject = "SaveProject_Text_Error";
            public const string SaveAsProject = "SaveAsProject_Text_Error";
            public const string ProjectServiceNotFound = "ProjectService_Error_NotFound";
            public const string UnsavedProject = "UnsavedProject_Text_Error";
            public const string ActiveXDisposeFailed = "ActiveXDispose_Error_Failed";
            public const string OfflineRequestFailed = "OfflineRequest_Error_Failed";
            public const string DisposeFailed = "Dispose_Error_Failed";
            public const string FileLocked = "FileLocked_Text_Error";
            public const string FileNotFound = "FileNotFound_Text_Error";
            public const string SqlCeNotInstalled = "SqlCeNotInstalled_Text_Error";
            public const string UnknownReason = "UnknownReason_Text_Error";
            public const string InvalidProjectFile = "OpenProjectFile_Error_Invalid";
            /// <summary>
            /// Covers the case where both conditions hold at once, separate from the
            /// InvalidProjectFile and SqlCeNotInstalled keys.
            /// </summary>
            public const string InvalidProjectFileAndSqlCeNotInstalled = "OpenProjectFile_Error_InvalidAndSqlCeNotInstalled";
            public const string ConvertingOldProjectFailed = "ConvertingOldProject_Text_Error";
            public const string OpenRecentProjectTemplate = "OpenRecentProjectTemplate_Text_Error";
            public const string CouldNotLoadProjectTemplate = "LoadProjectTemplate_Text_Error";
            public const string ProjectTemplateFileNotFound = "ProjectTemplate_FileNotFound_Text_Error";
            public const string TemplateIsLockedCanNotCreateProject = "CanNotCreateProject_TemplateLocked_Text_Error";

            #endregion
        }

        /// <summary>
        /// Keys for question texts, such as whether to save, force a shutdown, close anyway or make
        /// a file writable.
        /// </summary>
        internal class Questions
        {
            #region Questions

            public const string PerformSave = "Save_Text_Perform";
            public const string PerformSaveAs = "SaveAs_Text_Perform";
            public const string ForceShutdown = "Shutdown_Text_Force";
            public const string ForceCloseProject = "CloseProject_Text_Force";
            public const string MakeFileWriteableInOpen = "MakeFileWriteable_Text_InOpen";
            public const string MakeFileWriteableInSave = "MakeFileWriteable_Text_InSave";
            public const string OpenReadOnly = "Open_Text_ReadOnly";
            /// <summary>
            /// These two keys separate a read-only project that is in another application from one
            /// in the current application.
            /// </summary>
            public const string OpenReadonlyProjectInAnotherApplication = "OpenReadOnlyProject_Text_InAnotherApplication";
            public const string OpenReadonlyProjectInCurrentApplication = "OpenReadOnlyProject_Text_InCurrentApplication";
            #endregion
        }

        /// <summary>
        /// Dialog texts; OpenTitle is the title of both open dialogs that GuiFactory builds.
        /// </summary>
        internal class Dialogs
        {
            #region Dialogs

            public const string CancelSaveAs = "Dialog_Text_CancelSaveAs";
            public const string RemoveFromList = "Dialog_Text_RemoveFromList";
            public const string ChangeSelection = "Dialog_Text_ChangeSelection";
            public const string SaveAsTitle = "Dialog_Text_SaveAs";
            public const string OpenTitle = "Dialog_Text_Open";
            public const string RemoveProjectTemplateFromRecentList = "Dialog_Text_RemoveProjectTemplateFromRecentList";
            public const string RemoveFromProjectTemplateList = "Dialog_Text_RemoveFromProjectTemplateList";

            #endregion
        }

        /// <summary>
        /// Progress title and label pairs for open, save, save as and the two close steps, plus
        /// extra labels for closing the old project and creating from a template.
        /// </summary>
        internal class Progress
        {
            #region Progress

            public const string OpenTitle = "Progress_Text_OpenTitle";
            public const string OpenLabel = "Progress_Text_OpenLabel";
            public const string SaveTitle = "Progress_Text_SaveTitle";
            public const string SaveLabel = "Progress_Text_SaveLabel";
            public const string SaveAsTitle = "Progress_Text_SaveAsTitle";
            public const string SaveAsLabel = "Progress_Text_SaveAsLabel";
            /// <summary>
            /// The DisposeDTM constants point at Close keys, so the text shown for this step comes
            /// from the Close entries.
            /// </summary>
            public const string DisposeDTMTitle = "Progress_Text_CloseTitle";
            public const string DisposeDTMLabel = "Progress_Text_CloseLabel";
            public const string CloseProjectTitle = "Progress_Text_CloseProjectTitle";
            public const string CloseProjectLabel = "Progress_Text_CloseProjectLabel";
            public const string CloseOldProjectLable = "Progress_Text_CloseOldProjectLabel";
            public const string CreateProjectFromTemplateLabel = "Progress_Text_CreatProjectFromTemplateLabel";
            public const string CreateProjectTitle = "Progress_TextCreateProject";
            #endregion
        }

        /// <summary>
        /// Lazily built: the first read creates a StandardResourceManager for
        /// ResourceBundle.ApplicationResourceLocation and stores it. Every later read returns that
        /// same object, so the location is read only once.
        /// </summary>
        public static StandardResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                {
                    string appResourceLocation = ResourceBundle.ApplicationResourceLocation;
                    s_resourceManager = new StandardResourceManager(appResourceLocation);
                }
                return s_resourceManager;
            }
        }
    }
}
