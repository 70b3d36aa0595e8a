/*
 * Maps a DeviceScanInfo found during a scan onto the string accessors of TreeNodeInfoBase. Each
 * string getter returns an empty string when no scan info was supplied. Most of them return
 * "NOT_APPLICABLE" when the info exists but the particular field is null, and otherwise return the
 * field's Value. Bus protocol version is never read from the info, and the protocol-specific
 * properties are copied into DeviceSpecificIdent name/value pairs.
 */
using MelmeNix.Runtime;
using MelmeNix.Application.Services;
using Fdt.Dtm;

namespace MelmeNix.Application.Scanning.Presentations.TreeNodeInfo
{
    class TreeNodeInfoFdt3 : TreeNodeInfoBase
    {
        /// <summary>
        /// Proxy and identification entries go to the base class; deviceScanInfo may be null, and
        /// the string getters and GetDeviceSpecificIdents then return empty results.
        /// </summary>
        public TreeNodeInfoFdt3(ICommChannelProxy proxy, IDeviceIdentificationEntry[] deviceIdentification, DeviceScanInfo deviceScanInfo,
            ILoggingService loggingService)
            : base(proxy, deviceIdentification)
        {
            _deviceScanInfo = deviceScanInfo;
            _loggingService = loggingService;
        }
        /// <summary>
        /// Three outcomes: an empty string with no scan info, "NOT_APPLICABLE" when ManufacturerId
        /// is null, and otherwise its Value; the revision, type, profile and serial getters below
        /// follow the same pattern.
        /// </summary>
        public override string GetManufacturer()
        {
            if (_deviceScanInfo != null)
            {
                if (_deviceScanInfo.ManufacturerId != null)
                {
                    return _deviceScanInfo.ManufacturerId.Value;
                }
                return "NOT_APPLICABLE";
            }
            return string.Empty;
        }
        public override string GetTypeId()
        {
            if (_deviceScanInfo != null)
            {
                if (_deviceScanInfo.DeviceTypeId != null)
                {
                    return _deviceScanInfo.DeviceTypeId.Value;
                }
                return "NOT_APPLICABLE";
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns "NOT_APPLICABLE" whenever scan info exists, because no field of the info is
        /// consulted here.
        /// </summary>
        public override string GetBusProtocolVersion()
        {
            if (_deviceScanInfo != null)
            {
                return "NOT_APPLICABLE";
            }
            return string.Empty;
        }
        public override string GetProtocolIdentificationProfile()
        {
            if (_deviceScanInfo != null)
            {
                if (_deviceScanInfo.ProtocolIdentificationProfile != null)
                {
                    return _deviceScanInfo.ProtocolIdentificationProfile.Value;
                }
                return "NOT_APPLICABLE";
            }
            return string.Empty;
        }
        public override string GetSoftwareRevision()
        {
            if (_deviceScanInfo != null)
            {
                if (_deviceScanInfo.SoftwareRevision != null)
                {
                    return _deviceScanInfo.SoftwareRevision.Value;
                }
                return "NOT_APPLICABLE";
            }
            return string.Empty;
        }
        public override string GetHardwareRevision()
        {
            if (_deviceScanInfo != null)
            {
                if (_deviceScanInfo.HardwareRevision != null)
                {
                    return _deviceScanInfo.HardwareRevision.Value;
                }
                return "NOT_APPLICABLE";
            }
            return string.Empty;
        }
        public override string GetSerialNumber()
        {
            if (_deviceScanInfo != null)
            {
                if (_deviceScanInfo.SerialNumber != null)
                {
                    return _deviceScanInfo.SerialNumber.Value;
                }
                return "NOT_APPLICABLE";
            }
            return string.Empty;
        }
        /// <summary>
        /// ProtocolId has no "NOT_APPLICABLE" fallback; its ToString form is returned whenever scan
        /// info exists.
        /// </summary>
        public override string GetProtocolId()
        {
            if (_deviceScanInfo != null)
            {
                return _deviceScanInfo.ProtocolId.ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// Each read builds a new AssignedDeviceAddressFdt3 from Address.Clone(). Unlike
        /// GetAddress, no null checks are made here, so scan info with an address is expected.
        /// </summary>
        public override AssignedDeviceAddressBase AssignedDeviceAddress
        {
            get
            {
                return new AssignedDeviceAddressFdt3(_deviceScanInfo.Address.Clone());
            }
        }
        /// <summary>
        /// Returns an empty string when either the scan info or its address is missing, and
        /// otherwise the Address string of the address object.
        /// </summary>
        public override string GetAddress()
        {
            if (_deviceScanInfo != null && _deviceScanInfo.Address != null)
            {
                return _deviceScanInfo.Address.Address;
            }
            return string.Empty;
        }
        /// <summary>
        /// Always returns an array, which is empty when there is no scan info or no properties.
        /// Each protocol-specific property becomes one DeviceSpecificIdent holding its name and
        /// value, in enumeration order.
        /// </summary>
        public override DeviceSpecificIdent[] GetDeviceSpecificIdents()
        {
            var deviceSpecificIdents = new System.Collections.Generic.List<DeviceSpecificIdent>();
            if (_deviceScanInfo != null)
            {
                var props = _deviceScanInfo.ProtocolSpecificProperties;
                if (props != null && props.Count > 0)
                {
                    foreach (var dsi in props)
                    {
                        var deviceSpecificIdentValue = new DeviceSpecificIdent
                        {
                            Name = dsi.ProtocolSpecificName,
                            Value = dsi.Value
                        };

                        deviceSpecificIdents.Add(deviceSpecificIdentValue);
                    }
                }
            }

            return deviceSpecificIdents.ToArray();
        }
    }
}
