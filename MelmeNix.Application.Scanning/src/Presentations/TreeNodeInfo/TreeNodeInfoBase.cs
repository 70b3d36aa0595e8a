using Fdt.Dtm;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Scanning.Presentations.TreeNodeInfo
{
    /// <summary>
    /// One scanned device as the scan result dialogs show it: what the device reported, the channel
    /// it was found on, the catalogue identifications it matched and the device type assigned to it.
    /// </summary>
    public abstract class TreeNodeInfoBase
    {
        protected ICommChannelProxy _proxy;
        protected IDeviceIdentificationEntry[] _deviceIdentifications;
        protected DeviceScanInfo _deviceScanInfo;
        protected ILoggingService _loggingService;

        protected TreeNodeInfoBase(ICommChannelProxy proxy, IDeviceIdentificationEntry[] deviceIdentification)
        {
            _proxy = proxy;
            _deviceIdentifications = deviceIdentification;
        }

        public ICommChannelProxy ChannelProxy
        {
            get { return _proxy; }
        }

        public IDeviceIdentificationEntry[] DeviceIdentifications
        {
            get { return _deviceIdentifications; }
        }

        /// <summary>
        /// The device type the scanned device is to be added as.
        /// </summary>
        public AssignedDeviceInfo AssignedDeviceTypeInfo { get; set; }

        public abstract string GetManufacturer();

        public abstract string GetTypeId();

        public abstract string GetBusProtocolVersion();

        public abstract string GetProtocolIdentificationProfile();

        public abstract string GetSoftwareRevision();

        public abstract string GetHardwareRevision();

        public abstract string GetSerialNumber();

        public abstract string GetProtocolId();

        public abstract AssignedDeviceAddressBase AssignedDeviceAddress { get; }

        public abstract string GetAddress();

        public abstract DeviceSpecificIdent[] GetDeviceSpecificIdents();
    }
}
