using System.Collections.Specialized;

namespace MelmeNix.Application.PersistencyControl
{
    /// <summary>
    /// Application settings for storage all user setting without configuration of FDT Container
    /// Layout related settings should be stored in ILayoutSettings
    /// </summary>
    public interface IUserSettings: IUserSettingBase
    {
        string CurrentCulture { get; set; }
        bool IsTouchMode { get; set; }
        bool IsFilterOnAllowed { get; set; }
        bool IsAskBeforeExit { get; set; }
        bool IsShowStartScreen { get; set; }

        /// <summary>
        /// Whether the device catalogue is updated after a device package from the store was installed.
        /// </summary>
        bool IfUpdateCatalogAfterDtmInstallation { get; set; }

        bool IsShowChannelNameInDeviceSummary { get; set; }
        bool IsStartUpMaximized { get; set; }
        
        // depecrated
        bool IsAskBeforeUpdating { get; } 

        string ImportExportFileDefaultDirectory { get; set; }
        string OpenSaveFileDefaultDirectory { get; set; }
        /// <summary>
        /// Lists of recently used project files and folders.
        /// </summary>
        StringCollection RecentFiles { get; set; }
        StringCollection RecentFolders { get; set; }
        /// <summary>
        /// Stored as an int, so the role is kept as its numeric value.
        /// </summary>
        int LastUserRole { get; set; }

        bool IsAllowAutoScrollForMonitorView { get; set; }
        bool IsAllowAutoScrollForErrorLogView { get; set; }

        /// <summary>
        /// When true, only the user interface of the selected device is shown.
        /// </summary>
        bool ShowSelectedDeviceUiOnly { get; set; }

        string PdfReportDefaultDirectory { get; set; }

        /// <summary>
        /// When true, the PDF report file name is followed by a timestamp.
        /// </summary>
        bool IsPdfReportNameFollowByTimestamp { get; set; }

        /// <summary>
        /// The start-up window position and state are kept as strings.
        /// </summary>
        string WindowStartupPosition { get; set; }
        string WindowStartupState { get; set; }

        /// <summary>
        /// Turns on developer mode for device drivers.
        /// </summary>
        bool IsDtmDeveloperMode { get; set; }

        /// <summary>
        /// The folder that keeps the device packages downloaded from the store, and its size limit in bytes.
        /// </summary>
        string DownloadCacheFolder { get; set; }
        long DownloadCacheFolderSize { get; set; }
    }
}
