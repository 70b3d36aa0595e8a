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

        /// <summary>
        /// The name of the line's type, as the monitor shows and filters it: Info and Error for the
        /// types that several names stand for, else the type's name.
        /// </summary>
        public string InfoTypeForDisplay
        {
            get
            {
                switch (InfoType)
                {
                    case LogEventTypeEnum.Informational:
                        return "Info";
                    case LogEventTypeEnum.Error:
                        return "Error";
                    default:
                        return InfoType.ToString();
                }
            }
        }

        public string Message { get; set; }

        public string Source { get; set; }

        public string SystemTag { get; set; }

        public DateTime Time { get; set; }
    }
}
