using System;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// The startup sequence of start page and main view.
    /// </summary>
    public interface IStartupWorkflow
    {
        event EventHandler StartPageLaunched;

        /// <summary>
        /// Raised when the main view has been launched, in the same way StartPageLaunched is raised
        /// for the start page.
        /// </summary>
        event EventHandler OnMainViewLaunched;

        /// <summary>
        /// Basic initializaton.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Launches start page
        /// </summary>
        void ShowStartPage();

        /// <summary>
        /// Shows the main view, which WarmupMainView prepares in advance but leaves hidden.
        /// </summary>
        void ShowMainView();

        bool IsStartViewVisible { get; }

        /// <summary>
        /// Check file association and launch start page if needed
        /// </summary>
        /// <param name="firstTimeRunning">Value specified whether launch first time running scenario or not</param>
        void DoWorkflow(bool firstTimeRunning);

        /// <summary>
        /// Prepares main view and main view's visual content for show. But keep main view invisible.
        /// </summary>
        /// <remarks>Introduced for FRAME-275</remarks>
        void WarmupMainView();

        void CheckStartViewBorder();
    }
}
