/*
 * Runs a background search over all known DTMs for those that can replace a given DTM in the
 * project, and reports progress and the final list through events. SearchSuitableDtms starts at
 * most one search at a time. _lock guards the in-progress flag, the cancellation source and the
 * wait event, which is reset when a search starts and set when it ends. CancelSearch requests
 * cancellation and WaitForSearching waits on that event. Progress and Finished are raised on the
 * background task's thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Fdt;
using Fdt.Dtm;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// MEF shares one instance per container, so every importer sees the same search state and
    /// events.
    /// </summary>
    [Export(typeof(IReplaceDtmService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ReplaceDtmService : IReplaceDtmService
    {
        private readonly IDtmInfoService _dtmInfoService;
        private readonly IProjectService _projectService;
        private readonly ILoggingService _loggingService;
        private readonly DynamicWaitEvent _searchWaitEvent;
        private CancellationTokenSource _searchCancellationTokenSource;
        private bool _searchInProgress;
        private readonly object _lock = new object();

        [ImportingConstructor]
        public ReplaceDtmService(
            IDtmInfoService dtmInfoService,
            IProjectService projectService,
            ILoggingService loggingService)
        {
            _dtmInfoService = dtmInfoService;
            _projectService = projectService;
            _loggingService = loggingService;

            _searchWaitEvent = new DynamicWaitEvent();
            _searchInProgress = false;
        }
        
        public void SearchSuitableDtms(IDTMListItem dtmToReplace)
        {
            lock (_lock)
            {
                // A call made while a search is running is ignored: its DTM is not queued and the
                // running search continues.
                if (_searchInProgress)
                {
                    return;
                }

                _searchInProgress = true;
                // Resetting before the task starts means a WaitForSearching call made right after
                // this method waits for this search instead of returning on a previous completion.
                _searchWaitEvent.Reset();
                _searchCancellationTokenSource = new CancellationTokenSource();

                Task.Run(() => SearchSuitableDtmsImpl(dtmToReplace, _searchCancellationTokenSource.Token));
            }
        }

        public void CancelSearch()
        {
            lock (_lock)
            {
                if(!_searchInProgress)
                {
                    return;
                }

                if (_searchCancellationTokenSource == null)
                {
                    return;
                }

                _searchCancellationTokenSource.Cancel();
            }

        }

        public void WaitForSearching()
        {
            // Waits on the event that SearchSuitableDtmsImpl sets in its finally block, which runs
            // however the search ends.
            _searchWaitEvent.Wait(-1);
        }

        public bool SearchInProgress()
        {
            lock (_lock)
            {
                return _searchInProgress;
            }
        }

        public event Action<ProgressInfo> Progress;
        public event Action<List<IDtmInfo>> Finished;

        private void SearchSuitableDtmsImpl(IDTMListItem dtmToReplace, CancellationToken cancellationToken)
        {
            var searchResult = new List<IDtmInfo>();
            try
            {
                var allDtmInfos = _dtmInfoService.DtmInfoList;
                int totalLength = allDtmInfos.Count();
                int countLength = 0;

                foreach (var dtmInfo in _dtmInfoService.DtmInfoList)
                {
                    // Cancellation is checked once per DTM, before the inner try, so the
                    // OperationCanceledException reaches the outer catch and Finished is not
                    // raised for a cancelled search.
                    cancellationToken.ThrowIfCancellationRequested();

                    try
                    {
                        countLength++;
                        // Integer percentage: the third of eight DTMs reports 300 / 8 = 37. An
                        // empty list never enters the loop, so this division never runs with zero.
                        OnProgress((countLength * 100) / totalLength, dtmInfo.TypeInfo.Name);

                        // If DTM is deprecated ignore it.
                        if (dtmInfo.TypeInfoEntry.DeviceIdentifications.Length > 0)
                        {
                            // Only the first device identification is checked, and its support
                            // level is compared to Deprecated by name, ignoring case.
                            string supportLevel = dtmInfo.TypeInfoEntry.DeviceIdentifications[0].SupportLevel.ToString();
                            if (string.Equals(supportLevel, DeviceSupportLevel.Deprecated.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }
                        }

                        // A candidate must have a type identifier different from the DTM being
                        // replaced, and must pass the project service's replacement check for that
                        // DTM's ID.
                        if ((dtmToReplace.DTMTypeInfo.Identifier != dtmInfo.TypeInfo.Identifier) &&
                            _projectService.ValidateReplaceDtm(dtmToReplace.DTMID, dtmInfo.TypeInfo))
                        {
                            searchResult.Add(dtmInfo);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one DTM is logged and skipped, so the rest of the list is
                        // still searched.
                        _loggingService.ErrorLogEvent(
                            string.Empty,
                            "ReplaceDtmService",
                            "Exception be thrown while searching for suitable DTMs for replacing. " +
                            "Error Message: " + ex.Message + ".");
                    }
                }

                OnFinished(searchResult);
            }
            catch (OperationCanceledException ex)
            {
                _loggingService.ErrorLogEvent(
                    string.Empty,
                    "ReplaceDtmService",
                    "Searching for suitable DTM is cancelled. " +
                    "Error Message: " + ex.Message + ".");
            }
            catch (Exception ex)
            {
                _loggingService.ErrorLogEvent(
                    string.Empty,
                    "ReplaceDtmService",
                    "Exception be thrown while searching for suitable DTMs for replacing. " +
                    "Error Message: " + ex.Message + ".");
            }
            finally
            {
                // Setting the event and clearing the flag under the lock lets waiters resume and
                // lets a new search start, whatever way this one ended.
                lock (_lock)
                {
                    _searchWaitEvent.Set();
                    _searchInProgress = false;
                }
            }
        }

        private void OnProgress(int percentComplete, string message)
        {
            var eventArgs = new ProgressInfo
                {
                    PercentComplete = percentComplete,
                    Message = message
                };

            Progress?.Invoke(eventArgs);
        }

        private void OnFinished(List<IDtmInfo> result)
        {
            Finished?.Invoke(result);
        }
    }
}
