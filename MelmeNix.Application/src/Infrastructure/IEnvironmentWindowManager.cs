using System;
using Fdt.Dtm.Functions;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Tracks the environment windows each DTM has open, keyed by DTM id and function id.
    /// </summary>
    public interface IEnvironmentWindowManager
    {
        /// <summary>
        /// Raised when the set of open windows changes. It carries no data, so handlers must query
        /// GetOpenedWindowFunctionIDs.
        /// </summary>
        event EventHandler OpenedWindowChanged;

        /// <summary>
        /// Bring window to front
        /// </summary>
        /// <param name="dtmID">dtm id</param>
        /// <param name="window">environment window</param>
        /// <returns>if dtmiu successfully being popup then return true otherwise return false</returns>
        bool BringWindowToFront(string dtmID, IEnvironmentWindow window);

        /// <summary>
        /// Overload that finds the window by function id instead of by window instance.
        /// </summary>
        bool BringWindowToFront(string dtmID, string functionID);

        /// <summary>
        /// Brings a window forward only when the function calls for it. The boolean reports whether
        /// a window was brought forward.
        /// </summary>
        bool BringToFrontIfNeeded(ExecutableFunction executableFunction, string dtmId);

        /// <summary>
        /// Gets opened dtmui window functions ids
        /// </summary>
        /// <param name="dtmID">dtm id</param>
        /// <returns>all pair of dtmui window and function id</returns>
        string[] GetOpenedWindowFunctionIDs(string dtmID);
    }
}
