/*
 * Gives the frame a handle on one running FDT 2 DTM. Fdt2DtmProxy forwards each request to the DTM
 * of its DtmListItem, starting it on demand through its private Dtm property, and reports results
 * both as its own events and to the project. Transfers and command functions put the item into a
 * temporary state and restore the previous one afterwards, and a hardware scan runs the channels
 * one by one on a thread-pool thread. DtmUi is the window callback of a user interface function
 * opened by OpenUi: it stays in the item's OpenUis list until its window asks to close, and it
 * raises status changes when the project reports a new state for its DTM. CommChannelProxy wraps
 * one channel of the DTM and drives its FDT scanning interface.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Fdt;
using Fdt.Communication;
using Fdt.Dtm;
using Fdt.Dtm.AccessControl;
using Fdt.Dtm.Channels;
using Fdt.Dtm.DataAccess;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Ui;
using Fdt.Frame;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Catalog;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Runtime.Project
{
    /// <summary>
    /// The frame's handle on a running FDT 2 DTM: every call goes to the DTM through its FDT
    /// interfaces.
    /// </summary>
    internal sealed class Fdt2DtmProxy : IFDT2DTMProxy, IDTMProxyEvents
    {
        private readonly DtmListItem m_item;
        /// <summary>
        /// Set while ExecuteFunction waits for a command, so that CancelOperation, called from
        /// another thread, can cancel it; null otherwise.
        /// </summary>
        private IAsyncResult m_runningCommand;
        /// <summary>
        /// Volatile because CancelScanHardware sets it on the caller's thread while the scan loop
        /// in ScanHardware reads it on a worker thread.
        /// </summary>
        private volatile bool m_hardwareScanCanceled;
        /// <summary>
        /// The channel whose scan the worker is waiting on; null between channels and when no scan
        /// runs.
        /// </summary>
        private ICommChannelProxy m_scanningChannel;

        public event DTMUploadFinishedEventHandler DTMUploadFinished;

        public event DTMDownloadFinishedEventHandler DTMDownloadFinished;

        public event DTMErrorEventHandler DTMError;

        public event DTMProgressEventHandler DTMProgress;

        public event DTMStateChangedEventHandler DTMStateChanged;

        public Fdt2DtmProxy (DtmListItem item)
        {
            this.m_item = item;
            // Every proxy listens to all state changes of the project; Dispose detaches it again.
            item.Project.DtmStateChanged += this.OnDtmStateChanged;
        }

        public string DTMID
        {
            get { return this.m_item.DTMID; }
        }

        public string TAG
        {
            get { return this.m_item.TAG; }
            set { this.m_item.TAG = value; }
        }

        public DTMStateEnum DTMState
        {
            get { return this.m_item.DTMState; }
        }

        public bool IsOnline
        {
            get { return this.m_item.IsOnline; }
        }

        public ITypeInfoProvider DTMDeviceTypeInfo
        {
            get { return this.m_item.DTMTypeInfo; }
        }

        public IDTMProxyEvents Events
        {
            get { return this; }
        }

        public IDtm2 FDTDTM
        {
            get { return this.m_item.Dtm; }
        }

        public FunctionInfo DTMFunctions
        {
            get
            {
                IFunction functions = this.Dtm.Functions;
                // A DTM without functions gives an empty FunctionInfo instead of null.
                return functions == null ? new FunctionInfo () : functions.FunctionInfo;
            }
        }

        /// <summary>
        /// A DTM with online operations transfers both ways.
        /// </summary>
        public SupportedTransfer SupportedOnlineTransfer
        {
            get
            {
                // Only the presence of online operations is checked, and any DTM that has them
                // reports both directions.
                if (this.Dtm.OnlineOperations == null)
                {
                    throw new DTMFunctionNotSupportedException (this.DTMID, "The DTM transfers no parameters.");
                }

                return SupportedTransfer.DownloadUpload;
            }
        }

        public IEnumerable<CommChannelInfo> CommChannelInfos
        {
            get
            {
                IChannels channels = this.Dtm.Channels;
                if (channels == null)
                {
                    return new CommChannelInfo [ 0 ];
                }

                // Each FDT channel info becomes a CommChannelInfo with the same id and label and
                // one BusProtocol per supported protocol. The list is built at once, so later
                // changes of the channels do not show in it.
                return channels.CommunicationChannelInfos
                    .Select (info => new CommChannelInfo (info.Id, info.Label, info.SupportedProtocols.Select (protocol => new BusProtocol (protocol)).ToArray ()))
                    .ToList ();
            }
        }

        public IEnumerable<ICommChannelProxy> CommChannels
        {
            get
            {
                IChannels channels = this.Dtm.Channels;
                // If the DTM has no channels, CommChannelInfos is empty and the lambda never
                // touches the null channels; otherwise each info is paired with the FDT channel of
                // the same id.
                return this.CommChannelInfos
                    .Select (info => (ICommChannelProxy)new CommChannelProxy (this.DTMID, info, channels.GetCommunicationChannel (info.Id)))
                    .ToList ();
            }
        }

        public void GoOnline (ConnectMode connectMode)
        {
            this.m_item.GoOnline (connectMode);
        }

        public void GoOffline (bool forced)
        {
            this.m_item.GoOffline (forced);
        }

        public void UploadParameters ()
        {
            // Read before Transfer, so a DTM without online operations throws before any state
            // changes or events.
            IOnlineOperation operations = this.OnlineOperations;
            // Transfer waits for the upload and turns a failure into false instead of an
            // exception. The finished event and the project notice therefore always follow, and
            // true tells the project it was an upload.
            bool success = this.Transfer (DTMStateEnum.Upload, progress => operations.EndUpload (operations.BeginUpload (progress, null, null)));
            DTMUploadFinishedEventHandler handler = this.DTMUploadFinished;
            if (handler != null)
            {
                handler (this, this.DTMID, success);
            }

            this.m_item.Project.OnDtmTransferFinished (this.DTMID, true, success);
        }

        public void DownloadParameters ()
        {
            IOnlineOperation operations = this.OnlineOperations;
            // Same sequence as UploadParameters; the project is told false, marking a download.
            bool success = this.Transfer (DTMStateEnum.Download, progress => operations.EndDownload (operations.BeginDownload (progress, null, null)));
            DTMDownloadFinishedEventHandler handler = this.DTMDownloadFinished;
            if (handler != null)
            {
                handler (this, this.DTMID, success);
            }

            this.m_item.Project.OnDtmTransferFinished (this.DTMID, false, success);
        }

        /// <summary>
        /// Runs a command function of the DTM and waits for its result, or opens a user interface
        /// function in a window of the frame (an open one is brought to the front).
        /// </summary>
        public FunctionResult ExecuteFunction (FunctionItem functionItem)
        {
            // User interface functions are told apart from commands by type; a UiFunction without
            // UiClass is handled like any other item below.
            var uiFunction = functionItem as UiFunction;
            if (uiFunction != null && uiFunction.UiClass != null)
            {
                // A function already open, matched by FunctionId, is not opened twice; its window
                // only gets the focus. Either way the result is an empty FunctionResult.
                DtmUi openUi = this.m_item.OpenUis.FirstOrDefault (ui => ui.FunctionId == uiFunction.FunctionId);
                if (openUi != null)
                {
                    openUi.Window.RequestFocus ();
                }
                else
                {
                    this.OpenUi (uiFunction);
                }

                return new FunctionResult ();
            }

            var command = functionItem as CommandFunction;
            ICommandFunction commandFunction = this.Dtm.CommandFunction;
            if (command == null || commandFunction == null)
            {
                throw new DTMFunctionNotSupportedException (this.DTMID, "'" + (functionItem == null ? null : functionItem.Label) + "' is no command function of the DTM.");
            }

            // The state before the command is saved so the finally block can restore it, whether
            // the command succeeds or fails.
            DTMStateEnum previousState = this.m_item.DTMState;
            this.m_item.SetState (DTMStateEnum.ServiceExecuting, null);
            try
            {
                // The async result is stored before EndExecute blocks, which is what gives
                // CancelOperation something to cancel; the empty argument list means commands run
                // without arguments.
                this.m_runningCommand = commandFunction.BeginExecute (command.FunctionId, new FdtList<FunctionArgument> (), this.OnProgress, null, null);
                return commandFunction.EndExecute (this.m_runningCommand);
            }
            catch (Exception exception)
            {
                // Error listeners hear of the failure before the caller gets the wrapping
                // DTMException.
                this.OnError (exception.Message);
                throw new DTMException (this.DTMID, exception.Message, exception);
            }
            finally
            {
                this.m_runningCommand = null;
                this.m_item.SetState (previousState, null);
            }
        }

        /// <summary>
        /// Runs the function the DTM names as its default one.
        /// </summary>
        public void ExecuteDefaultFunction ()
        {
            FunctionInfo functions = this.DTMFunctions;
            // Only executable functions are searched, by the id the DTM names as default; a
            // missing id and an id without a matching function both lead to the exception below.
            ExecutableFunction defaultFunction = functions.DefaultFunctionId.HasValue
                ? functions.FunctionItems.OfType<ExecutableFunction> ().FirstOrDefault (function => function.FunctionId == functions.DefaultFunctionId.Value)
                : null;
            if (defaultFunction == null)
            {
                throw new DTMFunctionNotSupportedException (this.DTMID, "The DTM names no default function.");
            }

            // Goes through ExecuteFunction, so a default user interface function opens a window
            // like any other.
            this.ExecuteFunction (defaultFunction);
        }

        /// <summary>
        /// Whether a user interface function of the DTM is open in a window of the frame.
        /// </summary>
        public bool IsGUIOpened
        {
            get { return this.m_item.OpenUis.Count > 0; }
        }

        public bool CancelOperation ()
        {
            // Read once into a local, so the check and the cancel use the same value even if
            // ExecuteFunction clears the field meanwhile.
            IAsyncResult running = this.m_runningCommand;
            if (running == null || this.Dtm.CommandFunction == null)
            {
                return false;
            }

            this.Dtm.CommandFunction.CancelExecute (running);
            return true;
        }

        /// <summary>
        /// Stops the running hardware scan: the channel being scanned stops, the others are not started.
        /// </summary>
        public bool CancelScanHardware ()
        {
            ICommChannelProxy channel = this.m_scanningChannel;
            if (channel == null)
            {
                return false;
            }

            // The flag is set before cancelling, so the worker, woken by the canceled channel's
            // result, does not start the next channel.
            this.m_hardwareScanCanceled = true;
            channel.CancelScan ();
            return true;
        }

        /// <summary>
        /// Asks the DTM, the children's parent, for their addresses: each channel that holds one
        /// of them gets its children with their addresses for the channel's first protocol (the
        /// given children without one), and the addresses the DTM gives go to the children's
        /// network data. A DTM without child events leaves its children as they are.
        /// </summary>
        public void SetChildBusAddresses (string [ ] childDtmIds)
        {
            IChildDtmEvents childDtmEvents = this.Dtm.ChildDtmEvents;
            DtmTopologyNode parent = this.m_item.Project.TopologyImpl.Find (this.DTMID);
            // A DTM without child events, or one missing from the topology, leaves the children
            // untouched.
            if (childDtmEvents == null || parent == null)
            {
                return;
            }

            // Channels without protocols are skipped; for the others only the first protocol is
            // used.
            foreach (CommChannelInfo channel in this.CommChannelInfos.Where (info => info.SupportedProtocols.Length > 0))
            {
                Guid protocolId = channel.SupportedProtocols [ 0 ].ProtocolId;
                var children = new FdtList<Fdt.Dtm.Network.DeviceAddressInfo> ();
                foreach (DtmTopologyNode child in parent.GetChildrenInChannel (channel.Id).Cast<DtmTopologyNode> ())
                {
                    // Children named in childDtmIds are sent with a null address for the DTM to
                    // assign; the others keep their current address, and reading it starts their
                    // DTMs.
                    children.Add (new Fdt.Dtm.Network.DeviceAddressInfo (new Guid (child.NodeID)) { ProtocolId = protocolId, Address = childDtmIds.Contains (child.NodeID) ? null : child.Item.GetDeviceAddress (protocolId) });
                }

                // Ids are compared in Guid "D" form, so given ids written otherwise do not match;
                // a channel holding none of the given children is not asked.
                if (children.Any (child => childDtmIds.Contains (child.ChildSystemTag.ToString ("D"))))
                {
                    // The DTM's answer goes straight to the other overload, which writes the
                    // addresses into the children's network data.
                    this.SetChildBusAddresses (childDtmEvents.OnChildrenAdded (channel.Id, children), SetDeviceAddressMethod.bySetBusAddresses);
                }
            }
        }

        /// <summary>
        /// Hands each address to the child DTM's network data; a child without network data keeps
        /// the address it has.
        /// </summary>
        public void SetChildBusAddresses (FdtList<Fdt.Dtm.Network.DeviceAddressInfo> deviceAddressInfos, SetDeviceAddressMethod method)
        {
            foreach (Fdt.Dtm.Network.DeviceAddressInfo deviceAddressInfo in deviceAddressInfos)
            {
                // Entries for DTMs that are not in the project are skipped; every other child is
                // started so it can receive its address.
                DtmListItem child = this.m_item.Project.DtmListImpl.Get (deviceAddressInfo.ChildSystemTag.ToString ("D"));
                if (child == null)
                {
                    continue;
                }

                child.EnsureRunning ();
                Fdt.Dtm.Network.INetworkData networkData = child.Dtm.NetworkData;
                if (networkData != null)
                {
                    // Each child gets an AddressInfo holding just this one address for the entry's
                    // protocol.
                    var addressInfo = new Fdt.Dtm.Network.AddressInfo { ProtocolId = deviceAddressInfo.ProtocolId };
                    addressInfo.DeviceAddresses.Add (deviceAddressInfo.Address);
                    networkData.SetAddressInfo (addressInfo);
                }
            }
        }

        /// <summary>
        /// The DTM's hardware scan: each of its channels is scanned with the channel's first
        /// protocol, one after the other on a worker thread; the callback receives all devices found
        /// (null when a channel's scan failed or the scan was canceled).
        /// </summary>
        public void ScanHardware (DTMScanResultHandler callback)
        {
            // Only channels with a protocol can be scanned; with none the call throws at once,
            // before any thread is queued.
            List<ICommChannelProxy> channels = this.CommChannels.Where (channel => channel.SupportedProtocols.Length > 0).ToList ();
            if (channels.Count == 0)
            {
                throw new DTMFunctionNotSupportedException (this.DTMID, "The DTM has no channel to scan.");
            }

            // Reset on each call, so a cancel of an earlier scan does not stop this one.
            this.m_hardwareScanCanceled = false;
            // Everything below runs on a thread-pool thread, and the callback is called there as
            // well, after the last channel or the first failure.
            System.Threading.ThreadPool.QueueUserWorkItem (state =>
            {
                var found = new List<DeviceScanInfo> ();
                bool failed = false;
                foreach (ICommChannelProxy channel in channels)
                {
                    // Checked before each channel: a cancel stops the loop, and the whole scan
                    // reports null.
                    if (this.m_hardwareScanCanceled)
                    {
                        failed = true;
                        break;
                    }

                    // A manual-reset event stays set, so a result delivered before WaitOne is
                    // reached is not lost and the wait returns at once.
                    using (var finished = new System.Threading.ManualResetEvent (false))
                    {
                        IScanResult channelResult = null;
                        this.m_scanningChannel = channel;
                        // Each channel is scanned fully with its first protocol; the finished
                        // callback hands its result to this thread through channelResult.
                        channel.Scan (new ScanRequestFdt1 (channel.SupportedProtocols [ 0 ].ProtocolId, ScanMode.Full), null, (sender, dtmId, result) =>
                        {
                            channelResult = result;
                            finished.Set ();
                        });
                        finished.WaitOne ();
                        this.m_scanningChannel = null;
                        // CommChannelProxy reports null when a channel's scan failed or was
                        // canceled; that ends the whole scan, and devices found on earlier
                        // channels are dropped.
                        if (channelResult == null)
                        {
                            failed = true;
                            break;
                        }

                        // Devices from all channels are gathered in channel order.
                        found.AddRange (channelResult.DeviceScanInfos);
                    }
                }

                callback (this, this.DTMID, failed ? null : new ScanResult (found.ToArray ()));
            });
        }

        /// <summary>
        /// Ends this handle; the DTM keeps running with the project.
        /// </summary>
        public void Dispose ()
        {
            // Only the project subscription made in the constructor is removed.
            this.m_item.Project.DtmStateChanged -= this.OnDtmStateChanged;
        }

        public Fdt.Dtm.Reporting.ReportInfo AvailableReports
        {
            get
            {
                IReporting reporting = this.Dtm.Reporting;
                // An empty ReportInfo stands for a DTM without reporting.
                return reporting == null ? new Fdt.Dtm.Reporting.ReportInfo () : reporting.AvailableReports;
            }
        }

        public string GetReport (int reportId, Uri saveLocation)
        {
            IReporting reporting = this.Dtm.Reporting;
            if (reporting == null)
            {
                throw new DTMFunctionNotSupportedException (this.DTMID, "The DTM writes no reports.");
            }

            return reporting.GetReport (reportId, saveLocation);
        }

        private IDtm2 Dtm
        {
            get
            {
                // Every access goes through EnsureRunning, so any proxy member that touches the
                // DTM starts it if it was released and throws if it cannot be started.
                this.m_item.EnsureRunning ();
                return this.m_item.Dtm;
            }
        }

        /// <summary>
        /// Starts the user interface class the function names (in the DTM's folder), initialised
        /// with the DTM's user interface messaging, and hands its control to the window the frame
        /// opens for it; a Windows Forms control goes to a window for Windows Forms controls.
        /// </summary>
        private void OpenUi (UiFunction uiFunction)
        {
            // DTMTypeInfo returns one of the item's Fdt2TypeInfoProvider fields, so the cast
            // always holds.
            var typeInfo = (Fdt2TypeInfoProvider)this.m_item.DTMTypeInfo;
            // The assembly file is named after the UI class's assembly name plus ".dll" and is
            // taken from the folder of the DTM's assembly.
            Type uiClass = DtmCatalog.LoadDtmClass (Path.Combine (Path.GetDirectoryName (typeInfo.DtmAssemblyPath), uiFunction.UiClass.AssemblyInfo.Name + ".dll"), uiFunction.UiClass.ClassName);
            var ui = (IDtmUiControlFunction)Activator.CreateInstance (uiClass);
            ui.DtmSystemGuiLabel = this.TAG;
            // Initialisation completes synchronously with the DTM's active type and UI messaging,
            // so the UI talks to the same DTM object the proxy uses; each opening gets a fresh
            // Guid.
            ui.EndInit (ui.BeginInit (typeInfo.DtmRootPath, uiFunction.FunctionId, typeInfo.DtmInitData, this.Dtm.ActiveType, this.Dtm.DtmUiMessaging, new UserInfo (), this.m_item.Project.FrameHost, null, Guid.NewGuid (), true, null, null, null));
            object control = ui.CreateControl ();
            var openUi = new DtmUi (this.m_item, uiFunction, ui);
            // The DtmUi built just before becomes the window's callback; the offline and online
            // flags follow from the function's application id.
            openUi.Window = this.m_item.Project.Environment.EnvironmentGui.OpenWindow (this.DTMID, uiFunction.Label, uiFunction.FunctionId.ToString (CultureInfo.InvariantCulture),
                uiFunction.ApplicationId == Fdt.ApplicationId.OfflineParameter, uiFunction.ApplicationId == Fdt.ApplicationId.OnlineParameter, false, true, openUi);
            var winFormsHost = openUi.Window as IEnvironmentDtmUiHostWinForms;
            // A Windows Forms control goes straight into a Windows Forms host; every other
            // combination is treated as a WPF host.
            if (winFormsHost != null && control is System.Windows.Forms.Control)
            {
                winFormsHost.AddWinFormsControl ((System.Windows.Forms.Control)control);
            }
            else
            {
                AddWpfControl ((IEnvironmentDtmUiHostWpf)openUi.Window, control);
            }

            // The UI is listed only after its control is placed, and ControlLoaded comes last,
            // once the control sits in its window.
            this.m_item.OpenUis.Add (openUi);
            ui.ControlLoaded ();
        }

        /// <summary>
        /// Hands the control to a window for WPF controls, a Windows Forms control in a WPF host.
        /// </summary>
        private static void AddWpfControl (IEnvironmentDtmUiHostWpf window, object control)
        {
            var winFormsControl = control as System.Windows.Forms.Control;
            // A Windows Forms control is wrapped in a WindowsFormsHost; anything else is cast to
            // UIElement.
            window.AddWPFControl (winFormsControl == null ? (System.Windows.UIElement)control : new System.Windows.Forms.Integration.WindowsFormsHost { Child = winFormsControl });
        }

        private IOnlineOperation OnlineOperations
        {
            get
            {
                // Shared by upload and download; throws the same not-supported error as
                // SupportedOnlineTransfer.
                IOnlineOperation operations = this.Dtm.OnlineOperations;
                if (operations == null)
                {
                    throw new DTMFunctionNotSupportedException (this.DTMID, "The DTM transfers no parameters.");
                }

                return operations;
            }
        }

        private bool Transfer (DTMStateEnum transferState, Action<ProgressCallback> transfer)
        {
            DTMStateEnum previousState = this.m_item.DTMState;
            // The project gets OnDtmOperation true before and false after, and the finally
            // restores the saved state, so a failed transfer also ends in the state it started
            // from.
            this.m_item.SetState (transferState, null);
            this.m_item.Project.OnDtmOperation (this.DTMID, true);
            try
            {
                transfer (this.OnProgress);
                return true;
            }
            catch (Exception exception)
            {
                this.OnError (exception.Message);
                return false;
            }
            finally
            {
                this.m_item.SetState (previousState, null);
                this.m_item.Project.OnDtmOperation (this.DTMID, false);
            }
        }

        private void OnProgress (ProgressInfo progressInfo, object state)
        {
            DTMProgressEventHandler handler = this.DTMProgress;
            if (handler != null && progressInfo != null)
            {
                // The last argument stays true while the percentage is below 100; 40 gives true,
                // and 100 gives false.
                handler (this, this.DTMID, progressInfo.PercentComplete, progressInfo.Message, progressInfo.PercentComplete < 100);
            }

            // The project is told even when progressInfo is null, although the proxy event is then
            // skipped.
            this.m_item.Project.OnDtmProgress (this.DTMID, progressInfo);
        }

        private void OnError (string message)
        {
            DTMErrorEventHandler handler = this.DTMError;
            if (handler != null)
            {
                handler (this, this.DTMID, message);
            }

            this.m_item.Project.OnDtmError (this.DTMID, message);
        }

        private void OnDtmStateChanged (object sender, string dtmId, DTMStateEnum dtmState, CommunicationError error)
        {
            DTMStateChangedEventHandler handler = this.DTMStateChanged;
            // The project reports changes of every DTM; only those of this proxy's DTM are passed
            // on.
            if (handler != null && dtmId == this.DTMID)
            {
                handler (this, dtmId, dtmState, error);
            }
        }
    }

    /// <summary>
    /// A user interface function of a DTM open in a window of the frame: the window's close
    /// request closes it. It gives the window the status of its DTM: the online state and the
    /// communication from the DTM's state, the data source from the function, the modified flags
    /// from the DTM's instance and device data, each change told when the DTM's state changes or
    /// the DTM commits a change of its user interface.
    /// </summary>
    internal sealed class DtmUi : IEnvironmentWindowCallbackFdt2, IUiStatusFacade
    {
        private readonly IDtmUiControlFunction m_ui;
        private readonly DtmListItem m_item;
        /// <summary>
        /// Captured once, so CloseRequest detaches from the same messaging object it attached to.
        /// </summary>
        private readonly IDtmUiMessaging m_messaging;
        /// <summary>
        /// With the three fields below, holds the last values told to listeners; OnStatusChanged
        /// compares the current values against them.
        /// </summary>
        private OnlineState m_onlineState;
        private bool m_communicationInProgress;
        private ModificationInDtm m_modifiedInDtm;
        private ModificationInDevice m_modifiedInDevice;

        public event CommunicationInProgressChangedEventHandler CommunicationInProgressChanged;

        public event DataSourceChangedEventHandler DataSourceChanged;

        public event ModifiedChangedEventHandler ModifiedInDtmChanged;

        public event ModifiedChangedEventHandler ModifiedInDeviceChanged;

        public event ParametersSummaryStateChangedEventHandler ParametersSummaryStateChanged;

        public event OnlineStateChangedEventHandler OnlineStateChanged;

        public event ServiceModeActiveChangedEventHandler ServiceModeActiveChanged;

        public event DeviceStatusChangedEventHandler DeviceStatusChanged;

        public DtmUi (DtmListItem item, UiFunction function, IDtmUiControlFunction ui)
        {
            this.FunctionId = function.FunctionId;
            // Online parameter functions show device data; every other function shows the data
            // set.
            this.DataSource = function.ApplicationId == Fdt.ApplicationId.OnlineParameter ? DataSource.Device : DataSource.ActualDataSet;
            this.m_ui = ui;
            this.m_item = item;
            // Requires a running DTM, which OpenUi ensures by reaching the DTM through the proxy
            // first.
            this.m_messaging = item.Dtm.DtmUiMessaging;
            // Called before anyone can subscribe, so it only seeds the stored values and raises
            // nothing; later calls report only real changes.
            this.OnStatusChanged (null);
            item.Project.DtmStateChanged += this.OnDtmStateChanged;
            this.m_messaging.TransactionCommitted += this.OnTransactionCommitted;
        }

        public int FunctionId { get; private set; }

        public IEnvironmentWindow Window { get; set; }

        public IUiStatusFacade UiStatus
        {
            get { return this; }
        }

        public bool IsCommunicationAllowed
        {
            // Relies on the enum order: states declared at or after Offline allow communication.
            get { return this.m_item.DTMState >= DTMStateEnum.Offline; }
        }

        public OnlineState OnlineState
        {
            get
            {
                // The transitional states map directly; all others come down to whether the item
                // counts as online.
                switch (this.m_item.DTMState)
                {
                    case DTMStateEnum.DTMGoingOnline:
                        return OnlineState.Connecting;
                    case DTMStateEnum.DTMGoingOffline:
                        return OnlineState.Disconnecting;
                    case DTMStateEnum.DTMCommProblemDetected:
                        return OnlineState.Disturbed;
                    default:
                        return this.m_item.IsOnline ? OnlineState.Connected : OnlineState.Disconnected;
                }
            }
        }

        public bool CommunicationInProgress
        {
            // True only while Transfer holds the item in Upload or Download.
            get { return this.m_item.DTMState == DTMStateEnum.Upload || this.m_item.DTMState == DTMStateEnum.Download; }
        }

        public DataSource DataSource { get; private set; }

        public ModificationInDtm ModifiedInDtm
        {
            // A DTM that is not running or has no instance data reports its data as Equal; the
            // device flag below likewise falls back to NotModified.
            get { return this.m_item.Dtm == null || this.m_item.Dtm.InstanceData == null ? ModificationInDtm.Equal : this.m_item.Dtm.InstanceData.ModifiedInDtm; }
        }

        public ModificationInDevice ModifiedInDevice
        {
            get { return this.m_item.Dtm == null || this.m_item.Dtm.DeviceData == null ? ModificationInDevice.NotModified : this.m_item.Dtm.DeviceData.ModifiedInDevice; }
        }

        public bool ServiceModeIsActive
        {
            get { return false; }
        }

        public ParametersSummaryState ParameterSummaryState
        {
            get { throw new NotSupportedException ("The DTM reports no summary of its parameters."); }
        }

        public IAsyncResult BeginReadDeviceStatus (ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            throw new NotSupportedException ("The DTM reports no device status.");
        }

        public DeviceStatus EndReadDeviceStatus (IAsyncResult asyncResult)
        {
            throw new NotSupportedException ("The DTM reports no device status.");
        }

        public bool CloseRequest (bool forced)
        {
            // The UI is closed synchronously before the window leaves the list and both
            // subscriptions are detached; the request is always granted, forced or not.
            this.m_ui.EndClose (this.m_ui.BeginClose (null, null, null));
            this.m_item.OpenUis.Remove (this);
            this.m_item.Project.DtmStateChanged -= this.OnDtmStateChanged;
            this.m_messaging.TransactionCommitted -= this.OnTransactionCommitted;
            return true;
        }

        private static bool Changed<T> (ref T stored, T current)
        {
            // Always stores the current value and tells whether it differed: with Disconnected
            // stored and Connected current, it returns true and leaves Connected stored.
            bool changed = !EqualityComparer<T>.Default.Equals (stored, current);
            stored = current;
            return changed;
        }

        /// <summary>
        /// Tells what changed of the online state, the communication and the modified flags since
        /// the last call.
        /// </summary>
        private void OnStatusChanged (CommunicationError error)
        {
            var dtmSystemTag = new Guid (this.m_item.DTMID);
            // Each handler is read into a local before use, and the stored value is updated even
            // when nobody listens, so a late subscriber hears only the next change.
            OnlineStateChangedEventHandler onlineStateChanged = this.OnlineStateChanged;
            if (Changed (ref this.m_onlineState, this.OnlineState) && onlineStateChanged != null)
            {
                onlineStateChanged (dtmSystemTag, this.m_onlineState, error);
            }

            CommunicationInProgressChangedEventHandler communicationInProgressChanged = this.CommunicationInProgressChanged;
            if (Changed (ref this.m_communicationInProgress, this.CommunicationInProgress) && communicationInProgressChanged != null)
            {
                communicationInProgressChanged (dtmSystemTag, this.m_communicationInProgress);
            }

            ModifiedChangedEventHandler modifiedInDtmChanged = this.ModifiedInDtmChanged;
            if (Changed (ref this.m_modifiedInDtm, this.ModifiedInDtm) && modifiedInDtmChanged != null)
            {
                // Only ModificationInDtm.Yes counts as modified.
                modifiedInDtmChanged (dtmSystemTag, this.m_modifiedInDtm == ModificationInDtm.Yes);
            }

            ModifiedChangedEventHandler modifiedInDeviceChanged = this.ModifiedInDeviceChanged;
            if (Changed (ref this.m_modifiedInDevice, this.ModifiedInDevice) && modifiedInDeviceChanged != null)
            {
                // Any value other than NotModified counts as modified in the device.
                modifiedInDeviceChanged (dtmSystemTag, this.m_modifiedInDevice != ModificationInDevice.NotModified);
            }
        }

        private void OnDtmStateChanged (object sender, string dtmId, DTMStateEnum dtmState, CommunicationError error)
        {
            if (dtmId == this.m_item.DTMID)
            {
                this.OnStatusChanged (error);
            }
        }

        private void OnTransactionCommitted (FdtList<Fdt.Frame.Storage.DataSubsetInfo> subsetsChanged)
        {
            // A committed UI transaction can change the modified flags without any state change,
            // so the status is checked again.
            this.OnStatusChanged (null);
        }
    }

    /// <summary>
    /// A channel of a running communication or gateway DTM.
    /// </summary>
    internal sealed class CommChannelProxy : ICommChannelProxy
    {
        private readonly string m_dtmId;
        /// <summary>
        /// The scan running on this channel, kept for CancelScan; null when none is recorded.
        /// </summary>
        private IAsyncResult m_runningScan;

        public CommChannelProxy (string dtmId, CommChannelInfo info, ICommunicationChannelProxy fdtChannel)
        {
            this.m_dtmId = dtmId;
            this.Info = info;
            this.FdtChannel = fdtChannel;
        }

        public CommChannelInfo Info { get; private set; }

        public string ChannelID
        {
            get { return this.Info.Id; }
        }

        public string ChannelLabel
        {
            get { return this.Info.Label; }
        }

        public BusProtocol [ ] SupportedProtocols
        {
            get { return this.Info.SupportedProtocols; }
        }

        public ICommunicationChannelProxy FdtChannel { get; private set; }

        /// <summary>
        /// Scans through the channel's FDT scanning interface; the progress callback receives the
        /// devices found so far, the finished callback all of them (null when the scan failed or
        /// was canceled).
        /// </summary>
        public void Scan (ScanRequestFdt1 request, DTMScanResultHandler progressCallback, DTMScanResultHandler finishedCallback)
        {
            // Only channels that implement IScanning can scan; the others throw.
            var scanning = this.FdtChannel as IScanning;
            if (scanning == null)
            {
                throw new DTMFunctionNotSupportedException (this.m_dtmId, "The channel '" + this.ChannelID + "' does not scan.");
            }

            ProgressCallback<FdtList<DeviceScanInfo>> progress = null;
            if (progressCallback != null)
            {
                // A null partial result is passed on as an empty device list.
                progress = (progressInfo, partialResult, state) => progressCallback (this, this.m_dtmId, new ScanResult (partialResult == null ? new DeviceScanInfo [ 0 ] : partialResult.ToArray ()));
            }

            // Only the request's protocol id goes to the channel.
            IAsyncResult started = scanning.BeginScan (request.ProtocolId, progress, asyncResult =>
            {
                IScanResult result;
                try
                {
                    // Any exception from EndScan, a cancel included, turns the result into null.
                    result = new ScanResult (scanning.EndScan (asyncResult).ToArray ());
                }
                catch (Exception)
                {
                    result = null;
                }

                // Clears the field only while it still holds this scan, so a finishing scan never
                // clears a different one.
                System.Threading.Interlocked.CompareExchange (ref this.m_runningScan, null, asyncResult);
                if (finishedCallback != null)
                {
                    finishedCallback (this, this.m_dtmId, result);
                }
            }, null);
            if (!started.IsCompleted)
            {
                // Recorded only if the scan has not already completed and no other scan is
                // recorded; a scan that finished synchronously is never stored.
                System.Threading.Interlocked.CompareExchange (ref this.m_runningScan, started, null);
            }
        }

        public bool CancelScan ()
        {
            var scanning = this.FdtChannel as IScanning;
            IAsyncResult running = this.m_runningScan;
            // Without a scanning interface or a recorded scan there is nothing to cancel, and
            // false is returned.
            if (scanning == null || running == null)
            {
                return false;
            }

            scanning.CancelScan (running);
            return true;
        }
    }
}
