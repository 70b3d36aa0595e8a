using Fdt.Dtm;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// A catalogue that matches devices found by an FDT 3 scan to its device types.
    /// </summary>
    public interface IDtmCatalogFdt3
    {
        MatchingDeviceResult [ ] DeviceTypesMatchingDeviceScanInfoQuery (DeviceScanInfo deviceScanInfo);
    }
}
