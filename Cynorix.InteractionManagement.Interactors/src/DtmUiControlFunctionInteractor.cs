/*
 * Forwards a DTM user interface control function to its wrapped object: the label and trace level
 * properties, the BeginInit/EndInit and BeginClose/EndClose pairs, and the synchronous control
 * calls each go through interactors from InfrastructureService. Before BeginInit starts the
 * wrapped initialisation, the UI message types of the passed messaging object are registered with
 * MessageTypeLoader under the DtmUi category, using the root path given in the same call. Begin
 * methods return the async call interactor as the IAsyncResult, and the matching End method takes
 * it back to check it, complete the call and dispose it. No events are forwarded.
 */
using System;
using Fdt;
using Fdt.Dtm;
using Fdt.Frame;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Ui;
using Cynorix.InteractionManagement.Utilities;

namespace Cynorix.InteractionManagement.Interactors
{
	internal class DtmUiControlFunctionInteractor : RootInteractor<IDtmUiControlFunction>, IDtmUiControlFunction
	{
		#region Public Properties

		public string DtmSystemGuiLabel
		{
			get
			{
				return InfrastructureService.CreatePropertyInteractor(this).PropertyGet("DtmSystemGuiLabel", () => WrappedObject.DtmSystemGuiLabel);
			}
			set
			{
				InfrastructureService.CreatePropertyInteractor(this).PropertySet("DtmSystemGuiLabel", newValue => WrappedObject.DtmSystemGuiLabel = newValue, value);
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

		#endregion

		#region Public Methods with AsyncResult

		public IAsyncResult BeginInit(
			string dtmRootPath, int functionId, string initData, TypeInfo dtmTypeInfo, 
			IDtmUiMessaging dtmUiMessaging, UserInfo userInfo, IFrame frame,
			CloseMeRequestHandler closeMeRequestCallback, Guid invokeId, bool showIdentificationArea,
			ProgressCallback progress, AsyncCallback callback, object asyncState)
		{
			// With null messaging, loading is skipped but initialisation still starts; since
			// loading comes first, the types are registered even if starting the async call fails.
			if (dtmUiMessaging != null)
			{
				MessageTypeLoader.LoadMessageTypes(
					dtmUiMessaging.UiMessageTypes,
					MessageTypeLoader.LoadingCategory.DtmUi,
					dtmRootPath);
			}

			var asyncCallInteractor = InfrastructureService.CreateAsyncCallInteractor(this, progress, callback, asyncState);
			asyncCallInteractor.BeginXyzPa(WrappedObject.BeginInit, dtmRootPath, functionId, initData, dtmTypeInfo, dtmUiMessaging, userInfo, frame, closeMeRequestCallback, invokeId, showIdentificationArea, progress, callback, asyncState);
			return asyncCallInteractor;
		}

		public void EndInit(IAsyncResult asyncResult)
		{
			var asyncCallInteractor = CheckAsyncResult(asyncResult);
			asyncCallInteractor.EndXyz(WrappedObject.EndInit);
			asyncCallInteractor.Dispose();
		}

		public IAsyncResult BeginClose(ProgressCallback progress, AsyncCallback callback, object asyncState)
		{
			var asyncCallInteractor = InfrastructureService.CreateAsyncCallInteractor(this, progress, callback, asyncState);
			asyncCallInteractor.BeginXyzPa(WrappedObject.BeginClose, progress, callback, asyncState);
			return asyncCallInteractor;
		}

		public FunctionResult EndClose(IAsyncResult asyncResult)
		{
			var asyncCallInteractor = CheckAsyncResult(asyncResult);
			// The FunctionResult from the wrapped EndClose is read before the interactor is
			// disposed, then returned.
			var functionResult = asyncCallInteractor.EndXyz(WrappedObject.EndClose);
			asyncCallInteractor.Dispose();
			return functionResult;
		}

		#endregion

		#region Public Methods without AsyncResult 

		public object CreateControl()
		{
			// The control is returned as the wrapped object created it, typed only as object.
			return InfrastructureService.CreateSynchronousCallInteractor(this).MethodCall(WrappedObject.CreateControl);
		}

		public void ControlLoaded()
		{
			InfrastructureService.CreateSynchronousCallInteractor(this).MethodCall(WrappedObject.ControlLoaded);
		}

		#endregion

		#region Auto-generated Event Handler

		/// <summary>
		/// Both handler methods are empty because this wrapper forwards no events, so the base
		/// class has nothing to attach or detach.
		/// </summary>
		protected override void AddEventHandlers()
		{
		}

		protected override void RemoveEventHandlers()
		{
		}

		#endregion
	}
}
