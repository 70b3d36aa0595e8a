// Stand-in DTM pair (a communication DTM and a device DTM) for the frame's own code to run against; not a vendor's DTM.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using Fdt;
using Fdt.Communication;
using Fdt.Deployment;
using Fdt.Dtm;
using Fdt.Dtm.AccessControl;
using Fdt.Dtm.Channels;
using Fdt.Dtm.DataAccess;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Network;
using Fdt.Dtm.ProcessImage;
using Fdt.Dtm.Reporting;
using Fdt.Frame;

namespace StandInDtms
{
    /// <summary>
    /// What both stand-in DTMs share: the parameter set held in memory and kept in the frame's
    /// data set, the function list (a command function and a user interface function), the
    /// messaging the user interface uses, and the online state.
    /// </summary>
    public abstract class DtmBase : IDtm2, IDtmInformation, IFunction, ICommandFunction, IInstanceData, IDtmUiMessaging, IReporting
    {
        public const int ResetParametersFunctionId = 1;
        // The template wizard's communication page opens the communication DTM's user interface function 9.
        public const int ParametersUiFunctionId = 9;

        private const string ParameterKeyPrefix = "Parameter.";

        private readonly object _lock = new object();
        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();
        private IDataset _dataset;
        private OnlineState _onlineState = OnlineState.Disconnected;

        public event ActiveTypeChangedEventHandler ActiveTypeChanged;

        public event CommunicationInProgressChangedEventHandler CommunicationInProgressChanged;

        public event OnlineStateChangedEventHandler OnlineStateChanged;

        public event DeviceTypeCheckFinishedEventHandler DeviceTypeCheckFinished;

        public event FunctionsChangedEventHandler FunctionsChanged;

        public event TransactionStartedEventHandler TransactionStarted;

        public event TransactionCommittedEventHandler TransactionCommitted;

        public event TransactionClosedEventHandler TransactionClosed;

        public event DtmUiEventOccuredEventHandler DtmSpecificEventOccured;

        public abstract DtmInfo DtmInfo { get; }

        public abstract FdtList<DeviceTypeInfo> DeviceTypes { get; }

        /// <summary>
        /// The stand-in DTMs hold no device pictures.
        /// </summary>
        public byte[] GetFdtBitmap(string id)
        {
            return null;
        }

        public IDtmInformation DtmInformation
        {
            get { return this; }
        }

        public IDtmUiMessaging DtmUiMessaging
        {
            get { return this; }
        }

        public IHardwareInformation HardwareInformation
        {
            get { return null; }
        }

        public virtual IOnlineOperation OnlineOperations
        {
            get { return null; }
        }

        public IPorts Ports
        {
            get { return null; }
        }

        public IDtmMessaging DtmMessaging
        {
            get { return null; }
        }

        public IInstanceCustomConfiguration InstanceCustomConfiguration
        {
            get { return null; }
        }

        public IDeviceCustomConfiguration DeviceCustomConfiguration
        {
            get { return null; }
        }

        public virtual IChannels Channels
        {
            get { return null; }
        }

        public virtual IDeviceData DeviceData
        {
            get { return null; }
        }

        public IInstanceData InstanceData
        {
            get { return this; }
        }

        public IFunction Functions
        {
            get { return this; }
        }

        public ICommandFunction CommandFunction
        {
            get { return this; }
        }

        public virtual INetworkData NetworkData
        {
            get { return null; }
        }

        public IProcessData ProcessData
        {
            get { return null; }
        }

        public IProcessImage ProcessImage
        {
            get { return null; }
        }

        public virtual IChildDtmEvents ChildDtmEvents
        {
            get { return null; }
        }

        public Version FdtVersion
        {
            get { return new Version(2, 0); }
        }

        public Guid DtmSystemTag { get; private set; }

        public string DtmSystemGuiLabel { get; set; }

        public TypeInfo ActiveType { get; private set; }

        public TraceEventType TraceLevel { get; set; }

        public IComparison Comparison
        {
            get { return null; }
        }

        public INetworkInfoValidation NetworkInfoValidation
        {
            get { return null; }
        }

        public IReporting Reporting
        {
            get { return this; }
        }

        /// <summary>
        /// One report: the parameter set, linked to the parameter user interface function.
        /// </summary>
        public ReportInfo AvailableReports
        {
            get
            {
                var info = new ReportInfo();
                info.AvailableReports.Add(new ExecutableReport
                {
                    ReportId = ParametersUiFunctionId,
                    LinkedFunctionId = ParametersUiFunctionId,
                    ApplicationId = Fdt.ApplicationId.OfflineParameter,
                    Label = "Parameters"
                });
                return info;
            }
        }

