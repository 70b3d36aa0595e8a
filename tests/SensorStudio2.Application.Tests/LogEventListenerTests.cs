/*
 * Composes the application's LogEventListener alone, with a recording logging service and a null
 * window manager, and fetches it by its contract name. It then sends two runtime log events and
 * compares the lines the logging service recorded. The recorder joins each call's arguments with
 * "|", and its members these tests do not call throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// The runtime's log events reach the FDT monitor through the application's log event listener, composed as the
    /// frame composes it.
    /// </summary>
    public class LogEventListenerTests
    {
        [Fact]
        public void ARuntimeLogEventReachesTheMonitorWithItsDtmLabelAndParameters()
        {
            var monitor = new RecordingLoggingService();
            using (var container = new CompositionContainer(new TypeCatalog(
                typeof(BaseAppEnvironment).Assembly.GetType("MelmeNix.Application.Services.LogEventListener", true))))
            {
                var batch = new CompositionBatch();
                batch.AddExportedValue<ILoggingService>(monitor);
                batch.AddExportedValue<IWindowsManagerService>(null);
                container.Compose(batch);
                var listener = container.GetExportedValue<ILogEventListener>("LogEventListener");

                // The expected line prefixes the message with the DTM label in brackets and joins
                // Data with ", ", showing the null item as "(null)".
                listener.LogEvent(new LogEvent { Type = LogEventTypeEnum.Warning, Source = "Runtime", Message = "started", Data = new object[] { 1, null }, DtmId = "d1", DtmSystemGuiLabel = "Pump A" });
                // Only type and source are set; the expected line has empty message, parameters,
                // id and label.
                listener.LogEvent(new LogEvent { Type = LogEventTypeEnum.Event, Source = "Runtime" });
            }

            // Checked after the container is disposed, since the entries live in the monitor the
            // test owns.
            Assert.Equal(new[] { "Warning|Runtime|[Pump A] started|1, (null)|d1|Pump A", "Event|Runtime||||" }, monitor.Entries);
        }

        private sealed class RecordingLoggingService : ILoggingService
        {
            public List<string> Entries { get; } = new List<string>();
            public LoggingEvents Events => throw new NotSupportedException();
            public bool ErrorLogListenerActive { get; set; }

            /// <summary>
            /// Records three fields; both expected lines have six, so the listener is expected to
            /// use the six-argument overload.
            /// </summary>
            public void FdtLogEvent(LogEventTypeEnum eventType, string eventSource, string message) => Entries.Add(string.Join("|", eventType, eventSource, message));

            public void FdtLogEvent(LogEventTypeEnum eventType, string eventSource, string message, string parameters, string dtmId, string dtmLabel)
                => Entries.Add(string.Join("|", eventType, eventSource, message, parameters, dtmId, dtmLabel));

            public void DtmErrorLogEvent(IDTMListItem dtmInfo, string message) => throw new NotSupportedException();
            public void ErrorLogEvent(string logParameter, string logSource, string message) => throw new NotSupportedException();
            public void UpdateLogSetting(LogModel logModel) => throw new NotSupportedException();
            public LogModel RetriveLogSetting() => throw new NotSupportedException();
            public void UpdateLogSetting(AuditTrailModel logModel) => throw new NotSupportedException();
            public AuditTrailModel RetriveAuditTrailSetting() => throw new NotSupportedException();
        }
    }
}
