using System.ComponentModel.Composition;
using System.Diagnostics;

namespace MelmeNix.Application.Infrastructure.Utility
{
    /// <summary>
    /// The diagnostics process class encapsulate the diagnostics processes API for testability.
    /// </summary>
    [Export(typeof(IDiagnosticsProcess))]
    public class DiagnosticsProcess : IDiagnosticsProcess
    {
        /// <summary>
        /// Start a process by specified ProcessStartInfo.
        /// </summary>
        /// <param name="processStartInfo">The process start info which is use to start the process.</param>
        /// <returns>The new Process component that is associated with the process.</returns>
        public Process Start(ProcessStartInfo processStartInfo)
        {
            // Process.Start returns null when no new process is started, for example when an
            // existing process is reused, so callers must allow for null.
            return Process.Start(processStartInfo);
        }
    }
}
