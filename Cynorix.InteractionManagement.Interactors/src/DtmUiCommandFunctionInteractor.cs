/*
 * Adds command execution to the UI function interactor it derives from: BeginExecute, EndExecute
 * and CancelExecute cast WrappedObject to ICommandFunction and forward through async call
 * interactors, and the interactor itself is handed out as the IAsyncResult.
 */
using System;
using Fdt;
using Fdt.Communication;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Ui;
using Fdt.Frame;

namespace Cynorix.InteractionManagement.Interactors
{
    internal class DtmUiCommandFunctionInteractor : DtmUiFunctionInteractor, ICommandFunction
    {
        #region Public Methods with AsyncResult 
        
        public IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            var asyncCallInteractor = InfrastructureService.CreateAsyncCallInteractor(this, progress, callback, asyncState);
            // If the wrapped object does not implement ICommandFunction, the cast throws
            // InvalidCastException before any call is started.
            asyncCallInteractor.BeginXyzPa(((ICommandFunction)WrappedObject).BeginExecute, functionId, parameters, progress, callback, asyncState);
            return asyncCallInteractor;
        }
        
        #endregion

        #region Methods of the IDtmUiFunction Interface

        public void CancelExecute(IAsyncResult asyncResult)
        {
            var asyncCallInteractor = CheckAsyncResult(asyncResult);
            // Unlike EndExecute, cancelling does not dispose the interactor.
            asyncCallInteractor.CancelXyz(((ICommandFunction)WrappedObject).CancelExecute);            
        }
        
        public FunctionResult EndExecute(IAsyncResult asyncResult)
        {
            var asyncCallInteractor = CheckAsyncResult(asyncResult);
            var functionResult = asyncCallInteractor.EndXyz(((ICommandFunction)WrappedObject).EndExecute);
            asyncCallInteractor.Dispose();
            return functionResult;
        }

        #endregion
    }
}
