namespace Callalor.DDP.BaseConfigLoader
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Callalor.DDP.BaseUtils.Utils;
    using Callalor.DDP.Logging.EventSchema;

    /// <summary>
    /// Base of the configuration loaders: reports the exceptions that loading and running the
    /// configured parts raise.
    /// </summary>
    public class BaseConfigLoader
    {
        /// <summary>
        /// Reports an exception: writes it to the trace and shows it to the user.
        /// </summary>
        /// <param name="exception">The exception.</param>
        public static void DoReport(Exception exception)
        {
            DoReport(exception, Application.ProductName, string.Empty);
        }

        /// <summary>
        /// Reports an exception: writes it to the trace and shows it to the user.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="title">The title of the message box.</param>
        /// <param name="extraText">Text put in front of the description; may be empty.</param>
        public static void DoReport(Exception exception, string title, string extraText)
        {
            string description = ExceptionFormatHelper.GetExceptionDescription(new List<Exception> { exception }, extraText);
            ErrorMessageEvent.Raise(exception.Message, 0, description);
            MessageBox.Show(description, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
