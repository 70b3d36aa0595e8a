/*
 * Builds the names used to find embedded configuration files and resource bases. Each location
 * property appends a suffix to this class's own namespace and makes a new string on every read.
 */
using System.Text;

namespace MelmeNix.Application.Resources
{
    public static class ResourceBundle
    {
        /// <summary>
        /// Unlike the location properties, these constants have no namespace prefix.
        /// </summary>
        public const string RuntimeFrameConfiguration = "Config.RuntimeFrame.dll.config";
        public const string DTMMenuTemplate = "Config.DTMMenuTemplate.xml";
        public const string PermissionTable = "Config.UserRolePermissionTable.xml";

        /// <summary>
        /// Read through typeof, so moving this class to another namespace changes every location
        /// below.
        /// </summary>
        public static string Namespace =>
            typeof(ResourceBundle).Namespace;

        /// <summary>
        /// Yields "MelmeNix.Application.Resources.Ui.ApplicationResource"; each read builds
        /// a new string.
        /// </summary>
        public static string ApplicationResourceLocation =>
            new StringBuilder(Namespace).Append(".Ui.ApplicationResource").ToString();

        public static string ScanResourceLocation =>
            new StringBuilder(Namespace).Append(".Ui.ScanningResources").ToString();

        public static string OnlineHelpMap =>
            new StringBuilder(Namespace).Append(".Ui.OnlineHelpMap").ToString();

        public static string ButtonLessUiResourceLocation =>
            new StringBuilder(Namespace).Append(".Ui.ButtonLessUi").ToString();

        /// <summary>
        /// This is the only suffix under ".Properties" instead of ".Ui".
        /// </summary>
        public static string ImageResourceLocation =>
            new StringBuilder(Namespace).Append(".Properties.Resources").ToString();

        public static string ExceptionResourceLocation =>
            new StringBuilder(Namespace).Append(".Ui.Exceptions").ToString();

        public static string InfoManagementResourceLocation =>
            new StringBuilder(Namespace).Append(".Ui.InfoManagement").ToString();
    }
}
