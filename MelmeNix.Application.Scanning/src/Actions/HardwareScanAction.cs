/*
 * Runs a DTM hardware scan as a cancelable progress action and blocks Execute until the scan
 * reports back or is canceled. Execute keeps the HardwareScanActionEventArgs, subscribes to the
 * proxy's progress event, passes a finish callback to ScanService.HardwareScan and waits on the
 * wait event. OnHardwareScanFinished or an accepted Cancel sets that event, clears the in-progress
 * flag and unsubscribes from progress. Failures while starting the scan are reported through flags
 * on the arguments object: Canceled for every failure, plus FunctionNotSupported or RequestFailed
 * for the two specific exception types.
 */
using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Scanning.Properties;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Application.Scanning.Actions
{
    /// <summary>
    /// This action calls the internal function ScanHardware of the DTM.
    /// </summary>
    [Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
    public class HardwareScanAction : ProgressAction
    {
        private readonly DynamicWaitEvent _waitEvent;
        private bool _scanningInProgress;
        private ScanService _scanService;
        private HardwareScanActionEventArgs _args;
        private DTMScanResultHandler _dtmScanHardwareCallback;

        [ImportingConstructor]
        public HardwareScanAction(ScanService scanService) 
            : base(TokenBundle.ResourceManager.GetString(TokenBundle.ScanningResources.ScanAction03), 
                   TokenBundle.ResourceManager.GetString(TokenBundle.ScanningResources.ScanAction04))
        {
            _scanService = scanService;
            Operation = UserAccountOperationEnum.Scan;
            _waitEvent = new DynamicWaitEvent();        //DynamicWaitEvent is used because when waiting for progress in the dtm, progress messages are sent to the GUI thread
        }

        public override bool IsCancelable
        {
            get { return true; }
        }

        /// <summary>
        /// Returns true only when the proxy accepts CancelScanHardware. A refused cancel and an
        /// InvalidOperationException are both shown in a message box, and any other exception goes
        /// to the exception handler; all three return false.
        /// </summary>
        public override bool Cancel()
        {
            if (!_scanningInProgress) //did he really press cancel
            {
                return false;
            }
            if (_args.Proxy == null)
                return false;
            try
            {
                if (_args.Proxy.CancelScanHardware())
                {
                    // Drops the stored finish callback before the wait is released.
                    FinalizeExecute(true);
                    _args.Canceled = true;
                    _scanningInProgress = false;
                    _waitEvent.Set();
                    UnregisterEvents();
                    return true;
                }
                _messageBoxService.Show(TokenBundle.ResourceManager.GetString("CancelNotAccepted"), MessageBoxButtons.OK);
            }
            catch (InvalidOperationException invalidOperationException)
            {
                _messageBoxService.Show(invalidOperationException.Message, MessageBoxButtons.OK);
            }
            catch (Exception exception)
            {
                _exceptionHandler.HandleException(exception);
            }
            return false;
        }

        protected override bool PrepareExecute()
        {
            return true;
        }

        public override void Execute(EventArgs eventArgs)
        {
            _scanningInProgress = true;
            // The cast throws for any other argument type before events are registered, so nothing
            // needs unsubscribing in that case.
            _args = (HardwareScanActionEventArgs)eventArgs;
            // Has to come before HardwareScan because it assigns _dtmScanHardwareCallback, the
            // delegate handed to the service.
            RegisterEvents();
            try
            {
                _scanService.HardwareScan(_args.Proxy, _dtmScanHardwareCallback);
            }
            catch (Exception exception)
            {
                // Any exception clears _scanningInProgress, so Execute does not block on the wait.
                if (exception is DTMFunctionNotSupportedException)
                {
                    _scanningInProgress = false;
                    _args.IScanResult = null;
                    _args.Canceled = true;
                    _args.FunctionNotSupported = true;
                }
                else if (exception is DTMScanRequestException)
                {
                    _scanningInProgress = false;
                    _args.IScanResult = null;
                    _args.Canceled = true;
                    _args.RequestFailed = true;
                }
                else
                {
                    _scanningInProgress = false;
                    _args.IScanResult = null;
                    _args.Canceled = true;
                }
                // Every branch sets Canceled and clears IScanResult, and only the first two add a
                // specific flag. For example, a DTMScanRequestException leaves Canceled and
                // RequestFailed true and FunctionNotSupported false, all set before the handler
                // runs.
                _exceptionHandler.HandleException(exception);
            }
            if (_scanningInProgress)
            {
                _waitEvent.Wait(-1);  //wait for progress, until the ScanHardware-function has finished
                                      //but only if the function was not already finished
            }
        }

        /// <summary>
        /// Unlike the base finalization, this only drops the stored finish callback.
        /// </summary>
        protected override void FinalizeExecute(bool success)
        {
            _dtmScanHardwareCallback = null;
        }

        /// <summary>
        /// Stores the scan result for the caller, then releases the wait in Execute.
        /// </summary>
        private void OnHardwareScanFinished(object sender, string dtmId, IScanResult result)
        {
            _args.IScanResult = result;
            _scanningInProgress = false;
            _waitEvent.Set();
            UnregisterEvents();
        }

        private void OnDtmProgress(object sender, string dtmId, int progress, string message, bool show)
        {
            // Progress is reported under the ScanAction03 resource string, the same string given
            // first to the base constructor.
            Progress(TokenBundle.ResourceManager.GetString(TokenBundle.ScanningResources.ScanAction03), progress, message);
        }

        private void UnregisterEvents()
        {
            _args.Proxy.Events.DTMProgress -= OnDtmProgress;
        }

        private void RegisterEvents()
        {
            _args.Proxy.Events.DTMProgress += OnDtmProgress;
            _dtmScanHardwareCallback = OnHardwareScanFinished;
        }
    }

    /// <summary>
    /// Carries the proxy into a hardware scan and carries the outcome back out: the result,
    /// Canceled, and which failure, if any, stopped the scan. The constructor sets the flags to
    /// false, and Canceled keeps the bool default of false.
    /// </summary>
    internal class HardwareScanActionEventArgs : EventArgs
    {
        public HardwareScanActionEventArgs(IDTMProxy proxy)
        {
            InvalidOperation = false;
            RequestFailed = false;
            FunctionNotSupported = false;
            Proxy = proxy;
        }

        public bool InvalidOperation { get; set; }
        public bool RequestFailed { get; set; }
        public bool Canceled { get; set; }
        public bool FunctionNotSupported { get; set; }
        /// <summary>
        /// Must be non-null for Execute, because registering and removing the progress handler
        /// dereference it; Cancel checks for null first.
        /// </summary>
        public IDTMProxy Proxy { get; set; }
        public IScanResult IScanResult { get; set; }
    }
}
