using Fdt.Dtm;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// The devices a channel or hardware scan of the runtime found.
    /// </summary>
    internal sealed class ScanResult : IScanResult
    {
        public ScanResult (DeviceScanInfo [ ] deviceScanInfos)
        {
            this.DeviceScanInfos = deviceScanInfos;
        }

        public DeviceScanInfo [ ] DeviceScanInfos { get; private set; }
    }
}
