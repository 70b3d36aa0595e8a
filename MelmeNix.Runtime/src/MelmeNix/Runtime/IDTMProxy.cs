using System;
using System.Collections.Generic;
using Fdt;
using Fdt.Dtm;
using Fdt.Dtm.AccessControl;
using Fdt.Dtm.Functions;
using MelmeNix.Runtime.Xml;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// The frame's handle on a running DTM. Disposing it ends the handle; the DTM runs on.
    /// </summary>
    public interface IDTMProxy : IProxyBaseOnline, IDisposable
    {
        string DTMID { get; }

        string TAG { get; set; }

        DTMStateEnum DTMState { get; }

        bool IsOnline { get; }

        ITypeInfoProvider DTMDeviceTypeInfo { get; }

        IDTMProxyEvents Events { get; }

        /// <summary>
        /// The DTM's function list (command, user interface and document functions).
        /// </summary>
        FunctionInfo DTMFunctions { get; }

        IEnumerable<CommChannelInfo> CommChannelInfos { get; }

        IEnumerable<ICommChannelProxy> CommChannels { get; }

        void GoOnline (ConnectMode connectMode);

        void GoOffline (bool forced);

        void UploadParameters ();

        void DownloadParameters ();

        /// <summary>
        /// Runs a function of the list; a command function returns when it is done.
        /// </summary>
        FunctionResult ExecuteFunction (FunctionItem functionItem);

        /// <summary>
        /// Runs the function the DTM names as its default one.
        /// </summary>
        void ExecuteDefaultFunction ();

        /// <summary>
        /// Whether a user interface of the DTM is open.
        /// </summary>
        bool IsGUIOpened { get; }

        /// <summary>
        /// Asks the running operation to stop; true when there was one.
        /// </summary>
        bool CancelOperation ();

        void SetChildBusAddresses (string [ ] childDtmIds);

        /// <summary>
        /// The reports the DTM offers; an empty list when it offers none.
        /// </summary>
        Fdt.Dtm.Reporting.ReportInfo AvailableReports { get; }

        /// <summary>
        /// Has the DTM write a report into the folder; returns the name of the file written.
        /// </summary>
        string GetReport (int reportId, Uri saveLocation);

        /// <summary>
        /// Runs the DTM's hardware scan; the callback receives what it found.
        /// </summary>
        void ScanHardware (DTMScanResultHandler callback);
    }

    /// <summary>
    /// What a proxy does with the device online.
    /// </summary>
    public interface IProxyBaseOnline
    {
        SupportedTransfer SupportedOnlineTransfer { get; }

        /// <summary>
        /// Stops a running hardware scan; false when none runs.
        /// </summary>
        bool CancelScanHardware ();
    }

    public interface IDTMProxyEvents
    {
        event DTMUploadFinishedEventHandler DTMUploadFinished;

        event DTMDownloadFinishedEventHandler DTMDownloadFinished;

        event DTMErrorEventHandler DTMError;

        event DTMProgressEventHandler DTMProgress;

        event DTMStateChangedEventHandler DTMStateChanged;
    }

    /// <summary>
    /// Proxy of an FDT 1.2.x DTM.
    /// </summary>
    public interface IFDT12xDTMProxy : IDTMProxy
    {
        IDtmFunctionXml DtmFunctionXml { get; }

        /// <summary>
        /// Whether the function of the DTM's function document shows checked.
        /// </summary>
        bool GetFunctionStatusChecked (int functionId);

        void SetBusAddress (bool useUserInterface, Fdt1BusAddress busAddress);

        void SetChildBusAddresses (ChildBusAddress [ ] childBusAddresses, ChildBusAddress.ShowUserInterfaceEnum showUserInterface);
    }

    /// <summary>
    /// Proxy of an FDT 2 DTM, giving the DTM's own interface.
    /// </summary>
    public interface IFDT2DTMProxy : IDTMProxy
    {
        IDtm2 FDTDTM { get; }

        void SetChildBusAddresses (FdtList<Fdt.Dtm.Network.DeviceAddressInfo> deviceAddressInfos, Fdt.Communication.SetDeviceAddressMethod method);
    }

    /// <summary>
    /// Proxy of an FDT 3 DTM.
    /// </summary>
    public interface IFdt3DtmProxy : IDTMProxy
    {
        IDtm2 FDTDTM { get; }

        void SetChildBusAddresses (FdtList<Fdt.Dtm.Network.DeviceAddressInfo> deviceAddressInfos, Fdt.Communication.SetDeviceAddressMethod method);
    }

    /// <summary>
    /// A communication channel of a DTM.
    /// </summary>
    public class CommChannelInfo
    {
        public CommChannelInfo (string id, string label, BusProtocol [ ] supportedProtocols)
        {
            this.Id = id;
            this.Label = label;
            this.SupportedProtocols = supportedProtocols ?? new BusProtocol [ 0 ];
        }

        public string Id { get; private set; }

        public string Label { get; private set; }

        public BusProtocol [ ] SupportedProtocols { get; private set; }

        public override string ToString ()
        {
            return this.Label ?? this.Id;
        }
    }

    /// <summary>
    /// The frame's handle on a channel of a communication or gateway DTM.
    /// </summary>
    public interface ICommChannelProxy
    {
        CommChannelInfo Info { get; }

        string ChannelID { get; }

        string ChannelLabel { get; }

        BusProtocol [ ] SupportedProtocols { get; }

        Fdt.Frame.ICommunicationChannelProxy FdtChannel { get; }

        /// <summary>
        /// Scans the channel's bus with the request's protocol; the finished callback receives
        /// the devices found (null when the scan failed).
        /// </summary>
        void Scan (ScanRequestFdt1 request, DTMScanResultHandler progressCallback, DTMScanResultHandler finishedCallback);

        /// <summary>
        /// Stops the running scan; false when none runs.
        /// </summary>
        bool CancelScan ();
    }

    public interface IStaticFunctionProxyFdt3
    {
        IStaticFunctionEvents Events { get; }

        void Execute (int functionId, FdtList<FunctionArgument> inputArguments);
    }

    public delegate void StaticFunctionFinishedEventHandler (object sender, Guid staticFunctionTag, int functionId, AsyncOperationResult<FunctionResult> result);

    public delegate void StaticFunctionProgressEventHandler (object sender, Guid staticFunctionTag, ProgressInfo progressInfo);

    /// <summary>
    /// The end of an asynchronous operation: its result, or the error it ended with.
    /// </summary>
    public sealed class AsyncOperationResult<T>
    {
        public AsyncOperationResult (T result, Exception error)
        {
            this.Result = result;
            this.Error = error;
        }

        public T Result { get; private set; }

        public Exception Error { get; private set; }

        public bool Succeeded
        {
            get { return this.Error == null; }
        }
    }

    public interface IStaticFunctionEvents
    {
        event StaticFunctionFinishedEventHandler StaticFunctionFinished;

        event StaticFunctionProgressEventHandler StaticFunctionProgress;
    }
}
