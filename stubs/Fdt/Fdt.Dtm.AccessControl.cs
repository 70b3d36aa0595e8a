// Stand-in for the FDT standard's DTM access interfaces (namespace Fdt.Dtm.AccessControl), written from the repo's callers.
using System;
using Fdt.Communication;
using Fdt.Dtm.Channels;
using Fdt.Dtm.DataAccess;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Network;
using Fdt.Dtm.ProcessImage;
using Fdt.Frame;

namespace Fdt.Dtm.AccessControl
{
    public delegate void ActiveTypeChangedEventHandler(Guid dtmSystemTag, TypeInfo newType);

    public delegate void OnlineStateChangedEventHandler(Guid dtmSystemTag, OnlineState onlineState, CommunicationError error);

    public delegate void DeviceTypeCheckFinishedEventHandler(Guid dtmSystemTag, DeviceTypeCheckResult checkResult);

    public enum DeviceTypeCheckMode
    {
    }

    [Serializable]
    public class DeviceTypeCheckResult : FdtDatatype<DeviceTypeCheckResult>
    {
    }

    [Serializable]
    public class ChangedTopologyNodes : FdtDatatype<ChangedTopologyNodes>
    {
    }

    /// <summary>
    /// Storage the frame gives a DTM instance for its data; values by key.
    /// </summary>
    public interface IDataset
    {
        string this[string key] { get; set; }
    }

    public interface IComparison
    {
    }

    public interface IDeviceCustomConfiguration
    {
    }

    public interface IInstanceCustomConfiguration
    {
    }

    public interface IDtmRoleAccess
    {
    }

    public interface IHardwareInformation
    {
    }

    /// <summary>
    /// Transfers of a DTM's parameter set between the DTM and its device.
    /// </summary>
    public interface IOnlineOperation
    {
        IAsyncResult BeginUpload(ProgressCallback progress, AsyncCallback callback, object asyncState);

        void EndUpload(IAsyncResult asyncResult);

        IAsyncResult BeginDownload(ProgressCallback progress, AsyncCallback callback, object asyncState);

        void EndDownload(IAsyncResult asyncResult);
    }

    public interface IPorts
    {
    }

    /// <summary>
    /// The reports a DTM writes about its device.
    /// </summary>
    public interface IReporting
    {
        Fdt.Dtm.Reporting.ReportInfo AvailableReports { get; }

        /// <summary>
        /// Writes the report into the folder and returns the name of the file written.
        /// </summary>
        string GetReport(int reportId, Uri location);
    }

    /// <summary>
    /// The FDT 2 DTM as the frame sees it.
    /// </summary>
    public interface IDtm2
    {
        event ActiveTypeChangedEventHandler ActiveTypeChanged;

        event CommunicationInProgressChangedEventHandler CommunicationInProgressChanged;

        event OnlineStateChangedEventHandler OnlineStateChanged;

        event DeviceTypeCheckFinishedEventHandler DeviceTypeCheckFinished;

        IDtmInformation DtmInformation { get; }

        IDtmUiMessaging DtmUiMessaging { get; }

        IHardwareInformation HardwareInformation { get; }

        IOnlineOperation OnlineOperations { get; }

        IPorts Ports { get; }

        IDtmMessaging DtmMessaging { get; }

        IInstanceCustomConfiguration InstanceCustomConfiguration { get; }

        IDeviceCustomConfiguration DeviceCustomConfiguration { get; }

        IChannels Channels { get; }

        IDeviceData DeviceData { get; }

        IInstanceData InstanceData { get; }

        IFunction Functions { get; }

        ICommandFunction CommandFunction { get; }

        INetworkData NetworkData { get; }

        IProcessData ProcessData { get; }

        IProcessImage ProcessImage { get; }

        IChildDtmEvents ChildDtmEvents { get; }

        Version FdtVersion { get; }

        Guid DtmSystemTag { get; }

        string DtmSystemGuiLabel { get; set; }

        TypeInfo ActiveType { get; }

        TraceEventType TraceLevel { get; set; }

        IComparison Comparison { get; }

        INetworkInfoValidation NetworkInfoValidation { get; }

        IReporting Reporting { get; }

        void Init(string dtmRootPath, string dtmInitData, Guid systemTag, UserInfo userInfo, IFrame frame);

        void LoadData(Guid newDtmDeviceTypeId, IDataset dataset);

        void LoadData(IDataset dataset, bool isCloned, FdtList<ChangedTopologyNodes> newChildTopology);

        void InitData(Guid typeId, IDataset dataset);

        void Run();

        IDtmRoleAccess GetDtmRoleAccess(Guid roleId);

        IAsyncResult BeginConfiguration(ProgressCallback progress, AsyncCallback callback, object asyncState);

        void EndConfiguration(IAsyncResult asyncResult);

        IAsyncResult BeginRelease(bool deleteInstance, ProgressCallback progress, AsyncCallback callback, object asyncState);

        void EndRelease(IAsyncResult asyncResult);

        IAsyncResult BeginStopCommunication(ProgressCallback progress, AsyncCallback callback, object asyncState);

        void EndStopCommunication(IAsyncResult asyncResult);

        void DisableCommunication();

        void EnableCommunication(ICommunicationChannelProxy parentCommunicationChannel, ConnectMode onlineConnectMode);

        void EnableCommunication2(ICommunicationChannelProxy parentCommunicationChannel, ConnectMode onlineConnectMode, DeviceTypeCheckMode deviceTypeCheckMode);
    }
}
