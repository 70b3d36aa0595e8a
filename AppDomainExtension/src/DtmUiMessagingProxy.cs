using System;
using AppDomainExtension.Proxy;
using Fdt;
using Fdt.Dtm;
using FdtList = Fdt.FdtList<object>;
using AppDomainExtension.Carriers.Parameter;
using AppDomainExtension.Carriers.File;
using AppDomainExtension.Carriers.Image;
using AppDomainExtension.Carriers;

namespace AppDomainExtension
{
    /// <summary>
    /// Generated proxy class for Fdt::Dtm::IDtmUiMessaging
    /// </summary>
    internal class DtmUiMessagingProxy : ProxyBase<IDtmUiMessagingRemoteable>, Fdt.Dtm.IDtmUiMessaging
    {
        #region Private properties
        /// <summary>
        /// Holds the host-side subscribers; the cross-boundary subscription exists only while this
        /// is non-null.
        /// </summary>
        private TransactionStartedEventHandler _transactionStartedEventHandler;

        private TransactionCommittedEventHandler _transactionCommittedEventHandler;

        private TransactionClosedEventHandler _transactionClosedEventHandler;

        private Fdt.Dtm.DtmUiEventOccuredEventHandler _dtmUiEventOccuredEventHandler;

        #endregion

        #region Public eventhandlers
        /// <summary>
		///	The event is triggered after a transaction has been started successfully. It occurs in the parameter manager, gateway and actual Dtm, i.e. in each \"context\". Scripting must be set at application level (IApplication.RecordScript). 
		/// Within a transaction the recording switched off.
		/// </summary>
        public event Fdt.TransactionStartedEventHandler TransactionStarted
        {
            add
            {
                // Subscribes to the marshaller only for the first local handler, so the remote
                // side carries one subscription however many local handlers are added.
                if (_transactionStartedEventHandler == null) Marshaller.TransactionStarted += new TransactionStartedEventHandlerRemoteable(RaiseTransactionStarted);
                _transactionStartedEventHandler += value;
            }
            remove
            {
                // Removing the last handler leaves the field null, which is the signal to drop the
                // remote subscription below.
                _transactionStartedEventHandler -= value;
                // Unsubscribing uses a new delegate instance; delegate removal matches on target
                // and method, so it finds the one added above.
                if (_transactionStartedEventHandler == null) Marshaller.TransactionStarted -= new TransactionStartedEventHandlerRemoteable(RaiseTransactionStarted);
            }
        }
        /// <summary>
		///	The event is triggered after the transaction has been completed successfully. Re-reading data does not generate a Transaction Committed event. 
		/// It occurs in the parameter manager, gateway and actual Dtm, i.e. in each \"context\". Scripting must be set at application level (IApplication.RecordScript). 
		/// The recording will be switched on after a successful commit.
		/// </summary>
        public event Fdt.TransactionCommittedEventHandler TransactionCommitted
        {
            add
            {
                // Same first-subscriber rule as TransactionStarted: one remote subscription fans
                // out to all local handlers.
                if (_transactionCommittedEventHandler == null) Marshaller.TransactionCommitted += new TransactionCommittedEventHandlerRemoteable(RaiseTransactionCommitted);
                _transactionCommittedEventHandler += value;
            }
            remove
            {
                _transactionCommittedEventHandler -= value;
                // Drops the remote subscription once the last local handler is gone, so the
                // marshaller stops calling back into this proxy.
                if (_transactionCommittedEventHandler == null) Marshaller.TransactionCommitted -= new TransactionCommittedEventHandlerRemoteable(RaiseTransactionCommitted);
            }
        }
        /// <summary>
		///	The event is triggered after the transaction has been completed successfully or aborted by the user. 
		/// It occurs in the parameter manager, gateway and actual Dtm, i.e. in each \"context\". Scripting must be set at application level (IApplication.RecordScript). 
		/// The recording will be switched on after closing the transaction.
		/// </summary>
        public event Fdt.TransactionClosedEventHandler TransactionClosed
        {
            add
            {
                // Subscribes remotely only when the local list goes from empty to non-empty.
                if (_transactionClosedEventHandler == null) Marshaller.TransactionClosed += new TransactionClosedEventHandlerRemoteable(RaiseTransactionClosed);
                _transactionClosedEventHandler += value;
            }
            remove
            {
                _transactionClosedEventHandler -= value;
                if (_transactionClosedEventHandler == null) Marshaller.TransactionClosed -= new TransactionClosedEventHandlerRemoteable(RaiseTransactionClosed);
            }
        }
        /// <summary>
		///	The UI part of the Dtm specific event <see cref="IDtm.DtmSpecificEventOccured" />.
		/// </summary>
        public event Fdt.Dtm.DtmUiEventOccuredEventHandler DtmSpecificEventOccured
        {
            add
            {
                // The remote event is raised with carrier-wrapped arguments;
                // RaiseDtmSpecificEventOccured unwraps them before calling local handlers.
                if (_dtmUiEventOccuredEventHandler == null) Marshaller.DtmSpecificEventOccured += new DtmUiEventOccuredEventHandlerRemoteable(RaiseDtmSpecificEventOccured);
                _dtmUiEventOccuredEventHandler += value;
            }
            remove
            {
                _dtmUiEventOccuredEventHandler -= value;
                // Removing a handler that was never added leaves the list unchanged, so the remote
                // subscription stays as long as any handler remains.
                if (_dtmUiEventOccuredEventHandler == null) Marshaller.DtmSpecificEventOccured -= new DtmUiEventOccuredEventHandlerRemoteable(RaiseDtmSpecificEventOccured);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The marshaller passed in is the other side's endpoint; every member here forwards to it.
        /// </summary>
        internal DtmUiMessagingProxy(IDtmUiMessagingRemoteable marshaller) : base(marshaller)
        {
        }
        #endregion

        #region Public members
        /// <summary>
		///	The UiMessageTypes property enables the operator of the centralized system to check the capabilities of the Dtm  interface. 
		/// If a Dtm does not support one of these interfaces, the related properties of these interfaces are "null". 
		/// The possible values of the UiMessageTypes flag are specified as enumerated bits, combinable with a logical OR.
		/// </summary>
        public Fdt.Dtm.DtmMessageTypes UiMessageTypes
        {
            get
            {
                // The value crosses the boundary wrapped and is unwrapped through SafeGet before
                // being returned.
                return SafeGet(Marshaller.UiMessageTypes);
            }
        }

		/// <summary>
		///	 Sends parameter and method request(s) to the Dtm for processing or to validate the modifications according to DTM specific validation rules. 
		/// If there are additional request data saved with the rack before the writing to the device is executed this method must be called with requests==null before BeginSendMessages.
		/// </summary>
        public IAsyncResult BeginSendMessages(FdtList<Fdt.Dtm.DtmRequestMessage> requests, ProgressCallback<FdtList<Fdt.Dtm.DtmResponseMessage>> progress, AsyncCallback callback, object asyncState)
        {
            // Both the request list type and the response list type are given explicitly, so the
            // progress callback receives partial response lists.
            return InvokeBegin<FdtList<Fdt.Dtm.DtmRequestMessage>, FdtList<Fdt.Dtm.DtmResponseMessage>>(Marshaller.BeginSendMessages, requests, progress, callback, asyncState);
        }
        /// <summary>
		///	 Cancels the sending of requests that was started via BeginSendMessages.
		/// </summary>
        public void CancelSendMessages(IAsyncResult asyncResult)
        {
            // The IAsyncResult must be one returned by BeginSendMessages on this proxy, so that it
            // maps to the remote operation.
            InvokeCancel(Marshaller.CancelSendMessages, asyncResult);
        }
        /// <summary>
		///	 Gathers the responses to a previously requested command.
		/// </summary>
        public FdtList<Fdt.Dtm.DtmResponseMessage> EndSendMessages(IAsyncResult asyncResult)
        {
            // Completes the operation started by BeginSendMessages and unwraps the response list
            // from its carrier.
            return InvokeEnd<FdtList<Fdt.Dtm.DtmResponseMessage>>(Marshaller.EndSendMessages, asyncResult);
        }
        #endregion

        #region Private event dispatcher
        private void RaiseTransactionStarted()
        {
            // Checked because the remote subscription can still deliver a call after the last
            // local handler has been removed.
            if(_transactionStartedEventHandler != null)
            {
                _transactionStartedEventHandler();
            }
        }

        private void RaiseTransactionCommitted(ParameterCarrier<FdtList<Fdt.Frame.Storage.DataSubsetInfo>> subsetsChanged)
        {
            if(_transactionCommittedEventHandler != null)
            {
                // The changed subsets arrive in a carrier and are unwrapped before reaching local
                // handlers.
                _transactionCommittedEventHandler(SafeGet(subsetsChanged));
            }
        }

        private void RaiseTransactionClosed()
        {
            if(_transactionClosedEventHandler != null)
            {
                _transactionClosedEventHandler();
            }
        }

        private void RaiseDtmSpecificEventOccured(ParameterCarrier<FdtList<Fdt.Dtm.DtmEventMessage>> eventMessages)
        {
            if(_dtmUiEventOccuredEventHandler != null)
            {
                // Event messages are unwrapped from their carrier so local handlers see plain FDT
                // types.
                _dtmUiEventOccuredEventHandler(SafeGet(eventMessages));
            }
        }
        #endregion
    }
}
