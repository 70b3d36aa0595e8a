// Stand-in DTM pair (a communication DTM and a device DTM) for the frame's own code to run against; not a vendor's DTM.
using System;
using System.Collections.Generic;
using System.Linq;
using Fdt;
using Fdt.Communication;
using Fdt.Dtm;
using Fdt.Dtm.AccessControl;
using Fdt.Dtm.DataAccess;
using Fdt.Dtm.Network;
using Fdt.Frame;

namespace StandInDtms
{
    /// <summary>
    /// The stand-in device DTM: a device on the stand-in bus below the communication DTM's
    /// channel. Online it uploads its parameter set from the device and downloads it to the
    /// device through the parent channel's transactions.
    /// </summary>
    public class DeviceDtm : DtmBase, IOnlineOperation, IDeviceData, INetworkData
    {
        public const string AddressParameter = "Address";

        public static readonly Guid DeviceTypeId = new Guid("e4bc7fb6-43bf-48c1-b531-bbf5e19ae3a5");

        private ICommunication _communication;
        private Guid _communicationReference;

        public override DtmInfo DtmInfo
        {
            get { return new DtmInfo { Name = "Stand-in device DTM", Vendor = "Stand-in", Version = "1.0.0" }; }
        }

        public override FdtList<DeviceTypeInfo> DeviceTypes
        {
            get
            {
                var type = new DeviceTypeInfo { Id = DeviceTypeId, Name = "Stand-in pressure transmitter", Vendor = "Stand-in", Version = "1.0.0", Category = DtmCategory.Device };
                type.BusCategories.Add(StandInProtocol.Create(BusCategory.CategoryType.DeviceInterface));
                type.DeviceClassifications.Add(new DeviceClassification(DeviceClassification.ClassificationId.Pressure));
                return new FdtList<DeviceTypeInfo> { type };
            }
        }

        public override IOnlineOperation OnlineOperations
        {
            get { return this; }
        }

        public override IDeviceData DeviceData
        {
            get { return this; }
        }

        /// <summary>
        /// The device's address on the stand-in bus is its address parameter.
        /// </summary>
        public override INetworkData NetworkData
        {
            get { return this; }
        }

        public AddressInfo GetAddressInfo(Guid protocolId)
        {
            if (protocolId != StandInProtocol.ProtocolId)
            {
                return null;
            }

            var addressInfo = new AddressInfo { ProtocolId = protocolId };
            addressInfo.DeviceAddresses.Add(new DeviceAddress { Address = GetParameters()[AddressParameter] });
            return addressInfo;
        }

        /// <summary>
        /// Takes the first address of the stand-in bus that the parent gives.
        /// </summary>
        public void SetAddressInfo(AddressInfo addressInfo)
        {
            if (addressInfo.ProtocolId == StandInProtocol.ProtocolId && addressInfo.DeviceAddresses.Count > 0)
            {
                SetParameter(AddressParameter, addressInfo.DeviceAddresses[0].Address);
            }
        }

        public NetworkDataInfo GetNetworkDataInfo(Guid protocolId)
        {
            return new NetworkDataInfo();
        }

        public void SetNetworkData(NetworkData networkData)
        {
        }

        public ModificationInDevice ModifiedInDevice
        {
            get { return ModificationInDevice.NotModified; }
        }

        protected override IDictionary<string, string> DefaultParameters
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { AddressParameter, StandInChannel.ConnectedDeviceAddress },
                    { "Tag", "PT-100" },
                    { "RangeLow", "0" },
                    { "RangeHigh", "10" },
                    { "Unit", "bar" },
                    { "Damping", "1.0" }
                };
            }
        }

        /// <summary>
        /// Reads every parameter from the device; values the device does not hold stay as they are.
        /// </summary>
        public IAsyncResult BeginUpload(ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            return AsyncOperation<bool>.Start(operation =>
            {
                foreach (ParameterTransactionResponse response in Transfer(readOnly: true, progress: progress, asyncState: asyncState))
                {
                    if (response.Value != null)
                    {
                        SetParameter(response.ParameterName, response.Value);
                    }
                }

                ModifiedInDtm = ModificationInDtm.Equal;
                return true;
            }, callback, asyncState);
        }

        public void EndUpload(IAsyncResult asyncResult)
        {
            AsyncOperation<bool>.End(asyncResult);
        }

        /// <summary>
        /// Writes every parameter to the device.
        /// </summary>
        public IAsyncResult BeginDownload(ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            return AsyncOperation<bool>.Start(operation =>
            {
                Transfer(readOnly: false, progress: progress, asyncState: asyncState);
                ModifiedInDtm = ModificationInDtm.Equal;
                return true;
            }, callback, asyncState);
        }

        public void EndDownload(IAsyncResult asyncResult)
        {
            AsyncOperation<bool>.End(asyncResult);
        }

        protected override void Connect(ICommunicationChannelProxy parentCommunicationChannel)
        {
            if (parentCommunicationChannel == null || parentCommunicationChannel.Communication == null)
            {
                throw new FdtInvalidStateException("The device DTM needs its parent channel to go online.");
            }

            ICommunication communication = parentCommunicationChannel.Communication;
            ConnectResponse response = communication.EndConnect(communication.BeginConnect(new ConnectRequest(), null, null, null, null));
            _communicationReference = response.CommunicationReference;
            _communication = communication;
        }

        protected override void Disconnect()
        {
            ICommunication communication = _communication;
            _communication = null;
            if (communication != null)
            {
                communication.EndDisconnect(communication.BeginDisconnect(new DisconnectRequest { CommunicationReference = _communicationReference }, null, null, null));
            }
        }

        private FdtList<TransactionResponse> Transfer(bool readOnly, ProgressCallback progress, object asyncState)
        {
            ICommunication communication = _communication;
            if (communication == null || OnlineState != OnlineState.Connected)
            {
                throw new FdtInvalidStateException("The device DTM is offline.");
            }

            IDictionary<string, string> parameters = GetParameters();
            string address = parameters[AddressParameter];
            var requests = new FdtList<TransactionRequest>();
            foreach (var parameter in parameters.Where(parameter => parameter.Key != AddressParameter))
            {
                requests.Add(new ParameterTransactionRequest
                {
                    CommunicationReference = _communicationReference,
                    Id = parameter.Key,
                    Address = address,
                    ParameterName = parameter.Key,
                    Value = readOnly ? null : parameter.Value
                });
            }

            RaiseCommunicationInProgressChanged(true);
            try
            {
                FdtList<TransactionResponse> responses = communication.EndCommunicationRequest(communication.BeginCommunicationRequest(requests, DtmSystemTag, null, null, null));
                if (progress != null)
                {
                    progress(new ProgressInfo { PercentComplete = 100 }, asyncState);
                }

                return responses;
            }
            finally
            {
                RaiseCommunicationInProgressChanged(false);
            }
        }
    }
}
