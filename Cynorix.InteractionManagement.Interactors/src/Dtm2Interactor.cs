/*
 * Wraps a DTM object of type IDtm2 and offers the same interface, so callers use this class in
 * place of the wrapped object. Each property read or write, synchronous call, asynchronous
 * Begin/End pair and event goes through an interactor created fresh by InfrastructureService,
 * which gets this instance and a delegate that does the real access on WrappedObject. The only
 * state of its own is the root path captured by Init, which the two messaging getters reuse to
 * register message types with MessageTypeLoader. Begin methods return the async call interactor
 * itself as the IAsyncResult, and the matching End method expects that object back.
 */
using System;
using Fdt;
using Fdt.Dtm;
using Fdt.Communication;
using Fdt.Dtm.AccessControl;
using Fdt.Dtm.Channels;
using Fdt.Dtm.DataAccess;
using Fdt.Dtm.Functions;
using Fdt.Dtm.IO;
using Fdt.Dtm.Network;
using Fdt.Dtm.ProcessImage;
using Fdt.Frame;
using Fdt.Frame.Storage;
using Cynorix.InteractionManagement.Utilities;

namespace Cynorix.InteractionManagement.Interactors
{
	/// <summary>
	/// Implements IDtm2 itself so it can be handed out wherever the wrapped DTM would be, with
	/// every member forwarded to WrappedObject.
	/// </summary>
	internal class Dtm2Interactor : RootInteractor<IDtm2>, IDtm2
	{
		#region Private Data Fields

		/// <summary>
		/// Root path passed to Init; it is null until Init runs, so the messaging getters pass null
		/// to MessageTypeLoader if they are read earlier.
		/// </summary>
		private string _dtmRootPath;

		#endregion

		#region Public Events

		/// <summary>
		/// Raised by the Invoke handlers below once AddEventHandlers has attached them to the
		/// wrapped events of the same names; with no subscriber the delegate is null and is passed
		/// to the event interactor as such.
		/// </summary>
		public event ActiveTypeChangedEventHandler ActiveTypeChanged;

		public event CommunicationInProgressChangedEventHandler CommunicationInProgressChanged;

		public event OnlineStateChangedEventHandler OnlineStateChanged;

		public event DeviceTypeCheckFinishedEventHandler DeviceTypeCheckFinished;

		#endregion

		#region Public Properties

		public IDtmInformation DtmInformation
		{
			get
			{
				// A new property interactor is created on every read; the string names the
				// property, and the lambda delays the actual read of the wrapped object until the
				// interactor calls it.
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("DtmInformation", () => WrappedObject.DtmInformation);
			}
		}

		public IDtmUiMessaging DtmUiMessaging
		{
			get
			{
				var dtmUiMessaging = InfrastructureService.CreatePropertyInteractor(this).PropertyGet("DtmUiMessaging", () => WrappedObject.DtmUiMessaging);
				// Null means the wrapped DTM offers no UI messaging, and then nothing is loaded
				// and null is returned; otherwise the UI message types are loaded again on every
				// read of this property, using the path stored by Init.
				if (dtmUiMessaging != null)
				{
					MessageTypeLoader.LoadMessageTypes(
						dtmUiMessaging.UiMessageTypes, MessageTypeLoader.LoadingCategory.MessagingInterfaceProvider, _dtmRootPath);
				}
				return dtmUiMessaging;
			}
		}

