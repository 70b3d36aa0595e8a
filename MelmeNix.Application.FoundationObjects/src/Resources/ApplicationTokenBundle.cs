/*
 * Groups constant string keys for application texts into nested classes for message box captions,
 * project file handling and HTML export.
 */
namespace MelmeNix.Application.FoundationObjects.Resources
{
    public static class ApplicationTokenBundle
    {
        public const string ApplicationVersion = "Application_Text_Version";

        /// <summary>
        /// Four caption keys, one each for information, warning, error and question boxes.
        /// </summary>
        public static class Captions
        {
            public const string Information = "MessageBox_Caption_Information";
            public const string Warning = "MessageBox_Caption_Warning";
            public const string Error = "MessageBox_Caption_Error";
            public const string Question = "MessageBox_Caption_Question";
        }

        /// <summary>
        /// Keys for project file dialogs: save-as and open filters, including project-template and
        /// all-files variants, the recent file limit and the default storage folder.
        /// </summary>
        public static class ProjectManagement
        {
            public const string SaveAsFilter = "SaveAs_Text_Filter";
            public const string OpenProjectFileFilterTemplate = "Project_Text_FileFilter";
            /// <summary>
            /// Although the name suggests a count, the constant holds a string key, not a number.
            /// </summary>
            public const string MaximumRecentFileCount = "RecentFile_Text_MaxCount";
            public const string DefaultStorageFolder = "Project_Text_DefaultStorageFolder";
            public const string SaveAsProjectTemplateFilter = "SaveAs_Text_ProjectTemplate_Filter";
            public const string ProjectTemplateFileFilter = "Project_Text_ProjectTemplate_FileFilter";
            public const string OpenProjectAllFileFilterTemplate = "Project_Text_All_FileFilter";
            public const string OpenProjectFileFilter = "OpenProject_FileFilter";
            public const string OpenProjectAllFileFilter = "OpenProject_AllFileFilter";
        }

        /// <summary>
        /// Keys for HTML export: style sheets for regular and PDF report output, the images path
        /// and a default folder.
        /// </summary>
        public static class HTMLExportManagement
        {
            public const string StyleSheetPath = "HTML_Text_ExportStyleSheetPath";
            public const string StyleSheetPathForPdfReport = "HTML_Text_ExportPdfReportStyleSheetPath";
            public const string ImagesPath = "HTML_Text_ExportImagesPath";
            /// <summary>
            /// This shares its name with ProjectManagement.DefaultStorageFolder but has a different
            /// value, so write out the enclosing class.
            /// </summary>
            public const string DefaultStorageFolder = "HTML_Text_DefaultStorageFolder";
        }
    }
}
