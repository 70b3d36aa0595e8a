/*
 * Runs a caller's action and absorbs any exception it throws. When a log service was injected, it
 * writes an error message built from the caller's text, the exception message and the stack trace.
 */
namespace MelmeNix.Application.Infrastructure.Service
{
    using System;
    using System.ComponentModel.Composition;
    using System.Text;
    using MelmeNix.Application.Services;

    [Export(typeof(IOemLogicExecutor))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CustomLogicExecutor : IOemLogicExecutor
    {
        private readonly ILog4NetService _log4NetService;
        private readonly IOEMSettings _oemSettings;

        [ImportingConstructor]
        public CustomLogicExecutor(ILog4NetService log4NetService, IOEMSettings oemSettings)
        {
            this._log4NetService = log4NetService;
            this._oemSettings = oemSettings;
        }

        public void SafeRunOemLogic(Action omeLogic, string errorLogMessage)
        {
            // A null action does nothing and logs nothing.
            if (omeLogic == null)
            {
                return;
            }

            try
            {
                omeLogic();
            }
            catch (Exception e)
            {
                // Exceptions are never rethrown; without a log service they are dropped with no
                // trace.
                if (this._log4NetService != null)
                {
                    var message = BuildErrorMessage(errorLogMessage, e);
                    this._log4NetService.LogError(message, message);
                }
            }
        }

        /// <summary>
        /// Example: "Load failed" and an exception with message "x" give "Load failed Details: x",
        /// followed directly by the stack trace and a newline. Blank caller text leaves only
        /// "Details: x".
        /// </summary>
        private static string BuildErrorMessage(string errorMessage, Exception e)
        {
            var builder = new StringBuilder();

            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                builder.Append("Details: " + e.Message);
            }
            else
            {
                builder.Append(errorMessage);
                builder.Append(" Details: " + e.Message);
            }

            builder.AppendLine(e.StackTrace ?? "");

            return builder.ToString();
        }
    }
}
