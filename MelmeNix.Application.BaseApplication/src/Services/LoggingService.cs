namespace MelmeNix.Application.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Threading;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.FoundationObjects;
    using MelmeNix.Application.Model;
    using MelmeNix.Application.PersistencyControl;
    using MelmeNix.Runtime;

    /// <summary>
    /// Implementation of <see cref="ILoggingService"/>.
    /// </summary>
    [Export(typeof(ILoggingService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class LoggingService : ILoggingService
    {
        /// <summary>
        /// The background thread flushes queued log events at most every 250 ms, so subscribers
        /// receive batches rather than single events.
        /// </summary>
        private const int LogUpdateCycle = 250;
        private readonly LoggingEvents _events;
        private readonly DynamicWaitEvent _logThreadStoppedEvent;
        private readonly ILoggingSettings _loggingSettings;
        private readonly object _logsLock;
        private readonly ManualResetEvent _stopLogThreadEvent;
        private bool _acceptFdtMonitorMessages;
        private bool _isLoggingThreadRunning;
        private List<EventParameterItem> _logCache;
        private Thread _loggingThread;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingService"/> class.
        /// </summary>
        /// <param name="applicationSettings">
        /// The application settings.
        /// </param>
        /// <param name="loggingSettings">
        /// The logging settings.
        /// </param>
        /// <param name="desktopFrameManager">
        /// The desktop frame manager.
        /// </param>
        [ImportingConstructor]
        public LoggingService(IApplicationSettings applicationSettings, ILoggingSettings loggingSettings, IDesktopFrameManager desktopFrameManager)
        {
            _loggingSettings = loggingSettings;
            _events = new LoggingEvents();
            _logCache = new List<EventParameterItem>();
            _logsLock = new object();
            _stopLogThreadEvent = new ManualResetEvent(false);
            _logThreadStoppedEvent = new DynamicWaitEvent();

            // The logging thread starts only on DesktopStarted; events logged before then
            // accumulate in the cache until the first flush.
            desktopFrameManager.DesktopStarted += this.OnDesktopStarted;
            desktopFrameManager.DesktopShuttingdown += this.OnDesktopShuttingdown;
            desktopFrameManager.UnhandledException += this.OnUnhandledException;

            // application settings currently has nothing to start
            StartFdtMonitoring();
        }

        /// <summary>
        /// Gets or sets a value indicating whether [error log listener active].
        /// </summary>
        /// <value><c>true</c> if [error log listener active]; otherwise, <c>false</c>.</value>
        public bool ErrorLogListenerActive
        {
            get
            {
                return _acceptFdtMonitorMessages;
            }

            set
            {
                _acceptFdtMonitorMessages = value;
            }
        }

        /// <summary>
        /// Gets the events.
        /// </summary>
        public LoggingEvents Events
        {
            get { return _events; }
        }

        /// <summary>
        /// Gets the log folder path.
        /// </summary>
        public string LogFolderPath
        {
            get
            {
                return _loggingSettings.LogFolderPath;
            }
        }

        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="eventSource">The event source.</param>
        /// <param name="message">The message.</param>
        public void FdtLogEvent(LogEventTypeEnum eventType, string eventSource, string message)
        {
            // The flag is read without a lock, so an event racing with a stop may still be queued.
            if (!_acceptFdtMonitorMessages)
            {
                return;
            }

            DateTime time = DateTime.Now;

            // Stored with empty parameters and DTM id and a null label, matching the wider
            // overload's shape.
            EventParameterItem item = new EventParameterItem(eventType, eventSource, message, string.Empty, time, string.Empty, null);

            lock (_logsLock)
            {
                _logCache.Add(item);
            }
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
        public void FdtLogEvent(LogEventTypeEnum eventType, string eventSource, string message, string parameters, string dtmId, string dtmLabel)
        {
            if (!_acceptFdtMonitorMessages)
            {
                return;
            }

            DateTime time = DateTime.Now;

            EventParameterItem item = new EventParameterItem(eventType, eventSource, message, parameters, time, dtmId, dtmLabel);

            lock (_logsLock)
            {
                _logCache.Add(item);
            }
        }

        /// <summary>
        /// Errors the log event.
        /// </summary>
        /// <param name="logParameter">The log parameter.</param>
        /// <param name="logSource">The log source.</param>
        /// <param name="message">The message.</param>
        public void ErrorLogEvent(string logParameter, string logSource, string message)
        {
            this._events.OnErrorEvent(this, logParameter, logSource, message);
        }

        /// <summary>
        /// DTMs the error log event.
        /// </summary>
        /// <param name="dtmInfo">The DTM info.</param>
        /// <param name="message">The message.</param>
        public void DtmErrorLogEvent(IDTMListItem dtmInfo, string message)
        {
            this._events.OnDtmErrorEvent(this, dtmInfo, message);
        }

        /// <summary>
        /// Retrives the audit trail setting.
        /// </summary>
        /// <returns>AuditTrail Model.</returns>
        public AuditTrailModel RetriveAuditTrailSetting()
        {
            // Settings are reloaded before reading so the model reflects the persisted values
            // rather than possibly stale in-memory ones.
            _loggingSettings.ReloadWithoutNotifyPropertyChanged();
            AuditTrailModel setting = new AuditTrailModel();
            setting.IsEnableAuditTrailLogging = _loggingSettings.EnableAuditTrailLogging;
            setting.AuditTrailLocation = _loggingSettings.AuditTrailFolderPath;
            return setting;
        }

        /// <summary>
        /// RetrieveLogSetting
        /// </summary>
        /// <returns>Log model</returns>
        public LogModel RetriveLogSetting()
        {
            _loggingSettings.ReloadWithoutNotifyPropertyChanged();
            LogModel setting = new LogModel();
            setting.IsEnableLogging = _loggingSettings.EnableLogging;
            setting.IsWriteErrorLogMessage = _loggingSettings.WriteErrorLogMessage;
            setting.IsWriteFdtMonitorMessage = _loggingSettings.WriteFdtMonitorMessage;
            setting.Location = _loggingSettings.LogFolderPath;
            return setting;
        }

        /// <summary>
        /// Updates the log setting.
        /// </summary>
        /// <param name="logModel">
        /// The log model.
        /// </param>
        public void UpdateLogSetting(LogModel logModel)
        {
            // Each setting is assigned only when it differs, presumably to avoid redundant change
            // notifications; the Location value on the settings object must not be null here or
            // Equals throws.
            if (!_loggingSettings.Location.Equals(logModel.Location))
            {
                _loggingSettings.Location = logModel.Location;
            }

            if (!_loggingSettings.EnableLogging.Equals(logModel.IsEnableLogging))
            {
                _loggingSettings.EnableLogging = logModel.IsEnableLogging;
            }

            if (!_loggingSettings.WriteErrorLogMessage.Equals(logModel.IsWriteErrorLogMessage))
            {
                _loggingSettings.WriteErrorLogMessage = logModel.IsWriteErrorLogMessage;
            }

            if (!_loggingSettings.WriteFdtMonitorMessage.Equals(logModel.IsWriteFdtMonitorMessage))
            {
                _loggingSettings.WriteFdtMonitorMessage = logModel.IsWriteFdtMonitorMessage;
            }

            // Save runs even when nothing changed.
            _loggingSettings.Save();
        }

        /// <summary>
        /// Updates the log setting.
        /// </summary>
        /// <param name="logModel">The log model.</param>
        public void UpdateLogSetting(AuditTrailModel logModel)
        {
            if (!_loggingSettings.AuditTrailLocation.Equals(logModel.AuditTrailLocation))
            {
                _loggingSettings.AuditTrailLocation = logModel.AuditTrailLocation;
            }

            if (!_loggingSettings.EnableAuditTrailLogging.Equals(logModel.IsEnableAuditTrailLogging))
            {
                _loggingSettings.EnableAuditTrailLogging = logModel.IsEnableAuditTrailLogging;
            }

            _loggingSettings.Save();
        }

        /// <summary>
        /// The logging thread.
        /// </summary>
        private void LoggingThread()
        {
            // The running flag is not volatile; the wait on the stop event provides the exit path
            // once StopLoggingThread sets it.
            while (_isLoggingThreadRunning)
            {
                List<EventParameterItem> logs = null;

                lock (_logsLock)
                {
                    if (_logCache.Count > 0)
                    {
                        // The whole list is swapped under the lock so producers can keep adding to
                        // a fresh list while this batch is dispatched outside the lock.
                        logs = _logCache;
                        _logCache = new List<EventParameterItem>();
                    }
                }

                // A batch taken just as stopping begins is discarded rather than dispatched.
                if (_isLoggingThreadRunning && logs != null)
                {
                    FdtEventParameter eventData = new FdtEventParameter();

                    foreach (EventParameterItem eventParamItem in logs)
                    {
                        eventData.AddParamItem(eventParamItem);
                    }

                    _events.OnLogEvent(this, eventData);
                }

                if (_isLoggingThreadRunning)
                {
                    // Waits up to the update cycle but returns at once when a stop is signalled,
                    // so shutdown does not wait a full cycle.
                    _stopLogThreadEvent.WaitOne(LogUpdateCycle);
                }
            }

            // Signals the stopper that the loop has exited; anything still in the cache is left
            // undelivered.
            _logThreadStoppedEvent.Set();
        }

        /// <summary>
        /// Starts the FDT monitoring.
        /// </summary>
        private void StartFdtMonitoring()
        {
            _acceptFdtMonitorMessages = true;
        }

        /// <summary>
        /// Starts the logging thread.
        /// </summary>
        private void StartLoggingThread()
        {
            // The flag and both events are reset before the thread starts so a previous stop
            // signal cannot end the new thread immediately.
            _isLoggingThreadRunning = true;
            _stopLogThreadEvent.Reset();
            _logThreadStoppedEvent.Reset();
            _loggingThread = new Thread(LoggingThread);
            _loggingThread.Name = "Frame Logging Thread";
            // As a background thread it does not keep the process alive if shutdown never stops
            // it.
            _loggingThread.IsBackground = true;
            _loggingThread.Start();
        }

        /// <summary>
        /// Stops the FDT monitoring.
        /// </summary>
        private void StopFdtMonitoring()
        {
            _acceptFdtMonitorMessages = false;
        }

        /// <summary>
        /// Stops the logging thread.
        /// </summary>
        private void StopLoggingThread()
        {
            if (_loggingThread != null)
            {
                _isLoggingThreadRunning = false;
                _stopLogThreadEvent.Set();
                // Blocks the caller with no timeout until the loop exits, so a subscriber that
                // hangs in the log event also hangs shutdown.
                _logThreadStoppedEvent.Wait(Timeout.Infinite);
                _loggingThread = null;
            }
        }

        /// <summary>
        /// Called when the desktop is shutting down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnDesktopShuttingdown(object sender, EventArgs eventArgs)
        {
            // Monitoring stops first so no new events are queued while the thread is being
            // stopped.
            StopFdtMonitoring();
            StopLoggingThread();
        }

        /// <summary>
        /// Called when the desktop starts.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnDesktopStarted(object sender, EventArgs eventArgs)
        {
            StartLoggingThread();
        }

        /// <summary>
        /// Called when the application triggers a non catch unhandled exception.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Arguments of the exception.</param>
        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // After an unhandled exception new events are rejected, but the logging thread keeps
            // running and still flushes what is queued.
            StopFdtMonitoring();
        }
    }
}