        /// <summary>
        /// Writes the parameter set as an XHTML table into the folder.
        /// </summary>
        public string GetReport(int reportId, Uri location)
        {
            if (reportId != ParametersUiFunctionId)
            {
                throw new FdtOperationFailedException("Unknown report: " + reportId);
            }

            var builder = new StringBuilder();
            builder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>Parameters</title></head><body><table>");
            foreach (KeyValuePair<string, string> parameter in GetParameters().OrderBy(pair => pair.Key))
            {
                builder.Append("<tr><td>").Append(SecurityElement.Escape(parameter.Key)).Append("</td><td>")
                    .Append(SecurityElement.Escape(parameter.Value)).Append("</td></tr>");
            }

            builder.Append("</table></body></html>");
            const string fileName = "Parameters.html";
            File.WriteAllText(Path.Combine(location.LocalPath, fileName), builder.ToString());
            return fileName;
        }

        public string DtmRootPath { get; private set; }

        public OnlineState OnlineState
        {
            get { return _onlineState; }
        }

        public ModificationInDtm ModifiedInDtm { get; protected set; }

        public FunctionInfo FunctionInfo
        {
            get
            {
                var info = new FunctionInfo { DefaultFunctionId = ParametersUiFunctionId };
                info.FunctionItems.Add(new CommandFunction { FunctionId = ResetParametersFunctionId, Label = "Reset parameters", Descriptor = "Sets every parameter back to its default." });
                info.FunctionItems.Add(new UiFunction
                {
                    FunctionId = ParametersUiFunctionId,
                    ApplicationId = Fdt.ApplicationId.OfflineParameter,
                    Label = "Parameters",
                    Descriptor = "Shows the parameter set.",
                    UiClass = new DynamicClassReference
                    {
                        AssemblyInfo = new AssemblyInfo { Name = typeof(ParameterUi).Assembly.GetName().Name, Version = typeof(ParameterUi).Assembly.GetName().Version },
                        ClassName = typeof(ParameterUi).FullName
                    }
                });
                return info;
            }
        }

        public DtmMessageTypes UiMessageTypes
        {
            get { return default(DtmMessageTypes); }
        }

        /// <summary>
        /// The parameters with the values each new instance starts with.
        /// </summary>
        protected abstract IDictionary<string, string> DefaultParameters { get; }

        /// <summary>
        /// A copy of the parameter set.
        /// </summary>
        public IDictionary<string, string> GetParameters()
        {
            lock (_lock)
            {
                return new Dictionary<string, string>(_parameters);
            }
        }

        /// <summary>
        /// Sets one parameter and keeps it in the data set; unknown names are rejected.
        /// </summary>
        public void SetParameter(string name, string value)
        {
            lock (_lock)
            {
                if (!_parameters.ContainsKey(name))
                {
                    throw new FdtOperationFailedException("Unknown parameter: " + name);
                }

                _parameters[name] = value;
                if (_dataset != null)
                {
                    _dataset[ParameterKeyPrefix + name] = value;
                }

                ModifiedInDtm = ModificationInDtm.Yes;
            }
        }

        public void Init(string dtmRootPath, string dtmInitData, Guid systemTag, UserInfo userInfo, IFrame frame)
        {
            DtmRootPath = dtmRootPath;
            DtmSystemTag = systemTag;
        }

        public void InitData(Guid typeId, IDataset dataset)
        {
            SelectType(typeId);
            _dataset = dataset;
            lock (_lock)
            {
                _parameters.Clear();
                foreach (var parameter in DefaultParameters)
                {
                    _parameters[parameter.Key] = parameter.Value;
                    if (_dataset != null)
                    {
                        _dataset[ParameterKeyPrefix + parameter.Key] = parameter.Value;
                    }
                }
            }

            ModifiedInDtm = ModificationInDtm.Yes;
        }

        public void LoadData(Guid newDtmDeviceTypeId, IDataset dataset)
        {
            SelectType(newDtmDeviceTypeId);
            LoadParameters(dataset);
        }

        public void LoadData(IDataset dataset, bool isCloned, FdtList<ChangedTopologyNodes> newChildTopology)
        {
            if (ActiveType == null)
            {
                SelectType(DeviceTypes[0].Id);
            }

            LoadParameters(dataset);
        }

        public void Run()
        {
        }

        public IDtmRoleAccess GetDtmRoleAccess(Guid roleId)
        {
            return null;
        }

        public IAsyncResult BeginConfiguration(ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            return AsyncOperation<bool>.Start(operation => true, callback, asyncState);
        }

        public void EndConfiguration(IAsyncResult asyncResult)
        {
            AsyncOperation<bool>.End(asyncResult);
        }

        public IAsyncResult BeginRelease(bool deleteInstance, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            return AsyncOperation<bool>.Start(operation =>
            {
                DisableCommunication();
                if (deleteInstance)
                {
                    _dataset = null;
                }

                return true;
            }, callback, asyncState);
        }

        public void EndRelease(IAsyncResult asyncResult)
        {
            AsyncOperation<bool>.End(asyncResult);
        }

        public IAsyncResult BeginStopCommunication(ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            return AsyncOperation<bool>.Start(operation =>
            {
                DisableCommunication();
                return true;
            }, callback, asyncState);
        }

        public void EndStopCommunication(IAsyncResult asyncResult)
        {
            AsyncOperation<bool>.End(asyncResult);
        }

