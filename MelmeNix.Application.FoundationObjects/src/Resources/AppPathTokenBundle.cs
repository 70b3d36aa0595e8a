/*
 * Collects as constants the folder names under the plugin module folder, plus the name of the OEM
 * resource assembly.
 */
namespace MelmeNix.Application.FoundationObjects.Resources
{
    public static class AppPathTokenBundle
    {
        #region 和PluginModuleFolder里资源文件对应

        public const string AuditTrailFolderName = "AuditTrail";

        public const string DataFolderName = "Data";

        public const string DTMBulkdataFolderName = "DTMBulkdata";

        public const string DTMCatalogFolderName = "DTMCatalog";

        public const string LogFolderName = "Log";

        public const string RuntimeOptionsFolderName = "RuntimeOptions";

        public const string TemplateFolderName = "Templates";

        /// <summary>
        /// Unlike the constants above, this is a file name rather than a folder name.
        /// </summary>
        public const string OemResourcesAssemblyName = "MelmeNix.Resources.dll";
        #endregion
    }
}
