/*
 * Drives the status strip of a DTM window, showing connection state, communication activity, data
 * source, dataset-versus-device equality, parameter summary, service mode and device diagnosis.
 * The constructor sets up the blink timer and its two frames. Initialize takes the IUiStatusFacade
 * from the FDT2 callback, subscribes the change handlers and runs each Update method once; Dispose
 * unsubscribes, disposes the timer and clears the facade. Each Update method returns while the
 * facade is null, re-posts itself to the UI thread through IMarshal when needed, and reads facade
 * properties through SafeGet, which logs failures instead of throwing. Diagnosis is read
 * asynchronously, and _readingDeviceStatus keeps reads from overlapping until the completion
 * callback clears it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using Fdt;
using Fdt.Dtm;
using Fdt.Dtm.DataAccess;
using Fdt.Dtm.Ui;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Extension;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Application.ButtonlessUi
{
    public partial class DtmUiStatusArea : IDisposable
    {
        /// <summary>
        /// Ticks every second while communication is in progress to alternate the activity icon. It
        /// is started only by UpdateCommunicationInProgress, and stopped there or by
        /// ConnectEvents(false).
        /// </summary>
        private readonly System.Windows.Forms.Timer _communicationIconTimer;
        /// <summary>
        /// Holds the two blink frames: index 0 is the normal icon and index 1 the rotated one. The
        /// tick handler picks the frame with the tick count modulo 2.
        /// </summary>
        private readonly System.Windows.Media.Imaging.BitmapImage[]
            _imageList;

        /// <summary>
        /// Resolves every image and label in this control by key, using
        /// ResourceCategory.ImageResource for images and ResourceCategory.StatusAreaLabels for text
        /// and tooltips.
        /// </summary>
        private readonly ILocalizeService _localizeService;
        /// <summary>
        /// Gives UI-thread affinity. When CheckAccess returns false, the Update methods queue
        /// themselves with AsyncToUiThread and return at once.
        /// </summary>
        private readonly IMarshal _marshal;
        /// <summary>
        /// Counts timer ticks since communication last started. It is reset to 0 on start, so the
        /// first tick gives 1 % 2 = 1 (rotated frame), the second 2 % 2 = 0 (normal frame), and so
        /// on.
        /// </summary>
        private int _commInProgressTickCount;
        /// <summary>
        /// Is null before Initialize and after Dispose. Every Update method and the diagnosis
        /// completion callback check it before use.
        /// </summary>
        private IUiStatusFacade _uiStatus;
        /// <summary>
        /// Is true from just before BeginReadDeviceStatus until the finally block of
        /// UpdateDiagnosisStateUi, or until Begin throws. While it is set, further
        /// UpdateDiagnosisState calls start no new read.
        /// </summary>
        private bool _readingDeviceStatus;
        /// <summary>
        /// Is true only when both facade reads succeed, communication is allowed and OnlineState is
        /// exactly Connected. For example, ConnectedCheckingDevice or StandBy give false. It reads
        /// _uiStatus without a null check, so callers check it first.
        /// </summary>
        private bool IsAbleToGetDiagnosisState
        {
            get
            {
                bool succeed;
                bool isCommunicationAllowed = SafeGet(() => this._uiStatus.IsCommunicationAllowed, out succeed);
                // It maybe has runtime error, if dtm doesn't support IsCommunicationAllowed or DLL is missing
                if (!succeed || !isCommunicationAllowed)
                {
                    return false;
                }

                // Is read only once communication is known to be allowed. A throwing getter counts
                // as "not able" rather than propagating.
                OnlineState onlineState = SafeGet(() => this._uiStatus.OnlineState, out succeed);
                if (!succeed)
                {
                    return false;
                }

                return onlineState == OnlineState.Connected;
            }
        }

        /// <summary>
        /// Prepares only what does not need the facade. No events are connected and nothing is
        /// displayed until Initialize is called.
        /// </summary>
        public DtmUiStatusArea(ILocalizeService localizeService, IMarshal marshal, string dtmId)
        {
            // Creates the XAML-named elements (ConnectionStateImage, DataSourceText,
            // DiagnosisState and so on) that every Update method writes to.
            InitializeComponent();
            _localizeService = localizeService;
            _marshal = marshal;
            // Uses a 1000 ms interval, so the icon changes once a second and a full normal-rotated
            // cycle takes two seconds. A WinForms timer raises Tick on the message loop of the
            // thread that created it, which is why the tick handler sets the image without
            // marshaling.
            _communicationIconTimer = new System.Windows.Forms.Timer { Interval = 1000 };
            _communicationIconTimer.Tick += HandleCommunicationIconTimerTick;

            Bitmap normalImage = _localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "CommunicationInProgress");
            Bitmap rotateImage = _localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "CommunicationInProgressRotated");

            // Converts both frames once here, so the tick handler only swaps ready WPF images and
            // does no conversion.
            _imageList = new[] { this.GetImageSource(normalImage), GetImageSource(rotateImage) };

            _readingDeviceStatus = false;
        }

        /// <summary>
        /// Returns true only when the callback is an IEnvironmentWindowCallbackFdt2 with a non-null
        /// UiStatus. A null callback, or one of another type, gives null through the as-cast and
        /// null-conditional access, and so gives false.
        /// </summary>
        public static bool SupportStatusArea(
            IEnvironmentWindowCallback environmentWindowCallback)
        {
            return (environmentWindowCallback as IEnvironmentWindowCallbackFdt2)?.UiStatus != null;
        }

        /// <summary>
        /// Must run after construction and before the control shows anything. Handlers are
        /// subscribed before the initial reads, so a change raised during the reads still triggers
        /// a refresh. UpdateConnectionState already calls UpdateDiagnosisState, so the final
        /// UpdateDiagnosisState call may find a read in flight and do nothing.
        /// </summary>
        public void Initialize(IEnvironmentWindowCallbackFdt2 environmentWindowCallback)
        {
            this._uiStatus = environmentWindowCallback.UiStatus;
            this.ConnectEvents(true);

            this.UpdateConnectionState();
            this.UpdateCommunicationInProgress();
            this.UpdateDataSource();
            this.UpdateInstanceDataSetState();
            this.UpdateSummarizedParameterState();
            this.UpdateServiceMode();
            this.UpdateDiagnosisState();
        }

        /// <summary>
        /// Unsubscribes before clearing _uiStatus, because ConnectEvents returns early when the
        /// facade is null. After the field is null, updates already queued to the UI thread and a
        /// pending diagnosis callback return at their null checks.
        /// </summary>
        public void Dispose()
        {
            this.ConnectEvents(false);
            this._communicationIconTimer.Dispose();
            this._uiStatus = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Writes the full exception text, including the stack trace, only when the ButtonlessUi
        /// trace switch has error level enabled.
        /// </summary>
        private static void LogException(Exception exception)
        {
            Trace.WriteLineIf(LogHelper.ButtonlessUiSwitch.TraceError, exception.ToString());
        }

        /// <summary>
        /// Runs the getter and returns its value with succeed set to true. Any exception is logged,
        /// and the method returns default(T) with succeed false. For a bool property a failed read
        /// yields false, so callers must check succeed to tell a failure from a real false.
        /// </summary>
        private static T SafeGet<T>(Func<T> getter, out bool succeed)
        {
            T result = default(T);
            succeed = false;
            try
            {
                result = getter.Invoke();
                succeed = true;
            }
            catch (Exception exception)
            {
                LogException(exception);
            }

            return result;
        }

        /// <summary>
        /// Does nothing before Initialize has set the facade. Passing false unsubscribes the
        /// handlers and stops the blink timer.
        /// </summary>
        private void ConnectEvents(bool connect)
        {
            if (_uiStatus == null)
            {
                return;
            }

            if (connect)
            {
                // ModifiedInDtmChanged and ModifiedInDeviceChanged go to the same handler, because
                // both feed the single dataset-versus-device icon.
                _uiStatus.CommunicationInProgressChanged += HandleCommunicationInProgressChanged;
                _uiStatus.DataSourceChanged += HandleDataSourceChanged;
                _uiStatus.ModifiedInDtmChanged += HandleModifiedInDtmOrDeviceChanged;
                _uiStatus.ModifiedInDeviceChanged += HandleModifiedInDtmOrDeviceChanged;
                _uiStatus.ParametersSummaryStateChanged += HandleParametersSummaryStateChanged;
                _uiStatus.OnlineStateChanged += HandleOnlineStateChanged;
                _uiStatus.ServiceModeActiveChanged += HandleServiceModeActiveChanged;
                _uiStatus.DeviceStatusChanged += HandleUiStatusDeviceStatusChanged;
            }
            else
            {
                // Removes exactly the method groups added above. Delegates built from the same
                // instance method compare equal, so each removal cancels its matching
                // subscription.
                _uiStatus.CommunicationInProgressChanged -= HandleCommunicationInProgressChanged;
                _uiStatus.DataSourceChanged -= HandleDataSourceChanged;
                _uiStatus.ModifiedInDtmChanged -= HandleModifiedInDtmOrDeviceChanged;
                _uiStatus.ModifiedInDeviceChanged -= HandleModifiedInDtmOrDeviceChanged;
                _uiStatus.ParametersSummaryStateChanged -= HandleParametersSummaryStateChanged;
                _uiStatus.OnlineStateChanged -= HandleOnlineStateChanged;
                _uiStatus.ServiceModeActiveChanged -= HandleServiceModeActiveChanged;
                _uiStatus.DeviceStatusChanged -= HandleUiStatusDeviceStatusChanged;
                if (_communicationIconTimer.Enabled)
                {
                    _communicationIconTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Converts a GDI+ bitmap from the localize service into a WPF BitmapImage with the
        /// ToWpfBitmap extension. Every icon in this control passes through here.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage GetImageSource(Image image)
        {
            return image.ToWpfBitmap();
        }

        /// <summary>
        /// Marshals itself to the UI thread. It then narrows the connection block to 16 units only
        /// when it has neither an image nor text; when content is present the width is left as it
        /// is.
        /// </summary>
        private void UpdateAutoSizeConnectionState()
        {
            if (!this._marshal.CheckAccess())
            {
                this._marshal.AsyncToUiThread(this.UpdateAutoSizeConnectionState);
                return;
            }

            bool hasContent = ConnectionStateImage.Source != null || !string.IsNullOrEmpty(ConnectionStateText.Text);
            if (!hasContent)
            {
                ConnectionState.Width = 16d;
            }
        }

        /// <summary>
        /// Works like the connection variant for the data source block. After the default branch of
        /// UpdateDataSource clears both image and text, this pins the width to 16.
        /// </summary>
        private void UpdateAutoSizeDataSource()
        {
            if (!this._marshal.CheckAccess())
            {
                this._marshal.AsyncToUiThread(this.UpdateAutoSizeDataSource);
                return;
            }

            bool hasContent = DataSourceImage.Source != null || !string.IsNullOrEmpty(DataSourceText.Text);
            if (!hasContent)
            {
                DataSource.Width = 16d;
            }
        }

        #region Connection state

        /// <summary>
        /// Runs on the UI thread through the WinForms timer. Each tick advances the counter and
        /// shows the frame chosen by its parity.
        /// </summary>
        private void HandleCommunicationIconTimerTick(object sender, EventArgs e)
        {
            _commInProgressTickCount++;
            this.CommunicationInProgress.Source = this._imageList[_commInProgressTickCount%2];
        }

        /// <summary>
        /// Ignores both arguments and rereads the facade, so the display always reflects the
        /// current property value rather than the event payload.
        /// </summary>
        private void HandleCommunicationInProgressChanged(Guid dtmSystemTag, bool isCommunicating)
        {
            this.UpdateCommunicationInProgress();
        }

        private void UpdateCommunicationInProgress()
        {
            if (this._uiStatus == null)
            {
                return;
            }

            // A facade event raised on another thread lands here. The method re-queues itself on
            // the UI thread and returns, and the queued call repeats the null check, so a Dispose
            // in between makes it a no-op.
            if (!this._marshal.CheckAccess())
            {
                this._marshal.AsyncToUiThread(this.UpdateCommunicationInProgress);
                return;
            }

            // Only update UI, no error information need!
            bool succeed;
            bool inProgress = SafeGet(() => this._uiStatus.CommunicationInProgress, out succeed);
            // On a failed read, the icon visibility and timer state stay as they were.
            if (!succeed)
            {
                return;
            }

            if (inProgress)
            {
                // Restarts the blink from the normal frame each time communication begins, so the
                // first tick switches to the rotated frame.
                _commInProgressTickCount = 0;
                this.CommunicationInProgress.Source = this._imageList[0];
                CommunicationInProgress.Visibility = Visibility.Visible;
                _communicationIconTimer.Start();
                return;
            }

            // Stops the timer before hiding the icon, so no tick changes the frame of a collapsed
            // image.
            _communicationIconTimer.Stop();
            CommunicationInProgress.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Maps each DataSource value to an image key and a label key. The three locked variants
        /// share the "Locked" image but use different labels. An unmapped value clears both, which
        /// later shrinks the block to 16 units.
        /// </summary>
        private void UpdateDataSource()
        {
            if (this._uiStatus == null)
            {
                return;
            }

            if (!this._marshal.CheckAccess())
            {
                this._marshal.AsyncToUiThread(this.UpdateDataSource);
                return;
            }

            // Only update UI, no error information need!
            bool succeed;
            // On a failed read the method returns before the switch, leaving image, text and
            // tooltips unchanged.
            DataSource dataSource = SafeGet(() => this._uiStatus.DataSource, out succeed);
            if (!succeed)
            {
                return;
            }

            switch (dataSource)
            {
                case Fdt.Dtm.Ui.DataSource.ActualDataSet:
                    DataSourceImage.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "DataSet"));
                    DataSourceText.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.StatusAreaLabels, "DataSet");
                    break;

                case Fdt.Dtm.Ui.DataSource.LockedDataSet:
                    DataSourceImage.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "Locked"));
                    DataSourceText.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.StatusAreaLabels, "DataSetLocked");
                    break;

                case Fdt.Dtm.Ui.DataSource.Device:
                    DataSourceImage.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "Device"));
                    DataSourceText.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.StatusAreaLabels, "Device");
                    break;

                case Fdt.Dtm.Ui.DataSource.LockedDevice:
                    DataSourceImage.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "Locked"));
                    DataSourceText.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.StatusAreaLabels, "DeviceLocked");
                    break;

                case Fdt.Dtm.Ui.DataSource.ActualDataSetAndDevice:
                    DataSourceImage.Source = this.GetImageSource(
                        _localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "DeviceDataSet"));
                    DataSourceText.Text = this._localizeService.GetLocalizedStringByKey(
                        ResourceCategory.StatusAreaLabels,
                        "DeviceAndDataSet");
                    break;

                case Fdt.Dtm.Ui.DataSource.LockedDataSetAndDevice:
                    DataSourceImage.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "Locked"));
                    DataSourceText.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.StatusAreaLabels, "DeviceAndDataSetLocked");
                    break;

                default:
                    DataSourceImage.Source = null;
                    DataSourceText.Text = string.Empty;
                    break;
            }

            // Copies the label into both tooltips, so in the default case both tooltips become
            // empty strings.
            DataSourceText.ToolTip = DataSourceText.Text;
            DataSourceImage.ToolTip = DataSourceText.Text;

            // Runs after the text is final, because the auto-size check reads DataSourceText.Text.
            this.UpdateAutoSizeDataSource();
        }

        private void HandleDataSourceChanged(DataSource newDataSource)
        {
            this.UpdateDataSource();
        }

        /// <summary>
        /// Acts only when both facade reads succeed. A null device modification clears the icon.
        /// Only ModificationInDtm.Equal together with ModificationInDevice.NotModified shows the
        /// "equal" icon; any other pair, such as Equal with a device change, shows the "unequal"
        /// icon.
        /// </summary>
        private void UpdateInstanceDataSetState()
        {
            if (this._uiStatus == null)
            {
                return;
            }

            if (!this._marshal.CheckAccess())
            {
                this._marshal.AsyncToUiThread(this.UpdateInstanceDataSetState);
                return;
            }

            // Only update UI, no error information need!
            bool succeed;
            bool deviceSucceed;
            ModificationInDtm modifiedInDtm = SafeGet(() => this._uiStatus.ModifiedInDtm, out succeed);
            ModificationInDevice? modifiedInDevice = SafeGet(() => this._uiStatus.ModifiedInDevice, out deviceSucceed);

            // Both reads have already run, so the non-short-circuit & gives the same result as &&
            // here.
            if (deviceSucceed & succeed)
            {
                if (modifiedInDevice == null)
                {
                    this.InstanceDataSetState.Source = null;
                    this.InstanceDataSetState.ToolTip = string.Empty;
                }
                else if (modifiedInDtm == ModificationInDtm.Equal && modifiedInDevice == ModificationInDevice.NotModified)
                {
                    InstanceDataSetState.Source = this.GetImageSource(
                        _localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "DataSetEqualDevice"));
                    InstanceDataSetState.ToolTip = this._localizeService.GetLocalizedStringByKey(
                        ResourceCategory.StatusAreaLabels,
                        "TooltipDataSetEqualDevice");
                }
                else
                {
                    InstanceDataSetState.Source = this.GetImageSource(
                        _localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "DataSetUnequalDevice"));
                    InstanceDataSetState.ToolTip = this._localizeService.GetLocalizedStringByKey(
                        ResourceCategory.StatusAreaLabels,
                        "TooltipDataSetUnequalDevice");
                }
            }
        }

        /// <summary>
        /// Serves both modification events. The bool argument is ignored and both properties are
        /// reread.
        /// </summary>
        private void HandleModifiedInDtmOrDeviceChanged(Guid dtmSystemTag, bool modifiedInDtm)
        {
            this.UpdateInstanceDataSetState();
        }

        /// <summary>
        /// Starts a fresh asynchronous read rather than using the DeviceStatus passed with the
        /// event.
        /// </summary>
        private void HandleUiStatusDeviceStatusChanged(Guid dtmSystemTag, DeviceStatus newDeviceStatus)
        {
            this.UpdateDiagnosisState();
        }

        /// <summary>
        /// Runs on the UI thread. It clears the diagnosis icon when the DTM is not connected with
        /// communication allowed. Otherwise it shows the "unknown" icon and starts one asynchronous
        /// device-status read, whose result is applied by UpdateDiagnosisStateUi. A call made while
        /// a read is pending does nothing.
        /// </summary>
        private void UpdateDiagnosisState()
        {
            if (this._uiStatus == null)
            {
                return;
            }

            if (!this._marshal.CheckAccess())
            {
                this._marshal.AsyncToUiThread(this.UpdateDiagnosisState);
                return;
            }

            // Reads no device status unless communication is allowed and the online state is
            // Connected; the icon and tooltip are simply cleared.
            if (!IsAbleToGetDiagnosisState)
            {
                this.ResetDiagnosisState();
                return;
            }

            try
            {
                if (!_readingDeviceStatus)
                {
                    _readingDeviceStatus = true;

                    try
                    {
                        // Queues the "unknown" icon before the read starts, so a stale flag is not
                        // shown while the result is pending.
                        SetUnKnownDiagnosisState();
                        // Passes UpdateDiagnosisStateUi as the completion callback, a progress
                        // callback that does nothing, and a null state object.
                        this._uiStatus.BeginReadDeviceStatus(
                            (ProgressInfo info, object state) => {/*not used*/ },
                              UpdateDiagnosisStateUi,
                              null);
                    }
                    catch
                    {
                        // Clears the flag when Begin throws synchronously, so a later call can
                        // start a read again.
                        this._readingDeviceStatus = false;
                        throw; // Rethrow to reach the function that call UpdateDiagnosisState()
                    }
                }
            }
            catch (NotSupportedException)
            {
                // Clears the diagnosis icon when the facade reports that device-status reading is
                // not supported. Any other exception from Begin propagates to the caller.
                this.ResetDiagnosisState();
            }
        }

        /// <summary>
        /// Writes the image directly without marshaling. Its callers already run on the UI thread,
        /// unlike SetDiagnosisState, which posts.
        /// </summary>
        private void ResetDiagnosisState()
        {
            this.DiagnosisState.Source = null;
            this.DiagnosisState.ToolTip = string.Empty;
        }

        /// <summary>
        /// Is the completion callback and may run off the UI thread, so it changes the display only
        /// through SetDiagnosisState. Exceptions from EndReadDeviceStatus of the eight listed Fdt
        /// types become the "unknown" icon. Any other exception escapes after the finally block has
        /// cleared the read flag.
        /// </summary>
        private void UpdateDiagnosisStateUi(IAsyncResult asyncResult)
        {
            try
            {
                // Copies the field once, so a Dispose that nulls _uiStatus after the check cannot
                // cause a null dereference on the End call.
                IUiStatusFacade uiStatus = this._uiStatus;
                if (uiStatus == null)
                {
                    return;
                }

                // Completes the read started in UpdateDiagnosisState. Failures of the asynchronous
                // operation surface here as the exceptions caught below.
                DeviceStatus deviceStatus = uiStatus.EndReadDeviceStatus(asyncResult);

                if (deviceStatus == null)
                {
                    this.SetUnKnownDiagnosisState();
                    return;
                }

                // Maps each handled StatusFlag to an image key and a tooltip key. NoProblem shows
                // the "diagnosisactive" icon. A flag not listed here leaves the "unknown" icon
                // queued when the read began.
                switch (deviceStatus.StatusFlag)
                {
                    case StatusFlag.CheckFunction:
                        {
                            this.SetDiagnosisState("checkfunction", "DeviceDiagnosis_Checkfunction_Tooltip");
                            break;
                        }
                    case StatusFlag.Failure:
                        {
                            this.SetDiagnosisState("failure", "DeviceDiagnosis_Failure_Tooltip");
                            break;
                        }
                    case StatusFlag.MaintenanceRequired:
                        {
                            this.SetDiagnosisState("maintenancerequired", "DeviceDiagnosis_MaintenanceRequired_Tooltip");
                            break;
                        }
                    case StatusFlag.NoProblem:
                        {
                            this.SetDiagnosisState("diagnosisactive", "DeviceDiagnosis_Active_Tooltip");
                            break;
                        }
                    case StatusFlag.OutOfSpecification:
                        {
                            this.SetDiagnosisState("outofspecification", "DeviceDiagnosis_OutofSpecification_Tooltip");
                            break;
                        }
                }
            }
            catch (FdtInvalidStateException exception)
            {
                // Each of the eight Fdt exception types is handled the same way: it is logged at
                // warning level, not error level, and the "unknown" icon is shown instead of the
                // last known state.
                Trace.WriteLineIf(
                    LogHelper.ButtonlessUiSwitch.TraceWarning,
                    exception.ToString());
                this.SetUnKnownDiagnosisState();
            }
            catch (FdtOperationFailedException exception)
            {
                Trace.WriteLineIf(
                    LogHelper.ButtonlessUiSwitch.TraceWarning,
                    exception.ToString());
                this.SetUnKnownDiagnosisState();
            }
            catch (FdtDeviceTypeNotSupportedException exception)
            {
                Trace.WriteLineIf(
                    LogHelper.ButtonlessUiSwitch.TraceWarning,
                    exception.ToString());
                this.SetUnKnownDiagnosisState();
            }
            catch (FdtCommunicationErrorException exception)
            {
                Trace.WriteLineIf(
                    LogHelper.ButtonlessUiSwitch.TraceWarning,
                    exception.ToString());
                this.SetUnKnownDiagnosisState();
            }
            catch (FdtConnectRefusedException exception)
            {
                Trace.WriteLineIf(
                    LogHelper.ButtonlessUiSwitch.TraceWarning,
                    exception.ToString());
                this.SetUnKnownDiagnosisState();
            }
            catch (FdtInvalidUserPermissionsException exception)
            {
                Trace.WriteLineIf(
                    LogHelper.ButtonlessUiSwitch.TraceWarning,
                    exception.ToString());
                this.SetUnKnownDiagnosisState();
            }
            catch (FdtConnectionAbortedException exception)
            {
                Trace.WriteLineIf(
                    LogHelper.ButtonlessUiSwitch.TraceWarning,
                    exception.ToString());
                this.SetUnKnownDiagnosisState();
            }
            catch (FdtInvalidReferenceException exception)
            {
                Trace.WriteLineIf(
                    LogHelper.ButtonlessUiSwitch.TraceWarning,
                    exception.ToString());
                this.SetUnKnownDiagnosisState();
            }
            finally
            {
                // Clears the flag on every exit path, including the early return after Dispose, so
                // the next UpdateDiagnosisState can start a new read.
                this._readingDeviceStatus = false;
            }
        }

        /// <summary>
        /// Always posts to the UI thread, even when already there, so the change applies after the
        /// current call returns. The image and tooltip are both resolved by key inside the posted
        /// action.
        /// </summary>
        private void SetDiagnosisState(string imageSourceKey, string toolTipKey)
        {
            this._marshal.AsyncToUiThread(() =>
            {
                DiagnosisState.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, imageSourceKey));
                DiagnosisState.ToolTip = this._localizeService.GetLocalizedStringByKey(ResourceCategory.StatusAreaLabels, toolTipKey);
            });
        }

        /// <summary>
        /// Sets the single placeholder state used while a read is pending, when the status is null
        /// and when a handled read error occurs.
        /// </summary>
        private void SetUnKnownDiagnosisState()
        {
            this.SetDiagnosisState("diagnosisstatusnotknown", "DeviceDiagnosis_NoKnown_Tooltip");
        }

        #endregion

        #region DTM online

        /// <summary>
        /// Does not check succeed for IsCommunicationAllowed, so a failed read yields false and
        /// shows Disconnected. When communication is allowed but reading OnlineState fails, the
        /// previous display stays. Diagnosis is refreshed on every pass, because it depends on
        /// these same two properties.
        /// </summary>
        private void UpdateConnectionState()
        {
            if (this._uiStatus == null)
            {
                return;
            }

            if (!this._marshal.CheckAccess())
            {
                this._marshal.AsyncToUiThread(this.UpdateConnectionState);
                return;
            }

            // Only update UI, no error information need!
            bool succeed;
            bool isCommunicationAllowed = SafeGet(() => this._uiStatus.IsCommunicationAllowed, out succeed);

            if (!isCommunicationAllowed)
            {
                ConnectionStateImage.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "Disconnected"));
                ConnectionStateText.Text = this._localizeService.GetLocalizedStringByKey(ResourceCategory.StatusAreaLabels, "Disconnected");
                ConnectionState.ToolTip = this._localizeService.GetLocalizedStringByKey(ResourceCategory.StatusAreaLabels, "TooltipDisconnected");
            }
            else
            {
                OnlineState onlineState = SafeGet(() => this._uiStatus.OnlineState, out succeed);

                if (succeed)
                {
                    this.UpdateDtmStateOnUI(onlineState);
                }
            }

            // Reevaluates diagnosis on each connection change. For example, leaving Connected
            // clears the diagnosis icon, and reaching Connected starts a new device-status read.
            this.UpdateDiagnosisState();

            // Runs last, because the auto-size check reads the image and text set above.
            this.UpdateAutoSizeConnectionState();
        }

        /// <summary>
        /// Must be called on UI thread!! 
        /// </summary>
        /// <param name="onlineState">The current online state from DTM.</param>
        private void UpdateDtmStateOnUI(OnlineState onlineState)
        {
            // Connecting and ConnectedCheckingDevice share the "Connecting" image. Connecting
            // reuses its label key for the tooltip, while the other states use keys prefixed with
            // "Tooltip". Disturbed uses the "DisconnectedDisturbed" image, and any unlisted value
            // is shown like Disconnected.
            switch (onlineState)
            {
                case OnlineState.Disconnected:
                    this.ConnectionStateImage.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "Disconnected"));
                    this.ConnectionStateText.Text = this._localizeService.GetLocalizedStringByKey(
                                                                    ResourceCategory.StatusAreaLabels,
                                                                    "Disconnected");
                    this.ConnectionState.ToolTip = this._localizeService.GetLocalizedStringByKey(
                                                                    ResourceCategory.StatusAreaLabels,
                                                                    "TooltipDisconnected");
                    break;

                case OnlineState.StandBy:
                    this.ConnectionStateImage.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "StandBy"));
                    this.ConnectionStateText.Text = this._localizeService.GetLocalizedStringByKey(
                                                                    ResourceCategory.StatusAreaLabels,
                                                                    "StandBy");
                    this.ConnectionState.ToolTip = this._localizeService.GetLocalizedStringByKey(
                                                                    ResourceCategory.StatusAreaLabels,
                                                                    "TooltipStandBy");
                    break;

                case OnlineState.Connecting:
                    this.ConnectionStateImage.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "Connecting"));
                    this.ConnectionStateText.Text = this._localizeService.GetLocalizedStringByKey(
                                                                    ResourceCategory.StatusAreaLabels,
                                                                    "Connecting");
                    this.ConnectionState.ToolTip = this._localizeService.GetLocalizedStringByKey(
                                                                    ResourceCategory.StatusAreaLabels,
                                                                    "Connecting");
                    break;

                case OnlineState.ConnectedCheckingDevice:
                    this.ConnectionStateImage.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "Connecting"));
                    this.ConnectionStateText.Text = this._localizeService.GetLocalizedStringByKey(
                                                                    ResourceCategory.StatusAreaLabels,
                                                                    "ConnectedCheckingDevice");
                    this.ConnectionState.ToolTip = this._localizeService.GetLocalizedStringByKey(
                                                                    ResourceCategory.StatusAreaLabels,
                                                                    "TooltipConnectedCheckingDevice");
                    break;

                case OnlineState.Connected:
                    this.ConnectionStateImage.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "Connected"));
                    this.ConnectionStateText.Text = this._localizeService.GetLocalizedStringByKey(
                                                                    ResourceCategory.StatusAreaLabels,
                                                                    "Connected");
                    this.ConnectionState.ToolTip = this._localizeService.GetLocalizedStringByKey(
                                                                    ResourceCategory.StatusAreaLabels,
                                                                    "TooltipConnected");
                    break;

                case OnlineState.Disconnecting:
                    this.ConnectionStateImage.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "Disconnecting"));
                    this.ConnectionStateText.Text = this._localizeService.GetLocalizedStringByKey(
                                                                    ResourceCategory.StatusAreaLabels,
                                                                    "Disconnecting");
                    this.ConnectionState.ToolTip = this._localizeService.GetLocalizedStringByKey(
                                                                    ResourceCategory.StatusAreaLabels,
                                                                    "TooltipDisconnecting");
                    break;

                case OnlineState.Disturbed:
                    this.ConnectionStateImage.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "DisconnectedDisturbed"));
                    this.ConnectionStateText.Text = this._localizeService.GetLocalizedStringByKey(
                                                                    ResourceCategory.StatusAreaLabels,
                                                                    "Disturbed");
                    this.ConnectionState.ToolTip = this._localizeService.GetLocalizedStringByKey(
                                                                    ResourceCategory.StatusAreaLabels,
                                                                    "TooltipDisturbed");
                    break;

                default:
                    this.ConnectionStateImage.Source = this.GetImageSource(
                        this._localizeService.GetLocalizedImageByKey(
                            ResourceCategory.ImageResource,
                            "Disconnected"));
                    this.ConnectionStateText.Text = this._localizeService.GetLocalizedStringByKey(
                        ResourceCategory.StatusAreaLabels,
                        "Disconnected");
                    this.ConnectionState.ToolTip = this._localizeService.GetLocalizedStringByKey(
                        ResourceCategory.StatusAreaLabels,
                        "TooltipDisconnected");
                    break;
            }
        }

        /// <summary>
        /// Ignores the tag, the new state and the communication error, and rereads everything
        /// through UpdateConnectionState.
        /// </summary>
        private void HandleOnlineStateChanged(Guid dtmSystemTag, OnlineState onlineState, Fdt.Communication.CommunicationError error)
        {
            this.UpdateConnectionState();
        }

        #endregion

        #region Service mode

        /// <summary>
        /// Shows the DirectMode image while service mode is active and clears it otherwise. A
        /// failed read leaves the image as it was.
        /// </summary>
        private void UpdateServiceMode()
        {
            if (this._uiStatus == null)
            {
                return;
            }

            if (!this._marshal.CheckAccess())
            {
                this._marshal.AsyncToUiThread(this.UpdateServiceMode);
                return;
            }

            // Only update UI, no error information need!
            bool succeed;
            bool serviceModeIsActive = SafeGet(() => this._uiStatus.ServiceModeIsActive, out succeed);
            if (!succeed)
            {
                return;
            }

            this.DirectMode.Source = serviceModeIsActive ? this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "DirectMode")) : null;
        }

        /// <summary>
        /// Ignores both arguments, including the descriptor string, and rereads
        /// ServiceModeIsActive.
        /// </summary>
        private void HandleServiceModeActiveChanged(bool serviceModeIsActive, string descriptor)
        {
            this.UpdateServiceMode();
        }

        #endregion

        #region Parameter state

        /// <summary>
        /// Shows an image and tooltip for Insecure, Invalid and ValueIsChanged. ValueLimitReached
        /// and any other value clear only Source; ToolTip is not touched in those branches. A
        /// failed read leaves both unchanged.
        /// </summary>
        private void UpdateSummarizedParameterState()
        {
            if (this._uiStatus == null)
            {
                return;
            }

            if (!this._marshal.CheckAccess())
            {
                this._marshal.AsyncToUiThread(this.UpdateSummarizedParameterState);
                return;
            }

            // Only update UI, no error information need!
            bool succeed;
            ParametersSummaryState parameterSummaryState = SafeGet(() => this._uiStatus.ParameterSummaryState, out succeed);
            if (!succeed)
            {
                return;
            }

            switch (parameterSummaryState)
            {
                case ParametersSummaryState.Insecure:
                    this.ParameterState.Source = this.GetImageSource(
                        _localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "InsecureValue"));
                    this.ParameterState.ToolTip = this._localizeService.GetLocalizedStringByKey(
                        ResourceCategory.StatusAreaLabels,
                        "TooltipInsecureValue");
                    break;

                case ParametersSummaryState.Invalid:
                    this.ParameterState.Source = this.GetImageSource(_localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "InvalidValue"));
                    this.ParameterState.ToolTip = this._localizeService.GetLocalizedStringByKey(
                        ResourceCategory.StatusAreaLabels,
                        "TooltipInvalidValue");
                    break;

                case ParametersSummaryState.ValueIsChanged:
                    this.ParameterState.Source = this.GetImageSource(
                        _localizeService.GetLocalizedImageByKey(ResourceCategory.ImageResource, "ValueIsChangedByUser"));
                    this.ParameterState.ToolTip = this._localizeService.GetLocalizedStringByKey(
                        ResourceCategory.StatusAreaLabels,
                        "TooltipValueIsChangedByUser");
                    break;

                case ParametersSummaryState.ValueLimitReached:
                    /*Not used yet*/
                    this.ParameterState.Source = null;
                    break;

                default:
                    this.ParameterState.Source = null;
                    break;
            }
        }

        /// <summary>
        /// Ignores the new state passed in and rereads ParameterSummaryState from the facade.
        /// </summary>
        private void HandleParametersSummaryStateChanged(ParametersSummaryState newSummaryState)
        {
            this.UpdateSummarizedParameterState();
        }

        #endregion
    }
}