        public void EnableCommunication(ICommunicationChannelProxy parentCommunicationChannel, ConnectMode onlineConnectMode)
        {
            EnableCommunication2(parentCommunicationChannel, onlineConnectMode, default(DeviceTypeCheckMode));
        }

        public void EnableCommunication2(ICommunicationChannelProxy parentCommunicationChannel, ConnectMode onlineConnectMode, DeviceTypeCheckMode deviceTypeCheckMode)
        {
            if (_onlineState == OnlineState.Connected)
            {
                return;
            }

            SetOnlineState(OnlineState.Connecting, null);
            try
            {
                Connect(parentCommunicationChannel);
            }
            catch (Exception)
            {
                SetOnlineState(OnlineState.Disconnected, new CommunicationError());
                throw;
            }

            SetOnlineState(OnlineState.Connected, null);
        }

        public void DisableCommunication()
        {
            if (_onlineState == OnlineState.Disconnected)
            {
                return;
            }

            SetOnlineState(OnlineState.Disconnecting, null);
            Disconnect();
            SetOnlineState(OnlineState.Disconnected, null);
        }

        public IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            return AsyncOperation<FunctionResult>.Start(operation =>
            {
                if (functionId != ResetParametersFunctionId)
                {
                    throw new FdtOperationFailedException("No command function with id " + functionId);
                }

                foreach (var parameter in DefaultParameters)
                {
                    SetParameter(parameter.Key, parameter.Value);
                }

                return new FunctionResult();
            }, callback, asyncState);
        }

        public void CancelExecute(IAsyncResult asyncResult)
        {
            AsyncOperation<FunctionResult>.Cancel(asyncResult);
        }

        public FunctionResult EndExecute(IAsyncResult asyncResult)
        {
            return AsyncOperation<FunctionResult>.End(asyncResult);
        }

        /// <summary>
        /// Answers the user interface: a <see cref="ParameterRequest"/> with a value sets that
        /// parameter; every request is answered with the whole parameter set.
        /// </summary>
        public IAsyncResult BeginSendMessages(FdtList<DtmRequestMessage> requests, ProgressCallback<FdtList<DtmResponseMessage>> progress, AsyncCallback callback, object asyncState)
        {
            return AsyncOperation<FdtList<DtmResponseMessage>>.Start(operation =>
            {
                var responses = new FdtList<DtmResponseMessage>();
                bool changed = false;
                foreach (ParameterRequest request in requests.OfType<ParameterRequest>())
                {
                    if (request.Name != null)
                    {
                        SetParameter(request.Name, request.Value);
                        changed = true;
                    }

                    responses.Add(new ParameterResponse { Parameters = new Dictionary<string, string>(GetParameters()) });
                }

                if (changed && TransactionCommitted != null)
                {
                    TransactionCommitted(new FdtList<Fdt.Frame.Storage.DataSubsetInfo>());
                }

                return responses;
            }, callback, asyncState);
        }

        public void CancelSendMessages(IAsyncResult asyncResult)
        {
            AsyncOperation<FdtList<DtmResponseMessage>>.Cancel(asyncResult);
        }

        public FdtList<DtmResponseMessage> EndSendMessages(IAsyncResult asyncResult)
        {
            return AsyncOperation<FdtList<DtmResponseMessage>>.End(asyncResult);
        }

        /// <summary>
        /// Sets up the communication that going online needs.
        /// </summary>
        protected abstract void Connect(ICommunicationChannelProxy parentCommunicationChannel);

        /// <summary>
        /// Ends the communication that going online set up.
        /// </summary>
        protected abstract void Disconnect();

        protected void RaiseCommunicationInProgressChanged(bool isCommunicating)
        {
            var handler = CommunicationInProgressChanged;
            if (handler != null)
            {
                handler(DtmSystemTag, isCommunicating);
            }
        }

        private void SetOnlineState(OnlineState state, CommunicationError error)
        {
            _onlineState = state;
            var handler = OnlineStateChanged;
            if (handler != null)
            {
                handler(DtmSystemTag, state, error);
            }
        }

        private void SelectType(Guid typeId)
        {
            TypeInfo type = DeviceTypes.FirstOrDefault(deviceType => deviceType.Id == typeId);
            if (type == null)
            {
                throw new FdtDeviceTypeNotSupportedException("The DTM does not serve the device type " + typeId);
            }

            ActiveType = type;
            var handler = ActiveTypeChanged;
            if (handler != null)
            {
                handler(DtmSystemTag, type);
            }
        }

        private void LoadParameters(IDataset dataset)
        {
            _dataset = dataset;
            lock (_lock)
            {
                _parameters.Clear();
                foreach (var parameter in DefaultParameters)
                {
                    string stored = dataset != null ? dataset[ParameterKeyPrefix + parameter.Key] : null;
                    _parameters[parameter.Key] = stored ?? parameter.Value;
                }
            }

            // Whether the device holds the same values is known only after an upload or download.
            ModifiedInDtm = ModificationInDtm.Yes;
        }
    }
}
