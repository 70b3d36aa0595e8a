using System.Diagnostics;

namespace MelmeNix.Application.ButtonlessUi
{
    /// <summary>
    /// The trace switch that the DTM status area writes its errors and warnings through.
    /// </summary>
    internal static class LogHelper
    {
        /// <summary>
        /// The switch named ButtonlessUi; its level is set in the application's configuration file.
        /// </summary>
        public static readonly TraceSwitch ButtonlessUiSwitch = new TraceSwitch("ButtonlessUi", "DTM status area");
    }
}
