/*
 * A read-only record of one log entry: the constructor sets all seven values and every setter is
 * private, so other code can read an entry but not change it once created. Values are stored as
 * given, with no checks for null or empty text.
 */
using System;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// One FDT log entry as the logging service collects it.
    /// </summary>
    public class EventParameterItem
    {
        public EventParameterItem(LogEventTypeEnum eventType, string eventSource, string message, string parameters, DateTime timestamp, string dtmId, string dtmSystemGuiLabel)
        {
            EventType = eventType;
            EventSource = eventSource;
            Message = message;
            Parameters = parameters;
            Timestamp = timestamp;
            DtmId = dtmId;
            DtmSystemGuiLabel = dtmSystemGuiLabel;
        }

        public LogEventTypeEnum EventType { get; private set; }

        public string EventSource { get; private set; }

        public string Message { get; private set; }

        public string Parameters { get; private set; }

        public DateTime Timestamp { get; private set; }

        public string DtmId { get; private set; }

        public string DtmSystemGuiLabel { get; private set; }
    }
}
