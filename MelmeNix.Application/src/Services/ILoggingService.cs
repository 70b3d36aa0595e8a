namespace MelmeNix.Application.Services
{
    using MelmeNix.Application.Model;
    using MelmeNix.Runtime;

    /// <summary>
    /// Routes log events and keeps the log and audit trail settings.
    /// </summary>
    public interface ILoggingService
    {
        LoggingEvents Events { get; }

        /// <summary>
        /// Turns the error log listener on or off.
        /// </summary>
        bool ErrorLogListenerActive { get; set; }

        void FdtLogEvent(
            LogEventTypeEnum eventType,
            string eventSource,
            string message);

        /// <summary>
        /// This overload also records parameters and the driver's id and label.
        /// </summary>
        void FdtLogEvent(
            LogEventTypeEnum eventType,
            string eventSource,
            string message,
            string parameters,
            string dtmId,
            string dtmLabel);

        void DtmErrorLogEvent(IDTMListItem dtmInfo, string message);

        /// <summary>
        /// This ErrorLog Event is used to log messages on an underlying logging
        /// implementation. This event is called by all components of FDT that are allowed to
        /// write to the error log.
        /// </summary>
        /// <param name="logParameter">
        /// </param>
        /// <param name="logSource">
        /// </param>
        /// <param name="message">
        /// </param>
        void ErrorLogEvent(string logParameter, string logSource, string message);

        /// <summary>
        /// There are separate update and read methods for log settings and for audit trail
        /// settings.
        /// </summary>
        void UpdateLogSetting(LogModel logModel);

        LogModel RetriveLogSetting();

        void UpdateLogSetting(AuditTrailModel logModel);

        AuditTrailModel RetriveAuditTrailSetting();
    }
}
