using System;
using System.Configuration;
using System.IO;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.PersistencyControl;

namespace MelmeNix.Application.Bootstrapper.Settings
{
    /// <summary>
    /// Logging switches and the folders the log and audit trail files are written to, kept in the
    /// user.config. A location is the folder itself; an empty one means the folder Log (AuditTrail)
    /// in the program's folder under the local application data. The switches go to the log
    /// service when the values load and when they change. The bootstrapper hands Default to the
    /// composition as ILoggingSettings.
    /// </summary>
    public sealed class LoggingSettings : UserSettingBase, ILoggingSettings
    {
        private const string LogFolderName = "Log";
        private const string AuditTrailFolderName = "AuditTrail";

        private bool _isNotifyPropertyChangedSuppressed;

        private static readonly LoggingSettings DefaultInstance = (LoggingSettings)Synchronized(new LoggingSettings());

        public static LoggingSettings Default
        {
            get { return DefaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool EnableLogging
        {
            get { return (bool)this["EnableLogging"]; }
            set { this["EnableLogging"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool EnableAuditTrailLogging
        {
            get { return (bool)this["EnableAuditTrailLogging"]; }
            set { this["EnableAuditTrailLogging"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool WriteErrorLogMessage
        {
            get { return (bool)this["WriteErrorLogMessage"]; }
            set { this["WriteErrorLogMessage"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool WriteFdtMonitorMessage
        {
            get { return (bool)this["WriteFdtMonitorMessage"]; }
            set { this["WriteFdtMonitorMessage"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Location
        {
            get { return (string)this["Location"]; }
            set { this["Location"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AuditTrailLocation
        {
            get { return (string)this["AuditTrailLocation"]; }
            set { this["AuditTrailLocation"] = value; }
        }

        public string LogFolderPath
        {
            get { return GetFolder(this.Location, LogFolderName); }
        }

        public string AuditTrailFolderPath
        {
            get { return GetFolder(this.AuditTrailLocation, AuditTrailFolderName); }
        }

        /// <summary>
        /// Reloads the stored values; the property changes of the reload are not raised.
        /// </summary>
        public void ReloadWithoutNotifyPropertyChanged()
        {
            this._isNotifyPropertyChangedSuppressed = true;
            try
            {
                this.Reload();
            }
            finally
            {
                this._isNotifyPropertyChangedSuppressed = false;
            }
        }

        protected override void OnSettingsLoaded(object sender, SettingsLoadedEventArgs e)
        {
            base.OnSettingsLoaded(sender, e);
            this.HandSwitchesToLogService();
        }

        /// <summary>
        /// A changed switch is handed to the log service, which writes it into the log4net
        /// configuration that log4net watches.
        /// </summary>
        protected override void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!this._isNotifyPropertyChangedSuppressed)
            {
                base.OnPropertyChanged(sender, e);
                if (e.PropertyName == "EnableLogging" || e.PropertyName == "EnableAuditTrailLogging")
                {
                    this.HandSwitchesToLogService();
                    Log4NetService.Instance.UpdateLoggingConfigure(this.LogFolderPath, this.AuditTrailFolderPath);
                }
            }
        }

        private void HandSwitchesToLogService()
        {
            Log4NetService.Instance.EnableGeneralLogger(this.EnableLogging);
            Log4NetService.Instance.EnableAuditTrialLogger(this.EnableAuditTrailLogging);
        }

        private static string GetFolder(string location, string folderName)
        {
            if (!string.IsNullOrEmpty(location))
            {
                return location;
            }

            var entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
            var programName = entryAssembly != null ? entryAssembly.GetName().Name : AppDomain.CurrentDomain.FriendlyName;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), programName, folderName);
        }
    }
}
