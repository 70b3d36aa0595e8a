// Stand-in for Prism 4's logging (Microsoft.Practices.Prism.Logging): the logger the bootstrapper writes its steps to.
using System.Diagnostics;
using System.Globalization;

namespace Microsoft.Practices.Prism.Logging
{
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }

    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }

    /// <summary>
    /// Writes each message to the trace listeners.
    /// </summary>
    public class TraceLogger : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1}): {2}", category, priority, message));
        }
    }
}
