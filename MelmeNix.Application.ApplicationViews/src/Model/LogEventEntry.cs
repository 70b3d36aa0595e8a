/*
 * Turns logging-service events into LogEventItem batches and republishes them through LogAdded and
 * ErrorLogAdded. One shared instance is exported through MEF, and its constructor subscribes to
 * the general log event and to two error events. Each handler builds items by normalizing the
 * message text and resolving a readable source, preferring the project node's TAG looked up by DTM
 * id. Items are written to log4net when the matching setting is on, and the event is raised once
 * per incoming batch. Plain error-log events are raised without a log4net write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.Model
{
    [Export(typeof(ILogEventEntry))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LogEventEntry : ILogEventEntry
    {

        #region Fields
        private readonly ILoggingService _loggingService;

        private readonly IProjectService _projectService;

        private readonly ILoggingSettings _loggingSettings;

        private readonly ILog4NetService _log4NetService;
        #endregion

        #region Events
        /// <summary>
        /// Initialized with an empty handler so the handlers below can raise these events without a
        /// null check.
        /// </summary>
        public event EventHandler<LogEventArgs> LogAdded = delegate { };

        public event EventHandler<LogEventArgs> ErrorLogAdded = delegate { };
        #endregion

        #region Ctor
        [ImportingConstructor]
        public LogEventEntry(ILoggingService loggingService, IProjectService projectService, ILoggingSettings loggingSettings, ILog4NetService log4NetService)
        {
            _loggingService = loggingService;
            _projectService = projectService;

            // Both the DTM error event and the general error event feed the same ErrorLogAdded
            // event.
            _loggingService.Events.DtmErrorLogEvent += EventsDtmErrorLogEvent;

            _loggingService.Events.ErrorLogEvent += EventsErrorLogEvent;

            _loggingService.Events.LogEvent += Events_LogEvent;
            _loggingSettings = loggingSettings;
            _log4NetService = log4NetService;
        }
        #endregion

        #region Private Methods
        private void Events_LogEvent(object sender, FdtEventParameter logParam)
        {
            var logEventItems = new List<LogEventItem>();
            // Every entry of the batch becomes one item, and LogAdded is raised once afterwards
            // with the whole list, not once per entry.
            foreach (object logEvent in logParam.EventList)
            {
                var logEventItem = GetLogEventItem(logEvent as EventParameterItem);
                logEventItems.Add(logEventItem);

                // With WriteFdtMonitorMessage on, each item is also written to log4net under the
                // FDT Monitor category as soon as it is built.
                if (_loggingSettings.WriteFdtMonitorMessage)
                {
                    _log4NetService.Log("FDT Monitor", logEventItem);
                }
            }
            var args = new LogEventArgs(logEventItems);

            LogAdded(this, args);
        }

        /// <summary>
        /// Eventhandler for Errorlog
        /// </summary>
        /// <param name="sender">Populator of the ErrorLog</param>
        private void EventsErrorLogEvent(object sender, string logParameter, string logSource, string message)
        {
            var logEventItems = new List<LogEventItem>();


            // The time is taken on receipt, in local time, since the event supplies none; unlike
            // the DTM error path, this item is not written to log4net.
            var logEvent = new LogEventItem
            {
                InfoType = LogEventTypeEnum.ERROR,
                Message = message,
                Time = DateTime.Now,
                SystemTag = logParameter,
                Source = logSource
            };
            logEventItems.Add(logEvent);

            var args = new LogEventArgs(logEventItems);

            ErrorLogAdded(this, args);
        }

        /// <summary>
        /// Eventhandler for Errorlog
        /// </summary>
        /// <param name="sender">Populator of the ErrorLog</param>
        private void EventsDtmErrorLogEvent(object sender, IDTMListItem dtmInfo, string message)
        {
            var logEventItems = new List<LogEventItem>();

            var logEventItem = GetLogEventItem(dtmInfo, message);

            // Logging happens before the event is raised, so log4net already holds the entry even
            // if a subscriber throws.
            if (_loggingSettings.WriteErrorLogMessage)
            {
                _log4NetService.Log("Error Log", logEventItem);
            }

            logEventItems.Add(logEventItem);

            var args = new LogEventArgs(logEventItems);

            ErrorLogAdded(this, args);
        }

        private LogEventItem GetLogEventItem(EventParameterItem item)
        {
            // Keeps the event's own type and timestamp; the DTM id goes unchanged into SystemTag,
            // while Source is resolved to a user-readable name.
            return new LogEventItem
            {
                InfoType = item.EventType,
                Message = FormatMessage(item.Message, item.Parameters, item.DtmId),
                Time = item.Timestamp,
                SystemTag = item.DtmId,
                Source = TranslateSystemTag(item.EventSource, item)
            };
        }

        private LogEventItem GetLogEventItem(IDTMListItem dtmInfo, string message)
        {
            // Empty when the DTM is missing or undefined, which leaves SystemTag and Source empty
            // and makes FormatMessage strip only an empty bracket pair.
            var dtmId = GetDtmId(dtmInfo);
            return new LogEventItem
            {
                InfoType = LogEventTypeEnum.ERROR,
                Message = FormatMessage(message, string.Empty, dtmId),
                Time = DateTime.Now,
                SystemTag = GetDtmId(dtmInfo),
                Source = TranslateSystemTag(GetDtmId(dtmInfo))
            };
        }

        private string GetDtmId(IDTMListItem dtmInfo)
        {
            // A null item or one in the NOT_DEFINED state yields an empty id rather than its
            // DTMID.
            if (dtmInfo == null || dtmInfo.DTMState == DTMStateEnum.NOT_DEFINED)
            {
                return string.Empty;
            }

            return dtmInfo.DTMID;
        }

        private string TranslateSystemTag(string dtmId)
        {
            if (string.IsNullOrEmpty(dtmId))
            {
                return string.Empty;
            }

            // TAG is returned only when the project holds a node with a list item for this id;
            // otherwise the source stays empty.
            var node = _projectService.GetProjectNode(dtmId);
            if (node != null && node.ListItem != null)
            {
                return node.ListItem.TAG;
            }

            return string.Empty;
        }

        /// <summary>
        /// Translates the source form the specified <see cref="EventParameterItem"/> to an user understandable information.
        /// It consider also the dtmGuiLabel with can differ from the TAG.
        /// </summary>
        /// <param name="item">The log event item.</param>
        /// <returns>The source for the user.</returns>
        private string TranslateSystemTag(EventParameterItem item)
        {
            if (string.IsNullOrEmpty(item.DtmId))
            {
                return string.Empty;
            }

            var node = _projectService.GetProjectNode(item.DtmId);
            if (node != null && node.ListItem != null)
            {
                try
                {
                    return node.ListItem.TAG;
                }
                //Occures when the DTM is not cached e.g. on opening 
                //which leed to inconsistencies on non-existing or invalid DTMInfo.
                catch (NullReferenceException)
                {
                    return item.DtmSystemGuiLabel;
                }
            }

            //Occures when the DTM is not cached e.g. on opening 
            //which leed to inconsistencies on non-existing or invalid DTMInfo.
            return string.Empty;
        }

        private string TranslateSystemTag(string source, EventParameterItem item)
        {
            // Fallback order is the project TAG, then the given source, then the raw DTM id.
            // Example: DtmId D1 with no project node and source Bus gives Bus; with an empty
            // source as well it gives D1.
            var sourceTAG = string.Empty;
            if (!string.IsNullOrEmpty(item.DtmId))
            {
                sourceTAG = TranslateSystemTag(item);
            }
            if (string.IsNullOrEmpty(sourceTAG))
            {
                sourceTAG = source;
            }
            if (string.IsNullOrEmpty(sourceTAG))
            {
                sourceTAG = item.DtmId;
            }

            return sourceTAG;
        }

        private string FormatMessage(string message, string parameters, string dtmId)
        {
            // Line endings become \n before trimming, then the bracketed DTM id is removed
            // anywhere in the text. Example: with dtmId D1, "  [D1] Failed\r\n" becomes "[D1]
            // Failed" after trimming and " Failed" after removal, keeping the leading space.
            string resultMessage = message.Replace("\r\n", "\n")
                                          .Replace("\r", "\n")
                                          .Trim()
                                          .Replace("[" + dtmId + "]", string.Empty);

            if (string.IsNullOrEmpty(parameters))
            {
                return resultMessage;
            }

            // Parameters follow on a new line built from Environment.NewLine, while line breaks
            // inside the message itself stay as \n.
            return resultMessage + Environment.NewLine + parameters;
        }
        #endregion
    }
}
