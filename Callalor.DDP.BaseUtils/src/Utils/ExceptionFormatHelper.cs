namespace Callalor.DDP.BaseUtils.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Formats exceptions to a readable text for reports and logs.
    /// </summary>
    public class ExceptionFormatHelper
    {
        /// <summary>
        /// Describes each exception with its inner exceptions: type, message and stack trace.
        /// </summary>
        /// <param name="exceptions">The exceptions to describe.</param>
        /// <param name="extraText">Text put in front of the description; may be empty.</param>
        /// <returns>The description.</returns>
        public static string GetExceptionDescription(List<Exception> exceptions, string extraText)
        {
            StringBuilder description = new StringBuilder();
            if (!string.IsNullOrEmpty(extraText))
            {
                description.AppendLine(extraText);
            }
            foreach (Exception exception in exceptions)
            {
                for (Exception current = exception; current != null; current = current.InnerException)
                {
                    if (current != exception)
                    {
                        description.AppendLine("Inner exception:");
                    }
                    description.AppendLine(current.GetType().FullName + ": " + current.Message);
                    if (current.StackTrace != null)
                    {
                        description.AppendLine(current.StackTrace);
                    }
                }
                description.AppendLine();
            }
            return description.ToString();
        }
    }
}
