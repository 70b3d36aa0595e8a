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
	/// Generated marshaller class for Fdt::Dtm::Functions::IStaticFunction
	/// </summary>
	internal class StaticFunctionMarshaller : MarshallerBase<IStaticFunction>, IDisposable, IStaticFunctionRemoteable
    {
        #region Constructor
        /// <summary>
        /// Wraps the real IStaticFunction object; Dispose and Init are forwarded to it.
        /// </summary>
        internal StaticFunctionMarshaller(IStaticFunction realObject)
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
            // Objects that do not implement IDisposable are skipped, so Dispose is always safe to
            // call here.
            var asDisposable = RealObject as IDisposable;
            if (asDisposable != null)
            {
                asDisposable.Dispose();
            }
        }

		/// <summary>
		///	 The initialize method for static functions.
		/// </summary>
		public new void Init(ParameterCarrier<Guid> staticFunctionTag, ParameterCarrier<string> dtmRootPath, ITraceRemoteable trace, ParameterCarrier<Fdt.Frame.TraceEventType> traceLevel)
		{
            // Trace is passed as a remoteable interface; the other arguments arrive as carriers
            // and are unwrapped.
            InvokeSynchronousVoid(RealObject.Init, staticFunctionTag, dtmRootPath, trace, traceLevel);
		}
		/// <summary>
		///	 Requests the Dtm to execute a static function.
		/// </summary>
		public CalleAsyncResultCarrier BeginExecute(ParameterCarrier<int> functionId, ParameterCarrier<FdtList<FunctionArgument>> parameters, CallerFdtProgressCallbackHolder progress, CallerAsyncCallbackHolder callback, ParameterCarrier<object> asyncState)
		{
			// Converts carriers and callback holders into real arguments and wraps the returned
			// IAsyncResult.
			return (InvokeBegin(RealObject.BeginExecute, functionId, parameters, progress, callback, asyncState));
		}
		/// <summary>
		///	 This method is used to cancel the sending of requests that was started via BeginExecute.
		/// </summary>
		public void CancelExecute(CalleAsyncResultCarrier asyncResult)
		{
			// Only results from BeginExecute on this marshaller can be resolved for cancelling.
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
			// The carrier returned here is the handle that EndRelease expects.
			return (InvokeBegin(RealObject.BeginRelease, progress, callback, asyncState));
		}
		/// <summary>
		///	 Gathers the responses to a previously requested functions.
		/// </summary>
		public void EndRelease(CalleAsyncResultCarrier asyncResult)
		{
			// Waits for the real release to finish; nothing is returned.
			InvokeEndVoid(RealObject.EndRelease, asyncResult);
		}
	}
}
