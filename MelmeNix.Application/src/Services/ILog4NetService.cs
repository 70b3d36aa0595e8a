using MelmeNix.Application.Model;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// The Interface for Log4Net Service.
    /// </summary>
    public interface ILog4NetService
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets a value indicating whether the log manager will output the logging messages.
        /// </summary>
        bool IsGeneralLoggerActive
        {
            // When false, the general logger produces no output.
            get;
            set;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Output Info message to the application log.
        /// </summary>
        /// <param name="obj">
        /// Logger source object.
        /// </param>
        /// <param name="message">
        /// The message to be logged.
        /// </param>
        void LogInfo(object obj, string message);

        /// <summary>
        /// Output Warning message to the application log.
        /// </summary>
        /// <param name="obj">
        /// Logger source object.
        /// </param>
        /// <param name="message">
        /// The message to be logged.
        /// </param>
        void LogWarning(object obj, string message);

        /// <summary>
        /// Output Error message to the application log.
        /// </summary>
        /// <param name="obj">
        /// Logger source object.
        /// </param>
        /// <param name="message">
        /// The message to be logged.
        /// </param>
        void LogError(object obj, string message);

        /// <summary>
        /// Output Fatal message to the application log.
        /// </summary>
        /// <param name="obj">
        /// Logger source object.
        /// </param>
        /// <param name="message">
        /// The message to be logged.
        /// </param>
        void LogFatal(object obj, string message);

        /// <summary>
        /// Logs the specified logEventItem.
        /// </summary>
        /// <param name="identifier">
        /// The identifier.
        /// </param>
        /// <param name="logEventItem">
        /// The log event item.
        /// </param>
        void Log(string identifier, LogEventItem logEventItem);

        /// <summary>
        /// Write the Audit Trail Message.
        /// </summary>
        /// <param name="message">
        /// The Message.
        /// </param>
        void LogAuditTrial(string message);

        /// <summary>
        /// in case the updation of logging settings causes no logging,
        /// need to clear some empty files for easying developer.
        /// </summary>
        void ClearEmptyLogFile();
        #endregion
    }
}
