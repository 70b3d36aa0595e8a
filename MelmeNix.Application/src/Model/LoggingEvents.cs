/*
 * Each On... method raises its event on the thread that owns this object: when InvokeRequired is
 * true, it posts a call to itself with the same arguments through BeginInvoke and returns, and
 * that posted call raises the event. Exceptions thrown by subscribers are caught and passed to
 * LogException, so a failing subscriber does not throw out of the On... method.
 */
using System;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Model
{
    /// <summary>
    /// The logging service's events: batches of FDT log entries, error log entries, and errors of
    /// single DTMs. Raisers on other threads are handed to the creating thread.
    /// </summary>
    public class LoggingEvents : BaseEvents
    {
        public event LogEventHandler LogEvent;

        public event ErrorLogEventHandler ErrorLogEvent;

        public event DTMErrorLogEventHandler DtmErrorLogEvent;

        public void OnLogEvent(object sender, FdtEventParameter logParam)
        {
            if (InvokeRequired)
            {
                // BeginInvoke does not wait, so the caller returns before any handler runs and
                // never sees handler results or errors.
                BeginInvoke(new LogEventHandler(OnLogEvent), new object[] { sender, logParam });
                return;
            }

            try
            {
                // The ?. call reads the event delegate once, so a handler removed on another
                // thread between test and call cannot cause a call through null; with no
                // subscribers nothing happens.
                LogEvent?.Invoke(sender, logParam);
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnErrorEvent(object sender, string logParameter, string logSource, string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ErrorLogEventHandler(OnErrorEvent), new object[] { sender, logParameter, logSource, message });
                return;
            }

            try
            {
                ErrorLogEvent?.Invoke(sender, logParameter, logSource, message);
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDtmErrorEvent(object sender, IDTMListItem dtmInfo, string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DTMErrorLogEventHandler(OnDtmErrorEvent), new object[] { sender, dtmInfo, message });
                return;
            }

            try
            {
                DtmErrorLogEvent?.Invoke(sender, dtmInfo, message);
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }
    }
}