		public IHardwareInformation HardwareInformation
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("HardwareInformation", () => WrappedObject.HardwareInformation);
			}
		}

		public IOnlineOperation OnlineOperations
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("OnlineOperations", () => WrappedObject.OnlineOperations);
			}
		}

		public IPorts Ports
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("Ports", () => WrappedObject.Ports);
			}
		}

		public IDtmMessaging DtmMessaging
		{
			get
			{
				var dtmMessaging = InfrastructureService.CreatePropertyInteractor(this).PropertyGet("DtmMessaging", () => WrappedObject.DtmMessaging);
				if (dtmMessaging != null)
				{
					// Same steps as DtmUiMessaging, but this getter registers PrivateMessageTypes,
					// under the same loading category.
					MessageTypeLoader.LoadMessageTypes(
						dtmMessaging.PrivateMessageTypes, MessageTypeLoader.LoadingCategory.MessagingInterfaceProvider, _dtmRootPath);
				}
				return dtmMessaging;
			}
		}

		public IInstanceCustomConfiguration InstanceCustomConfiguration
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("InstanceCustomConfiguration", () => WrappedObject.InstanceCustomConfiguration);
			}
		}

		public IDeviceCustomConfiguration DeviceCustomConfiguration
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("DeviceCustomConfiguration", () => WrappedObject.DeviceCustomConfiguration);
			}
		}

		public IChannels Channels
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("Channels", () => WrappedObject.Channels);
			}
		}

		public IDeviceData DeviceData
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("DeviceData", () => WrappedObject.DeviceData);
			}
		}

		public IInstanceData InstanceData
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("InstanceData", () => WrappedObject.InstanceData);
			}
		}

		public IFunction Functions
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("Functions", () => WrappedObject.Functions);
			}
		}

		public ICommandFunction CommandFunction
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("CommandFunction", () => WrappedObject.CommandFunction);
			}
		}

		public INetworkData NetworkData
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("NetworkData", () => WrappedObject.NetworkData);
			}
		}

		public IProcessData ProcessData
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("ProcessData", () => WrappedObject.ProcessData);
			}
		}

		public IProcessImage ProcessImage
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("ProcessImage", () => WrappedObject.ProcessImage);
			}
		}

		public IChildDtmEvents ChildDtmEvents
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("ChildDtmEvents", () => WrappedObject.ChildDtmEvents);
			}
		}

		public Version FdtVersion
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("FdtVersion", () => WrappedObject.FdtVersion);
			}
		}

		public Guid DtmSystemTag
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("DtmSystemTag", () => WrappedObject.DtmSystemTag);
			}
		}

		public string DtmSystemGuiLabel
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("DtmSystemGuiLabel", () => WrappedObject.DtmSystemGuiLabel);
			}
			set
			{
				// Writes go through PropertySet: the lambda assigns whatever the interactor passes
				// as newValue, and value is the one the caller supplied.
				InfrastructureService.CreatePropertyInteractor(this).PropertySet("DtmSystemGuiLabel", newValue => WrappedObject.DtmSystemGuiLabel = newValue, value);
			}
		}

		public Fdt.Dtm.TypeInfo ActiveType
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("ActiveType", () => WrappedObject.ActiveType);
			}
		}

		public TraceEventType TraceLevel
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("TraceLevel", () => WrappedObject.TraceLevel);
			}
			set
			{
				InfrastructureService.CreatePropertyInteractor(this).PropertySet("TraceLevel", newValue => WrappedObject.TraceLevel = newValue, value);
			}
		}

		public IComparison Comparison
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("Comparison", () => WrappedObject.Comparison);
			}
		}

		public INetworkInfoValidation NetworkInfoValidation
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("NetworkInfoValidation", () => WrappedObject.NetworkInfoValidation);
			}
		}

		public IReporting Reporting
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("Reporting", () => WrappedObject.Reporting);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Call this before reading DtmUiMessaging or DtmMessaging, because it supplies the path
		/// they load message types from.
		/// </summary>
		public void Init(string dtmRootPath, string dtmInitData, Guid systemTag, UserInfo userInfo, IFrame frame)
		{
			// The path is stored before the forwarded call, so it is kept even if the wrapped Init
			// throws.
			_dtmRootPath = dtmRootPath;
			InfrastructureService.CreateSynchronousCallInteractor(this).MethodCall(WrappedObject.Init, dtmRootPath, dtmInitData, systemTag, userInfo, frame);
		}

		public void LoadData(Guid newDtmDeviceTypeId, IDataset dataset)
		{
			// Overload that takes a device type id; the other LoadData further down takes a clone
			// flag and child topology, and the argument types select which wrapped overload the
			// method group binds to.
			InfrastructureService.CreateSynchronousCallInteractor(this).MethodCall(WrappedObject.LoadData, newDtmDeviceTypeId, dataset);
		}

		#endregion

		#region Public Methods with AsyncResult 

		/// <summary>
		/// The async call interactor is built with the progress, callback and state, and BeginXyzPa
		/// starts the wrapped BeginConfiguration with the same values; the caller gets the
		/// interactor back, not the wrapped result.
		/// </summary>
		public IAsyncResult BeginConfiguration(ProgressCallback progress, AsyncCallback callback, object asyncState)
		{
			var asyncCallInteractor = InfrastructureService.CreateAsyncCallInteractor(this, progress, callback, asyncState);
			asyncCallInteractor.BeginXyzPa(WrappedObject.BeginConfiguration, progress, callback, asyncState);
			// Pass this object to EndConfiguration, where CheckAsyncResult turns it back into the
			// interactor.
			return asyncCallInteractor;
		}

		public IAsyncResult BeginRelease(bool deleteInstance, ProgressCallback progress, AsyncCallback callback, object asyncState)
		{
			var asyncCallInteractor = InfrastructureService.CreateAsyncCallInteractor(this, progress, callback, asyncState);
			// deleteInstance comes before the progress, callback and state arguments, the same
			// order as in the wrapped BeginRelease.
			asyncCallInteractor.BeginXyzPa(WrappedObject.BeginRelease, deleteInstance, progress, callback, asyncState);
			return asyncCallInteractor;
		}

		public IAsyncResult BeginStopCommunication(ProgressCallback progress, AsyncCallback callback, object asyncState)
		{
			var asyncCallInteractor = InfrastructureService.CreateAsyncCallInteractor(this, progress, callback, asyncState);
			asyncCallInteractor.BeginXyzPa(WrappedObject.BeginStopCommunication, progress, callback, asyncState);
			return asyncCallInteractor;
		}

		#endregion

		#region Public Methods without AsyncResult 

		public void DisableCommunication()
		{
			InfrastructureService.CreateSynchronousCallInteractor(this).MethodCall(WrappedObject.DisableCommunication);
		}

		/// <summary>
		/// Same as EnableCommunication2 but without a device type check mode; each one forwards to
		/// its own wrapped method.
		/// </summary>
		public void EnableCommunication(ICommunicationChannelProxy parentCommunicationChannel, ConnectMode onlineConnectMode)
		{
			InfrastructureService.CreateSynchronousCallInteractor(this).MethodCall(WrappedObject.EnableCommunication, parentCommunicationChannel, onlineConnectMode);
		}

		#endregion

		#region Methods of the IDtm2 Interface

		public void EnableCommunication2(ICommunicationChannelProxy parentCommunicationChannel, ConnectMode onlineConnectMode, DeviceTypeCheckMode deviceTypeCheckMode)
		{
			InfrastructureService.CreateSynchronousCallInteractor(this).MethodCall(WrappedObject.EnableCommunication2, parentCommunicationChannel, onlineConnectMode, deviceTypeCheckMode);
		}

		#endregion

		#region Public Methods with IAsyncResult

		/// <summary>
		/// Ends a call started by BeginConfiguration: the result is checked and turned back into
		/// its interactor, the wrapped EndConfiguration runs through it, and the interactor is then
		/// disposed.
		/// </summary>
		public void EndConfiguration(IAsyncResult asyncResult)
		{
			var asyncCallInteractor = CheckAsyncResult(asyncResult);
			asyncCallInteractor.EndXyz(WrappedObject.EndConfiguration);
			asyncCallInteractor.Dispose();
		}

		public void EndRelease(IAsyncResult asyncResult)
		{
			var asyncCallInteractor = CheckAsyncResult(asyncResult);
			asyncCallInteractor.EndXyz(WrappedObject.EndRelease);
			asyncCallInteractor.Dispose();
		}

		public void EndStopCommunication(IAsyncResult asyncResult)
		{
			var asyncCallInteractor = CheckAsyncResult(asyncResult);
			asyncCallInteractor.EndXyz(WrappedObject.EndStopCommunication);
			asyncCallInteractor.Dispose();
		}

		#endregion

		#region Public Methods without IAsyncResult

		public void InitData(Guid typeId, IDataset dataset)
		{
			InfrastructureService.CreateSynchronousCallInteractor(this).MethodCall(WrappedObject.InitData, typeId, dataset);
		}

		public void LoadData(IDataset dataset, bool isCloned, FdtList<ChangedTopologyNodes> newChildTopology)
		{
			// Overload with the clone flag and the list of changed child topology nodes; these
			// argument types pick the matching wrapped LoadData overload.
			InfrastructureService.CreateSynchronousCallInteractor(this).MethodCall(WrappedObject.LoadData, dataset, isCloned, newChildTopology);
		}

		public void Run()
		{
			InfrastructureService.CreateSynchronousCallInteractor(this).MethodCall(WrappedObject.Run);
		}

		public IDtmRoleAccess GetDtmRoleAccess(Guid roleId)
		{
			// Returns whatever the wrapped object gives for roleId, passed back through the
			// synchronous call interactor.
			return InfrastructureService.CreateSynchronousCallInteractor(this).MethodCall(WrappedObject.GetDtmRoleAccess, roleId);
		}

		#endregion

		#region Auto-generated Event Handler

		/// <summary>
		/// Attaches the four forwarding handlers to the wrapped events; RemoveEventHandlers
		/// detaches exactly these four, so the two lists must be changed together whenever an event
		/// is added.
		/// </summary>
		protected override void AddEventHandlers()
		{      
			WrappedObject.ActiveTypeChanged += InvokeActiveTypeChanged;
			WrappedObject.CommunicationInProgressChanged += InvokeCommunicationInProgressChanged;
			WrappedObject.OnlineStateChanged += InvokeOnlineStateChanged;
			WrappedObject.DeviceTypeCheckFinished += InvokeDeviceTypeCheckFinished;
		}

		protected override void RemoveEventHandlers()
		{
			WrappedObject.ActiveTypeChanged -= InvokeActiveTypeChanged;
			WrappedObject.CommunicationInProgressChanged -= InvokeCommunicationInProgressChanged;
			WrappedObject.OnlineStateChanged -= InvokeOnlineStateChanged;
			WrappedObject.DeviceTypeCheckFinished -= InvokeDeviceTypeCheckFinished;
		}

		/// <summary>
		/// Each Invoke handler raises the wrapped event again under its own name through a new
		/// event interactor, passing the public event delegate and the original arguments
		/// unchanged.
		/// </summary>
		private void InvokeActiveTypeChanged(
			Guid dtmSystemTag, TypeInfo newType)
		{
			InfrastructureService.CreateEventInteractor(this).EventInvoke(
                "ActiveTypeChanged", ActiveTypeChanged, dtmSystemTag, newType);
		}
        
		private void InvokeCommunicationInProgressChanged(
			Guid dtmSystemTag, bool isCommunicating)
		{
			InfrastructureService.CreateEventInteractor(this).EventInvoke(
                "CommunicationInProgressChanged", CommunicationInProgressChanged, dtmSystemTag, isCommunicating);
		}

		private void InvokeOnlineStateChanged(
			Guid dtmSystemTag, OnlineState onlineState, CommunicationError error)
		{
			InfrastructureService.CreateEventInteractor(this).EventInvoke(
                "OnlineStateChanged", OnlineStateChanged, dtmSystemTag, onlineState, error);
		}

		private void InvokeDeviceTypeCheckFinished(
			Guid dtmSystemTag, DeviceTypeCheckResult checkResult)
		{
			InfrastructureService.CreateEventInteractor(this).EventInvoke(
                "DeviceTypeCheckFinished", DeviceTypeCheckFinished, dtmSystemTag, checkResult);
		}
        
		#endregion
	}
}
