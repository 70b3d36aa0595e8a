using Fdt.Dtm;
using Fdt.Interfaces;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// A scanned device matched to a device identification of the catalogue, for an FDT 3 frame.
    /// </summary>
    public class MatchingDeviceResultFdt3 : MatchingDeviceResult
    {
        public MatchingDeviceResultFdt3 (DeviceIdentMatchResult matchResult, DeviceScanInfo identInfo, DeviceIdentInfo catalogIdentInfo, IDeviceIdentificationEntry deviceIdentificationEntry)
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
