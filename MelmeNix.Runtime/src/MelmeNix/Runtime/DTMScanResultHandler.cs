namespace MelmeNix.Runtime
{
    /// <summary>
    /// Receives the (partial or final) result of a scan; the result is null when the scan failed.
    /// </summary>
    public delegate void DTMScanResultHandler (object sender, string dtmId, IScanResult result);
}
