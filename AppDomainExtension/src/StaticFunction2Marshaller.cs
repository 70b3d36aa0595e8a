using System;
using AppDomainExtension.Marshaller;
using AppDomainExtension.Carriers.Parameter;
using Fdt;
using Fdt.Dtm;
using FdtList = Fdt.FdtList<object>;
using Fdt.Dtm.Functions;
using FdtFunctions = Fdt.Dtm.Functions;
using PropertyContainers = Fdt.Dtm.PropertyContainer;                         
using AppDomainExtension.Carriers.AsyncResult;
using AppDomainExtension.Carriers.FdtProgress;
using AppDomainExtension.Carriers.AsyncCallback;

namespace AppDomainExtension
{
	/// <summary>
	/// Generated marshaller class for Fdt::Dtm::Functions::IStaticFunction2
	/// </summary>
	internal class StaticFunction2Marshaller : MarshallerBase<IStaticFunction2>, IDisposable, IStaticFunction2Remoteable
	{
        #region Constructor
        /// <summary>
        /// Wraps the real IStaticFunction2 object, which also receives Dispose calls forwarded from
        /// the proxy.
        /// </summary>
        internal StaticFunction2Marshaller(IStaticFunction2 realObject)
            : base(realObject)
        {
        }
        #endregion

        /// <summary>
        /// Implements <see cref="IDisposable" />.
        /// 
        /// Because the lifetime of the Dtm instance has to be controlled explicitly (e.g. gateway), this method has been added to map <see cref="IDisposable.Dispose" />.
        /// </summary>
        public void Dispose()
        {
            // The real object need not implement IDisposable; when it does not, Dispose does
            // nothing.
            var asDisposable = RealObject as IDisposable;
            if (asDisposable != null)
            {
                asDisposable.Dispose();
            }
        }

		/// <summary>
		///	 The initialize method for static functions.
		/// </summary>
		public new void Init(ParameterCarrier<Guid> staticFunctionTag, ParameterCarrier<string> dtmRootPath, ITraceRemoteable trace, ParameterCarrier<Fdt.Frame.TraceEventType> traceLevel, ParameterCarrier<Fdt.Frame.ICommunicationChannelProxy> communicationChannelProxy, ParameterCarrier<Fdt.Dtm.Network.AddressInfo> addressInfo, ParameterCarrier<FdtList<Fdt.Dtm.Network.NetworkDataItem>> networkDataItems)
		{
            // The trace is passed as a remoteable interface, not as a carrier, so calls on it
            // cross back to the caller side.
            InvokeSynchronousVoid(RealObject.Init, staticFunctionTag, dtmRootPath, trace, traceLevel, communicationChannelProxy, addressInfo, networkDataItems);
		}
		/// <summary>
		///	 Requests the Dtm to execute a static function.
		/// </summary>
		public CalleAsyncResultCarrier BeginExecute(ParameterCarrier<int> functionId, ParameterCarrier<FdtList<FunctionArgument>> parameters, CallerFdtProgressCallbackHolder progress, CallerAsyncCallbackHolder callback, ParameterCarrier<object> asyncState)
		{
			// Unwraps the id, arguments and state and wraps the resulting IAsyncResult for the
			// caller side.
			return (InvokeBegin(RealObject.BeginExecute, functionId, parameters, progress, callback, asyncState));
		}
		/// <summary>
		///	 This method is used to cancel the sending of requests that was started via BeginExecute.
		/// </summary>
		public void CancelExecute(CalleAsyncResultCarrier asyncResult)
		{
			// The carrier must come from BeginExecute on this marshaller so that it maps to the
			// real async result.
			InvokeCancel(RealObject.CancelExecute, asyncResult);
		}
		/// <summary>
		///	 Gathers the responses to a previously requested functions.
		/// </summary>
		public ParameterCarrier<FunctionResult> EndExecute(CalleAsyncResultCarrier asyncResult)
		{
			return (InvokeEnd(RealObject.EndExecute, asyncResult));
		}
		/// <summary>
		///	 Requests the Dtm to check log and clean up log.
		/// </summary>
		public CalleAsyncResultCarrier BeginRelease(CallerFdtProgressCallbackHolder progress, CallerAsyncCallbackHolder callback, ParameterCarrier<object> asyncState)
		{
			// Release starts asynchronously; its result carrier must later be passed to
			// EndRelease.
			return (InvokeBegin(RealObject.BeginRelease, progress, callback, asyncState));
		}
		/// <summary>
		///	 Gathers the responses to a previously requested functions.
		/// </summary>
		public void EndRelease(CalleAsyncResultCarrier asyncResult)
		{
			// EndRelease returns nothing, so only completion and any failure reach the caller.
			InvokeEndVoid(RealObject.EndRelease, asyncResult);
		}
	}
}
