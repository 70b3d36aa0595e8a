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
	/// Generated proxy class for Fdt.Dtm.Functions::IStaticFunction2
	/// </summary>
	internal class StaticFunction2Proxy : ProxyBase<IStaticFunction2Remoteable>, Fdt.Dtm.Functions.IStaticFunction2, IDisposable
	{
		#region Constructor
		/// <summary>
		/// Host-side counterpart of StaticFunction2Marshaller.
		/// </summary>
		internal StaticFunction2Proxy(IStaticFunction2Remoteable marshaller) : base(marshaller)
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
            // Disposing the proxy disposes the real object on the other side through the
            // marshaller.
            Marshaller.Dispose();
        }

		/// <summary>
		///	 The initialize method for static functions.
		/// </summary>
		public void Init(Guid staticFunctionTag, string dtmRootPath, Fdt.Frame.ITrace trace, Fdt.Frame.TraceEventType traceLevel, Fdt.Frame.ICommunicationChannelProxy parentCommunicationChannel, Fdt.Dtm.Network.AddressInfo deviceAddresses, FdtList<Fdt.Dtm.Network.NetworkDataItem> networkDataItems)
		{
            // Forwards all seven Init arguments, including channel, addresses and network data
            // items; trace and channel refer back across the boundary.
            InvokeSynchronousVoid(Marshaller.Init, staticFunctionTag, dtmRootPath, trace, traceLevel, parentCommunicationChannel, deviceAddresses, networkDataItems);
		}
		/// <summary>
		///	 Requests the Dtm to execute a static function.
		/// </summary>
		public IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState)
		{
			// Callbacks are wrapped into holders so that the remote side can invoke progress and
			// completion here.
			return (InvokeBegin(Marshaller.BeginExecute, functionId, parameters, progress, callback, asyncState));
		}
		/// <summary>
		///	 This method is used to cancel the sending of requests that was started via BeginExecute.
		/// </summary>
		public void CancelExecute(IAsyncResult asyncResult)
		{
			// The async result must come from BeginExecute on this proxy.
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
			// Starts the remote release; pair it with EndRelease using the returned result.
			return (InvokeBegin(Marshaller.BeginRelease, progress, callback, asyncState));
		}
		/// <summary>
		///	 Gathers the responses to a previously requested functions.
		/// </summary>
		public void EndRelease(IAsyncResult asyncResult)
		{
			// Blocks until the remote release completes.
			InvokeEndVoid(Marshaller.EndRelease, asyncResult);
		}
	}
}
