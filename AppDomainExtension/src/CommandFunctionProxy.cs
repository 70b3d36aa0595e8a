using System;
using AppDomainExtension.Proxy;
using Fdt;
using Fdt.Dtm;
using FdtList = Fdt.FdtList<object>;
using Fdt.Dtm.Functions;
using FdtFunctions = Fdt.Dtm.Functions;
using AppDomainExtension.Carriers.Parameter;
using AppDomainExtension.Carriers.AsyncResult;
using AppDomainExtension.Carriers.FdtProgress;
using AppDomainExtension.Carriers.AsyncCallback;

namespace AppDomainExtension
{
	/// <summary>
	/// Generated proxy class for Fdt.Dtm.Functions::ICommandFunction
	/// </summary>
	internal class CommandFunctionProxy : ProxyBase<ICommandFunctionRemoteable>, Fdt.Dtm.Functions.ICommandFunction
	{
		#region Constructor
		/// <summary>
		/// Host-side counterpart of CommandFunctionMarshaller; arguments are wrapped here and
		/// unwrapped there.
		/// </summary>
		internal CommandFunctionProxy(ICommandFunctionRemoteable marshaller) : base(marshaller)
		{
		}
		#endregion

		/// <summary>
		///	 Requests the Dtm to execute a command function.
		/// </summary>
		public IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState)
		{
			// Progress and completion callbacks are wrapped so that the remote side can call back
			// into this side.
			return (InvokeBegin(Marshaller.BeginExecute, functionId, parameters, progress, callback, asyncState));
		}
		/// <summary>
		///	 This method is used to cancel the sending of requests that was started via BeginExecute.
		/// </summary>
		public void CancelExecute(IAsyncResult asyncResult)
		{
			// Passes the async result back across the boundary so the marshaller can find the
			// matching real operation to cancel.
			InvokeCancel(Marshaller.CancelExecute, asyncResult);
		}
		/// <summary>
		///	 Gathers the responses to a previously requested functions.
		/// </summary>
		public FunctionResult EndExecute(IAsyncResult asyncResult)
		{
			// Returns the unwrapped FunctionResult of the completed remote execution.
			return (InvokeEnd(Marshaller.EndExecute, asyncResult));
		}
	}
}
