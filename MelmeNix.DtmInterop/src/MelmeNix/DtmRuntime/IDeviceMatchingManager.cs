using System.Collections.Generic;
using Fdt.Dtm;
using MelmeNix.Runtime;

namespace MelmeNix.DtmRuntime
{
    /// <summary>
    /// Finds the catalogue's device types for a scanned device.
    /// </summary>
    public interface IDeviceMatchingManager
    {
        /// <summary>
        /// The matches for an FDT 2 frame, best first.
        /// </summary>
        MatchingDeviceResult[] MatchDeviceScanInfoFdt2(DeviceScanInfo scanInfo);

        /// <summary>
        /// The matches for an FDT 3 frame, best first, FDT 1 DTMs included.
        /// </summary>
        MatchingDeviceResult[] MatchDeviceScanInfoFdt3(DeviceScanInfo scanInfo);
    }

    /// <summary>
    /// Matches scanned devices against the device identifications of the FDT 2 DTMs.
    /// </summary>
    public interface IDeviceIdentInfoManagerFdt2
    {
        IEnumerable<MatchingDeviceResult> MatchDeviceScanInfo(DeviceScanInfo scanInfo);
    }

    /// <summary>
    /// Matches scanned devices against the device identifications of the FDT 3 DTMs.
    /// </summary>
    public interface IDeviceIdentInfoManagerFdt3
    {
        IEnumerable<MatchingDeviceResult> MatchDeviceScanInfo(DeviceScanInfo scanInfo);
    }
}
