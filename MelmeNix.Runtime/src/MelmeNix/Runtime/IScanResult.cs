using Fdt.Dtm;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// The devices a scan found.
    /// </summary>
    public interface IScanResult
    {
        DeviceScanInfo [ ] DeviceScanInfos { get; }
    }
}
