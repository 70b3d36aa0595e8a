using Fdt.Dtm;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// A catalogue that matches devices found by an FDT 2 scan to its device types.
    /// </summary>
    public interface IDtmCatalogFdt2
    {
        /// <summary>
        /// The device types the scanned device matches; one result without device type when none does.
        /// </summary>
        MatchingDeviceResult [ ] DeviceTypesMatchingDeviceScanInfoQuery (DeviceScanInfo deviceScanInfo);
    }
}
