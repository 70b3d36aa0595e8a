/*
 * Forwards frame log events to the imported logging service and writes audit trail events to a
 * text file and to log4net. The structured LogEvent overload flattens its data into a message and
 * a parameter string, then reuses the six-argument overload, which calls
 * ILoggingService.FdtLogEvent only while that import is set. NotifyAuditTrail decides on its first
 * call whether audit logging is on and caches that choice in two fields. BuildAuditTrailFileEntry
 * formats each notification as text and publishes user notifications through the window manager's
 * event aggregator as a side effect.
 */
namespace MelmeNix.Application.Services
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.FoundationObjects.Service;
    using MelmeNix.Application.OEMInterfaces;
    using MelmeNix.Runtime;
    using MelmeNix.Runtime.Callbacks;
    using System.Linq;
    using System;
    using System.Text;
    using System.Globalization;
    using Fdt.Frame.AuditTrail;
    using MelmeNix.Application.Presentations;
    using SydaRio.FdtContainer.DtmWebUiHost;
    using System.IO;


    /// <summary>
    /// Implementation of <see cref="ILogEventListener"/>.
    /// </summary>
    [Export("LogEventListener", typeof(ILogEventListener))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    class LogEventListener : ILogEventListener
    {
        /// <summary>
        /// Stays null until the first NotifyAuditTrail call, then holds true or false for the life
        /// of this shared instance. An AuditTrail folder created after that first call does not
        /// turn logging on.
        /// </summary>
        bool? _logAuditTrailEvents;
        /// <summary>
        /// Set only when the AuditTrail folder exists. Otherwise it stays null, and the false flag
        /// keeps it from being used.
        /// </summary>
        string _auditTrailLogFile;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogEventListener"/> class.
        /// </summary>
        private LogEventListener()
        {
        }

        /// <summary>
        /// Gets or sets the logging service.
        /// </summary>
        /// <value>
        /// The logging service.
        /// </value>
        [Import]
        protected ILoggingService LoggingService
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the windows manager service.
        /// </summary>
        /// <value>
        /// The windows manager service.
        /// </value>
        [Import]
        protected IWindowsManagerService WindowsManagerService
        {
            get;
            set;
        }

        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="eventType">The event type.</param>
        /// <param name="eventSource">The event source.</param>
        /// <param name="message">The message.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="dtmId">The DTM id.</param>
        /// <param name="dtmLabel">The DTM label.</param>
        public void LogEvent(LogEventTypeEnum eventType, string eventSource, string message, string parameters, string dtmId, string dtmLabel)
        {
            // Reading the property into a local and checking it for null drops events that arrive
            // before the import is satisfied. Without this check they would throw.
            ILoggingService loggingService = this.LoggingService;
            if (loggingService != null)
            {
                loggingService.FdtLogEvent(eventType, eventSource, message, parameters, dtmId, dtmLabel);
            }
        }

        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="eventType">The event type.</param>
        /// <param name="eventSource">The event source.</param>
        /// <param name="message">The message.</param>
        public void LogEvent(LogEventTypeEnum eventType, string eventSource, string message)
        {
            // Same null guard as above. The LoggingService shown fills the missing parameters and
            // DTM id with empty strings and the label with null, and it still drops the event
            // while its monitor flag is off.
            ILoggingService loggingService = this.LoggingService;
            if (loggingService != null)
            {
                loggingService.FdtLogEvent(eventType, eventSource, message);
            }
        }

        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="eventData">The event data.</param>
        public void LogEvent(LogEvent eventData)
        {
            // When Data is set it must be an object array, because it is cast directly. Each
            // element is rendered with ToString, and a null element becomes "(null)". For example,
            // {5, null, "x"} gives "5, (null), x".
            string parameters = string.Empty;
            if (eventData.Data != null)
            {
                parameters = string.Join(", ", ((object[])eventData.Data).Select(d => d != null ? d.ToString() : "(null)").ToArray());
            }

            // With label "Pump" and a null message the result is "[Pump] ". An empty or null label
            // leaves the message unchanged. The label is also passed separately as dtmLabel, so it
            // reaches the logging service twice.
            string message = eventData.Message ?? string.Empty;
            if (!string.IsNullOrEmpty(eventData.DtmSystemGuiLabel))
            {
                message = string.Format(CultureInfo.InvariantCulture, "[{0}] {1}", eventData.DtmSystemGuiLabel, message);
            }

            // Goes through the six-argument overload, so the same null guard on LoggingService
            // applies here.
            this.LogEvent(eventData.Type, eventData.Source, message, parameters, eventData.DtmId, eventData.DtmSystemGuiLabel);
        }

        public void NotifyAuditTrail(AuditTrailEvent eventData)
        {
            // The directory check runs only once, because every later call sees a value in the
            // nullable flag.
            if (!_logAuditTrailEvents.HasValue)
            {
                _logAuditTrailEvents = false;

                // Only log if the audit log directory already exists
                string auditTrailDir = PathHelper.Instance.GetAppDataPath("AuditTrail");
                // The app data path is resolved through PathHelper, so the folder is looked up
                // under the application's app data location rather than next to the assembly.
                if (Directory.Exists(auditTrailDir))
                {
                    _logAuditTrailEvents = true;
                    _auditTrailLogFile = Path.Combine(auditTrailDir, "AuditTrailLog.txt");
                }
            }

            // The entry is built for every event, so user notifications inside the event are
            // published even when audit logging is disabled.
            string auditEntry = BuildAuditTrailFileEntry(eventData);
            // The file path is non-null only in this branch, because the flag becomes true in the
            // same step that sets it.
            if (_logAuditTrailEvents.Value)
            {
                // Store the event in a file
                // Appending is not guarded by a lock, so concurrent calls may interleave or fail
                // on a locked file; an IO exception propagates to the caller.
                File.AppendAllText(_auditTrailLogFile, auditEntry);

                // Log to log4net
                Log4NetService.Instance.LogAuditTrial(auditEntry);
            }
        }

        /// <summary>
        /// Produces one text block per event: a "[AuditTrailEvent]" header line, the event line,
        /// one line for each general, parameter-change, function-start or function-end
        /// notification, and a closing blank line. User notifications add no text; they are only
        /// published.
        /// </summary>
        private string BuildAuditTrailFileEntry(AuditTrailEvent eventData)
        {
            StringBuilder eventStringBuilder = new StringBuilder();
            eventStringBuilder.AppendLine("[AuditTrailEvent]");

            //
            // AuditTrailEvent
            //
            eventStringBuilder.AppendFormat(
                CultureInfo.InvariantCulture,
                "DtmId = {0}; Description = {1}; IsOnlineNotification = {2}",
                eventData.DtmId,
                eventData.Description != null ? eventData.Description : string.Empty,
                eventData.IsOnlineNotification);
            eventStringBuilder.AppendLine();


            // Each notification is tested against every type with independent as-casts rather than
            // else-if. A notification that matches none of the types contributes nothing.
            foreach (AuditTrailNotification notification in eventData.Notifications)
            {
                //
                // GeneralNotification
                //
                GeneralNotification generalNotification = notification as GeneralNotification;
                if (generalNotification != null)
                {
                    eventStringBuilder.AppendFormat(
                        CultureInfo.InvariantCulture,
                        "GeneralNotification; Message = {0}; Descriptor = {1}",
                        generalNotification.Message,
                        generalNotification.Descriptor != null ? generalNotification.Descriptor : string.Empty);
                    eventStringBuilder.AppendLine();
                }

                //
                // ParameterChangeNotification
                //
                ParameterChangeNotification parameterChanged = notification as ParameterChangeNotification;
                if (parameterChanged != null)
                {
                    eventStringBuilder.AppendFormat(
                        CultureInfo.InvariantCulture,
                        "ParameterChangeNotification; ");

                    // A missing change object is written as the literal "BeforeChange = null; ",
                    // while null fields inside a present object become empty strings. This keeps
                    // the two cases distinguishable in the log.
                    if (parameterChanged.BeforeChange == null)
                    {
                        eventStringBuilder.Append("BeforeChange = null; ");
                    }
                    else
                    {
                        eventStringBuilder.AppendFormat(
                            CultureInfo.InvariantCulture,
                            "BeforeChange.Name = {0}; ",
                            parameterChanged.BeforeChange.Name != null ? parameterChanged.BeforeChange.Name : string.Empty);
                        eventStringBuilder.AppendFormat(
                            CultureInfo.InvariantCulture,
                            "BeforeChange.Descriptor = {0}; ",
                            parameterChanged.BeforeChange.Descriptor != null ? parameterChanged.BeforeChange.Descriptor : string.Empty);
                        eventStringBuilder.AppendFormat(
                            CultureInfo.InvariantCulture,
                            "BeforeChange.Value = {0}; ",
                            parameterChanged.BeforeChange.Value != null ? parameterChanged.BeforeChange.Value : string.Empty);
                        eventStringBuilder.AppendFormat(
                            CultureInfo.InvariantCulture,
                            "BeforeChange.Unit = {0}; ",
                            parameterChanged.BeforeChange.Unit != null ? parameterChanged.BeforeChange.Unit : string.Empty);
                    }

                    if (parameterChanged.AfterChange == null)
                    {
                        eventStringBuilder.Append("AfterChange = null; ");
                    }
                    else
                    {
                        eventStringBuilder.AppendFormat(
                            CultureInfo.InvariantCulture,
                            "AfterChange.Name = {0}; ",
                            parameterChanged.AfterChange.Name != null ? parameterChanged.AfterChange.Name : string.Empty);
                        eventStringBuilder.AppendFormat(
                            CultureInfo.InvariantCulture,
                            "AfterChange.Descriptor = {0}; ",
                            parameterChanged.AfterChange.Descriptor != null ? parameterChanged.AfterChange.Descriptor : string.Empty);
                        eventStringBuilder.AppendFormat(
                            CultureInfo.InvariantCulture,
                            "AfterChange.Value = {0}; ",
                            parameterChanged.AfterChange.Value != null ? parameterChanged.AfterChange.Value : string.Empty);
                        eventStringBuilder.AppendFormat(
                            CultureInfo.InvariantCulture,
                            "AfterChange.Unit = {0}; ",
                            parameterChanged.AfterChange.Unit != null ? parameterChanged.AfterChange.Unit : string.Empty);
                    }

                    // The whole parameter change ends up on one line, for example
                    // "ParameterChangeNotification; BeforeChange = null; AfterChange.Name = P;
                    // AfterChange.Descriptor = ; AfterChange.Value = 3; AfterChange.Unit = ; ",
                    // with a trailing separator.
                    eventStringBuilder.AppendLine();
                }

                //
                // FunctionStartNotification
                //
                FunctionStartNotification functionDidStart = notification as FunctionStartNotification;
                if (functionDidStart != null)
                {
                    eventStringBuilder.AppendFormat(
                        CultureInfo.InvariantCulture,
                        "FunctionStartNotification; Name = {0}; Descriptor = {1}",
                        functionDidStart.Name ?? string.Empty,
                        functionDidStart.Descriptor ?? string.Empty);
                    eventStringBuilder.AppendLine();
                }

                //
                // FunctionEndNotification
                //
                FunctionEndNotification functionDidEnd = notification as FunctionEndNotification;
                if (functionDidEnd != null)
                {
                    // Null name, descriptor and failure info are written as empty strings.
                    // ExecutionResult is written through its ToString result.
                    eventStringBuilder.AppendFormat(
                        CultureInfo.InvariantCulture,
                        "FunctionEndNotification; Name = {0}; Descriptor = {1}; ExecutionResult = {2}; FailureInfo = {3}",
                        functionDidEnd.Name ?? string.Empty,
                        functionDidEnd.Descriptor ?? string.Empty,
                        functionDidEnd.ExecutionResult.ToString(),
                        functionDidEnd.FailureInfo ?? string.Empty);
                    eventStringBuilder.AppendLine();
                }

                //
                // AuditTrailUserNotification
                //
                AuditTrailUserNotification userInteractionNotification = notification as AuditTrailUserNotification;
                if (userInteractionNotification != null)
                {
                    // A new DtmWebUiEvent is created for each user notification. If the
                    // WindowsManagerService import is missing, the null-conditional passes a null
                    // aggregator. Publishing happens while the entry is being built, before any
                    // file write.
                    var dtmWebUiEvent = new DtmWebUiEvent(WindowsManagerService?.EventAggregator);
                    dtmWebUiEvent.Publish(new AuditTrailUserNotificationEventArgs(userInteractionNotification.Message, userInteractionNotification.NeedsConfirmation));
                }
            }

            // The trailing blank line separates consecutive entries appended to the same log file.
            eventStringBuilder.AppendLine();

            return eventStringBuilder.ToString();
        }
    }
}
