using System;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Model
{
    /// <summary>
    /// One line of the error log or the FDT monitor.
    /// </summary>
    public class LogEventItem
    {
        public LogEventTypeEnum InfoType { get; set; }

        public string Message { get; set; }

        public string Source { get; set; }

        public string SystemTag { get; set; }

        public DateTime Time { get; set; }
    }
}
