/*
 * Logging switches and two locations, each a settable Location beside a read-only folder path;
 * ReloadWithoutNotifyPropertyChanged adds a second reload form to the Reload of IUserSettingBase.
 */
namespace MelmeNix.Application.PersistencyControl
{
    public interface ILoggingSettings : IUserSettingBase
    {
        bool EnableLogging { get; set; }
        bool EnableAuditTrailLogging { get; set; }
        bool WriteErrorLogMessage { get; set; }
        bool WriteFdtMonitorMessage { get; set; }
        string LogFolderPath { get; }
        string Location { get; set; }
        string AuditTrailLocation { get; set; }
        string AuditTrailFolderPath { get; }

        void ReloadWithoutNotifyPropertyChanged();
    }
}
