namespace Callalor.DDP.Logging.EventSchema
{
    using System.Diagnostics;

    /// <summary>
    /// Trace messages of the desktop, written to the "DDP" trace source.
    /// </summary>
    public class TraceMessageEvent
    {
        /// <summary>Determines the trace source of the desktop's messages.</summary>
        internal static readonly TraceSource Source = new TraceSource("DDP", SourceLevels.Warning);

        /// <summary>
        /// Tells whether trace messages are written, so that callers can skip building them.
        /// </summary>
        /// <returns>True if the source writes information messages.</returns>
        public static bool IsEnabled()
        {
            return Source.Switch.ShouldTrace(TraceEventType.Information);
        }

        /// <summary>
        /// Writes a trace message.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Raise(string message)
        {
            Source.TraceEvent(TraceEventType.Information, 0, message);
        }
    }

    /// <summary>
    /// Error messages of the desktop, written to the "DDP" trace source.
    /// </summary>
    public class ErrorMessageEvent
    {
        /// <summary>
        /// Writes an error message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="errorId">The error number.</param>
        /// <param name="additionalInfo">Further text; may be empty.</param>
        public static void Raise(string message, int errorId, string additionalInfo)
        {
            string text = string.IsNullOrEmpty(additionalInfo) ? message : message + " " + additionalInfo;
            TraceMessageEvent.Source.TraceEvent(TraceEventType.Error, errorId, text);
        }
    }
}
