// Stand-in DTM pair (a communication DTM and a device DTM) for the frame's own code to run against; not a vendor's DTM.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Fdt;
using Fdt.Dtm;
using Fdt.Dtm.Channels;
using Fdt.Dtm.Network;
using Fdt.Frame;

namespace StandInDtms
{
    /// <summary>
    /// The stand-in communication DTM: one channel on the stand-in bus that answers the
    /// transactions of the device DTMs below it while the DTM is online, and gives each new
    /// device DTM below it an address.
    /// </summary>
    public class CommunicationDtm : DtmBase, IChannels, IChildDtmEvents
    {
        public const string ChannelId = "Channel1";

        public static readonly Guid DeviceTypeId = new Guid("0a55959d-4c1a-4dfa-a67a-431b20081b28");

        private readonly StandInChannel _channel;

        public CommunicationDtm()
        {
            _channel = new StandInChannel(ChannelId, () => OnlineState == OnlineState.Connected);
        }

        public override DtmInfo DtmInfo
        {
            get { return new DtmInfo { Name = "Stand-in communication DTM", Vendor = "Stand-in", Version = "1.0.0" }; }
        }

        public override FdtList<DeviceTypeInfo> DeviceTypes
        {
            get
            {
                var type = new DeviceTypeInfo { Id = DeviceTypeId, Name = "Stand-in bus master", Vendor = "Stand-in", Version = "1.0.0", Category = DtmCategory.Communication };
                type.BusCategories.Add(StandInProtocol.Create(BusCategory.CategoryType.CommunicationInterface));
                return new FdtList<DeviceTypeInfo> { type };
            }
        }

        public override IChannels Channels
        {
            get { return this; }
        }

        public FdtList<CommunicationChannelInfo> CommunicationChannelInfos
        {
            get
            {
                var info = new CommunicationChannelInfo { Id = ChannelId, Label = "Stand-in bus" };
                info.SupportedProtocols.Add(StandInProtocol.Create(BusCategory.CategoryType.CommunicationInterface));
                return new FdtList<CommunicationChannelInfo> { info };
            }
        }

        protected override IDictionary<string, string> DefaultParameters
        {
            get { return new Dictionary<string, string> { { "BaudRate", "19200" }, { "Timeout", "1000" } }; }
        }

        public override IChildDtmEvents ChildDtmEvents
        {
            get { return this; }
        }

        /// <summary>
        /// Gives each new DTM the lowest address from 1 up that no DTM below the channel holds.
        /// </summary>
        public FdtList<DeviceAddressInfo> OnChildrenAdded(string channelId, FdtList<DeviceAddressInfo> channelChildren)
        {
            var taken = new HashSet<string>(channelChildren.Where(child => child.Address != null).Select(child => child.Address.Address));
            var given = new FdtList<DeviceAddressInfo>();
            int address = 1;
            foreach (DeviceAddressInfo child in channelChildren.Where(child => child.Address == null))
            {
                while (taken.Contains(address.ToString(CultureInfo.InvariantCulture)))
                {
                    address++;
                }

                string free = address.ToString(CultureInfo.InvariantCulture);
                taken.Add(free);
                given.Add(new DeviceAddressInfo(child.ChildSystemTag) { ProtocolId = child.ProtocolId, Address = new DeviceAddress { Address = free } });
            }

            return given;
        }

        public ICommunicationChannelProxy GetCommunicationChannel(string channelId)
        {
            return channelId == ChannelId ? _channel : null;
        }

        /// <summary>
        /// The communication DTM sits at the top of its bus and needs no parent to go online.
        /// </summary>
        protected override void Connect(ICommunicationChannelProxy parentCommunicationChannel)
        {
        }

        protected override void Disconnect()
        {
        }
    }
}
