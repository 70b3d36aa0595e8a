// Stand-in for the FDT standard's communication types (namespace Fdt.Communication), written from the repo's callers.
using System;
using System.Runtime.Serialization;

namespace Fdt.Communication
{
    [Serializable]
    [DataContract]
    public class CommunicationError : FdtDatatype<CommunicationError>
    {
    }

    public delegate void CommunicationInProgressChangedEventHandler(Guid dtmSystemTag, bool isCommunicating);

    public enum SetDeviceAddressMethod
    {
        bySetBusAddresses
    }

    [Serializable]
    [DataContract]
    public class ConnectRequest : FdtDatatype<ConnectRequest>
    {
        [DataMember]
        public Guid CommunicationReference { get; set; }
    }

    [Serializable]
    [DataContract]
    public class ConnectResponse : FdtDatatype<ConnectResponse>
    {
        [DataMember]
        public Guid CommunicationReference { get; set; }
    }

    [Serializable]
    [DataContract]
    public class DisconnectRequest : FdtDatatype<DisconnectRequest>
    {
        [DataMember]
        public Guid CommunicationReference { get; set; }
    }

    [Serializable]
    [DataContract]
    public class DisconnectResponse : FdtDatatype<DisconnectResponse>
    {
        [DataMember]
        public Guid CommunicationReference { get; set; }
    }

    [Serializable]
    [DataContract]
    public class TransactionRequest : FdtDatatype<TransactionRequest>
    {
        [DataMember]
        public Guid CommunicationReference { get; set; }

        [DataMember]
        public string Id { get; set; }
    }

    [Serializable]
    [DataContract]
    public class TransactionResponse : FdtDatatype<TransactionResponse>
    {
        [DataMember]
        public Guid CommunicationReference { get; set; }

        [DataMember]
        public string Id { get; set; }
    }

    [Serializable]
    [DataContract]
    public class AbortMessage : FdtDatatype<AbortMessage>
    {
        [DataMember]
        public Guid CommunicationReference { get; set; }
    }

    [Serializable]
    [DataContract]
    public class SubscribeRequest : FdtDatatype<SubscribeRequest>
    {
        [DataMember]
        public Guid CommunicationReference { get; set; }
    }

    [Serializable]
    [DataContract]
    public class UnsubscribeRequest : FdtDatatype<UnsubscribeRequest>
    {
        [DataMember]
        public Guid CommunicationReference { get; set; }
    }

    public delegate void AbortCallback(AbortMessage abortMessage);

    public delegate void SubscriptionCallback(TransactionResponse transactionResponse);

    /// <summary>
    /// Communication offered by a communication channel.
    /// </summary>
    public interface ICommunication
    {
        IAsyncResult BeginConnect(ConnectRequest request, AbortCallback abortCallback, ProgressCallback progressCallback, AsyncCallback asyncCallback, object state);

        void CancelConnect(IAsyncResult asyncResult);

        ConnectResponse EndConnect(IAsyncResult asyncResult);

        IAsyncResult BeginCommunicationRequest(FdtList<TransactionRequest> requests, Guid ddId, ProgressCallback<FdtList<TransactionResponse>> progressCallback, AsyncCallback asyncCallback, object state);

        void CancelCommunicationRequest(IAsyncResult asyncResult);

        FdtList<TransactionResponse> EndCommunicationRequest(IAsyncResult asyncResult);

        IAsyncResult BeginDisconnect(DisconnectRequest request, ProgressCallback progressCallback, AsyncCallback asyncCallback, object state);

        DisconnectResponse EndDisconnect(IAsyncResult asyncResult);
    }

    /// <summary>
    /// Subscriptions offered by a communication channel.
    /// </summary>
    public interface ISubscription
    {
        IAsyncResult BeginSubscriptionInitialization(SubscribeRequest request, ProgressCallback progressCallback, SubscriptionCallback subscriptionCallback, AsyncCallback asyncCallback, object state);

        IAsyncResult BeginSubscriptionTermination(UnsubscribeRequest request, ProgressCallback progressCallback, AsyncCallback asyncCallback, object state);
    }
}
