/*
 * Stores the frame's user preferences as user-scoped settings: strings, switches, an int, a long
 * and two string collections. Each property goes through the base indexer under its own name. The
 * cast in each getter must match the property type, because default strings such as "True", "0" or
 * "1073741824" are converted to that type. The two collections have no default and create
 * themselves on first read. One shared instance is built once, passed through Synchronized, and
 * reached through Default.
 */
using System.Collections.Specialized;
using System.Configuration;
using MelmeNix.Application.PersistencyControl;

namespace MelmeNix.Application.Bootstrapper.Settings
{
    /// <summary>
    /// The user's settings of the frame, kept in the user.config. The bootstrapper hands Default
    /// to the composition as IUserSettings.
    /// </summary>
    public sealed class UserSettings : UserSettingBase, IUserSettings
    {
        /// <summary>
        /// Single instance for the whole process: every reader of Default sees the same values, so
        /// a change made by one part is seen by all without reloading.
        /// </summary>
        private static readonly UserSettings DefaultInstance = (UserSettings)Synchronized(new UserSettings());

        public static UserSettings Default
        {
            get { return DefaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CurrentCulture
        {
            // The culture is kept as a plain string. Nothing here checks that it names a valid
            // culture, so readers must handle a value that names none.
            get { return (string)this["CurrentCulture"]; }
            set { this["CurrentCulture"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsTouchMode
        {
            get { return (bool)this["IsTouchMode"]; }
            set { this["IsTouchMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsFilterOnAllowed
        {
            get { return (bool)this["IsFilterOnAllowed"]; }
            set { this["IsFilterOnAllowed"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsAskBeforeExit
        {
            get { return (bool)this["IsAskBeforeExit"]; }
            set { this["IsAskBeforeExit"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowStartScreen
        {
            get { return (bool)this["IsShowStartScreen"]; }
            set { this["IsShowStartScreen"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsShowChannelNameInDeviceSummary
        {
            get { return (bool)this["IsShowChannelNameInDeviceSummary"]; }
            set { this["IsShowChannelNameInDeviceSummary"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsStartUpMaximized
        {
            get { return (bool)this["IsStartUpMaximized"]; }
            set { this["IsStartUpMaximized"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsAskBeforeUpdating
        {
            // Has only a getter, so code can read this switch but not change it through this
            // class. It keeps the "True" default unless the stored settings hold another value.
            get { return (bool)this["IsAskBeforeUpdating"]; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ImportExportFileDefaultDirectory
        {
            get { return (string)this["ImportExportFileDefaultDirectory"]; }
            set { this["ImportExportFileDefaultDirectory"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string OpenSaveFileDefaultDirectory
        {
            get { return (string)this["OpenSaveFileDefaultDirectory"]; }
            set { this["OpenSaveFileDefaultDirectory"] = value; }
        }

        [UserScopedSetting]
        public StringCollection RecentFiles
        {
            // With no DefaultSettingValue the stored value can be null. The first read then stores
            // a new collection and returns that same object, because an assignment expression
            // yields the assigned value. Callers never get null and can add entries directly to
            // the returned collection.
            get { return (StringCollection)this["RecentFiles"] ?? (StringCollection)(this["RecentFiles"] = new StringCollection()); }
            set { this["RecentFiles"] = value; }
        }

        [UserScopedSetting]
        public StringCollection RecentFolders
        {
            // Same lazy creation as RecentFiles. Assigning null through the setter makes the next
            // read create a fresh, empty collection.
            get { return (StringCollection)this["RecentFolders"] ?? (StringCollection)(this["RecentFolders"] = new StringCollection()); }
            set { this["RecentFolders"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int LastUserRole
        {
            // Stored as a plain int with default 0. This class maps it to no role, so any int
            // round-trips unchanged.
            get { return (int)this["LastUserRole"]; }
            set { this["LastUserRole"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsAllowAutoScrollForMonitorView
        {
            get { return (bool)this["IsAllowAutoScrollForMonitorView"]; }
            set { this["IsAllowAutoScrollForMonitorView"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsAllowAutoScrollForErrorLogView
        {
            get { return (bool)this["IsAllowAutoScrollForErrorLogView"]; }
            set { this["IsAllowAutoScrollForErrorLogView"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowSelectedDeviceUiOnly
        {
            get { return (bool)this["ShowSelectedDeviceUiOnly"]; }
            set { this["ShowSelectedDeviceUiOnly"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PdfReportDefaultDirectory
        {
            get { return (string)this["PdfReportDefaultDirectory"]; }
            set { this["PdfReportDefaultDirectory"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsPdfReportNameFollowByTimestamp
        {
            get { return (bool)this["IsPdfReportNameFollowByTimestamp"]; }
            set { this["IsPdfReportNameFollowByTimestamp"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string WindowStartupPosition
        {
            // Position and state are stored as strings. Nothing here parses them, so a malformed
            // stored value reaches the caller unchanged.
            get { return (string)this["WindowStartupPosition"]; }
            set { this["WindowStartupPosition"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string WindowStartupState
        {
            get { return (string)this["WindowStartupState"]; }
            set { this["WindowStartupState"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsDtmDeveloperMode
        {
            get { return (bool)this["IsDtmDeveloperMode"]; }
            set { this["IsDtmDeveloperMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IfUpdateCatalogAfterDtmInstallation
        {
            get { return (bool)this["IfUpdateCatalogAfterDtmInstallation"]; }
            set { this["IfUpdateCatalogAfterDtmInstallation"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DownloadCacheFolder
        {
            get { return (string)this["DownloadCacheFolder"]; }
            set { this["DownloadCacheFolder"] = value; }
        }

        /// <summary>
        /// The default string is parsed as a long because the property type is long. The getter's
        /// unboxing cast must stay (long): casting that boxed value to int would throw.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1073741824")]
        public long DownloadCacheFolderSize
        {
            get { return (long)this["DownloadCacheFolderSize"]; }
            set { this["DownloadCacheFolderSize"] = value; }
        }
    }
}
