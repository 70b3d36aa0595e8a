/*
 * Runs a communication-channel scan as a cancelable progress action and blocks the calling thread
 * until the scan ends. Execute keeps the ScanActionEventArgs, subscribes to the DTM proxy's
 * progress event, hands a finish callback to ScanService and then waits on the wait event.
 * OnDtmScanFinished, which stores the result, or an accepted Cancel, which marks the arguments
 * canceled, releases that wait. Both clear the in-progress flag and unsubscribe from progress, and
 * the caller reads the outcome from the same arguments object.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Scanning.Properties;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Application.Scanning;

namespace MelmeNix.Application.Scanning.Actions
{

    [Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
    public class ChannelScanAction : ProgressAction
    {
        private readonly DynamicWaitEvent _waitEvent;
        private bool _scanningInProgress;
        private ScanActionEventArgs _args;
        private DTMScanResultHandler _finishedCallback;
        private ScanService _scanService;

        [ImportingConstructor]
        public ChannelScanAction(ScanService scanService)
            : base(TokenBundle.ResourceManager.GetString(TokenBundle.ScanningResources.ScanAction05),
                    TokenBundle.ResourceManager.GetString(TokenBundle.ScanningResources.ScanAction02))
        {
            _scanService = scanService;
            Operation = UserAccountOperationEnum.Scan;
            _waitEvent = new DynamicWaitEvent(); //DynamicWaitEvent is used because when waiting for progress in the dtm, progress messages are sent to the GUI thread
        }

        public override bool IsCancelable
        {
            get { return true; }
        }

        /// <summary>
        /// Returns false without touching the scan when none is running or there is no channel
        /// proxy. An accepted cancel releases the waiting Execute and drops the progress
        /// subscription; a refused one tells the user, and an exception goes to the exception
        /// handler, both returning false.
        /// </summary>
        public override bool Cancel()
        {
            if (!_scanningInProgress) //did he really press cancel
            {
                return false;
            }
            if (_args.CommChannelProxy == null)
                return false;
            try
            {
                if (_args.CommChannelProxy.CancelScan())
                {
                    // The in-progress flag is still set at this point, so FinalizeExecute only
                    // marks the arguments canceled and skips the base finalization.
                    FinalizeExecute(true);
                    _args.Canceled = true;
                    _scanningInProgress = false;
                    _waitEvent.Set();
                    UnregisterEvents();
                    return true;
                }
                _messageBoxService.Show(TokenBundle.ResourceManager.GetString("CancelNotAccepted"));
            }
            catch (Exception ex)
            {
                _exceptionHandler.HandleException(ex);
            }
            return false;
        }

        public override void Execute(EventArgs eventArgs)
        {
            _scanningInProgress = true;
            // Callers must pass ScanActionEventArgs; any other type makes this cast throw before
            // any event is registered.
            _args = (ScanActionEventArgs)eventArgs;
            // Must run before the service call because it assigns _finishedCallback, which would
            // otherwise be passed on as null.
            RegisterEvents();
            // Clears any earlier signal so the wait below returns only for this scan.
            _waitEvent.Reset();
            try
            {
                _scanService.ExecuteComChannelScanning(_args.ScanRequest, _args.CommChannelProxy, null, _finishedCallback);
            }
            catch (Exception ex)
            {
                _exceptionHandler.HandleException(ex);
                _scanningInProgress = false;
                _args.IScanResult = null;
                _args.Canceled = true;
                return;
            }
            // Only reached when starting the scan did not throw; it waits, with a timeout of -1,
            // for the finish callback or Cancel to set the event.
            _waitEvent.Wait(-1);
        }

        protected override bool PrepareExecute()
        {
            return true;
        }

        protected override void FinalizeExecute(bool prepareSucceed)
        {
            // Handle Escape. In this case the async callback is not called. Set canceled to be true
            if (_scanningInProgress)
            {
                _args.Canceled = true;
            }
            else
            {
                base.FinalizeExecute(prepareSucceed);
            }
        }

        /// <summary>
        /// Stores the DTM's result for the caller to read, then releases Execute's wait.
        /// </summary>
        private void OnDtmScanFinished(object sender, string dtmId, IScanResult result)
        {
            _args.IScanResult = result;
            _scanningInProgress = false;
            _waitEvent.Set();
            UnregisterEvents();
        }

        private void OnDtmProgress(object sender, string dtmId, int progress, string message, bool show)
        {
            Progress(Title, progress, message);
        }

        private void UnregisterEvents()
        {
            _args.DTMProxy.Events.DTMProgress -= OnDtmProgress;
        }

        private void RegisterEvents()
        {
            _args.DTMProxy.Events.DTMProgress += OnDtmProgress;
            _finishedCallback = OnDtmScanFinished;
        }
    }

}
