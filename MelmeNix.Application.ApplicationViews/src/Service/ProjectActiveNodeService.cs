/*
 * Tracks the project's active node and opens its DTM when that node changes, raising DtmOpened and
 * ContextMenuBuildRequired with the result. Active-node changes are dropped while a block
 * operation runs. While a device transaction is started, opening is postponed and retried once the
 * transaction finishes. Node state changes for the active DTM also reopen it on a new task, but
 * only after ProjectGenerated has attached that handler; ClosingProject detaches it again.
 */
#region Using Directives

using Microsoft.Practices.Prism.Events;

using MelmeNix.Application.ApplicationViews.ServiceInterface;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

using System;
using System.ComponentModel.Composition;

#endregion

namespace MelmeNix.Application.ApplicationViews.Service
{
    [Export(typeof(IProjectActiveNodeService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProjectActiveNodeService : IProjectActiveNodeService
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IFdtProject _fdtProject;
        private readonly ILoggingService _loggingService;
        private readonly IProjectService _projectService;
        /// <summary>
        /// True between BlockOperationStart and BlockOperationEnd; active-node changes arriving
        /// then are dropped, not queued.
        /// </summary>
        private bool _blockOperationActive;
        /// <summary>
        /// ID of the DTM last opened successfully through the parameterless OpenDtm; a finished
        /// transaction compares it with the active node.
        /// </summary>
        private String _openingDtmId;
        private TransactionState _transactionState;
        /// <summary>
        /// Set when an open is postponed by a started transaction, and cleared when a finished
        /// transaction replays it.
        /// </summary>
        private bool _openDtmRequested;

        [Import]
        public IMarshal Marshal { get; set; }

        [Import]
        public IDtmProxyService DtmProxyService { get; set; }

        public event EventHandler<DtmOpenedEventArgs> DtmOpened = (a, b) => { };

        public event EventHandler<DtmOpenedEventArgs> ContextMenuBuildRequired = (a, b) => { };

        public event EventHandler ActiveNodeChanged = (a, b) => { };

        [ImportingConstructor]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "This is required!")]
        public ProjectActiveNodeService(IProjectService projectService, IEventAggregator eventAggregator, ILoggingService loggingService, IFdtProject fdtProject)
        {
            _projectService = projectService;
            _eventAggregator = eventAggregator;
            _loggingService = loggingService;
            _fdtProject = fdtProject;
            // Starts as finished, so the first active-node change opens the DTM at once.
            _transactionState = TransactionState.TransactionFinished;
            _eventAggregator.GetEvent<DeviceTransactionEvent>().Subscribe(OnDeviceTransactionEvent);
            _fdtProject.ProjectGenerated += OnFdtProjectGenerated;
            _projectService.Events.BlockOperationStart += OnBlockOperationStart;
            _projectService.Events.BlockOperationEnd += OnBlockOperationEnd;
            _projectService.Events.ClosingProject += OnClosingProject;
            _projectService.Events.ActiveNodeChanged += OnActiveNodeChanged;
        }

        private void OnActiveNodeChanged(object sender, EventArgs e)
        {
            if (_blockOperationActive)
            {
                return;
            }

            HandleNodeChanged();
        }

        private void HandleNodeChanged()
        {
            ActiveNodeChanged(this, EventArgs.Empty);
            OpenDtm();
        }

        private void OnBlockOperationEnd(object sender)
        {
            _blockOperationActive = false;
        }

        private void OnBlockOperationStart(object sender)
        {
            _blockOperationActive = true;
        }

        private void OnClosingProject(object sender, System.ComponentModel.CancelEventArgs args)
        {
            if (_projectService.FrameProject != null && _projectService.FrameProject.DTMs != null)
            {
                _fdtProject.NodeStateChanged -= OnDtmFunctionChanged;
            }
        }

        private void OnDeviceTransactionEvent(DeviceTransactionEventArgs deviceTransactionEventArgs)
        {
            _transactionState = deviceTransactionEventArgs.TransactionState;
            if (_transactionState != TransactionState.TransactionFinished)
            {
                return;
            }

            // Example: the node changes mid-transaction, so OpenDtm sets _openDtmRequested and
            // returns; on TransactionFinished the flag is cleared and the open runs here. An open
            // also runs here when the active node's DTM is not the one last opened.
            if (_openDtmRequested || !IsActivatedDtmOpened())
            {
                _openDtmRequested = false;
                HandleNodeChanged();
            }
        }

        public bool IsActivatedDtmOpened()
        {
            // False when nothing has been opened yet or when there is no active node.
            return _openingDtmId != null && _projectService.ActiveNode != null && _openingDtmId == _projectService.ActiveNode.ListItem.DTMID;
        }

        private void OnDtmFunctionChanged(object sender, string dtmId)
        {
            // Only state changes of the active node's DTM trigger a reopen, and that reopen runs
            // on a new task.
            if (_projectService.ActiveNode != null && _projectService.ActiveNode.ListItem.DTMID == dtmId)
            {
                var task = new System.Threading.Tasks.TaskFactory();
                task.StartNew(OpenDtm);
            }
        }

        private void OnFdtProjectGenerated(object sender, EventArgs e)
        {
            if (_projectService.FrameProject != null && _projectService.FrameProject.DTMs != null)
            {
                _fdtProject.NodeStateChanged += OnDtmFunctionChanged;
            }
        }

        private void OpenDtm()
        {
            var node = _projectService.ActiveNode;

            // Only the TransactionStarted state postpones the open; the request is replayed by
            // OnDeviceTransactionEvent.
            if (_transactionState == TransactionState.TransactionStarted)
            {
                _openDtmRequested = true;
                return;
            }

            // The installed flag is read from _fdtProject.ActiveNode, not from the node taken from
            // the project service.
            if (node == null || node.ListItem == null || _fdtProject.ActiveNode.IsDtmNotInstalled)
            {
                RaiseDtmOpened(this, new DtmOpenedEventArgs(null, DtmDelayOpenResult.NotOpened, string.Empty));
                return;
            }

            try
            {
                // Memory optimization is off while the proxy is opened and the events are raised;
                // the finally block turns it back on even if opening or a handler throws.
                _projectService.FrameProject.DTMs.IsMemoryOptimizationEnabled = false;

                // The proxy is disposed when this block ends, so DtmOpened handlers can use it
                // only during the event call.
                using (var dtmProxy = OpenDtm(node.ListItem))
                {
                    if (dtmProxy == null)
                    {
                        // A failed open reports the DTM ID with no proxy, whereas the
                        // not-installed case above reports an empty ID.
                        RaiseDtmOpened(this, new DtmOpenedEventArgs(null, DtmDelayOpenResult.FailToOpen, node.ListItem.DTMID));
                        return;
                    }

                    _openingDtmId = node.ListItem.DTMID;
                    RaiseDtmOpened(this, new DtmOpenedEventArgs(dtmProxy, DtmDelayOpenResult.Success, _openingDtmId));
                }
            }
            finally
            {
                _projectService.FrameProject.DTMs.IsMemoryOptimizationEnabled = true;
            }
        }

        private void RaiseDtmOpened(object sender, DtmOpenedEventArgs args)
        {
            // Both events get the same arguments, DtmOpened first.
            DtmOpened(sender, args);
            ContextMenuBuildRequired(sender, args);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Just needs to log the error info.")]
        public IDTMProxy OpenDtm(IDTMListItem dtmListItem, bool withOpenedSuccessEvent = false)
        {
            Throws.IfNull(dtmListItem, nameof(dtmListItem));

            try
            {
                if (!dtmListItem.IsInstalled && withOpenedSuccessEvent)
                {
                    RaiseDtmOpened(this, new DtmOpenedEventArgs(null, DtmDelayOpenResult.NotOpened, string.Empty));
                    return null;
                }

                var dtmProxy = DtmProxyService.OpenDtm(dtmListItem);
                if (withOpenedSuccessEvent && dtmProxy != null)
                {
                    RaiseDtmOpened(this, new DtmOpenedEventArgs(dtmProxy, DtmDelayOpenResult.Success, dtmProxy.DTMID));
                }

                return dtmProxy;
            }

            catch (Exception ex)
            {
                _loggingService.DtmErrorLogEvent(dtmListItem, ex.ToString());
                return null;
            }
        }
    }
}
