namespace MelmeNix.DtmInterop
{
    /// <summary>
    /// Protocol ids of scans that carry no data set of a bus protocol.
    /// </summary>
    internal static class DataSetFormat
    {
        /// <summary>
        /// A scan without protocol (empty protocol id): only the device type identifies the device.
        /// </summary>
        public const string NoDataSet = "00000000-0000-0000-0000-000000000000";
    }
}
