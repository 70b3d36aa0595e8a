using System;
using AppDomainExtension.Proxy;
using Fdt;
using Fdt.Dtm;
using FdtList = Fdt.FdtList<object>;
using Fdt.Dtm.Functions;
using FdtFunctions = Fdt.Dtm.Functions;
using PropertyContainers = Fdt.Dtm.PropertyContainer;
using AppDomainExtension.Carriers.Parameter;
using AppDomainExtension.Carriers.AsyncResult;
using AppDomainExtension.Carriers.FdtProgress;
using AppDomainExtension.Carriers.AsyncCallback;

namespace AppDomainExtension
{
	/// <summary>
	/// Generated proxy class for Fdt.Dtm.Functions::IStaticFunction
	/// </summary>
	internal class StaticFunctionProxy : ProxyBase<IStaticFunctionRemoteable>, Fdt.Dtm.Functions.IStaticFunction, IDisposable
	{
		#region Constructor
		/// <summary>
		/// Host-side counterpart of StaticFunctionMarshaller.
		/// </summary>
		internal StaticFunctionProxy(IStaticFunctionRemoteable marshaller) : base(marshaller)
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
            // Forwards disposal so the real object's lifetime ends when the host disposes this
            // proxy.
            Marshaller.Dispose();
        }

		/// <summary>
		///	 The initialize method for static functions.
		/// </summary>
		public void Init(Guid staticFunctionTag, string dtmRootPath, Fdt.Frame.ITrace trace, Fdt.Frame.TraceEventType traceLevel)
		{
            // Same as the StaticFunction2 Init, but without the channel, address and network
            // arguments.
            InvokeSynchronousVoid(Marshaller.Init, staticFunctionTag, dtmRootPath, trace, traceLevel);
		}
		/// <summary>
		///	 Requests the Dtm to execute a static function.
		/// </summary>
		public IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState)
		{
			// Wraps the progress and completion callbacks so they can be called from the remote
			// side.
			return (InvokeBegin(Marshaller.BeginExecute, functionId, parameters, progress, callback, asyncState));
		}
		/// <summary>
		///	 This method is used to cancel the sending of requests that was started via BeginExecute.
		/// </summary>
		public void CancelExecute(IAsyncResult asyncResult)
		{
			// Only async results from BeginExecute on this proxy can be cancelled.
			InvokeCancel(Marshaller.CancelExecute, asyncResult);
		}
		/// <summary>
		///	 Gathers the responses to a previously requested functions.
		/// </summary>
		public FunctionResult EndExecute(IAsyncResult asyncResult)
		{
			return (InvokeEnd(Marshaller.EndExecute, asyncResult));
		}
		/// <summary>
		///	 Requests the Dtm to check log and clean up log.
		/// </summary>
		public IAsyncResult BeginRelease(ProgressCallback progress, AsyncCallback callback, object asyncState)
		{
			// The returned result is the handle expected by EndRelease.
			return (InvokeBegin(Marshaller.BeginRelease, progress, callback, asyncState));
		}
		/// <summary>
		///	 Gathers the responses to a previously requested functions.
		/// </summary>
		public void EndRelease(IAsyncResult asyncResult)
		{
			InvokeEndVoid(Marshaller.EndRelease, asyncResult);
		}
	}
}
