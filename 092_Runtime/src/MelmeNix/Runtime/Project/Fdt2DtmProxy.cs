using System;
using System.Collections.Generic;
using System.Linq;
using Fdt;
using Fdt.Communication;
using Fdt.Dtm;
using Fdt.Dtm.AccessControl;
using Fdt.Dtm.Channels;
using Fdt.Dtm.Functions;
using Fdt.Frame;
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
        private IAsyncResult m_runningCommand;
        private volatile bool m_hardwareScanCanceled;
        private ICommChannelProxy m_scanningChannel;

        public event DTMUploadFinishedEventHandler DTMUploadFinished;

        public event DTMDownloadFinishedEventHandler DTMDownloadFinished;

        public event DTMErrorEventHandler DTMError;

        public event DTMProgressEventHandler DTMProgress;

        public event DTMStateChangedEventHandler DTMStateChanged;

        public Fdt2DtmProxy (DtmListItem item)
        {
            this.m_item = item;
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
            IOnlineOperation operations = this.OnlineOperations;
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
            bool success = this.Transfer (DTMStateEnum.Download, progress => operations.EndDownload (operations.BeginDownload (progress, null, null)));
            DTMDownloadFinishedEventHandler handler = this.DTMDownloadFinished;
            if (handler != null)
            {
                handler (this, this.DTMID, success);
            }

            this.m_item.Project.OnDtmTransferFinished (this.DTMID, false, success);
        }

        /// <summary>
        /// Runs a command function of the DTM and waits for its result.
        /// </summary>
        public FunctionResult ExecuteFunction (FunctionItem functionItem)
        {
            var command = functionItem as CommandFunction;
            ICommandFunction commandFunction = this.Dtm.CommandFunction;
            if (command == null || commandFunction == null)
            {
                throw new DTMFunctionNotSupportedException (this.DTMID, "'" + (functionItem == null ? null : functionItem.Label) + "' is no command function of the DTM.");
            }

            DTMStateEnum previousState = this.m_item.DTMState;
            this.m_item.SetState (DTMStateEnum.ServiceExecuting, null);
            try
            {
                this.m_runningCommand = commandFunction.BeginExecute (command.FunctionId, new FdtList<FunctionArgument> (), this.OnProgress, null, null);
                return commandFunction.EndExecute (this.m_runningCommand);
            }
            catch (Exception exception)
            {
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
            ExecutableFunction defaultFunction = functions.DefaultFunctionId.HasValue
                ? functions.FunctionItems.OfType<ExecutableFunction> ().FirstOrDefault (function => function.FunctionId == functions.DefaultFunctionId.Value)
                : null;
            if (defaultFunction == null)
            {
                throw new DTMFunctionNotSupportedException (this.DTMID, "The DTM names no default function.");
            }

            this.ExecuteFunction (defaultFunction);
        }

        /// <summary>
        /// The runtime opens no user interface of the DTM itself, so none is open through it.
        /// </summary>
        public bool IsGUIOpened
        {
            get { return false; }
        }

        public bool CancelOperation ()
        {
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
            if (childDtmEvents == null || parent == null)
            {
                return;
            }

            foreach (CommChannelInfo channel in this.CommChannelInfos.Where (info => info.SupportedProtocols.Length > 0))
            {
                Guid protocolId = channel.SupportedProtocols [ 0 ].ProtocolId;
                var children = new FdtList<Fdt.Dtm.Network.DeviceAddressInfo> ();
                foreach (DtmTopologyNode child in parent.GetChildrenInChannel (channel.Id).Cast<DtmTopologyNode> ())
                {
                    children.Add (new Fdt.Dtm.Network.DeviceAddressInfo (new Guid (child.NodeID)) { ProtocolId = protocolId, Address = childDtmIds.Contains (child.NodeID) ? null : child.Item.GetDeviceAddress (protocolId) });
                }

                if (children.Any (child => childDtmIds.Contains (child.ChildSystemTag.ToString ("D"))))
                {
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
                DtmListItem child = this.m_item.Project.DtmListImpl.Get (deviceAddressInfo.ChildSystemTag.ToString ("D"));
                if (child == null)
                {
                    continue;
                }

                child.EnsureRunning ();
                Fdt.Dtm.Network.INetworkData networkData = child.Dtm.NetworkData;
                if (networkData != null)
                {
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
            List<ICommChannelProxy> channels = this.CommChannels.Where (channel => channel.SupportedProtocols.Length > 0).ToList ();
            if (channels.Count == 0)
            {
                throw new DTMFunctionNotSupportedException (this.DTMID, "The DTM has no channel to scan.");
            }

            this.m_hardwareScanCanceled = false;
            System.Threading.ThreadPool.QueueUserWorkItem (state =>
            {
                var found = new List<DeviceScanInfo> ();
                bool failed = false;
                foreach (ICommChannelProxy channel in channels)
                {
                    if (this.m_hardwareScanCanceled)
                    {
                        failed = true;
                        break;
                    }

                    using (var finished = new System.Threading.ManualResetEvent (false))
                    {
                        IScanResult channelResult = null;
                        this.m_scanningChannel = channel;
                        channel.Scan (new ScanRequestFdt1 (channel.SupportedProtocols [ 0 ].ProtocolId, ScanMode.Full), null, (sender, dtmId, result) =>
                        {
                            channelResult = result;
                            finished.Set ();
                        });
                        finished.WaitOne ();
                        this.m_scanningChannel = null;
                        if (channelResult == null)
                        {
                            failed = true;
                            break;
                        }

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
            this.m_item.Project.DtmStateChanged -= this.OnDtmStateChanged;
        }

        public Fdt.Dtm.Reporting.ReportInfo AvailableReports
        {
            get
            {
                IReporting reporting = this.Dtm.Reporting;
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
                this.m_item.EnsureRunning ();
                return this.m_item.Dtm;
            }
        }

        private IOnlineOperation OnlineOperations
        {
            get
            {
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
                handler (this, this.DTMID, progressInfo.PercentComplete, progressInfo.Message, progressInfo.PercentComplete < 100);
            }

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
            if (handler != null && dtmId == this.DTMID)
            {
                handler (this, dtmId, dtmState, error);
            }
        }
    }

    /// <summary>
    /// A channel of a running communication or gateway DTM.
    /// </summary>
    internal sealed class CommChannelProxy : ICommChannelProxy
    {
        private readonly string m_dtmId;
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
            var scanning = this.FdtChannel as IScanning;
            if (scanning == null)
            {
                throw new DTMFunctionNotSupportedException (this.m_dtmId, "The channel '" + this.ChannelID + "' does not scan.");
            }

            ProgressCallback<FdtList<DeviceScanInfo>> progress = null;
            if (progressCallback != null)
            {
                progress = (progressInfo, partialResult, state) => progressCallback (this, this.m_dtmId, new ScanResult (partialResult == null ? new DeviceScanInfo [ 0 ] : partialResult.ToArray ()));
            }

            IAsyncResult started = scanning.BeginScan (request.ProtocolId, progress, asyncResult =>
            {
                IScanResult result;
                try
                {
                    result = new ScanResult (scanning.EndScan (asyncResult).ToArray ());
                }
                catch (Exception)
                {
                    result = null;
                }

                System.Threading.Interlocked.CompareExchange (ref this.m_runningScan, null, asyncResult);
                if (finishedCallback != null)
                {
                    finishedCallback (this, this.m_dtmId, result);
                }
            }, null);
            if (!started.IsCompleted)
            {
                System.Threading.Interlocked.CompareExchange (ref this.m_runningScan, started, null);
            }
        }

        public bool CancelScan ()
        {
            var scanning = this.FdtChannel as IScanning;
            IAsyncResult running = this.m_runningScan;
            if (scanning == null || running == null)
            {
                return false;
            }

            scanning.CancelScan (running);
            return true;
        }
    }
}
