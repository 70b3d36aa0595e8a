using System.Collections.Generic;
using Fdt;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Services {
    /// <summary>
    /// Searches the catalogue for replacement DTMs in the background; results come only through the
    /// Finished event.
    /// </summary>
    public interface IReplaceDtmService {

        /// <summary>
        /// Search suitable DTMs from catalogue for a given DTM.
        /// </summary>
        /// <param name="dtmToReplace">The DTM to be replaced.</param>
        void SearchSuitableDtms(IDTMListItem dtmToReplace);

        /// <summary>
        /// Cancels the search.
        /// </summary>
        void CancelSearch();

        /// <summary>
        /// Waits for the search thread to finish.
        /// </summary>
        void WaitForSearching();

        /// <summary>
        /// Determines whether there is a search in progress.
        /// </summary>
        /// <returns>
        /// True if the search is in progress, otherwise false.
        /// </returns>
        bool SearchInProgress();

        /// <summary>
        /// Occurs when the search thread has any progress.
        /// </summary>
        event System.Action<ProgressInfo> Progress;

        /// <summary>
        /// Occurs when the search thread has finished the search procedure.
        /// </summary>
        event System.Action<List<IDtmInfo>> Finished;
    }
}
