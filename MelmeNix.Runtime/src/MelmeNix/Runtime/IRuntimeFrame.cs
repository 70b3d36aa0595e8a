using System;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// The FDT frame runtime: creates and opens projects and gives the DTM catalogue.
    /// </summary>
    public interface IRuntimeFrame
    {
        IRuntimeFrameEvents Events { get; }

        IRuntimeFactory RuntimeFactory { get; }

        /// <summary>
        /// Starts the runtime for the application's environment and user.
        /// </summary>
        void Start (IEnvironment environment, UserInformation user, ILogEventListener logListener);

        IFrameProject CreateProject (string projectName, IEnvironment environment, ILogEventListener logListener);

        IFrameProject OpenProject (string projectName, IEnvironment environment, DataAccessModeEnum requestedAccessMode, out UserInformation [ ] competitiveUsers, ILogEventListener logListener);

        IDTMCatalog GetDTMCatalog (DataAccessModeEnum accessMode, ILogEventListener logListener);

        /// <summary>
        /// Ends the runtime; false when projects are open and it was not forced.
        /// </summary>
        bool DisposeRequest (bool forced);
    }

    public interface IRuntimeFrameEvents
    {
        event ProgressEventHandler Progress;
    }
}
