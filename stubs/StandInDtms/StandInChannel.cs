// Stand-in DTM pair (a communication DTM and a device DTM) for the frame's own code to run against; not a vendor's DTM.
using System;
using System.Collections.Generic;
using Fdt;
using Fdt.Communication;
using Fdt.Dtm;
using Fdt.Dtm.Network;
using Fdt.Frame;

namespace StandInDtms
{
    /// <summary>
    /// The communication DTM's channel. It answers parameter transactions from the devices' memory
    /// it keeps, one set of parameters per device address. A scan reports the devices on the bus:
    /// the stand-in device connected at address 1 (the device DTM's default address) and every
    /// address a transaction has reached.
    /// </summary>
    public class StandInChannel : ICommunicationChannelProxy, ICommunication, IScanning
    {
        public const string ConnectedDeviceAddress = "1";

        private readonly object _lock = new object();
        private readonly Dictionary<string, Dictionary<string, string>> _devices = new Dictionary<string, Dictionary<string, string>>();
        private readonly HashSet<Guid> _connections = new HashSet<Guid>();
        private readonly Func<bool> _isOnline;

        public StandInChannel(string id, Func<bool> isOnline)
        {
            Id = id;
            _isOnline = isOnline;
            _devices.Add(ConnectedDeviceAddress, new Dictionary<string, string>());
        }

        public string Id { get; private set; }

        public ICommunication Communication
        {
            get { return this; }
        }

        /// <summary>
        /// The channel offers no subscriptions.
        /// </summary>
        public ISubscription Subscription
        {
            get { return null; }
        }

        public IAsyncResult BeginConnect(ConnectRequest request, AbortCallback abortCallback, ProgressCallback progressCallback, AsyncCallback asyncCallback, object state)
        {
            return AsyncOperation<ConnectResponse>.Start(operation =>
            {
                EnsureOnline();
                var reference = request != null && request.CommunicationReference != Guid.Empty ? request.CommunicationReference : Guid.NewGuid();
                lock (_lock)
                {
                    _connections.Add(reference);
                }

                return new ConnectResponse { CommunicationReference = reference };
            }, asyncCallback, state);
        }

        public void CancelConnect(IAsyncResult asyncResult)
        {
            AsyncOperation<ConnectResponse>.Cancel(asyncResult);
        }

        public ConnectResponse EndConnect(IAsyncResult asyncResult)
        {
            return AsyncOperation<ConnectResponse>.End(asyncResult);
        }

        public IAsyncResult BeginCommunicationRequest(FdtList<TransactionRequest> requests, Guid ddId, ProgressCallback<FdtList<TransactionResponse>> progressCallback, AsyncCallback asyncCallback, object state)
        {
            return AsyncOperation<FdtList<TransactionResponse>>.Start(operation =>
            {
                EnsureOnline();
                var responses = new FdtList<TransactionResponse>();
                foreach (TransactionRequest request in requests ?? new FdtList<TransactionRequest>())
                {
                    if (operation.CancelRequested)
                    {
                        throw new OperationCanceledException();
                    }

                    responses.Add(Answer(request));
                }

                return responses;
            }, asyncCallback, state);
        }

        public void CancelCommunicationRequest(IAsyncResult asyncResult)
        {
            AsyncOperation<FdtList<TransactionResponse>>.Cancel(asyncResult);
        }

        public FdtList<TransactionResponse> EndCommunicationRequest(IAsyncResult asyncResult)
        {
            return AsyncOperation<FdtList<TransactionResponse>>.End(asyncResult);
        }

        public IAsyncResult BeginDisconnect(DisconnectRequest request, ProgressCallback progressCallback, AsyncCallback asyncCallback, object state)
        {
            return AsyncOperation<DisconnectResponse>.Start(operation =>
            {
                lock (_lock)
                {
                    _connections.Remove(request.CommunicationReference);
                }

                return new DisconnectResponse { CommunicationReference = request.CommunicationReference };
            }, asyncCallback, state);
        }

        public DisconnectResponse EndDisconnect(IAsyncResult asyncResult)
        {
            return AsyncOperation<DisconnectResponse>.End(asyncResult);
        }

        public IAsyncResult BeginScan(Guid protocolId, ProgressCallback<FdtList<DeviceScanInfo>> progressCallback, AsyncCallback asyncCallback, object state)
        {
            return AsyncOperation<FdtList<DeviceScanInfo>>.Start(operation =>
            {
                EnsureOnline();
                var found = new FdtList<DeviceScanInfo>();
                if (protocolId != StandInProtocol.ProtocolId)
                {
                    return found;
                }

                List<string> addresses;
                lock (_lock)
                {
                    addresses = new List<string>(_devices.Keys);
                }

                addresses.Sort(StringComparer.Ordinal);
                foreach (string address in addresses)
                {
                    if (operation.CancelRequested)
                    {
                        throw new OperationCanceledException();
                    }

                    found.Add(new DeviceScanInfo
                    {
                        ProtocolId = protocolId,
                        Address = new DeviceAddress { Address = address },
                        ManufacturerId = new ScanIdentAttribute("Stand-in", "string"),
                        DeviceTypeId = new ScanIdentAttribute(DeviceDtm.DeviceTypeId.ToString("D"), "string"),
                        SerialNumber = new ScanIdentAttribute(Id + "-" + address, "string")
                    });
                    if (progressCallback != null)
                    {
                        progressCallback(new ProgressInfo { PercentComplete = 100 * found.Count / addresses.Count }, found, state);
                    }
                }

                return found;
            }, asyncCallback, state);
        }

        public void CancelScan(IAsyncResult asyncResult)
        {
            AsyncOperation<FdtList<DeviceScanInfo>>.Cancel(asyncResult);
        }

        public FdtList<DeviceScanInfo> EndScan(IAsyncResult asyncResult)
        {
            return AsyncOperation<FdtList<DeviceScanInfo>>.End(asyncResult);
        }

        private TransactionResponse Answer(TransactionRequest request)
        {
            lock (_lock)
            {
                if (!_connections.Contains(request.CommunicationReference))
                {
                    throw new FdtCommunicationErrorException("The communication reference is not connected.");
                }

                var parameterRequest = request as ParameterTransactionRequest;
                if (parameterRequest == null)
                {
                    throw new FdtCommunicationErrorException("The stand-in channel answers parameter transactions only.");
                }

                Dictionary<string, string> device;
                string address = parameterRequest.Address ?? string.Empty;
                if (!_devices.TryGetValue(address, out device))
                {
                    device = new Dictionary<string, string>();
                    _devices.Add(address, device);
                }

                if (parameterRequest.Value != null)
                {
                    device[parameterRequest.ParameterName] = parameterRequest.Value;
                }

                string value;
                device.TryGetValue(parameterRequest.ParameterName, out value);
                return new ParameterTransactionResponse
                {
                    CommunicationReference = request.CommunicationReference,
                    Id = request.Id,
                    ParameterName = parameterRequest.ParameterName,
                    Value = value
                };
            }
        }

        private void EnsureOnline()
        {
            if (!_isOnline())
            {
                throw new FdtInvalidStateException("The communication DTM is offline.");
            }
        }
    }
}
