using System;
using System.Collections.Generic;
using MelmeNix.Application.Model;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// The log lines added to the error log or the FDT monitor at once.
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        public LogEventArgs(IList<LogEventItem> logs)
        {
            Logs = logs;
        }

        public IList<LogEventItem> Logs { get; private set; }
    }
}
