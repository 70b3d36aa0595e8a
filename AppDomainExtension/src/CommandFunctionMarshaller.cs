using AppDomainExtension.Marshaller;
using AppDomainExtension.Carriers.Parameter;
using Fdt;
using Fdt.Dtm;
using FdtList = Fdt.FdtList<object>;
using Fdt.Dtm.Functions;
using FdtFunctions = Fdt.Dtm.Functions;
using AppDomainExtension.Carriers.AsyncResult;
using AppDomainExtension.Carriers.FdtProgress;
using AppDomainExtension.Carriers.AsyncCallback;

namespace AppDomainExtension
{
    /// <summary>
    /// Generated marshaller class for Fdt::Dtm::Functions::ICommandFunction
    /// </summary>
    internal class CommandFunctionMarshaller : MarshallerBase<ICommandFunction>, ICommandFunctionRemoteable
    {
        #region Constructor
        /// <summary>
        /// Wraps the real command function on the device-manager side; the proxy calls these
        /// members across the boundary.
        /// </summary>
        internal CommandFunctionMarshaller(ICommandFunction realObject) : base(realObject)
        {
        }
        #endregion

        /// <summary>
		///	 Requests the Dtm to execute a command function.
		/// </summary>
        public CalleAsyncResultCarrier BeginExecute(ParameterCarrier<int> functionId, ParameterCarrier<FdtList<FunctionArgument>> parameters, CallerFdtProgressCallbackHolder progress, CallerAsyncCallbackHolder callback, ParameterCarrier<object> asyncState)
        {
            // Carriers and callback holders are unwrapped into real arguments, and the returned
            // IAsyncResult is wrapped so the caller side can refer to it later.
            return(InvokeBegin(RealObject.BeginExecute, functionId, parameters, progress, callback, asyncState));
        }
        /// <summary>
		///	 This method is used to cancel the sending of requests that was started via BeginExecute.
		/// </summary>
        public void CancelExecute(CalleAsyncResultCarrier asyncResult)
        {
            // The carrier must come from BeginExecute on this marshaller so it resolves to the
            // real async result.
            InvokeCancel(RealObject.CancelExecute, asyncResult);
        }
        /// <summary>
		///	 Gathers the responses to a previously requested functions.
		/// </summary>
        public ParameterCarrier<FunctionResult> EndExecute(CalleAsyncResultCarrier asyncResult)
        {
            // The FunctionResult is wrapped in a carrier before it is returned across the
            // boundary.
            return(InvokeEnd(RealObject.EndExecute, asyncResult));
        }
    }
}
