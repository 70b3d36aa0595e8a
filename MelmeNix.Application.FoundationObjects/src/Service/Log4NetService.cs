/*
 * Wraps log4net as the application's logging service: general messages go to loggers cached per
 * caller type, and audit messages go to a separately named logger. Before log4net is configured, a
 * template Log4Net.Config from the startup folder is copied to a per-application working copy in
 * the temp folder, with file paths and thresholds rewritten from the enable flags.
 * InitializeLogging then configures log4net from that copy, watches it for changes and relays each
 * reconfiguration as LogConfigurationChanged. EnableGeneralLogger and EnableAuditTrialLogger must
 * be called before UpdateLoggingConfigure or InitializeLogging, because the flags are only read
 * while the copy is written. ClearEmptyLogFile removes zero-length log files afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Repository.Hierarchy;
using MelmeNix.Application.Services;
using MelmeNix.Application.Model;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using MelmeNix.Runtime;
using Logger = log4net.ILog;

namespace MelmeNix.Application.FoundationObjects.Service
{
    public class Log4NetService : ILog4NetService
    {
        /// <summary>
        /// Looked up by name, so it matches the logger the configuration defines under that name.
        /// </summary>
        private readonly ILog _auditTrialLogger = LogManager.GetLogger("AuditTrialLogger");
        /// <summary>
        /// Static, so all instances share one logger per caller type; the dictionary is read and
        /// filled without locking.
        /// </summary>
        private static readonly Dictionary<Type, Logger> _logs = new Dictionary<Type, Logger>();

        private static Log4NetService _log4NetService;

        private static readonly string Log4NetConfigFileName = "Log4Net.Config";
        #region Public

        #region Logger state
        private bool IsAuditTrialLoggerActive { get; set; }

        public bool IsGeneralLoggerActive { get; set; }
        #endregion

        #region Public events

        public event LogConfigurationChangedEventHandler LogConfigurationChanged;

        #endregion

        /// <summary>
        /// Returns the shared instance, creating it on first use.
        /// </summary>
        [Export(typeof(ILog4NetService))]
        public static Log4NetService Instance
        {
            get
            {
                _log4NetService = _log4NetService ?? new Log4NetService();
                
                return _log4NetService;
            }
        }

        /// <summary>
        /// Break maps to Fatal, Warning to Warn and Error to Error; Info, Layer, Port, CommData and
        /// any other value are written as Info. Every message is logged under this service's own
        /// type, not the original sender's.
        /// </summary>
        public void Log(string identifier, LogEventItem logEventItem)
        {
            switch (logEventItem.InfoType)
            {
                case LogEventTypeEnum.Info:
                case LogEventTypeEnum.Layer:
                case LogEventTypeEnum.Port:
                case LogEventTypeEnum.CommData:
                    LogInfo(this, (identifier + ": " + FormateLogEventItem(logEventItem)));
                    break;
                case LogEventTypeEnum.Warning:
                    LogWarning(this, (identifier + ": " + FormateLogEventItem(logEventItem)));
                    break;
                case LogEventTypeEnum.Error:
                    LogError(this, (identifier + ": " + FormateLogEventItem(logEventItem)));
                    break;
                case LogEventTypeEnum.Break:
                    LogFatal(this, (identifier + ": " + FormateLogEventItem(logEventItem)));
                    break;
                default:
                    LogInfo(this, (identifier + ": " + FormateLogEventItem(logEventItem)));
                    break;
            }
        }

        public void LogError(object obj, string message)
        {
            GetLogger(obj).Error(message);
        }

        public void LogFatal(object obj, string message)
        {
            GetLogger(obj).Fatal(message);
        }

        public void LogInfo(object obj, string message)
        {
            GetLogger(obj).Info(message);
        }

        public void LogWarning(object obj, string message)
        {
            GetLogger(obj).Warn(message);
        }

        public void LogAuditTrial(string message)
        {
            _auditTrialLogger.Info(message);
        }

        public void EnableAuditTrialLogger(bool isEnableLogging)
        {
            IsAuditTrialLoggerActive = isEnableLogging;
        }

        public void EnableGeneralLogger(bool isEnableLogging)
        {
            IsGeneralLoggerActive = isEnableLogging;
        }
        #region update log setting methods

        /// <summary>
        /// The working copy sits in the user's temp folder behind the entry assembly name, so every
        /// instance of one application run by that user shares one file.
        /// </summary>
        private string GetLogConfigFilePath()
        {
            string tempPath = Path.GetTempPath();
            // For an entry assembly named Tool in C:\Temp\ the result is
            // C:\Temp\ToolLog4Net.Config; the name is joined without a separator.
            string configFilePath = Path.Combine(tempPath, Assembly.GetEntryAssembly().GetName().Name + Log4NetConfigFileName);
            return configFilePath;
        }

        /// <summary>
        /// Returns false when the template is missing or any step fails, including a missing
        /// appender node or a missing file or threshold element, because the resulting exception is
        /// caught. Returns true when the working copy was written or was already identical.
        /// </summary>
        public bool UpdateLoggingConfigure(string logFolderPath, string auditTrailFolderPath, bool needUpdateLog4NetConfigure = false)
        {
            if (!File.Exists(Path.Combine(System.Windows.Forms.Application.StartupPath, Log4NetConfigFileName)))
                return false;

            var destFilePath = GetLogConfigFilePath();

            var assemblyName = Assembly.GetEntryAssembly().GetName().Name;
            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(Path.Combine(System.Windows.Forms.Application.StartupPath, Log4NetConfigFileName));

                var rootElement = xmlDoc.DocumentElement;

                const string  logAppenderName = "RollingLogFileAppender";
                var xpathString = string.Format("descendant::appender[@name='{0}']", logAppenderName);


                XmlNode appenderNode = rootElement.SelectSingleNode(xpathString);

                // Only the file name of the template path is kept and prefixed with the assembly
                // name: a template value logs\app.log with folder C:\L and assembly Tool becomes
                // C:\L\Toolapp.log.
                var logFileName = Path.GetFileName(appenderNode["file"].Attributes["value"].Value);
                if (!string.IsNullOrEmpty(logFileName))
                {
                    appenderNode["file"].Attributes["value"].Value = Path.Combine(logFolderPath,
                        assemblyName + logFileName);
                }

                var logThresholdValue = appenderNode["threshold"].Attributes["value"].Value;
                if (!string.IsNullOrEmpty(logThresholdValue))
                {
                    // An empty threshold in the template is left as it is; otherwise a disabled
                    // general logger is still allowed to write FATAL entries.
                    appenderNode["threshold"].Attributes["value"].Value = IsGeneralLoggerActive? "ALL" : "FATAL";
                }
                const string auditAppenderName = "AuditTrialLogFileAppender";
                xpathString = string.Format("descendant::appender[@name='{0}']", auditAppenderName);
                appenderNode = rootElement.SelectSingleNode(xpathString);

                var auditLogFileName = Path.GetFileName(appenderNode["file"].Attributes["value"].Value);
                if (!string.IsNullOrEmpty(auditLogFileName))
                {
                    appenderNode["file"].Attributes["value"].Value = Path.Combine(auditTrailFolderPath,
                        assemblyName + auditLogFileName);
                }

                var auditThresholdValue = appenderNode["threshold"].Attributes["value"].Value;
                if (!string.IsNullOrEmpty(auditThresholdValue))
                {
                    // Unlike the general log, a disabled audit log is switched OFF completely.
                    appenderNode["threshold"].Attributes["value"].Value = IsAuditTrialLoggerActive ? "ALL" : "OFF";
                }


                if (!File.Exists(destFilePath))
                {
                    xmlDoc.Save(destFilePath);
                    return true;
                }
                if (needUpdateLog4NetConfigure)
                {
                    xmlDoc.Save(destFilePath);
                    return true;

                }
                // The existing copy is rewritten only when its XML differs, so an unchanged
                // configuration does not touch the file that InitializeLogging watches.
                var savedXmlDoc = new XmlDocument();
                savedXmlDoc.Load(destFilePath);
           
                if (!xmlDoc.OuterXml.Equals(savedXmlDoc.OuterXml))
                {
                    xmlDoc.Save(destFilePath);
                    
                }
               
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        #endregion
        /// <summary>
        /// Does nothing when the working copy cannot be produced, so logging then stays
        /// unconfigured.
        /// </summary>
        public void InitializeLogging(string logFolderPath, string auditTrailFolderPath)
        {
            if (!UpdateLoggingConfigure(logFolderPath, auditTrailFolderPath))
                return;

            #region Log Configre File

            var destFilePath = GetLogConfigFilePath();

            if (!File.Exists(destFilePath))
            {
                return;
            }
            var fi = new FileInfo(destFilePath);
            // ConfigureAndWatch reloads the configuration whenever the working copy changes on
            // disk, and each reload raises the hierarchy's ConfigurationChanged event handled
            // below.
            XmlConfigurator.ConfigureAndWatch(fi);
            #endregion

            var hierarchy = (Hierarchy)LogManager.GetRepository();
            hierarchy.ConfigurationChanged += OnConfigurationChanged;
            // Stored in the global context so layouts in the configuration can include the process
            // id as the pid property.
            GlobalContext.Properties["pid"] = Process.GetCurrentProcess().Id;
        }

        private void OnConfigurationChanged(object sender, EventArgs e)
        {
            if (LogConfigurationChanged != null)
            {
                LogConfigurationChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Walks every appender in the repository, deletes the empty files of rolling file
        /// appenders, and then sweeps each of their folders for other empty log files of this
        /// application.
        /// </summary>
        public void ClearEmptyLogFile()
        {
            HashSet<string> logDirectoryPaths = new HashSet<string>();
            foreach (var appender in _auditTrialLogger.Logger.Repository.GetAppenders())
            {
                var directory = GetDirectoryOfAppender(appender as RollingFileAppender);
                // Appenders that are not RollingFileAppender give a null folder; the HashSet keeps
                // at most one null, and DeleteFileOfDirectory skips it because
                // Directory.Exists(null) is false.
                logDirectoryPaths.Add(directory);

                DeleteFileOfAppender(appender as RollingFileAppender);
            }
            foreach (var path in logDirectoryPaths)
            {
                DeleteFileOfDirectory(path);
            }
        }

        private static string GetDirectoryOfAppender(RollingFileAppender fileAppender)
        {
            string folder = null;
            if (fileAppender == null)
                return folder;

            var filePath = fileAppender.File;
            if (filePath == null)
                return folder;

            try
            {
                 folder = Path.GetDirectoryName(filePath);
            }
            catch (Exception ex)
            {
                return null;
            }
            return folder;
        }

        private static void DeleteFileOfAppender(RollingFileAppender fileAppender)
        {
            if (fileAppender == null)
                return;

            var filePath = fileAppender.File;
            if (filePath == null)
                return;
            try
            {
                var file = new FileInfo(filePath);
                if (!file.Exists )
                    return;
                if(file.Length > 0)
                    return;

                // Closing the appender releases its handle on the file so the delete can succeed;
                // the appender is not reopened here.
                fileAppender.Close();
                File.Delete(filePath);
            }
            catch (Exception ex)
            {
            }
        }

        private static void DeleteFileOfDirectory(string directoryPath)
        {
            if (!Directory.Exists(directoryPath))
                return;
      
            try
            {
                var assemblyName = Assembly.GetEntryAssembly().GetName().Name;
                // The pattern matches the names built in UpdateLoggingConfigure, which start with
                // the entry assembly name, and includes rolled backups only when they also end in
                // .log; only zero-length files are deleted, and a failure on one file does not
                // stop the others.
                var logsPaths = Directory.GetFiles(directoryPath, assemblyName + "*" + ".log", SearchOption.TopDirectoryOnly);
                foreach (var logPath in logsPaths)
                {
                    try
                    {
                        var logFile = new FileInfo(logPath);
                        if (logFile.Length == 0)
                        {
                            File.Delete(logPath);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                
            }
            
        }
        #endregion

        #region Private

        #region Logger

        /// <summary>
        /// Keyed by the runtime type of obj, so a null obj throws a NullReferenceException.
        /// </summary>
        private static Logger GetLogger(object obj)
        {
            Logger log;
            Type type = obj.GetType();
            if (!_logs.ContainsKey(type))
            {
                log = LogManager.GetLogger(type);
                _logs.Add(type, log);
            }
            else
            {
                log = _logs[type];
            }
            return log;
        }

        #endregion

        #region Private methods

        private string FormateLogEventItem(LogEventItem logEventItem)
        {
            StringBuilder strBuilder = new StringBuilder();
            // The time is written in a 12-hour clock with an AM/PM marker and invariant culture,
            // so the output does not depend on the user's locale.
            strBuilder.AppendFormat(CultureInfo.InvariantCulture,"Source: {0}, SystemTag: {1}, Time: {2}, Message: {3}.", 
                logEventItem.Source, logEventItem.SystemTag, logEventItem.Time.ToString("MM/dd/yyyy hh:mm:ss.fff tt"), logEventItem.Message);
            return strBuilder.ToString();
        }

        #endregion

        #endregion
    }
}
