using System.Collections;
using System.Collections.Generic;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Scanning
{
    /// <summary>
    /// The scan service's handling of the catalogue's matches.
    /// </summary>
    public partial class ScanService
    {
        /// <summary>
        /// Keeps the channel's matches, with the proxy they came from, for the results dialog. A
        /// channel whose scan found nothing adds no entry. Devices are chosen for the topology in
        /// the dialog, so devicesToBeAddedToTopology is left as it is.
        /// </summary>
        private void CheckMatchingResults(List<MatchingDeviceResult[]> queryResults,
            ArrayList devicesToBeAddedToTopology, ArrayList matchingResults, ICommChannelProxy proxy)
        {
            if (queryResults == null || queryResults.Count == 0)
            {
                return;
            }

            matchingResults.Add(new MatchingResults(queryResults, proxy));
        }
    }
}
