using Fdt.Dtm;
using Fdt.Interfaces;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// A scanned device matched to a device identification of the catalogue, for an FDT 2 frame.
    /// </summary>
    public class MatchingDeviceResultFdt2 : MatchingDeviceResult
    {
        public MatchingDeviceResultFdt2 (DeviceIdentMatchResult matchResult, DeviceScanInfo identInfo, DeviceIdentInfo catalogIdentInfo, IDeviceIdentificationEntry deviceIdentificationEntry)
        {
            this.MatchResult = matchResult;
            this.IdentInfo = identInfo;
            this.CatalogIdentInfo = catalogIdentInfo;
            this.DeviceIdentificationEntry = deviceIdentificationEntry;
        }

        public DeviceIdentMatchResult MatchResult { get; private set; }

        /// <summary>
        /// The identification read from the device.
        /// </summary>
        public DeviceScanInfo IdentInfo { get; private set; }

        public DeviceIdentInfo CatalogIdentInfo { get; private set; }

        /// <summary>
        /// The catalogue's identification the device matched; null when no DTM was found.
        /// </summary>
        public IDeviceIdentificationEntry DeviceIdentificationEntry { get; private set; }
    }
}
